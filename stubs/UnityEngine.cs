// A plain stand-in for the Unity engine, written from the scripts' calls: only the members they
// use, plus the engine's own part of running them (Engine: the level's objects, the frame loop,
// messages, coroutines and the bit of 2D physics this level needs). It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

public enum KeyCode
{
    Space
}

public static class Input
{
    // Set by the host each frame: the horizontal axis (-1, 0 or 1) and whether Space went down.
    public static float horizontal;
    public static bool spaceDown;
    /// <summary>
    /// Returns the raw -1, 0 or 1 at once, like GetAxisRaw, whereas Unity's GetAxis eases keyboard
    /// input in and out.
    /// </summary>
    public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0f;
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Space && spaceDown;
}

public static class Time
{
    public static float deltaTime, time;
    public static int frameCount;
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

public static class Application
{
    /// <summary>
    /// Only sets Engine.quit, which the host loops check; Unity would close the running player
    /// instead.
    /// </summary>
    public static void Quit() => Engine.quit = true;
}

public class WaitForSeconds
{
    public float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class GameObject
{
    public string name;
    public string tag;
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public bool CompareTag(string tag) => this.tag == tag;
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    public void Translate(Vector3 translation) => position = position + translation;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

// A box, size in world units around the object's position.
public class Collider2D : Component
{
    public Vector2 size;
    public bool isTrigger;
}

public class Collider : Component
{
}

public class Collision2D
{
    public GameObject gameObject;
}

public class Collision
{
    public GameObject gameObject;
}

public class Animator : Component
{
    private Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value;
    /// <summary>
    /// A parameter never set throws here, while Unity's Animator logs a warning and returns 0.
    /// </summary>
    public float GetFloat(string name) => (float)parameters[name];
    public bool GetBool(string name) => (bool)parameters[name];
}

public class AudioSource : Component
{
    public bool isPlaying { get; private set; }
    /// <summary>
    /// Playback never ends on its own here; in Unity isPlaying turns false when a non-looping clip
    /// finishes.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class CanvasGroup : Component
{
    private float a = 1f;
    public float alpha { get => a; set => a = Math.Clamp(value, 0f, 1f); }
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Routine r = new Engine.Routine { e = routine };
        Engine.routines.Add(r);
        Engine.Advance(r);
    }

    public static T FindObjectOfType<T>() => Engine.All<T>().FirstOrDefault();
}

public static class Engine
{
    internal class Routine
    {
        public IEnumerator e;
        public float until;
        public int frame;
    }

    public static List<GameObject> objects = new List<GameObject>();
    public static bool quit;
    internal static List<Routine> routines = new List<Routine>();
    private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    // Starts a level from nothing; the host then lays out its objects.
    public static void Load()
    {
        objects.Clear();
        routines.Clear();
        contacts.Clear();
        quit = false;
        Time.time = 0f;
        Time.frameCount = 0;
    }

    public static void Frame(float deltaTime)
    {
        Time.frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        // Physics runs once per frame with the frame's time step, before Update; Unity steps 2D
        // physics on its own fixed time step.
        Physics();
        foreach (MonoBehaviour b in All<MonoBehaviour>())
        {
            Send(b, "Update");
        }
        foreach (Routine r in routines.ToArray())
        {
            if (r.frame < Time.frameCount && Time.time >= r.until)
            {
                Advance(r);
            }
        }
    }

    internal static void Advance(Routine r)
    {
        r.frame = Time.frameCount;
        if (!r.e.MoveNext())
        {
            routines.Remove(r);
            return;
        }
        r.until = r.e.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
    }

    internal static T[] All<T>() => objects.SelectMany(o => o.components).OfType<T>().ToArray();

    // Messages go by name to the scripts' own methods, public or private, exactly as named.
    private static void Send(MonoBehaviour b, string message, params object[] args)
    {
        b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    // Bodies fall and move by their velocity, rest on solid boxes, and get OnCollisionEnter2D
    // when that contact begins; a trigger box gets OnTriggerEnter2D when a body enters it.
    private static void Physics()
    {
        HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
        foreach (Rigidbody2D rb in All<Rigidbody2D>())
        {
            rb.velocity.y -= 9.81f * Time.deltaTime;
            rb.transform.Translate(new Vector3(rb.velocity.x, rb.velocity.y, 0f) * Time.deltaTime);
            Collider2D c = rb.GetComponent<Collider2D>();
            foreach (Collider2D other in All<Collider2D>().Where(o => o != c && Touching(c, o)))
            {
                if (!other.isTrigger)
                {
                    rb.transform.position.y = other.transform.position.y + (other.size.y + c.size.y) / 2f;
                    rb.velocity.y = 0f;
                }
                now.Add((c, other));
                if (contacts.Contains((c, other)))
                {
                    continue;
                }
                // Only one side gets the message here; Unity sends enter messages to scripts on
                // both objects.
                GameObject receiver = other.isTrigger ? other.gameObject : rb.gameObject;
                object arg = other.isTrigger ? c : new Collision2D { gameObject = other.gameObject };
                foreach (MonoBehaviour b in receiver.GetComponents<MonoBehaviour>())
                {
                    Send(b, other.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", arg);
                }
            }
        }
        contacts = now;
    }

    private static bool Touching(Collider2D a, Collider2D b)
    {
        Vector3 p = a.transform.position, q = b.transform.position;
        return Math.Abs(p.x - q.x) <= (a.size.x + b.size.x) / 2f && Math.Abs(p.y - q.y) <= (a.size.y + b.size.y) / 2f;
    }
}
