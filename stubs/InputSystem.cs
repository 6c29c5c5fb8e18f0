// Stand-in for Unity's Input System package: InputAction bound to keys (a button, or a WASD-style Vector2
// composite), fired from the Input state once a frame while enabled, and InputActionReference.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        static readonly List<InputAction> all = new List<InputAction>();
        readonly KeyCode[] keys;
        readonly bool vector;
        Vector2 last;
        bool inProgress, waitForRelease;

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name, KeyCode key) : this(name, new[] { key }, false) { }

        // A Vector2 made of four keys, normalised when two are held.
        public InputAction(string name, KeyCode up, KeyCode down, KeyCode left, KeyCode right) : this(name, new[] { up, down, left, right }, true) { }

        InputAction(string name, KeyCode[] keys, bool vector)
        {
            this.name = name;
            this.keys = keys;
            this.vector = vector;
            all.Add(this);
        }

        // A button held when the action is enabled counts only after it is released and pressed again.
        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            last = Read();
            waitForRelease = last != Vector2.zero;
        }

        // An action in progress is canceled when it is disabled.
        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            if (inProgress)
            {
                inProgress = false;
                canceled?.Invoke(new CallbackContext(Vector2.zero));
            }
        }

        Vector2 Read()
        {
            if (!vector) return new Vector2(Input.GetKey(keys[0]) ? 1 : 0, 0);
            var v = new Vector2((Input.GetKey(keys[3]) ? 1 : 0) - (Input.GetKey(keys[2]) ? 1 : 0), (Input.GetKey(keys[0]) ? 1 : 0) - (Input.GetKey(keys[1]) ? 1 : 0));
            return v.magnitude > 1 ? v * (1f / v.magnitude) : v;
        }

        void Update()
        {
            Vector2 v = Read();
            if (waitForRelease)
            {
                if (v == Vector2.zero) waitForRelease = false;
                last = v;
                return;
            }
            if (v == last) return;
            last = v;
            var ctx = new CallbackContext(v);
            if (!inProgress && v != Vector2.zero)
            {
                inProgress = true;
                started?.Invoke(ctx);
                performed?.Invoke(ctx);
            }
            else if (inProgress && v == Vector2.zero)
            {
                inProgress = false;
                canceled?.Invoke(ctx);
            }
            else if (inProgress) performed?.Invoke(ctx);
        }

        internal static void Process()
        {
            foreach (var a in all.ToList())
                if (a.enabled) a.Update();
        }

        internal static void Reset() => all.Clear();

        public struct CallbackContext
        {
            readonly Vector2 value;
            internal CallbackContext(Vector2 value) { this.value = value; }
            public T ReadValue<T>() where T : struct => value is T t ? t : default;
            public bool ReadValueAsButton() => value != Vector2.zero;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action, name = action.name };
    }
}

namespace UnityEngine.InputSystem.Controls { internal static class Marker { } }
namespace UnityEngine.InputSystem.Users { internal static class Marker { } }
namespace UnityEngine.InputSystem.Utilities { internal static class Marker { } }
