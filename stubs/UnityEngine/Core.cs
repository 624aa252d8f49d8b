// Stand-in for the Unity engine: objects, components, hierarchy, lifecycle, Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
    public class Object {
        internal string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            if (ReferenceEquals(a, b)) return true;
            if (b is null) return !Alive(a);
            if (a is null) return !Alive(b);
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o) { if (Alive(o)) Engine.doomed.Add(o); }

        public static T Instantiate<T>(T original) where T : Object {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = Clone(src, map, pairs);
            foreach (var (from, to) in pairs) Copier.CopyFields(from, to, map);
            if (copy.activeSelf) Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs) {
            // The copy keeps the source's name here, whereas Unity gives an instantiated object
            // the source's name with "(Clone)" appended.
            var go = new GameObject(src.name) { activeSelf = src.activeSelf, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (Component c in src.comps.ToArray()) {
                if (c is Transform || c.destroyed) continue;
                Component n = go.Attach(c.GetType());
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.kids.ToArray()) {
                GameObject k = Clone(child.gameObject, map, pairs);
                k.transform._parent = go.transform;
                go.transform.kids.Add(k.transform);
            }
            return go;
        }
    }

    // Field copy for Instantiate, following what the Unity serializer keeps.
    static class Copier {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t) {
            if (cache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField))) && Serial(fi.FieldType))
                        list.Add(fi);
            return cache[t] = list.ToArray();
        }

        static bool UserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System");

        static bool Serial(Type t) {
            // Any struct counts as serialized here, while Unity keeps only structs marked
            // [Serializable] and its own built-in value types.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serial(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serial(t.GetGenericArguments()[0]);
            return UserSerializable(t);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map) {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
        }

        static object Copy(object v, Type declared, Dictionary<object, object> map) {
            if (typeof(UnityEventBase).IsAssignableFrom(declared))
                return v != null ? Activator.CreateInstance(v.GetType()) : declared.IsAbstract ? null : Activator.CreateInstance(declared);
            if (v == null || v is string || declared.IsPrimitive || declared.IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (v is Array a) {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), t.GetElementType(), map), i);
                return n;
            }
            if (v is IList l && t.IsGenericType) {
                var n = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                foreach (object x in l) n.Add(Copy(x, e, map));
                return n;
            }
            if (!UserSerializable(t)) return v;
            object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
            CopyFields(v, c, map);
            return c;
        }

        internal static void InitEvents(object o) {
            foreach (FieldInfo f in Fields(o.GetType()))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(o) == null)
                    f.SetValue(o, Activator.CreateInstance(f.FieldType));
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component>();
        public string tag = "Untagged";
        public RectTransform transform { get; }

        public GameObject(string name) {
            _name = name;
            Engine.objects.Add(this);
            // Every GameObject gets a RectTransform here, while Unity's constructor gives a plain
            // Transform.
            transform = (RectTransform)Attach(typeof(RectTransform));
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        internal Component Attach(Type t) {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            c.seq = ++Engine.seq;
            comps.Add(c);
            Engine.comps.Add(c);
            return c;
        }

        Component Add(Type t) {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) Add(r.m_Type0);
            Component c = Attach(t);
            Copier.InitEvents(c);
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component GetComponent(Type t) {
            foreach (Component c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            if (!includeInactive && !activeInHierarchy) return default;
            Component c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (Transform k in transform.kids) {
                T r = k.gameObject.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => !o.destroyed && o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object {
        internal GameObject go;
        internal long seq;
        internal bool awoken, started;
        public GameObject gameObject => go;
        public RectTransform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t._parent) {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform _parent;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent => _parent;
        public int childCount => kids.Count;
        public Transform GetChild(int i) => kids[i];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays) {
            bool was = gameObject.activeInHierarchy;
            _parent?.kids.Remove(this);
            _parent = p;
            p?.kids.Add(this);
            if (!was && gameObject.activeInHierarchy) Engine.Wake(gameObject);
        }

        public void SetAsLastSibling() {
            if (_parent is null) return;
            _parent.kids.Remove(this);
            _parent.kids.Add(this);
        }

        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.kids.FirstOrDefault(k => k.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform {
        public Vector2 pivot;
        public Vector2 anchoredPosition;
        /// <summary>
        /// Every rect has a fixed height of 100 and zero for all else, while Unity computes it from
        /// the anchors, size and parent.
        /// </summary>
        public Rect rect => new Rect { height = 100f };
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable message here, unlike Unity.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    sealed class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double wakeAt;
        internal long frame;
    }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.now + time, 0));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call(this, methodName, Time.now + time, repeatRate));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.owner == (object)this && c.method == methodName);

        public void StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Engine.routines.Add(c);
            Engine.Step(c);
        }
    }
}
