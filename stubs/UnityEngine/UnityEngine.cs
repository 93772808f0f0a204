// A plain stand-in for the Unity engine, not Unity itself: only what the scripts in src/Assets/Scripts call,
// with a frame loop (Engine.Frame), coroutines, scenes and input. No renderer and no collision detection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class CreateAssetMenuAttribute : Attribute { public string menuName; }

public class Object
{
    public virtual string name { get; set; }
    internal bool dead;
    internal virtual bool Dead => dead;

    public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// The copy is always active and gets no children, and its components are shallow field copies,
    /// unlike Unity, which keeps the original's active state and clones its whole hierarchy.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name) { tag = original.tag, transform = { position = position, rotation = rotation } };
        foreach (var c in original.components.Skip(1))
        {
            var k = (Component)c.MemberwiseClone();
            k.gameObject = copy;
            copy.components.Add(k);
        }
        return copy;
    }

    /// <summary>
    /// Destroy takes effect at once here, while Unity finishes it after the current Update loop; a
    /// destroyed component also still counts as alive while its GameObject lives, unlike Unity,
    /// which removes it.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        if (t > 0) { Engine.doomed.Add((obj, Time.time + t)); return; }
        obj.dead = true;
        if (obj is GameObject g) Engine.objects.Remove(g);
    }

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal List<Component> components = new();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    // Calls the method of that name on every script of this object, private ones too.
    public void SendMessage(string methodName, params object[] args)
    {
        // A method no script has is skipped silently here, while Unity's default options log an
        // error for a message with no receiver.
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, args);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    internal override bool Dead => gameObject.Dead;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector2 position;
    public Quaternion rotation;
    public Transform parent;
    public IEnumerator GetEnumerator() => Engine.objects.Select(g => g.transform).Where(t => t.parent == this).GetEnumerator();
}

public class Coroutine
{
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal float due;
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { routine = routine, owner = this };
        Resume(c);
        return c;
    }
    public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);

    internal void Resume(Coroutine c)
    {
        if (!c.routine.MoveNext()) return;
        c.due = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
        Engine.routines.Add(c);
    }
    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
}

// The frame loop: whoever runs the game calls Frame once a frame.
public static class Engine
{
    internal static List<GameObject> objects = new();
    internal static List<Coroutine> routines = new();
    internal static List<(Object obj, float due)> doomed = new();
    internal static int? sceneToLoad;

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started)) { b.started = true; b.Call("Start"); }
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started)) if (b != null) b.Call("Update");
        foreach (var c in routines.ToList())
            if (c.due <= Time.time && routines.Remove(c) && c.owner != null) c.owner.Resume(c);
        foreach (var r in Object.FindObjectsOfType<Rigidbody2D>()) r.transform.position += r.velocity * Time.deltaTime;
        foreach (var d in doomed.ToList())
            if (d.due <= Time.time && doomed.Remove(d)) Object.Destroy(d.obj);
        Input.pressed.Clear();
        Input.released.Clear();
        if (sceneToLoad is int index)
        {
            sceneToLoad = null;
            foreach (var g in objects.ToList()) Object.Destroy(g);
            routines.Clear();
            doomed.Clear();
            SceneManagement.SceneManager.scenes[index]();
        }
    }
}

public static class Time
{
    public static float deltaTime = .02f, time;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> pressed = new(), released = new();
    /// <summary>
    /// An axis that is not set gives 0 in this stub, unlike Unity, which throws; the value is not
    /// smoothed either.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
    public static bool GetButtonUp(string buttonName) => released.Contains(buttonName);
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float dx = target.x - current.x, dy = target.y - current.y, d = MathF.Sqrt(dx * dx + dy * dy);
        return d <= maxDistanceDelta ? target : new(current.x + dx / d * maxDistanceDelta, current.y + dy / d * maxDistanceDelta);
    }
}

public struct Quaternion
{
    public static Quaternion identity => new();
}

public class ScriptableObject : Object { }
public class AudioSource : Component
{
    public bool isPlaying;
    public void Play() => isPlaying = true;
}
public class Material : Object { public Vector2 mainTextureOffset; }
public class Renderer : Component { public Material material = new(); }
public class Rigidbody2D : Component { public Vector2 velocity; }
public class Collider2D : Component { }
public class Collision2D
{
    public Collider2D collider;
    public GameObject gameObject => collider.gameObject;
}
