// Stand-in for Unity's GameObject: components, activity, tag and layer, and look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_gameObject = this;
            m_components.Add(t);
            Host.Register(this);
            foreach (Type c in components)
                if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_components[0]; } }
        /// <summary>
        /// Any int is stored as the layer in this stub; Unity accepts only a layer in the range 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as the tag in this stub; Unity accepts only tags defined in the
        /// project and reports an error for any other.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool CompareTag(string t) { return m_tag == t; }

        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf) return false;
                Transform p = transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            m_activeSelf = value;
            Host.RefreshActivation(this);
        }

        // --- components ---------------------------------------------------------------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                Transform old = transform;
                RectTransform rt = new RectTransform();
                rt.m_gameObject = this;
                rt.CopyFrom(old);
                m_components[0] = rt;
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_components.Where(c => c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            CollectInChildren(this, type, includeInactive, result);
            return result.ToArray();
        }
        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.m_components.Where(type.IsInstanceOfType));
            foreach (Transform child in go.transform.m_children.ToArray())
                CollectInChildren(child.gameObject, type, includeInactive, result);
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    result.AddRange(t.gameObject.m_components.OfType<T>());
            return result.ToArray();
        }

        // --- messages -----------------------------------------------------------------------

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in m_components.OfType<MonoBehaviour>().ToArray())
            {
                try { received |= mb.CallByName(methodName, value, true); }
                catch (Exception e) { received = true; Debug.LogException(e); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        // --- finding ------------------------------------------------------------------------

        /// <summary>By name, or by path ("/Root/Child" or "Root/Child"); active objects only.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string rootName = path.Split('/')[0];
                foreach (GameObject go in Host.AllGameObjects())
                {
                    if (go.transform.m_parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    if (path == rootName) return go;
                    Transform found = go.transform.Find(path.Substring(rootName.Length + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return Host.AllGameObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any string is matched as it stands in this stub; Unity throws a UnityException for a
            // tag that is not defined in the project.
            return Host.AllGameObjects().Where(go => go.m_tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
