// Stand-in for the Unity engine's scripting core (UnityEngine): not Unity's code. A small engine of
// its own that runs the scripts as Unity would: objects and components, the lifecycle messages,
// Invoke, coroutines, Destroy deferred to the end of the frame, Instantiate, Find and SendMessage.
// EngineHost is its own host loop, not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be copied here; any other Object, a component included, throws
            // as if it were null, whereas Unity also clones components and other assets.
            GameObject source = original as GameObject;
            if (!source) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject copy = source.Copy();
            copy.name = source.name + "(Clone)";
            copy.inScene = true;
            copy.transform.Attach(parent);
            return copy as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) EngineHost.destroys.Add((obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.objects)
            {
                T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (found) return found;
            }
            return null;
        }

        /// <summary>
        /// Does nothing here; since LoadScene keeps every object, each one already outlives a scene
        /// change.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, live, active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
            live = activeInHierarchy;
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent ? transform.parent.gameObject.activeInHierarchy : inScene); }
        }

        public void SetActive(bool value)
        {
            active = value;
            Refresh();
        }

        /// <summary>
        /// Only compares strings here, whereas Unity reports an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            components.Add(c);
            if (live) c.Activate(true);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // Active objects only, this one first, then its children depth first.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!active) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(found);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) received |= b.Call(methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // A name, or a path "A/B" from an object named A; active objects only.
        public static GameObject Find(string name)
        {
            string first = name.Split('/')[0];
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                Transform t = first == name ? go.transform : go.transform.Find(name.Substring(first.Length + 1));
                if (t && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // Sends Awake/OnEnable or OnDisable where this object and its children changed state.
        internal void Refresh()
        {
            bool now = activeInHierarchy;
            if (now != live)
            {
                live = now;
                foreach (Component c in components.ToArray()) c.Activate(now);
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        // The components' fields are copied as they are.
        internal GameObject Copy()
        {
            var copy = new GameObject(name, false) { layer = layer, tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => c != transform))
            {
                copy.components.Add(c.Clone(copy));
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.Copy();
                childCopy.transform.Attach(copy.transform);
                childCopy.inScene = true;
            }
            return copy;
        }

        internal void Kill()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
            foreach (Component c in components.ToArray()) c.Kill();
            live = false;
            destroyed = true;
            EngineHost.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual void Activate(bool on) { }
        internal virtual void Kill() { destroyed = true; }

        internal Component Clone(GameObject owner)
        {
            // MemberwiseClone copies each field reference as is, so a field that points at an
            // object inside the copied hierarchy still points at the original's object, whereas
            // Unity redirects such references to the matching copies.
            var k = (Component)MemberwiseClone();
            k.gameObject = owner;
            k.awoken = k.started = false;
            return k;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject.live && awoken) Toggle(value);
            }
        }

        internal virtual void Toggle(bool on) { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override void Activate(bool on)
        {
            if (on)
            {
                if (!awoken)
                {
                    awoken = true;
                    Call("Awake");
                }
                if (enabled) Call("OnEnable");
            }
            else
            {
                EngineHost.StopCoroutines(this);
                if (enabled) Call("OnDisable");
            }
        }

        internal override void Toggle(bool on) { Call(on ? "OnEnable" : "OnDisable"); }

        internal override void Kill()
        {
            if (gameObject.live && enabled) Call("OnDisable");
            if (awoken) Call("OnDestroy");
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
            EngineHost.StopCoroutines(this);
            base.Kill();
        }

        // Runs a method of this script by name, private ones too; false when it has none.
        internal bool Call(string method, object arg = null)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                }
                methods[(GetType(), method)] = m;
            }
            if (m == null) return false;
            try
            {
                // A message method returning IEnumerator, such as a coroutine Start, is only
                // called here, so its body never runs; Unity starts such a method as a coroutine.
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        public void Invoke(string methodName, float time) { EngineHost.invokes.Add((this, methodName, Time.time + time)); }
        public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wake;
        internal int frame;

        // Runs to the next yield: WaitForSeconds waits that long, anything else one frame.
        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    EngineHost.coroutines.Remove(this);
                    return;
                }
            }
            catch (Exception e)
            {
                EngineHost.coroutines.Remove(this);
                Debug.LogError(e);
                return;
            }
            WaitForSeconds w = routine.Current as WaitForSeconds;
            // Unlike Unity, yielding a Coroutine or an IEnumerator does not wait for it to finish.
            wake = Time.time + (w == null ? 0f : w.seconds);
            frame = EngineHost.frame;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
            }
        }

        public Vector3 position
        {
            // Positions only add up here: parent rotation and scale are ignored, whereas Unity
            // applies both when converting between local and world space.
            get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform ? value - parentTransform.position : value; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A child by name or "a/b" path, inactive ones too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal void Attach(Transform newParent)
        {
            Detach();
            parentTransform = newParent;
            if (newParent) newParent.children.Add(this);
            gameObject.Refresh();
        }

        internal void Detach()
        {
            if (parentTransform) parentTransform.children.Remove(this);
            parentTransform = null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
    }

    /// <summary>
    /// The stand-in's own host loop (not Unity's API): runs frames at a fixed step, holds the
    /// registered resources and clears the scene for a fresh run.
    /// </summary>
    public static class EngineHost
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int frame;

        public static IEnumerable<GameObject> Roots { get { return objects.Where(o => o.inScene && !o.transform.parent).ToArray(); } }
        public static IDictionary<string, object> Prefs { get { return PlayerPrefs.values; } }

        // A GameObject registered here is a prefab: it leaves the scene until instantiated, so add
        // its components after registering it.
        public static void AddResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go)
            {
                go.inScene = false;
                go.Refresh();
            }
            resources[path] = asset;
        }

        // A step run once a frame until it returns false.
        public static void OnFrame(Func<bool> step) { tweens.Add(step); }

        public static void Run(float seconds)
        {
            for (int end = frame + (int)Math.Round(seconds / Step); frame < end;) Frame();
        }

        // Start (not for a script destroyed before it), Update, OnGUI, due Invokes and coroutines,
        // tweens, then the due Destroys.
        public static void Frame()
        {
            frame++;
            Time.time = frame * Step;
            // Only Start, Update and OnGUI are sent by this loop, OnGUI once a frame; Unity's own
            // loop also sends LateUpdate and may call OnGUI several times a frame.
            Each("Start", b => !b.started && !destroys.Any(d => d.time <= Time.time && (d.target == b || d.target == b.gameObject)) && (b.started = true));
            Each("Update", b => b.started);
            Each("OnGUI", b => b.started);
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.owner) i.owner.Call(i.method);
            }
            foreach (Coroutine c in coroutines.Where(c => c.frame < frame && c.wake <= Time.time).ToArray())
            {
                if (coroutines.Contains(c)) c.Step();
            }
            tweens.RemoveAll(t => !t());
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToArray())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
        }

        static void Each(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (go.live && b.enabled && !b.destroyed && when(b)) b.Call(message);
                }
            }
        }

        public static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            tweens.Clear();
            resources.Clear();
            frame = 0;
            Time.time = 0f;
        }

        internal static void Kill(Object target)
        {
            if (!target) return;
            if (target is GameObject go)
            {
                go.transform.Detach();
                go.Kill();
            }
            else if (target is Component c)
            {
                c.Kill();
                c.gameObject.components.Remove(c);
            }
            else target.destroyed = true;
        }

        internal static void StopCoroutines(MonoBehaviour b) { coroutines.RemoveAll(c => ReferenceEquals(c.owner, b)); }
    }
}
