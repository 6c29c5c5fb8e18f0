// The example host: it plays the engine's part. It registers the scenes, loads scene 0, runs the frame loop
// and reads commands, typed or piped (see README for the list).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    static string lastLine;
    static int repeats;

    public static void Main()
    {
        Debug.Output = Print;
        Start();
        bool echo = Console.IsInputRedirected;
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0) Print("> " + line);
            if (!Execute(line)) break;
        }
        Flush();
    }

    // A fresh game at the main menu, as when the program starts.
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    // What a command prints goes where the log goes.
    static void Say(string text) => Debug.Output(text);

    // A log line repeated frame after frame prints once, with its count.
    static void Print(string text)
    {
        if (text == lastLine) { repeats++; return; }
        Flush();
        Console.WriteLine(text);
        lastLine = text;
    }

    static void Flush()
    {
        if (repeats > 0) Console.WriteLine($"  (the line above {repeats} more times)");
        repeats = 0;
        lastLine = null;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.QuitRequested; i++) Engine.Frame();
    }

    // Runs one command; false ends the program.
    public static bool Execute(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        var args = Split(line);
        if (args.Count == 0) return true;
        try
        {
            bool go = Run(args[0].ToLowerInvariant(), args.Skip(1).ToList(), line);
            Flush();
            return go;
        }
        catch (Exception e)
        {
            Flush();
            Say("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            return true;
        }
    }

    static bool Run(string command, List<string> a, string line)
    {
        switch (command)
        {
            case "frames": Frames(int.Parse(a[0])); break;
            case "wait": Frames((int)Math.Round(Num(a[0]) * 60)); break;
            case "down": Input.SetKey(Key(a[0]), true); break;
            case "up": Input.SetKey(Key(a[0]), false); break;
            case "press":
                Input.SetKey(Key(a[0]), true);
                Frames(1);
                Input.SetKey(Key(a[0]), false);
                Frames(1);
                break;
            case "type":
                Need(a[0]).GetComponent<TMP_InputField>().text = a.Count > 1 ? line.Substring(line.IndexOf(a[0], StringComparison.Ordinal) + a[0].Length).Trim() : "";
                break;
            case "click":
                var button = Find(a[0], false)?.GetComponent<Button>() ?? throw new ArgumentException($"no button {a[0]} on the screen");
                button.onClick.Invoke();
                break;
            case "call": Call(Need(a[0]), a[1], a.Skip(2).ToList()); break;
            case "move": Need(a[0]).transform.position = new Vector3(Num(a[1]), Num(a[2]), Num(a[3])); break;
            case "host": PhotonCloud.HostRemote(a[0]); break;
            case "join":
                var player = PhotonCloud.JoinRemote(a[0]);
                if (player.IsRealPlayer) Say($"{player} joined {a[0]}");
                break;
            case "leave": PhotonCloud.LeaveRemote(int.Parse(a[0].Trim('[', ']').Replace("Player:", ""))); break;
            case "show": Show(); break;
            case "get": Say(Get(a[0])); break;
            case "quit": return false;
            default: Say($"error: unknown command {command}"); break;
        }
        return true;
    }

    static List<string> Split(string line)
    {
        var list = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any) list.Add(current.ToString());
                current.Clear();
                any = false;
            }
            else { current.Append(c); any = true; }
        }
        if (any) list.Add(current.ToString());
        return list;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    // An object by name: an active one first, else an inactive one (as the inspector reaches it).
    public static GameObject Find(string name, bool inactiveToo = true)
    {
        var all = Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).Where(g => g.name == name).ToList();
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? (inactiveToo ? all.FirstOrDefault() : null);
    }

    static GameObject Need(string name) => Find(name) ?? throw new ArgumentException($"no object named {name}");

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // A public method, property or field of a component, as a UnityEvent or the inspector would reach it.
    static void Call(GameObject g, string member, List<string> args)
    {
        foreach (var c in g.GetComponents())
        {
            var type = c.GetType();
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == member))
            {
                if (!Convert(m.GetParameters().Select(p => p.ParameterType).ToArray(), args, out var values)) continue;
                var result = m.Invoke(c, values);
                if (m.ReturnType != typeof(void)) Say(Show(result));
                return;
            }
            var f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public);
            var p = type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            if (f == null && p == null) continue;
            Type valueType = f?.FieldType ?? p.PropertyType;
            if (args.Count == 0) { Say(Show(f != null ? f.GetValue(c) : p.GetValue(c))); return; }
            if (!Convert(new[] { valueType }, args, out var v)) throw new ArgumentException($"cannot make a {valueType.Name} of {string.Join(" ", args)}");
            if (f != null) f.SetValue(c, v[0]); else p.SetValue(c, v[0]);
            return;
        }
        throw new ArgumentException($"{g.name} has no public member {member} that takes {string.Join(" ", args)}");
    }

    static bool Convert(Type[] types, List<string> args, out object[] values)
    {
        values = new object[types.Length];
        int k = 0;
        for (int i = 0; i < types.Length; i++)
        {
            Type t = types[i];
            try
            {
                if (t == typeof(Vector3))
                {
                    if (k + 3 > args.Count) return false;
                    values[i] = new Vector3(Num(args[k]), Num(args[k + 1]), Num(args[k + 2]));
                    k += 3;
                    continue;
                }
                if (k >= args.Count) return false;
                string s = t == typeof(string) && i == types.Length - 1 ? string.Join(" ", args.Skip(k)) : args[k];
                k = t == typeof(string) && i == types.Length - 1 ? args.Count : k + 1;
                if (t == typeof(string)) values[i] = s;
                else if (t == typeof(int)) values[i] = int.Parse(s);
                else if (t == typeof(float)) values[i] = Num(s);
                else if (t == typeof(bool)) values[i] = bool.Parse(s);
                else if (t.IsEnum) values[i] = Enum.Parse(t, s, true);
                else if (t == typeof(PlayerRef)) values[i] = new PlayerRef(int.Parse(s.Trim('[', ']').Replace("Player:", "")));
                else if (t == typeof(GameObject)) values[i] = Need(s);
                else if (typeof(Component).IsAssignableFrom(t)) values[i] = Need(s).GetComponent(t) ?? throw new ArgumentException();
                else return false;
            }
            catch (FormatException) { return false; }
            catch (ArgumentException) { return false; }
        }
        return k == args.Count;
    }

    // NAME.Component.member, as the inspector shows it.
    public static string Get(string path)
    {
        var parts = path.Split('.');
        string member = parts[^1], component = parts[^2], name = string.Join(".", parts.Take(parts.Length - 2));
        var g = Need(name);
        object c = component == "GameObject" ? g : g.GetComponents()
            .FirstOrDefault(x => Enumerable.Range(0, 8).Select(i => BaseName(x.GetType(), i)).Contains(component))
            ?? throw new ArgumentException($"{name} has no {component}");
        for (Type t = c.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
            if (f != null) return Show(f.GetValue(c));
            var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
            if (p != null) return Show(p.GetValue(c));
        }
        throw new ArgumentException($"{component} has no member {member}");
    }

    static string BaseName(Type t, int up)
    {
        for (int i = 0; i < up && t != null; i++) t = t.BaseType;
        return t?.Name;
    }

    static string Show(object v) => v switch
    {
        null => "null",
        Object o => o == null ? "null (destroyed)" : o.ToString(),
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        string s => s,
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]",
        _ => v.ToString(),
    };

    // What the screen shows: the scene, then every active object under a Canvas that holds UI, by path; as Unity
    // draws it after the frame's destroys, not what goes then.
    static void Show()
    {
        var scene = SceneManager.GetActiveScene();
        Say($"scene {scene.buildIndex} {scene.name}; cursor {(Cursor.visible ? "visible" : "hidden")}, {Cursor.lockState}");
        foreach (var canvas in Object.FindObjectsOfType<Canvas>())
            foreach (var t in canvas.GetComponentsInChildren<Transform>().Where(t => !Engine.Destroying(t.gameObject)))
            {
                string what = string.Join(" ", t.gameObject.GetComponents().Select(Describe).Where(d => d != null));
                if (what.Length > 0) Say($"  {Path(t)}: {what}");
            }
    }

    // The components on the object itself.
    static IEnumerable<Component> GetComponents(this GameObject g) => g.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == g);

    static string Describe(Component c) => c switch
    {
        TMP_Text t => t.enabled ? $"\"{t.text.Replace("\n", "\\n")}\"" : null,
        TMP_InputField i => $"[input \"{i.text}\"]",
        TMP_Dropdown d => $"[dropdown {d.value}]",
        Slider s => $"[slider {s.value:0.###}]",
        Button => "[button]",
        _ => null,
    };

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
