// Stand-in for Unity's Object, Component, Behaviour and ScriptableObject: Unity null, messages, destroy, find, instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string _name = "";
        internal bool destroyed, destroyQueued;

        public string name
        {
            get => this is Component c && (object)c.go != null ? c.go.name : _name;
            set { if (this is Component c && (object)c.go != null) c.go.name = value; else _name = value; }
        }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => o == null ? Dead(this) : ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        internal static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Unity messages: found by name (private and inherited too); a message may take the given arguments or none
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo Find(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
            if (m == null && argc > 0) m = Find(type, name, 0);
            return methods[(type, name, argc)] = m;
        }
        internal void Send(string message, params object[] args)
        {
            var m = Find(GetType(), message, args.Length);
            if (m == null) return;
            var r = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
            if (r is IEnumerator e && this is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        public static void Destroy(Object obj)
        {
            // Unlike Unity, which logs an error when asked to destroy a Transform, this stub
            // returns without any message.
            if (Dead(obj) || obj.destroyQueued || obj is Transform) return;
            obj.destroyQueued = true;
            Host.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.go;
            if (go != null) go.transform.root.gameObject.sceneData = Host.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        public static Object[] FindObjectsOfType(Type type)
        {
            // Asking for Object here yields only live GameObjects, whereas Unity also returns
            // loaded components and assets. Any other type that is not a component, such as a
            // ScriptableObject subclass, gives an empty array here, while Unity returns its loaded
            // instances.
            if (type == typeof(GameObject) || type == typeof(Object))
                return Host.objects.FindAll(g => !g.destroyed && g.InWorld && g.activeInHierarchy).ToArray();
            var r = new List<Object>();
            foreach (var c in Host.components)
                if (type.IsInstanceOfType(c) && !c.destroyed && c.go.InWorld && c.go.activeInHierarchy) r.Add(c);
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Serial.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serial.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Serial.Clone(original, null, t => { t.position = position; t.rotation = rotation; });
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, on, started, held;   // Awake sent; OnEnable in force; Start sent; waiting for its scene/copy to wake
        public Component() { go = Host.creating; }
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Host.Sync(this); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var s = (ScriptableObject)Activator.CreateInstance(type, true);
            Serial.Defaults(s, 0);
            s.Send("Awake");
            s.Send("OnEnable");
            return s;
        }
    }

    // Unity's serialization as the game sees it: empty values for null fields, and copies for Instantiate
    static class Serial
    {
        static readonly HashSet<Type> bases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };
        static readonly Dictionary<(Type, bool), List<FieldInfo>> cache = new Dictionary<(Type, bool), List<FieldInfo>>();

        // all = every instance field (built-in components); else what Unity serializes (public or [SerializeField])
        static List<FieldInfo> Fields(Type type, bool all)
        {
            if (cache.TryGetValue((type, all), out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; !bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (all || f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copyable(f.FieldType))
                        list.Add(f);
            return cache[(type, all)] = list;
        }
        static bool Plain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool Copyable(Type t)
        {
            var e = Element(t);
            if (e != null) return Element(e) == null && Copyable(e);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t);
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        internal static void Defaults(object o, int depth)
        {
            foreach (var f in Fields(o.GetType(), false))
            {
                if (f.GetValue(o) != null || f.FieldType.IsValueType) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (Element(t) != null) f.SetValue(o, Activator.CreateInstance(t));
                else if (Plain(t) && depth < 7) { var v = New(t); Defaults(v, depth + 1); f.SetValue(o, v); }
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                    return na;
                case IList l when Element(v.GetType()) != null:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Copy(x, map));
                    return nl;
            }
            if (v.GetType().IsValueType) return v;
            var n = New(v.GetType());
            CopyFields(v, n, false, map);
            return n;
        }
        static void CopyFields(object src, object dst, bool all, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType(), all)) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        // Instantiate: copy the hierarchy (components created held), copy fields with references remapped, then wake all
        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            if (!(original is GameObject) && !(original is Component))
            {   // an asset: ScriptableObjects as serialized, built-in assets field by field
                var s = (Object)New(original.GetType());
                s.name = original.name + "(Clone)";
                bool so = original is ScriptableObject;
                CopyFields(original, s, !so, new Dictionary<Object, Object> { { original, s } });
                if (!so) return s;
                Defaults(s, 0);
                s.Send("Awake");
                s.Send("OnEnable");
                return s;
            }
            var root = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            Host.hold++;
            try
            {
                var copy = CopyTree(root, parent, map, pairs);
                copy.name = root.name + "(Clone)";
                place?.Invoke(copy.transform);
                foreach (var (a, b) in pairs)
                {
                    CopyFields(a, b, !(a is MonoBehaviour), map);
                    if (a is Behaviour ab) ((Behaviour)b)._enabled = ab._enabled;
                    Defaults(b, 0);
                }
                return map[original];
            }
            finally { Host.Release(); }
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g.active = src.active;
            if (src.transform.GetType() != typeof(Transform)) g.AddComponent(src.transform.GetType());
            Transform s = src.transform, t = g.transform;
            map[src] = g;
            map[s] = t;
            pairs.Add((s, t));
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (parent != null) t.SetParent(parent, false);
            foreach (var c in src.components)
                if (!(c is Transform)) { var n = Host.Create(g, c.GetType()); map[c] = n; pairs.Add((c, n)); Host.Added(n); }
            foreach (var child in s.children) CopyTree(child.gameObject, t, map, pairs);
            return g;
        }
    }
}
