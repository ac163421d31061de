// The host's small tools for laying out a scene in code the way a scene file would: objects and
// components, serialized fields set by name, and the calls a scene stores on UI events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers to make objects and components and to fill their serialized fields.
/// </summary>
public static class Kit
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static readonly List<KeyValuePair<GameObject, bool>> s_roots = new List<KeyValuePair<GameObject, bool>>();

    /// <summary>
    /// A scene root. It is built inactive, so no script wakes before every serialized field is set;
    /// ActivateRoots then wakes the roots in the order they were made, as a scene load does.
    /// </summary>
    public static GameObject Root(string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        s_roots.Add(new KeyValuePair<GameObject, bool>(go, active));
        return go;
    }

    public static void ActivateRoots()
    {
        List<KeyValuePair<GameObject, bool>> roots = new List<KeyValuePair<GameObject, bool>>(s_roots);
        s_roots.Clear();
        foreach (KeyValuePair<GameObject, bool> root in roots)
        {
            if (root.Value && root.Key != null)
            {
                root.Key.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A child object at a local position.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static GameObject Obj(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        return Obj(name, parent.transform, x, y);
    }

    /// <summary>
    /// A child object that starts inactive.
    /// </summary>
    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds a component. For the game's scripts, the serialized fields that Unity never leaves
    /// null (events, lists, arrays, strings and serializable classes) are given empty values, as
    /// a scene file would.
    /// </summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        T c = typeof(Transform).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        if (c == null)
        {
            c = go.AddComponent<T>();
        }
        if (c is MonoBehaviour && !IsEngineType(typeof(T)))
        {
            FillSerialized(c);
        }
        return c;
    }

    /// <summary>
    /// The component of that type, added when missing.
    /// </summary>
    public static T Get<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : Add<T>(go);
    }

    static bool IsEngineType(Type type)
    {
        return type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
    }

    static void FillSerialized(object target)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
#pragma warning disable SYSLIB0050 // [NonSerialized] is what Unity's serializer honours too
                if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
#pragma warning restore SYSLIB0050
                {
                    continue;
                }
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                object value = EmptyValue(f.FieldType);
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }
    }

    static object EmptyValue(Type type)
    {
        if (type == typeof(string))
        {
            return string.Empty;
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
        {
            return null;
        }
        bool serializableClass = type.IsDefined(typeof(SerializableAttribute), false)
            || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        if (serializableClass && type.GetConstructor(Type.EmptyTypes) != null)
        {
            return Activator.CreateInstance(type);
        }
        return null;
    }

    /// <summary>
    /// Sets a field of any visibility by name, as the inspector does for serialized fields.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null)
            {
                f.SetValue(target, value is IList && f.FieldType.IsArray ? ToArray((IList)value, f.FieldType.GetElementType()) : value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// Reads a field of any visibility by name.
    /// </summary>
    public static object Field(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null)
            {
                return f.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    static Array ToArray(IList list, Type element)
    {
        Array a = Array.CreateInstance(element, list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            a.SetValue(list[i], i);
        }
        return a;
    }

    public static List<T> List<T>(params T[] items)
    {
        return new List<T>(items);
    }

    /// <summary>
    /// A layer mask holding the named layers.
    /// </summary>
    public static LayerMask Mask(params string[] layers)
    {
        LayerMask mask = new LayerMask();
        mask.value = LayerMask.GetMask(layers);
        return mask;
    }

    /// <summary>
    /// A curve through the points, straight between them.
    /// </summary>
    public static AnimationCurve Curve(params float[] timeValuePairs)
    {
        Keyframe[] keys = new Keyframe[timeValuePairs.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1]);
        }
        for (int i = 0; i < keys.Length; i++)
        {
            float inSlope = i > 0 ? Slope(keys[i - 1], keys[i]) : (keys.Length > 1 ? Slope(keys[0], keys[1]) : 0f);
            float outSlope = i < keys.Length - 1 ? Slope(keys[i], keys[i + 1]) : inSlope;
            keys[i].inTangent = inSlope;
            keys[i].outTangent = outSlope;
        }
        return new AnimationCurve(keys);
    }

    static float Slope(Keyframe a, Keyframe b)
    {
        return (b.value - a.value) / (b.time - a.time);
    }

    // --- engine parts: colliders, bodies, renderers, sound, particles, animation ----------------

    /// <summary>
    /// A box collider of that size whose centre is at (cx, cy) from the object.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, float cx = 0f, float cy = 0f, bool trigger = true)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(cx, cy);
        box.isTrigger = trigger;
        return box;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger = true)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    public static EdgeCollider2D Edge(GameObject go, params Vector2[] points)
    {
        EdgeCollider2D edge = go.AddComponent<EdgeCollider2D>();
        edge.points = points;
        return edge;
    }

    /// <summary>
    /// A kinematic body: the object moves itself, the body only makes its colliders report
    /// trigger contacts.
    /// </summary>
    public static Rigidbody2D Body(GameObject go)
    {
        return go.AddComponent<Rigidbody2D>();
    }

    public static SpriteRenderer Sprite(GameObject go, float w = 1f, float h = 1f)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Blank(go.name, w, h);
        return renderer;
    }

    /// <summary>
    /// A blank placeholder sprite of that size in world units.
    /// </summary>
    public static Sprite Blank(string name, float w = 1f, float h = 1f)
    {
        return new Sprite(name, new Vector2(w, h));
    }

    public static ParticleSystem Particles(GameObject go, float duration, bool playOnAwake = false)
    {
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        particles.duration = duration;
        particles.startLifetime = duration;
        particles.loop = false;
        particles.playOnAwake = playOnAwake;
        return particles;
    }

    /// <summary>
    /// An audio source with a silent placeholder clip of that length.
    /// </summary>
    public static AudioSource Sound(GameObject go, string clipName, float length, bool loop = false)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = AudioClip.Create(clipName, length);
        source.loop = loop;
        source.playOnAwake = loop;
        return source;
    }

    /// <summary>
    /// An animator with placeholder clips, as the animator controller asset would give.
    /// </summary>
    public static Animator Anim(GameObject go)
    {
        return Get<Animator>(go);
    }

    /// <summary>
    /// A clip started by a trigger, with events (time, method) sent to the object's scripts.
    /// </summary>
    public static Animator OnTrigger(Animator animator, string trigger, float length, params (float time, string function)[] events)
    {
        string clip = trigger;
        animator.AddClip(clip, length, events);
        animator.MapTrigger(trigger, clip);
        return animator;
    }

    /// <summary>
    /// A clip started when a bool parameter takes that value.
    /// </summary>
    public static Animator OnBool(Animator animator, string parameter, bool value, float length, params (float time, string function)[] events)
    {
        string clip = parameter + (value ? "On" : "Off");
        animator.AddClip(clip, length, events);
        animator.MapBool(parameter, value, clip);
        return animator;
    }

    /// <summary>
    /// A clip with one event carrying a parameter (as an int, float or string argument).
    /// </summary>
    public static Animator OnTriggerWithArgument(Animator animator, string trigger, float length, float time, string function, object argument)
    {
        animator.AddClip(trigger, length);
        animator.AddClipEvent(trigger, time, function, argument);
        animator.MapTrigger(trigger, trigger);
        return animator;
    }

    /// <summary>
    /// A Spine skeleton with placeholder animations: name, length and events (time, event name);
    /// the first one plays from the start, looping.
    /// </summary>
    public static Spine.Unity.SkeletonAnimation Skeleton(GameObject go, params SpineAnim[] animations)
    {
        Spine.Unity.SkeletonAnimation skeleton = go.AddComponent<Spine.Unity.SkeletonAnimation>();
        foreach (SpineAnim a in animations)
        {
            skeleton.SetAnimationData(a.name, a.length, a.events);
        }
        // The starting animation set in the inspector: the first one, looping.
        if (animations.Length > 0)
        {
            skeleton.loop = true;
            Set(skeleton, "_animationName", animations[0].name);
        }
        return skeleton;
    }

    public struct SpineAnim
    {
        public string name;
        public float length;
        public (float time, string eventName)[] events;

        public SpineAnim(string name, float length, params (float time, string eventName)[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events;
        }
    }

    /// <summary>
    /// Adds to a UI event the call a scene file would store on it (see SceneCalls).
    /// </summary>
    public static void OnEvent(GameObject eventOwner, Component target, string method, object argument = null)
    {
        SceneCalls calls = Get<SceneCalls>(eventOwner);
        SceneCalls.Call call = new SceneCalls.Call();
        call.target = target;
        call.method = method;
        call.argument = argument == null ? null : argument.ToString();
        calls.calls.Add(call);
        calls.Join(call);
    }
}

/// <summary>
/// Stands in for the persistent calls a scene or prefab file stores on a Button's onClick or a
/// Toggle's onValueChanged (target object and method name, chosen in the inspector). They are kept
/// as serialized data, so Instantiate copies them with the prefab, and are live from the load, as a
/// scene file's are.
/// </summary>
public class SceneCalls : MonoBehaviour
{
    [Serializable]
    public class Call
    {
        public Component target;
        public string method;
        public string argument;
    }

    public List<Call> calls = new List<Call>();

    /// <summary>
    /// The calls of a scene object are joined as the scene is laid out, so they answer before any
    /// script wakes (a parent's Awake setting a toggle); a prefab's clone joins its own on waking.
    /// </summary>
    [NonSerialized]
    bool _joined;

    void Awake()
    {
        if (!_joined)
        {
            foreach (Call call in calls)
            {
                Join(call);
            }
        }
    }

    public void Join(Call call)
    {
        _joined = true;
        Button button = GetComponent<Button>();
        Toggle toggle = GetComponent<Toggle>();
        if (button != null)
        {
            button.onClick.AddListener(() => Run(call, null));
        }
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(value => Run(call, value));
        }
    }

    static void Run(Call call, object dynamicValue)
    {
        if (call.target == null)
        {
            return;
        }
        // The method of that name taking nothing, or one value: the stored argument (a string
        // here) or the event's own value.
        MethodInfo method = null;
        for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                ParameterInfo[] parameters = m.GetParameters();
                bool fits = call.argument != null
                    ? parameters.Length == 1 && parameters[0].ParameterType == typeof(string)
                    : parameters.Length == 0 || (parameters.Length == 1 && dynamicValue != null && parameters[0].ParameterType.IsInstanceOfType(dynamicValue));
                if (m.Name == call.method && fits)
                {
                    method = m;
                    break;
                }
            }
        }
        if (method == null)
        {
            throw new MissingMethodException(call.target.GetType().Name, call.method);
        }
        object[] args = null;
        if (method.GetParameters().Length == 1)
        {
            args = new[] { call.argument != null ? call.argument : dynamicValue };
        }
        try
        {
            method.Invoke(call.target, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }
}
