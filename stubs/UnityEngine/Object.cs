// Stand-in for the Unity engine (UnityEngine): objects, components, the scene tree and the lifecycle the
// engine runs (Awake, OnEnable, Start, Update, OnDisable, OnDestroy). Not the engine; just enough to run the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        private string objectName;

        public virtual string name
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = IsNull(_a);
            bool bNull = IsNull(_b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _o)
        {
            return !IsNull(_o);
        }

        public override bool Equals(object _o)
        {
            return _o is Object && this == (Object)_o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object ShallowCopy()
        {
            return (Object)this.MemberwiseClone();
        }

        private static bool IsNull(Object _o)
        {
            return ReferenceEquals(_o, null) || _o.destroyed;
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            if (_original is Component)
            {
                GameObject copy = ((Component)(object)_original).gameObject.Clone();
                return (T)(object)copy.GetComponent(_original.GetType());
            }
            // An Object that is neither a component nor a game object, such as a Material or a
            // Mesh, fails this cast with InvalidCastException. Unity clones any Object.
            return (T)(object)((GameObject)(object)_original).Clone();
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            Object copy = Instantiate(_original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = _position;
            t.rotation = _rotation;
            return copy;
        }

        public static void Destroy(Object _o)
        {
            // The object is destroyed at once, so every null check fails right after this call.
            // Unity's Destroy waits until the end of the current frame.
            DestroyImmediate(_o);
        }

        public static void DestroyImmediate(Object _o)
        {
            if (IsNull(_o))
            {
                return;
            }
            GameObject go = _o as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                return;
            }
            // A component is only flagged: it stays in its object's list, and neither OnDisable
            // nor OnDestroy runs. Unity calls both before it removes the component.
            _o.destroyed = true;
        }

        public static Object FindObjectOfType(Type _type)
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(_type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal List<Component> components = new List<Component>();

        private bool active = true;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            this.name = _name;
            All.Add(this);
            this.AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform)this.components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return this.active; }
        }

        public bool activeInHierarchy
        {
            get { return this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool _value)
        {
            if (this.active != _value)
            {
                Lifecycle.ChangeHierarchy(this, () => this.active = _value);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            // RequireComponent attributes on the type are ignored here. Unity adds the required
            // components as well.
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.gameObject = this;
            this.components.Add(c);
            if (this.activeInHierarchy)
            {
                Lifecycle.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)this.GetComponent(typeof(T));
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && _type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return this.transform.GetComponentsInChildren<T>(_includeInactive);
        }

        // Reaches the components only while the object is active in the hierarchy.
        public void SendMessage(string _methodName, object _value = null)
        {
            if (!this.activeInHierarchy)
            {
                return;
            }
            // A method that no component has is skipped without a word. Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (Component c in this.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Lifecycle.Call(c, _methodName, _value);
                }
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in this.transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Tree())
                {
                    yield return go;
                }
            }
        }

        internal void DestroyTree()
        {
            List<GameObject> tree = new List<GameObject>(this.Tree());
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    if (go.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled && c.awoken)
                    {
                        Lifecycle.Call(c, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    if (c.awoken)
                    {
                        Lifecycle.Call(c, "OnDestroy", null);
                    }
                    c.destroyed = true;
                }
                go.destroyed = true;
                All.Remove(go);
            }
            this.transform.parent = null;
        }

        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = this.CloneInto(null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component)
                {
                    Lifecycle.Remap((Component)pair.Value, map);
                }
            }
            foreach (GameObject go in copy.Tree())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Lifecycle.Awaken(c);
                    }
                }
            }
            return copy;
        }

        private GameObject CloneInto(Transform _parent, Dictionary<Object, Object> _map)
        {
            GameObject copy = (GameObject)this.MemberwiseClone();
            copy.name = _parent == null ? this.name + "(Clone)" : this.name;
            copy.components = new List<Component>();
            All.Add(copy);
            _map[this] = copy;
            foreach (Component c in this.components)
            {
                // Each copy keeps every field of its original, including private and
                // non-serialized ones. Unity's Instantiate copies only serialized fields, so
                // scripts that keep private state can behave differently after cloning.
                Component cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                cc.awoken = false;
                cc.started = false;
                copy.components.Add(cc);
                _map[c] = cc;
            }
            Transform t = copy.transform;
            t.children = new List<Transform>();
            t.parentTransform = _parent;
            if (_parent != null)
            {
                _parent.children.Add(t);
            }
            foreach (Transform child in this.transform.children)
            {
                child.gameObject.CloneInto(t, _map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        internal bool started;

        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool _includeInactive = false)
        {
            T[] all = this.GetComponentsInChildren<T>(_includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in this.gameObject.Tree())
            {
                if (_includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (!c.destroyed && c is T)
                        {
                            list.Add((T)(object)c);
                        }
                    }
                }
            }
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                if (this.isEnabled == value)
                {
                    return;
                }
                this.isEnabled = value;
                if (this.awoken && this.gameObject.activeInHierarchy)
                {
                    Lifecycle.Call(this, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
    }

    public class WaitForEndOfFrame
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            Coroutine co = new Coroutine { routine = _routine };
            if (_routine.MoveNext())
            {
                Lifecycle.coroutines.Add(co);
            }
            return co;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type _type)
        {
        }
    }

    // The engine's part of the loop: the host calls Frame() once a frame.
    public static class Lifecycle
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Frame()
        {
            foreach (Component c in Running())
            {
                if (!c.started)
                {
                    c.started = true;
                    Call(c, "Start", null);
                }
            }
            foreach (Component c in Running())
            {
                if (c.started)
                {
                    Call(c, "Update", null);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                // Whatever a coroutine yields is ignored: WaitForEndOfFrame, a wait in seconds or
                // a nested routine all resume at the next Frame. Unity waits as the yielded value
                // asks.
                if (!co.routine.MoveNext())
                {
                    coroutines.Remove(co);
                }
            }
        }

        // Unloads the scene: every object is destroyed and no coroutine goes on.
        public static void UnloadScene()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                Object.DestroyImmediate(go);
            }
            coroutines.Clear();
        }

        // The enabled behaviours on active objects, as they stand now.
        private static IEnumerable<Component> Running()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c.awoken && go.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void Awaken(Component _c)
        {
            if (_c.awoken || _c.destroyed)
            {
                return;
            }
            _c.awoken = true;
            Call(_c, "Awake", null);
            if (_c is Behaviour && ((Behaviour)_c).enabled && !_c.destroyed && _c.gameObject.activeInHierarchy)
            {
                Call(_c, "OnEnable", null);
            }
        }

        internal static void ChangeHierarchy(GameObject _root, Action _change)
        {
            List<GameObject> tree = new List<GameObject>(_root.Tree());
            List<bool> before = tree.ConvertAll(go => go.activeInHierarchy);
            _change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i])
                {
                    continue;
                }
                foreach (Component c in tree[i].components.ToArray())
                {
                    if (now && !c.awoken)
                    {
                        Awaken(c);
                    }
                    else if (c is Behaviour && ((Behaviour)c).enabled && c.awoken && !c.destroyed)
                    {
                        Call(c, now ? "OnEnable" : "OnDisable", null);
                    }
                }
            }
        }

        internal static void Call(Component _c, string _name, object _value)
        {
            Type type = _c.GetType();
            string key = type.FullName + "." + _name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == _name && candidate.GetParameters().Length <= 1)
                        {
                            m = candidate;
                            break;
                        }
                    }
                }
                methods[key] = m;
            }
            if (m != null)
            {
                try
                {
                    m.Invoke(_c, m.GetParameters().Length == 0 ? null : new object[] { _value });
                }
                catch (TargetInvocationException e)
                {
                    // The script's exception is rethrown to the caller, so one failing Start or
                    // Update ends this Frame for every later component. Unity logs the exception
                    // and carries on.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static void Remap(Component _c, Dictionary<Object, Object> _map)
        {
            for (Type t = _c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields that hold an Object directly are pointed at the copies.
                    // References inside arrays or lists keep pointing at the originals, whereas
                    // Unity remaps those too.
                    Object value = f.GetValue(_c) as Object;
                    Object copy;
                    if (!ReferenceEquals(value, null) && _map.TryGetValue(value, out copy))
                    {
                        f.SetValue(_c, copy);
                    }
                }
            }
        }
    }
}
