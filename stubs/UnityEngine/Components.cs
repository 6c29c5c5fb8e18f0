// Stand-in for the UnityEngine components that the scripts only set or read (data, nothing drawn or played):
// Camera, Animator, Animation, Renderer and Material, ParticleSystem's shape, AudioSource, AudioClip, Canvas;
// and UnityEngine.UI (Slider, Button), UnityEngine.Events, UnityEngine.Pool, UnityEngine.AI (NavMeshAgent) and
// UnityEngine.Animations.Rigging (Rig). The namespaces that src/ only imports hold one internal marker each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => bools[name] = true;
    }

    public class Animation : Behaviour
    {
        public void Play() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            keywords = new HashSet<string>(source.keywords);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : default;

        // The name with the enabled keywords and the colours set, as the inspector shows a material.
        public override string ToString() =>
            $"{name} keywords [{string.Join(", ", keywords)}] colours [{string.Join(", ", colors.Select(c => c.Key + " " + c.Value))}]";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        // The first read copies the shared materials for this renderer alone.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    instanced = true;
                }
                return sharedMaterials;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                instanced = true;
                sharedMaterials = new[] { value };
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        internal Vector3 shapeScale = Vector3.one;
        public ShapeModule shape => new ShapeModule(this);

        // A handle that writes through to its particle system, as Unity's modules do.
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) =>
            Debug.Output($"PlayClipAtPoint {(clip == null ? "null" : clip.name)} at {position} volume {volume:F2}");
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }

        internal UnityEvent Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        // Clamped to the slider's range, 0 to 1.
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        void Release(T element);
    }

    // Unity's rules: Get creates when empty; Release throws for an element already in the pool (with the
    // collection check on), and past maxSize idle elements it hands the element to actionOnDestroy.
    public class ObjectPool<T> : IObjectPool<T> where T : class
    {
        readonly Stack<T> stack = new Stack<T>();
        readonly Func<T> createFunc;
        readonly Action<T> actionOnGet, actionOnRelease, actionOnDestroy;
        readonly bool collectionCheck;
        readonly int maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (maxSize <= 0) throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            this.createFunc = createFunc;
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
            this.actionOnDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
        }

        public int CountInactive => stack.Count;

        public T Get()
        {
            T element = stack.Count == 0 ? createFunc() : stack.Pop();
            actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (collectionCheck && stack.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            actionOnRelease?.Invoke(element);
            if (stack.Count < maxSize) stack.Push(element);
            else actionOnDestroy?.Invoke(element);
        }
    }
}

namespace UnityEngine.AI
{
    // Walks its transform straight toward the destination at speed, facing where it goes.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination { get; set; }
        bool hasPath;

        public void SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
        }

        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }

        internal static void StepAll()
        {
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                if (agent.enabled && agent.hasPath) agent.Step();
        }

        void Step()
        {
            Vector3 to = destination - transform.position;
            to.y = 0;
            if (to.magnitude < 1e-4f) return;
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(destination.x, transform.position.y, destination.z), speed * Time.deltaTime);
            transform.rotation = Quaternion.LookRotation(to, Vector3.up);
        }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : Behaviour
    {
        public float weight = 1f;
    }
}

namespace UnityEngine.EventSystems { public class EventTrigger : MonoBehaviour { } }
namespace UnityEngine.XR { internal static class Marker { } }
namespace UnityEngine.TextCore { internal static class Marker { } }
namespace UnityEngine.Serialization { internal static class Marker { } }
namespace UnityEngine.Scripting { internal static class Marker { } }
namespace UnityEngine.PlayerLoop { internal static class Marker { } }
namespace UnityEngine.Audio { internal static class Marker { } }
