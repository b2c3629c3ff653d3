// Stand-in for the Unity engine's objects and player loop (not Unity rebuilt): only the members
// the game and its start call, written from those callers. PlayerLoop is the host's side: it loads
// a scene built in code, runs frames and prints what a person would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object o) => PlayerLoop.doomed.Add(o);

        public static GameObject Instantiate(GameObject original) => PlayerLoop.Clone(original);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool active = true, inScene;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            // An object made while a scene is being built joins the scene only if it sits under a
            // returned root; in Unity, new GameObject enters the active scene at once.
            if (PlayerLoop.loaded)
            {
                PlayerLoop.Register(this);
            }
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only Awake follows activation here; unlike Unity, no OnEnable or OnDisable is sent,
            // either here or when enabled changes.
            active = value;
            PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            PlayerLoop.Awaken(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Active objects only unless includeInactive, this one included.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
            {
                if (c is T x) found.Add(x);
            }
            foreach (Transform child in t.children) Collect(child, found, includeInactive);
        }

        /// <summary>What a person would see of this component, for PlayerLoop.Show.</summary>
        internal virtual string State() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartRoutine(this, null, routine);

        public void StartCoroutine(string methodName) => PlayerLoop.StartRoutine(this, methodName, (IEnumerator)Message(methodName).Invoke(this, null));

        public void StopCoroutine(string methodName) => PlayerLoop.routines.RemoveAll(r => r.owner == this && r.name == methodName);

        MethodInfo Message(string name)
        {
            if (!messages.TryGetValue((GetType(), name), out MethodInfo m))
            {
                messages[(GetType(), name)] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m;
        }

        /// <summary>Calls the message by name, as Unity does, and logs what it throws.</summary>
        internal void Send(string message, params object[] args)
        {
            try
            {
                Message(message)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // World position is just the sum of local positions; unlike Unity, the parents'
            // rotation and scale are not applied, and localScale is stored but never used.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator body;
        internal float resumeAt;
    }

    public static class PlayerLoop
    {
        public static bool running;
        internal static bool loaded;
        internal static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Object> doomed = new List<Object>();

        /// <summary>Drops the scene before, builds the new one and calls Awake, then Start.</summary>
        public static void Load(Func<GameObject[]> build)
        {
            foreach (GameObject go in objects.ToArray()) Kill(go);
            routines.Clear();
            doomed.Clear();
            Physics2D.ignored.Clear();
            Input.Reset();
            loaded = false;
            running = true;
            frame = 0;
            GameObject[] roots = build();
            loaded = true;
            foreach (GameObject root in roots) RegisterTree(root);
            foreach (GameObject root in roots) Awaken(root);
            StartPass();
            DestroyPass();
        }

        /// <summary>One frame of 0.02 s of game time.</summary>
        public static void Frame()
        {
            frame++;
            StartPass();
            // Exactly one FixedUpdate runs per frame, and no LateUpdate is sent; Unity may run
            // several FixedUpdate steps or none in a frame, and calls LateUpdate after Update.
            Call("FixedUpdate");
            Physics2D.Step();
            Call("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Time.time >= r.resumeAt) Step(r);
            }
            Call("OnGUI");
            DestroyPass();
        }

        /// <summary>Each active object, indented by depth, its world position and what it shows.</summary>
        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject go in objects)
            {
                if (go.transform.parent == null) Show(go, 0, text);
            }
            return text.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder text)
        {
            if (!go.active) return;
            text.Append(' ', depth * 2).Append(go.name).Append(' ').Append((Vector2)go.transform.position);
            foreach (Component c in go.components)
            {
                string state = c.State();
                if (state != null) text.Append("  ").Append(state);
            }
            text.AppendLine();
            foreach (Transform child in go.transform.children) Show(child.gameObject, depth + 1, text);
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (Transform child in go.transform.children) RegisterTree(child.gameObject);
        }

        /// <summary>Awake for each behaviour of an active object in the scene that has not had it.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        static bool Alive(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>The enabled components of type T on the scene's active objects.</summary>
        internal static List<T> Live<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T t && !(c is Behaviour b && !b.enabled)) found.Add(t);
                }
            }
            return found;
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.awoken && !b.started && Alive(b))
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.started && Alive(b)) b.Send(message);
            }
        }

        internal static void Tell(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && Alive(b)) b.Send(message, arg);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Step(r);
        }

        /// <summary>Runs a coroutine to its next yield: WaitForSeconds waits game time, anything else one frame.</summary>
        static void Step(Routine r)
        {
            try
            {
                if (r.body.MoveNext())
                {
                    // WaitForEndOfFrame resumes on the next frame, as null does; in Unity it
                    // resumes at the end of the same frame.
                    r.resumeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0.01f) - 0.001f;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            routines.Remove(r);
        }

        static void DestroyPass()
        {
            foreach (Object o in doomed.ToArray())
            {
                if (o is GameObject go)
                {
                    go.transform.parent?.children.Remove(go.transform);
                    Kill(go);
                }
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            doomed.Clear();
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) Kill(child.gameObject);
        }

        /// <summary>Copies a hierarchy with every component's fields; references inside it point at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            bool wasLoaded = loaded;
            loaded = false;
            GameObject copy = Copy(original, null, copies);
            copy.name += "(Clone)";
            loaded = wasLoaded;
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field down the class chain is copied, private and
                    // non-serialized ones included, unlike Unity, which copies only serialized
                    // fields.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(from);
                        f.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object inner) ? inner : value);
                    }
                }
            }
            if (loaded)
            {
                RegisterTree(copy);
                Awaken(copy);
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (!(c is Transform)) copies[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, copies);
            return copy;
        }
    }
}
