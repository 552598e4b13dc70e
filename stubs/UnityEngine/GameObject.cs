// Stand-in for Unity's GameObject: components, activation, layer and tag, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefab;
        internal SceneData sceneData;   // meaningful on roots

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneData = Host.CurrentScene;
            Host.objects.Add(this);
            transform = (Transform)Host.Create(this, typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, while Unity only takes 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get { for (var t = transform; (object)t != null; t = t.parentT) if (!t.go.active) return false; return true; }
        }
        internal GameObject Root { get { var t = transform; while ((object)t.parentT != null) t = t.parentT; return t.go; } }
        internal bool InWorld => !Root.prefab;
        public Scene scene => new Scene(Root.sceneData);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.UpdateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return type == transform.GetType() ? transform : ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = Host.Create(this, type);
            Serial.Defaults(c, 0);
            Host.Added(c);
            return c;
        }
        // a RectTransform takes the place of the plain Transform, keeping the hierarchy
        Transform ReplaceTransform(Type type)
        {
            Transform old = transform, n = (Transform)Host.Create(this, type);
            components.Remove(n);
            components[0] = n;
            Host.components.Remove(old);
            n.localPosition = old.localPosition; n.localRotation = old.localRotation; n.localScale = old.localScale;
            n.parentT = old.parentT;
            n.children = old.children;
            foreach (var c in n.children) c.parentT = n;
            if ((object)n.parentT != null) n.parentT.children[n.parentT.children.IndexOf(old)] = n;
            old.destroyed = true;
            return transform = n;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        List<Component> InChildren(Type type, bool includeInactive, List<Component> r = null)
        {
            r = r ?? new List<Component>();
            if (!includeInactive && !activeInHierarchy) return r;
            r.AddRange(components.Where(type.IsInstanceOfType));
            foreach (var t in transform.children) t.go.InChildren(type, includeInactive, r);
            return r;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; (object)t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c) return c;
            return default;
        }

        // for the built-in components: a message with arguments to the live components of this object
        internal void Message(string method, params object[] args)
        {
            foreach (var c in components.ToArray()) if (c.on) c.Send(method, args);
        }
    }
}
