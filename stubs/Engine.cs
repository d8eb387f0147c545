// Stand-in for the Unity engine: objects, components, messages, coroutines, frames and scenes,
// kept plain so that the game's scripts run without Unity. The host runs frames with Engine.Frame.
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
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b) => a?.destroyed != false ? b?.destroyed != false : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = ((GameObject)original).Clone(null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            transform.SetParent(null);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Deactivating sends no OnDisable, unlike Unity. On activation, only behaviours that
            // are already awake get OnEnable now; the rest get it in the next Frame.
            if (!was && activeInHierarchy)
                foreach (var b in Engine.Walk(new[] { transform }, true).SelectMany(g => g.components).OfType<Behaviour>().ToList())
                    if (b.awake && b.enabled) Engine.Send(b, "OnEnable");
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        internal GameObject Clone(Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            // Components are copied shallowly, so a field that refers to an object inside the
            // original still points at the original, unlike Unity's Instantiate, which remaps such
            // references to the copies.
            copy.components = components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new();
            copy.transform.SetParent(parent);
            foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            // A copy's behaviours get OnEnable and Start only in the next Frame, while Unity's
            // Instantiate runs Awake and OnEnable at once.
            if (copy is Behaviour b) b.awake = b.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awake, started;
        internal bool isActiveAndEnabled => on && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => on;
            set
            {
                bool was = isActiveAndEnabled;
                on = value;
                // Setting enabled to false sends no OnDisable here, unlike Unity.
                if (!was && isActiveAndEnabled && awake) Engine.Send(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName));
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Engine
    {
        internal class Routine { public Behaviour owner; public IEnumerator steps; public float wait; }

        internal static List<Transform> roots = new();
        internal static List<GameObject> doomed = new();
        internal static bool inFrame;
        internal static string nextScene;
        static List<Routine> routines = new();

        internal static IEnumerable<GameObject> Walk(IEnumerable<Transform> list, bool activeOnly) =>
            list.ToList().Where(t => !activeOnly || t.gameObject.activeSelf).SelectMany(t => Walk(t.children, activeOnly).Prepend(t.gameObject));
        internal static IEnumerable<GameObject> Active() => Walk(roots, true);
        static List<Behaviour> Behaviours() => Active().SelectMany(g => g.components).OfType<Behaviour>().ToList();

        internal static object Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void SendAll(GameObject target, string message, object arg)
        {
            foreach (var b in target.components.OfType<Behaviour>()) Send(b, message, arg);
        }

        internal static void StartCoroutine(Behaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (routine.steps.MoveNext()) routine.wait = (routine.steps.Current as WaitForSeconds)?.seconds ?? 0;
            else routines.Remove(routine);
        }

        /// <summary>
        /// Removed objects get no OnDisable or OnDestroy, unlike in Unity.
        /// </summary>
        internal static void Remove(GameObject obj)
        {
            (obj.transform.parent?.children ?? roots).Remove(obj.transform);
            foreach (var g in Walk(new[] { obj.transform }, false))
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
        }

        // The host runs one frame of the given length in seconds.
        public static void Frame(float seconds)
        {
            inFrame = true;
            try
            {
                Time.deltaTime = seconds * Time.timeScale;
                var all = Behaviours();
                foreach (var b in all.Where(b => !b.awake && b.isActiveAndEnabled))
                {
                    b.awake = true;
                    // Only OnEnable is sent here, with no Awake message, which Unity sends before
                    // OnEnable.
                    Send(b, "OnEnable");
                }
                foreach (var b in all.Where(b => !b.started && b.isActiveAndEnabled))
                {
                    b.started = true;
                    Send(b, "Start");
                }
                // Physics moves once per frame by deltaTime, not on Unity's fixed time step.
                Physics.Step();
                foreach (var b in all.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "Update");
                foreach (var r in routines.ToList())
                {
                    if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                    else if ((r.wait -= Time.deltaTime) <= 0) Resume(r);
                }
                doomed.ForEach(Remove);
                doomed.Clear();
            }
            finally
            {
                inFrame = false;
                Input.down = false;
            }
            if (nextScene != null)
            {
                string scene = nextScene;
                nextScene = null;
                SceneManager.LoadScene(scene);
            }
        }

        public static void Quit()
        {
            foreach (var b in Behaviours()) Send(b, "OnApplicationQuit");
        }

        public static void DrawGizmos()
        {
            foreach (var b in Behaviours()) Send(b, "OnDrawGizmos");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new();
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (Engine.inFrame)
            {
                Engine.nextScene = sceneName;
                return;
            }
            Engine.roots.ToList().ForEach(t => Engine.Remove(t.gameObject));
            active.name = sceneName;
            Console.WriteLine($"scene loaded: {sceneName}");
            // A name with no builder throws KeyNotFoundException here, while Unity logs an error
            // instead.
            builders[sceneName]();
        }
    }
}
