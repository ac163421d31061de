// Stand-in for Unity's MonoBehaviour: the script base with its message methods found by name,
// Invoke by method name and coroutines, all run by the frame loop in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_onEnableSent, m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        // --- calling script methods by name --------------------------------------------------

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (s_methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            s_methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named method of this script, with the value when it takes one; a method
        /// returning IEnumerator starts as a coroutine. False when the script has no such method.</summary>
        internal bool CallByName(string methodName, object value, bool startCoroutines)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try { result = m.Invoke(this, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && startCoroutines) StartCoroutine(routine);
            return true;
        }

        // --- Invoke --------------------------------------------------------------------------

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
        /// <summary>
        /// Unity also has a CancelInvoke() with no argument that cancels every pending Invoke on
        /// the script; this stub has only the named form.
        /// </summary>
        public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }

        // --- coroutines ----------------------------------------------------------------------

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            c.Step();
            return c;
        }
        /// <summary>
        /// Unity also lets a coroutine be stopped by its IEnumerator or by method name; this stub
        /// stops only through the returned Coroutine.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.Stop();
        }
    }
}
