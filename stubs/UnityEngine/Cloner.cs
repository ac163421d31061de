// Part of the stand-in engine: Instantiate's copy of a hierarchy, the way Unity serializes it.
// Scripts: public and [SerializeField] fields are copied (not static, readonly or [NonSerialized]);
// engine components: every field of their own class that is not [NonSerialized]. References to
// objects inside the copied hierarchy point at the copies; [Serializable] classes, arrays and lists
// are copied deeply; UnityEvents come fresh (listeners added at run time are not copied); other
// values keep what the clone's field initialisers gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies in two passes: CloneObject first builds the whole tree and records each original and
    /// its copy in the map, and only then are fields copied, so a reference to any object of the
    /// tree resolves to its copy. Placing the root happens while Host is suspended, and activation
    /// is refreshed afterwards.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Host.Suspend();
            GameObject root;
            try
            {
                root = CloneObject(srcRoot, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component src = pair.Key as Component;
                    if (src != null && !(src is Transform)) CopyComponent(src, (Component)pair.Value, map);
                    RectTransform rt = pair.Key as RectTransform;
                    if (rt != null) CopyFields(typeof(RectTransform), rt, pair.Value, map, true);
                }
                Transform t = root.transform;
                if (parent != null)
                {
                    t.m_parent = parent;
                    parent.m_children.Add(t);
                    if (worldSpace)
                    {
                        t.position = srcRoot.transform.position;
                        t.rotation = srcRoot.transform.rotation;
                    }
                }
                else
                {
                    t.localPosition = srcRoot.transform.position;
                    t.localRotation = srcRoot.transform.rotation;
                    t.localScale = srcRoot.transform.lossyScale;
                }
                if (place != null) place(t);
            }
            finally { Host.Resume(); }
            Host.RefreshActivation(root);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform st = src.transform;
            if (st is RectTransform) go.AddComponent(typeof(RectTransform));
            Transform t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            for (int i = 1; i < src.m_components.Count; i++)
            {
                Component sc = src.m_components[i];
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_gameObject = go;
                go.m_components.Add(c);
                Host.ComponentAdded(c);
                map[sc] = c;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.m_parent = t;
                t.m_children.Add(childCopy.transform);
            }
            return go;
        }

        static readonly Assembly s_engine = typeof(Object).Assembly;

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Behaviour b = src as Behaviour;
            if (b != null) ((Behaviour)dst).m_enabled = b.m_enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                CopyFields(t, src, dst, map, t.Assembly == s_engine);
        }

        static void CopyFields(Type t, object src, object dst, Dictionary<Object, Object> map, bool allFields)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsNotSerialized || f.IsInitOnly && !allFields) continue;
                if (!allFields && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                object value;
                if (TryCopy(f.GetValue(src), f.FieldType, map, out value, 0)) f.SetValue(dst, value);
            }
        }

        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> map, out object result, int depth)
        {
            result = null;
            if (typeof(Delegate).IsAssignableFrom(declared)) return false;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(declared))
            {
                if (v == null) return false;
                result = Activator.CreateInstance(v.GetType(), true);
                return true;
            }
            // A null that is neither an engine object nor an array is not written, so the copy
            // keeps its initialiser's value; Unity's serializer instead gives an empty string, an
            // empty list or a new instance of a serializable class.
            if (v == null) return typeof(Object).IsAssignableFrom(declared) || declared.IsArray;
            Object uo = v as Object;
            if (uo != null)
            {
                Object mapped;
                result = map.TryGetValue(uo, out mapped) ? mapped : uo;
                return true;
            }
            Type vt = v.GetType();
            // Any value type is copied as it stands, even a struct without [Serializable], which
            // Unity's serializer leaves out.
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) { result = v; return true; }
            if (depth > 8) return false;
            Array arr = v as Array;
            if (arr != null)
            {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    if (TryCopy(arr.GetValue(i), et, map, out e, depth + 1)) copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v)
                {
                    object e;
                    copy.Add(TryCopy(item, et, map, out e, depth + 1) ? e : null);
                }
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(vt))
            {
                object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    CopyFields(t, v, copy, map, t.Assembly == s_engine);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
