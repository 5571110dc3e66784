// Stand-in for the Unity engine (UnityEngine), which cannot be had here.
// Not Unity: a plain replacement with only the members this project calls, so its scripts build and run.
// Host is the stand-in's own frame loop, standing in for the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object {
    public virtual string name { get; set; }
    internal bool gone;
    internal virtual bool Gone => gone;
    static bool Live(Object o) => (object)o != null && !o.Gone;
    public static implicit operator bool(Object o) => Live(o);
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Live(a) && !Live(b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Copies only the original object's own components, each as a shallow MemberwiseClone, into a
    /// new root object; Unity also copies the object's children.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component {
        var source = original.gameObject.components;
        var clone = new GameObject(original.name + "(Clone)");
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (var c in source.Skip(1)) clone.Add((Component)c.MemberwiseClone());
        return (T)clone.components[source.IndexOf(original)];
    }

    /// <summary>
    /// Accepts only a GameObject and hides it at once, so passing a component throws on the cast;
    /// Unity removes a component passed to it and destroys at the end of the frame.
    /// </summary>
    public static void Destroy(Object o) {
        var go = (GameObject)o;
        go.SetActive(false);
        go.gone = true;
    }

    // One scene that is never unloaded: nothing to keep.
    public static void DontDestroyOnLoad(Object o) { }

    public static Object FindObjectOfType(Type type) =>
        Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
}

public class GameObject : Object {
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    // Of the component types, RectTransform is the one the stand-in takes: it makes a UI object.
    public GameObject(string name, params Type[] types) {
        this.name = name;
        Add(transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        Host.objects.Add(this);
    }

    public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component c) {
        c.gameObject = this;
        c.awake = c.started = false;
        components.Add(c);
        if (activeInHierarchy) c.Wake();
        return c;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// Only activation is reported; Unity also sends OnDisable when an object goes inactive, which
    /// this stub never does.
    /// </summary>
    public void SetActive(bool value) {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (!was && activeInHierarchy) Enable();
    }

    void Enable() {
        foreach (var c in components.ToList()) c.Wake();
        foreach (var t in transform.children.ToList()) if (t.gameObject.activeSelf) t.gameObject.Enable();
    }
}

public class Component : Object {
    internal bool awake, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    internal override bool Gone => gameObject.gone;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    internal void Wake() {
        if (!awake) { awake = true; Send("Awake"); }
        Send("OnEnable");
    }

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
}

public class MonoBehaviour : Component {
    List<(string method, float at, float rate)> invokes = new();
    List<(IEnumerator routine, int frame, float at)> routines = new();

    public static void print(object message) => Debug.Log(message);
    public void Invoke(string method, float delay) => InvokeRepeating(method, delay, -1);
    public void InvokeRepeating(string method, float delay, float rate) => invokes.Add((method, Time.time + delay, rate));

    /// <summary>
    /// Knows only WaitForSeconds and yields that wait one frame, and returns nothing; Unity returns
    /// a Coroutine and also waits on nested routines and its other yield instructions.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) {
        if (routine.MoveNext())
            routines.Add((routine, Time.frameCount, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }

    internal void Tick() {
        foreach (var i in invokes.ToList().Where(i => Time.time >= i.at)) {
            invokes.Remove(i);
            if (i.rate >= 0) invokes.Add((i.method, i.at + i.rate, i.rate));
            Send(i.method);
        }
        // Host ticks only active objects, so invokes and coroutines pause while their object is
        // inactive and resume later, whereas Unity stops a coroutine for good when its object is
        // deactivated.
        foreach (var r in routines.ToList().Where(r => Time.frameCount > r.frame && Time.time >= r.at)) {
            routines.Remove(r);
            StartCoroutine(r.routine);
        }
    }
}

public class Transform : Component {
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent { get; private set; }
    public Transform root => parent ? parent.root : this;
    public Transform GetChild(int index) => children[index];

    public Vector3 position {
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * new Vector3(1, 0, 0);

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);

    public void SetParent(Transform newParent, bool worldPositionStays = true) {
        var (p, r) = (position, rotation);
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays) (position, rotation) = (p, r);
    }
}

public class RectTransform : Transform {
    public Vector2 sizeDelta;
}

public class SerializeField : Attribute { }

public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 up => new(0, 1, 0);
    public float sqrMagnitude => ((N.Vector3)this).LengthSquared();
    public float magnitude => ((N.Vector3)this).Length();
    public Vector3 normalized => N.Vector3.Normalize(this);
    public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
    public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
    public static Vector3 operator *(Vector3 a, float f) => N.Vector3.Multiply(a, f);
    public static Vector3 operator *(float f, Vector3 a) => N.Vector3.Multiply(a, f);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Mathf.Clamp01(t));
    public static Vector3 Cross(Vector3 a, Vector3 b) => N.Vector3.Cross(a, b);
    public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a, b);

    public static float Angle(Vector3 a, Vector3 b) {
        float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
        return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public float sqrMagnitude => x * x + y * y;
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Quaternion {
    internal N.Quaternion q;
    internal Quaternion(N.Quaternion q) => this.q = q;
    public static Quaternion identity => new(N.Quaternion.Identity);

    // Turns about z, then x, then y.
    public static Quaternion Euler(Vector3 e) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));

    public Vector3 eulerAngles {
        get {
            Vector3 f = this * new Vector3(0, 0, 1), u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
        }
    }

    static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;

    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(new Vector3(-MathF.Asin(forward.normalized.y) * Mathf.Rad2Deg, MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0));

    public static Quaternion Inverse(Quaternion a) => new(N.Quaternion.Inverse(a.q));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
}

public struct Bounds {
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    public void Expand(float amount) => size += new Vector3(amount, amount, amount);

    public bool Contains(Vector3 point) {
        var d = N.Vector3.Abs(point - center) * 2;
        return d.X <= size.x && d.Y <= size.y && d.Z <= size.z;
    }

    public bool Intersects(Bounds other) => new Bounds(center, size + other.size).Contains(other.center);
}

public struct Color {
    public float r, g, b, a;
    public static Color green => new Color { g = 1, a = 1 };
    public static Color red => new Color { r = 1, a = 1 };
}

public static class Mathf {
    public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Abs(float f) => Math.Abs(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    public static int Clamp(int v, int min, int max) => Math.Clamp(v, min, max);
    public static float Clamp01(float v) => Math.Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public static class Random {
    static System.Random random = new System.Random();
    public static void InitState(int seed) => random = new System.Random(seed);
    public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
}

public static class Time {
    internal static double now;
    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Debug {
    public static bool isDebugBuild => true;
    public static void Log(object message) => Console.WriteLine(message);
    // The stand-in draws nothing.
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public static class PlayerPrefs {
    const string FileName = "playerprefs.txt";
    static Dictionary<string, string> prefs = System.IO.File.Exists(FileName)
        ? System.IO.File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
        : new();

    public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
    public static void SetString(string key, string value) => prefs[key] = value;
    public static int GetInt(string key) => int.TryParse(GetString(key), out int i) ? i : 0;
    public static void SetInt(string key, int value) => SetString(key, value.ToString());
    public static void Save() => System.IO.File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
    public static void DeleteAll() => prefs.Clear();
}

public static class Input {
    internal static Dictionary<string, float> axes = new();
    public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    // Stand-in only: the host sets what the player does.
    public static void SetAxis(string name, float value) => axes[name] = value;
    public static Touch[] touches { get; set; } = new Touch[0];
}

public struct Touch {
    public Vector2 position;
    public int fingerId;
    public TouchPhase phase;
}

public enum TouchPhase { Began, Moved }

public static class Screen {
    public static int width = 1280, height = 720;
    public static float dpi = 96;
}

// An overlay canvas: a UI object's world position is its screen point.
public static class RectTransformUtility {
    public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint) => worldPoint;
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 point) =>
        new Bounds(rect.position, rect.sizeDelta).Contains(new Vector3(point.x, point.y, rect.position.z));
}

public class Rigidbody : Component {
    public float mass = 1, drag, angularDrag = 0.05f;
    public bool useGravity = true;
    public Vector3 velocity, angularVelocity;
    Vector3 force, torque;

    public void AddForce(Vector3 f) => force += f;
    public void AddTorque(Vector3 t) => torque += t;

    public void AddForceAtPosition(Vector3 f, Vector3 point) {
        AddForce(f);
        AddTorque(Vector3.Cross(point - transform.position, f));
    }

    internal void Step(float dt) {
        var gravity = useGravity ? new Vector3(0, -9.81f, 0) : default;
        velocity = (velocity + (force * (1 / mass) + gravity) * dt) * (1 / (1 + drag * dt));
        // Torque is divided by the mass instead of by an inertia tensor as in Unity, and the stub
        // has no collision response at all.
        angularVelocity = (angularVelocity + torque * (dt / mass)) * (1 / (1 + angularDrag * dt));
        transform.position += velocity * dt;
        float angle = angularVelocity.magnitude * dt;
        if (angle > 0)
            transform.rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(angularVelocity.normalized, angle)) * transform.rotation;
        force = torque = default;
    }
}

// A collider's and a renderer's bounds: a box at the position, the size of the local scale.
public class Collider : Component {
    public bool isTrigger;
    public Bounds bounds => new(transform.position, transform.localScale);
}

public class MeshCollider : Collider { }
public class BoxCollider : Collider { }

public class MeshRenderer : Component {
    public Bounds bounds => new(transform.position, transform.localScale);
    /// <summary>
    /// True whenever the object is active; in Unity it is true only while some camera renders the
    /// object.
    /// </summary>
    public bool isVisible => gameObject.activeInHierarchy;
}

public class Camera : Component {
    public static Camera main =>
        Host.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
}

public class AudioSource : Component {
    public bool isPlaying { get; private set; }
    /// <summary>
    /// Stays true once played; in Unity it turns false when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
}

// Stand-in only: the frame loop that runs the one scene.
public static class Host {
    public static readonly List<GameObject> objects = new();
    static HashSet<(Collider, Collider)> touching = new();

    /// <summary>
    /// FixedUpdate and physics run exactly once per frame with the frame's dt; Unity runs them on a
    /// fixed timestep, as many times per frame as are due.
    /// </summary>
    public static void Frame(float dt) {
        Time.frameCount++;
        Time.now += dt;
        Time.deltaTime = dt;
        Each(c => { if (!c.started) { c.started = true; c.Send("Start"); } });
        Each(c => c.Send("FixedUpdate"));
        Each(c => (c as Rigidbody)?.Step(dt));
        Triggers();
        Each(c => c.Send("Update"));
        Each(c => (c as MonoBehaviour)?.Tick());
    }

    public static void Run(float seconds, float dt = 0.02f) {
        for (int i = (int)MathF.Round(seconds / dt); i > 0; i--) Frame(dt);
    }

    // Empties the scene: its objects are destroyed, and time and input start again.
    public static void Reset() {
        objects.ForEach(g => g.gone = true);
        objects.Clear();
        touching.Clear();
        Time.now = Time.frameCount = 0;
        Input.axes.Clear();
        Input.touches = new Touch[0];
    }

    static void Each(Action<Component> action) {
        foreach (var g in objects.ToList())
            foreach (var c in g.components.ToList())
                if (g.activeInHierarchy) action(c);
    }

    /// <summary>
    /// Sends only OnTriggerEnter, to every component, with no Rigidbody required; Unity also sends
    /// OnTriggerStay and OnTriggerExit and needs a Rigidbody on one of the two.
    /// </summary>
    static void Triggers() {
        var colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++) {
                var (a, b) = (colliders[i], colliders[j]);
                if (!(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                a.gameObject.components.ToList().ForEach(c => c.Send("OnTriggerEnter", b));
                b.gameObject.components.ToList().ForEach(c => c.Send("OnTriggerEnter", a));
            }
        touching = now;
    }
}
