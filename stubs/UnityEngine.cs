// Stand-in of the Unity engine (UnityEngine); Host plays the engine's own part and is no Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    // A critically damped spring over Time.deltaTime.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        float omega = 2f / MathF.Max(0.0001f, smoothTime), k = omega * Time.deltaTime;
        float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
        Vector3 offset = current - target, temp = (currentVelocity + offset * omega) * Time.deltaTime;
        currentVelocity = (currentVelocity - temp * omega) * decay;
        Vector3 result = target + (offset + temp) * decay;
        if (Dot(target - current, result - target) > 0) { result = target; currentVelocity = zero; }
        return result;
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new(r.x, r.y, r.z);
    }
    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion LookRotation(Vector3 forward)
    {
        float yaw = MathF.Atan2(forward.x, forward.z) / 2, pitch = -MathF.Asin(forward.y / forward.magnitude) / 2;
        return new Quaternion(0, MathF.Sin(yaw), 0, MathF.Cos(yaw)) * new Quaternion(MathF.Sin(pitch), 0, 0, MathF.Cos(pitch));
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public enum LogType { Error, Log, Exception }

public interface ILogHandler
{
    void LogFormat(LogType logType, Object context, string format, params object[] args);
    void LogException(Exception exception, Object context);
}

public class Logger : ILogHandler
{
    public ILogHandler logHandler;
    public Logger() => logHandler = this;
    public void LogFormat(LogType logType, Object context, string format, params object[] args) => Console.WriteLine(format, args);
    public void LogException(Exception exception, Object context) => Console.WriteLine(exception);
}

public static class Debug
{
    public static Logger unityLogger { get; internal set; } = new();
    public static void Log(object message) => unityLogger.logHandler.LogFormat(LogType.Log, null, "{0}", message);
    public static void LogError(object message) => unityLogger.logHandler.LogFormat(LogType.Error, null, "{0}", message);
}

public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent; }

public class Object
{
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o is not null && (o as GameObject ?? (o as Component)?.gameObject)?.destroyed != true;

    // Copies the object with its components' public and serialized fields.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The clone is always active and gets no child transforms, unlike Unity, which clones the
        // whole hierarchy with its active state and remaps fields that point into the original
        // onto the clone.
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.SetPositionAndRotation(position, rotation);
        foreach (var from in original.components.Skip(1))
        {
            var to = copy.Attach((Component)Activator.CreateInstance(from.GetType(), true));
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Host.All | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, f.GetValue(from));
        }
        foreach (var c in copy.components) Host.Wake(c);
        return copy;
    }

    /// <summary>
    /// Only the object's own activeSelf is checked, unlike Unity, which also leaves out objects
    /// whose parents are inactive.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => Host.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();

    public static void Destroy(GameObject obj)
    {
        // Destruction is immediate and sends OnDisable but no OnDestroy, and children stay. Unity
        // destroys at the end of the frame, calls OnDestroy and removes the children too.
        foreach (var c in obj.components) Host.Disable(c);
        obj.destroyed = true;
        Host.objects.Remove(obj);
    }
}

public class ScriptableObject : Object { }
public class Texture2D : Object { }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool destroyed;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Host.objects.Add(this);
    }

    internal Component Attach(Component c) { c.gameObject = this; components.Add(c); return c; }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
        var c = Attach((Component)Activator.CreateInstance(type, true));
        Host.Wake(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        activeSelf = value;
        // Activating an already active object calls OnEnable again on enabled components, and
        // children are untouched. In Unity an unchanged state calls nothing, and deactivation
        // covers the hierarchy.
        foreach (var c in components.ToList()) if (value) Host.Wake(c); else Host.Disable(c);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    internal bool awake, started, live;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class Transform : Component
{
    Transform _parent;
    Vector3 localPosition;
    Quaternion localRotation = Quaternion.identity;

    // A new parent keeps the world pose; moving a parent moves its children.
    public Transform parent
    {
        get => _parent;
        set { var (p, r) = (position, rotation); _parent = value; SetPositionAndRotation(p, r); }
    }
    public Transform root => _parent == null ? this : _parent.root;
    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
        set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
    }
    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 forward => rotation * Vector3.forward;
    public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.rotation = rotation; this.position = position; }
}

public class Behaviour : Component
{
    bool _enabled = true;
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (!value) Host.Disable(this);
            else if (awake) Host.Wake(this);
        }
    }
}

public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

public class MonoBehaviour : Behaviour
{
    internal readonly List<(float due, IEnumerator routine)> routines = new();
    public void Invoke(string methodName, float time) => routines.Add((Time.time + time, Call(methodName)));
    IEnumerator Call(string methodName) { Host.Call(this, methodName); yield break; }
    public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);
}

/// <summary>
/// No physics runs: velocities are stored but never move the object, unlike Unity's simulated
/// Rigidbody.
/// </summary>
public class Rigidbody : Component
{
    public bool isKinematic;
    public Vector3 linearVelocity, angularVelocity;
}

public class Collider : Component { public virtual bool enabled { get; set; } = true; }
public class CharacterController : Collider { }
public class Camera : Behaviour { }

public struct ContactPoint { public Vector3 point; }

public class Collision
{
    readonly ContactPoint contact;
    public Collision(Collider collider, Vector3 point) { this.collider = collider; contact.point = point; }
    public Collider collider { get; }
    public ContactPoint GetContact(int index) => contact;
}

public class ParticleSystem : Component
{
    public float duration = 5f;
    float startTime;
    void Awake() => startTime = Time.time;
    /// <summary>
    /// This only compares the time since Awake with duration, while Unity's IsAlive reports whether
    /// particles remain.
    /// </summary>
    public bool IsAlive() => Time.time - startTime < duration;
}

public static class Host
{
    internal static readonly List<GameObject> objects = new();
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Reset()
    {
        objects.Clear();
        Time.time = Time.deltaTime = 0;
        Debug.unityLogger = new Logger();
        Unity.Netcode.NetworkManager.Singleton = new Unity.Netcode.NetworkManager();
        XR.Management.XRGeneralSettings.Instance = null;
        Unity.Multiplayer.MultiplayerRolesManager.ActiveMultiplayerRoleMask = Unity.Multiplayer.MultiplayerRoleFlags.ClientAndServer;
    }

    // Sets a serialized field by name, as scene loading does.
    public static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(field, All) is { } f) { f.SetValue(target, value); return; }
    }

    public static void Frame(float deltaTime = 0.02f)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var scripts = objects.ToList().SelectMany(o => o.components).ToList();
        foreach (var c in scripts.Where(Running).Where(c => !c.started)) { c.started = true; Call(c, "Start"); }
        // Due coroutines and Invoke calls run before Update, whereas Unity resumes yield null and
        // WaitForSeconds after Update.
        foreach (var m in scripts.OfType<MonoBehaviour>())
            foreach (var r in m.routines.Where(r => r.due <= Time.time).ToList())
                if (Running(m)) { m.routines.Remove(r); Step(m, r.routine); }
        foreach (var c in scripts.Where(Running)) Call(c, "Update");
        foreach (var c in scripts.Where(Running)) Call(c, "LateUpdate");
    }

    public static void Collide(GameObject obj, Collider other, Vector3 point)
    {
        // Only running components get the message, while Unity also sends collision events to
        // disabled scripts.
        foreach (var c in obj.components.ToList().Where(Running)) Call(c, "OnCollisionEnter", new Collision(other, point));
    }

    static bool Running(Component c) => c.live && (c is not Behaviour b || b.enabled);

    internal static void Wake(Component c)
    {
        if (!c.gameObject.activeSelf) return;
        if (!c.awake) { c.awake = true; Call(c, "Awake"); }
        if (c is not Behaviour b || b.enabled) { c.live = true; Call(c, "OnEnable"); }
    }

    internal static void Disable(Component c)
    {
        if (c.live) Call(c, "OnDisable");
        c.live = false;
    }

    internal static void Step(MonoBehaviour m, IEnumerator routine)
    {
        if (routine.MoveNext()) m.routines.Add((Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0.0001f), routine));
    }

    internal static void Call(Component c, string method, params object[] args)
    {
        var m = c.GetType().GetMethod(method, All, args.Select(a => a.GetType()).ToArray());
        try { m?.Invoke(c, args); }
        catch (TargetInvocationException e) { Debug.unityLogger.logHandler.LogException(e.InnerException, c); }
    }
}

public delegate void UnityAction<T>(T arg);

// UnityEngine.Events' event, kept here.
public class UnityEvent<T>
{
    readonly List<UnityAction<T>> listeners = new();
    public void AddListener(UnityAction<T> call) => listeners.Add(call);
    public void RemoveListener(UnityAction<T> call) => listeners.Remove(call);
    public void Invoke(T arg) { foreach (var l in listeners.ToList()) l(arg); }
}
