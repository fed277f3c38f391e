// Stand-in of the Unity engine (no engine runs here): objects, components, the frame loop and scenes,
// written from what the scripts in src/ call, plus Engine.Tick for the host that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public override string ToString() => $"{name} ({GetType().Name})";
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Only GameObjects are removed at the end of the frame. Destroying a component does
        /// nothing in this stub, while Unity removes the component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new();
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject") {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            var behaviours = GetComponentsInChildren<Behaviour>(true);
            var live = Array.ConvertAll(behaviours, b => b.Live);
            active = value;
            for (var i = 0; i < behaviours.Length; i++) if (behaviours[i].Live != live[i]) behaviours[i].Switch();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour b && b.Live) b.Switch();
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => !includeInactive && !activeInHierarchy ? new T[0]
            : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        public T GetComponentInParent<T>() {
            var found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject Find(string name) => Engine.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A message that no component handles is ignored silently. With Unity's default options,
        /// this logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (var c in components.ToArray()) c.Call(methodName, value == null ? new object[0] : new[] { value });
        }

        /// <summary>
        /// Objects are marked destroyed and dropped without calls to OnDisable or OnDestroy, which
        /// Unity makes.
        /// </summary>
        internal void Kill() {
            foreach (var t in GetComponentsInChildren<Transform>(true)) {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                Engine.all.Remove(t.gameObject);
            }
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        // Runs a message (Update, OnTriggerEnter, a SendMessage, ...) where this component's class has it.
        internal void Call(string method, params object[] args) {
            var key = (GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            // Exceptions pass straight out of the frame and stop the host. Unity logs them and
            // goes on.
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true, awoken, started;
        public bool enabled { get => on; set { var was = Live; on = value; if (Live != was) Switch(); } }
        internal bool Live => on && !destroyed && gameObject.activeInHierarchy;
        internal void Switch() {
            if (Live && !awoken) { awoken = true; Call("Awake"); }
            Call(Live ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called here. Unity calls both when it creates a
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }

        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform newParent) {
            var (p, r) = (position, rotation);
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            (position, rotation) = (p, r);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public Vector3 TransformPoint(Vector3 point) {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 point) {
            var p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }

    // The host's part: it runs the frames.
    public static class Engine
    {
        internal static readonly List<GameObject> all = new();
        internal static readonly List<Object> doomed = new();

        public static void Tick(float deltaTime) {
            if (Time.frameCount == 0)
                foreach (var m in Assembly.Load("Assembly-CSharp").GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) m.Invoke(null, null);
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Each(null);
            // FixedUpdate runs exactly once per frame whenever time is running. In Unity, the
            // number of runs follows the fixed timestep.
            if (Time.timeScale > 0) { Each("FixedUpdate"); Physics.Step(); }
            foreach (var input in Active<InputSystem.PlayerInput>()) input.Read();
            Each("Update");
            foreach (var o in doomed) if (o is GameObject g) g.Kill();
            doomed.Clear();
            SceneManager.Finish();
            InputSystem.InputSystem.EndFrame();
        }

        // Start once before anything else, then the method, on each live behaviour.
        static void Each(string method) {
            foreach (var b in Active<Behaviour>()) {
                if (b.Live && !b.started) { b.started = true; b.Call("Start"); }
                if (method != null && b.Live) b.Call(method);
            }
        }

        internal static T[] Active<T>() => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
            .Where(c => c is not Behaviour b || b.enabled).ToArray();

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CloneTree(source, map);
            foreach (var (from, to) in map) if (from is Component) CopyFields(from, to, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var b in copy.GetComponentsInChildren<Behaviour>()) if (b.Live) b.Switch();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => c is not Transform)) {
                var k = (Component)Activator.CreateInstance(c.GetType());
                k.gameObject = copy;
                if (k is Behaviour b) b.on = ((Behaviour)c).on;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        // The serialized fields (public or [SerializeField], not [NonSerialized]), as the editor copies them.
        static void CopyFields(object from, object to, Dictionary<object, object> map) {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map) {
            switch (value) {
                case Object o: return map.TryGetValue(o, out var counterpart) ? counterpart : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
                case string: return value;
                case not null when value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute)):
                    var copy = Activator.CreateInstance(value.GetType());
                    CopyFields(value, copy, map);
                    return copy;
                default: return value;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 x 1080 is returned here, unlike Unity, which reports the real display.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }

    public class SerializeField : Attribute { }
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class Camera : Behaviour { public float fieldOfView = 60; }
    public class Material : Object { public Color color; }
    public class MeshRenderer : Renderer { }
    public class Light : Behaviour { public Color color = Color.white; }
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true once set, while in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state { get; private set; }
        // The host attaches a state's StateMachineBehaviours here, as an animator controller holds them.
        public Dictionary<string, StateMachineBehaviour[]> states = new();

        /// <summary>
        /// The state and its OnStateEnter calls take effect at once. Unity enters the state on the
        /// Animator's next update.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) {
            state = stateName;
            if (states.TryGetValue(stateName, out var behaviours))
                foreach (var b in behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.all.Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void Finish() {
            if (pending == null) return;
            foreach (var g in Engine.all.ToArray()) g.Kill();
            active = new Scene { name = pending };
            pending = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text; }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : System.Attribute { }
}
