// Not a Unity API: the stand-in engine's player loop. The host program (or a test) builds a scene
// and calls RunFrame; this runs the scripts' messages in Unity's order: Start, FixedUpdate and the
// physics step, Update, Invoke, coroutines, engine components (animators, particles...),
// LateUpdate, end-of-frame coroutines, then destruction and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Engine components that advance with the frame loop implement this.</summary>
    public interface IEngineUpdate
    {
        /// <summary>After the scripts' FixedUpdate, each fixed step.</summary>
        void EngineFixedUpdate();
        /// <summary>After the scripts' Update, Invoke and coroutines, each frame.</summary>
        void EngineUpdate();
    }

    public static class Host
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_delayedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static int s_suspend;
        static string s_pendingScene;

        class PendingInvoke { public MonoBehaviour target; public string method; public float due; }
        static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();

        internal static string ActiveSceneName = "";

        /// <summary>Frames per second that RunFrame() without argument assumes.</summary>
        public const float FrameRate = 60f;

        // --- registry ------------------------------------------------------------------------

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static IEnumerable<GameObject> AllGameObjects() { return s_objects.ToArray(); }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_behaviours.Add(mb);
            RefreshActivation(c.gameObject);
        }

        internal static void Suspend() { s_suspend++; }
        internal static void Resume() { s_suspend--; }

        /// <summary>Brings every script below this object in line with its activity: Awake the first
        /// time its object is active, then OnEnable or OnDisable as it becomes live or not.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (s_suspend > 0 || go == null) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                if (active && !mb.m_awoken)
                {
                    mb.m_awoken = true;
                    Call(mb, "Awake", false);
                    if (!go.activeInHierarchy || mb.m_destroyed) continue;
                }
                bool live = go.activeInHierarchy && mb.m_enabled;
                if (live && !mb.m_onEnableSent)
                {
                    mb.m_onEnableSent = true;
                    Call(mb, "OnEnable", false);
                }
                else if (!live && mb.m_onEnableSent)
                {
                    mb.m_onEnableSent = false;
                    Call(mb, "OnDisable", false);
                }
                if (!go.activeInHierarchy) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                RefreshActivation(child.gameObject);
        }

        // --- frame loop ----------------------------------------------------------------------

        public static void RunFrame() { RunFrame(1f / FrameRate); }

        public static void RunFrame(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();

            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0f)
            {
                Time.BeginFixedStep();
                RunStarts();
                foreach (MonoBehaviour mb in Live()) Call(mb, "FixedUpdate", false);
                foreach (IEngineUpdate e in EngineComponents()) CallEngine(e.EngineFixedUpdate);
                RunCoroutines(Coroutine.Wait.FixedUpdate);
                Time.EndFixedStep();
            }

            RunStarts();
            foreach (MonoBehaviour mb in Live()) if (mb.m_started) Call(mb, "Update", false);
            RunInvokes();
            RunCoroutines(Coroutine.Wait.NextFrame);
            foreach (IEngineUpdate e in EngineComponents()) CallEngine(e.EngineUpdate);
            foreach (MonoBehaviour mb in Live()) if (mb.m_started) Call(mb, "LateUpdate", false);
            RunCoroutines(Coroutine.Wait.EndOfFrame);

            EndOfFrame();
            EngineHooks.EndFrame();
        }

        /// <summary>Runs frames for the given time in seconds (unscaled).</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds * FrameRate - 0.001f);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>OnApplicationPause(paused) to every live script, as the player sends it when the
        /// application goes to the background (true) and comes back (false).</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Live())
            {
                try { mb.CallByName("OnApplicationPause", paused, false); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>A script message; an exception is logged and the loop goes on, as in Unity.</summary>
        static void Call(MonoBehaviour mb, string message, bool startCoroutine)
        {
            try { mb.CallByName(message, null, startCoroutine); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void CallEngine(Action update)
        {
            try { update(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_onEnableSent && !mb.m_destroyed) yield return mb;
        }

        static IEnumerable<IEngineUpdate> EngineComponents()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    IEngineUpdate e = c as IEngineUpdate;
                    Behaviour b = c as Behaviour;
                    if (e != null && !c.m_destroyed && (b == null || b.enabled) && go.activeInHierarchy) yield return e;
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_started) continue;
                mb.m_started = true;
                Call(mb, "Start", true);
            }
        }

        static void RunCoroutines(Coroutine.Wait phase)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed) continue;
                foreach (Coroutine c in mb.m_coroutines.ToArray())
                {
                    if (!c.IsReady(phase)) continue;
                    try { c.Step(); }
                    catch (Exception e) { c.Stop(); Debug.LogException(e); }
                }
            }
        }

        // --- Invoke --------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_invokes.Add(new PendingInvoke { target = target, method = method, due = Time.time + Math.Max(0f, delay) });
        }
        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            s_invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            while (true)
            {
                PendingInvoke next = s_invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).FirstOrDefault();
                if (next == null) return;
                s_invokes.Remove(next);
                if (next.target.m_destroyed) continue;
                bool found;
                try { found = next.target.CallByName(next.method, null, true); }
                catch (Exception e) { Debug.LogException(e); continue; }
                if (!found)
                    Debug.LogError("Trying to Invoke method: " + next.target.GetType().Name + "." + next.method + " couldn't be called.");
            }
        }

        // --- destruction ---------------------------------------------------------------------

        internal static void QueueDestroy(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }
        internal static void DestroyLater(Object obj, float delay) { s_delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                        DisableForDestroy(mb);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                        if (mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy", false);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components) { c.m_destroyed = true; s_behaviours.Remove(c as MonoBehaviour); }
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the Transform component is not allowed."); return; }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    DisableForDestroy(mb);
                    if (mb.m_awoken) Call(mb, "OnDestroy", false);
                    s_behaviours.Remove(mb);
                }
                comp.gameObject.m_components.Remove(comp);
            }
            obj.m_destroyed = true;
        }

        static void DisableForDestroy(MonoBehaviour mb)
        {
            if (mb.m_onEnableSent && !mb.m_destroyed)
            {
                mb.m_onEnableSent = false;
                Call(mb, "OnDisable", false);
            }
            mb.StopAllCoroutines();
            CancelInvokes(mb, null);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform.m_children) Collect(c.gameObject, all);
        }

        static void EndOfFrame()
        {
            foreach (var d in s_delayedDestroys.ToArray())
                if (d.Value <= Time.time) { s_delayedDestroys.Remove(d); QueueDestroy(d.Key); }
            while (s_destroyQueue.Count > 0)
            {
                Object o = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        // --- scenes --------------------------------------------------------------------------

        /// <summary>Registers the code that builds a scene, as a scene file would.</summary>
        public static void RegisterScene(string name, Action build) { s_sceneBuilders[name] = build; }

        internal static void RequestSceneLoad(string name)
        {
            // An unregistered scene throws an ArgumentException in this stub, while Unity logs an
            // error that the scene could not be loaded and does not throw.
            if (!s_sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            s_pendingScene = name;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent == null && !go.m_dontDestroyOnLoad && !go.m_destroyed) DestroyNow(go);
            s_destroyQueue.Clear();
            ActiveSceneName = name;
            s_sceneBuilders[name]();
        }

        /// <summary>Forgets every object, invoke and pending destruction, and resets time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_delayedDestroys.Clear();
            s_pendingScene = null;
            ActiveSceneName = "";
            Time.ResetAll();
            EngineHooks.Reset();
        }
    }
}
