// Stands in for the Unity engine's API: UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool prefab;
        readonly Transform transform_;

        public GameObject() : this("New Game Object") { }

        // A new root object in the scene.
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            transform_ = new Transform();
            Attach(transform_);
            if (root) Runtime.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject_ = this;
            components.Add(c);
            Runtime.all.Add(c);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            Runtime.Refresh(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        // Self first, then the children depth-first; only objects active in hierarchy, as Unity does.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (var child in transform_.children)
            {
                T r = child.gameObject.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform_;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) Runtime.Sync(mb);
            return c;
        }

        // Sent to every MonoBehaviour of an active object (private methods too); an argument is passed to a
        // one-parameter method.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Runtime.Send(mb, methodName, value, true)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds a scene object by its path of names from a root ("Root/Child", a leading "/" allowed), active
        // or not; a plain name not matching a root is looked for anywhere, as Unity does.
        public static GameObject Find(string name)
        {
            // Unlike this stub, Unity's GameObject.Find returns only active objects, so a name
            // that finds an inactive object here gives null in Unity.
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var r in Runtime.roots)
            {
                if (r.destroyed || r.prefab || r.name != first) continue;
                if (slash < 0) return r;
                var t = r.transform.Find(path.Substring(slash + 1));
                if (t != null) return t.gameObject;
            }
            if (slash >= 0) return null;
            foreach (var r in Runtime.roots)
            {
                if (r.destroyed || r.prefab) continue;
                var t = FindDeep(r.transform, path);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static Transform FindDeep(Transform t, string name)
        {
            foreach (var c in t.children)
            {
                if (c.gameObject.name == name) return c;
                var r = FindDeep(c, name);
                if (r != null) return r;
            }
            return null;
        }
    }
}
