// A plain stand-in for the Unity engine, not Unity: only the members that the game's scripts and
// the start call, each doing for them what the engine does. Engine.Frame runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Only the flag changes here; unlike Unity, this stub sends no OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(required.type.IsInstanceOfType))
                AddComponent(required.type);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        component.Send("Awake");
        return component;
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
}

public class RequireComponent(Type type) : Attribute
{
    public readonly Type type = type;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // Calls the script's own method of that name, private ones too, as the engine does.
    internal object Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    class Routine { public string name; public IEnumerator steps; public float until; }

    readonly List<Routine> routines = new();
    internal bool started;

    public void StartCoroutine(string methodName) => Begin(new Routine { name = methodName, steps = (IEnumerator)Send(methodName) });
    public void StartCoroutine(IEnumerator routine) => Begin(new Routine { steps = routine });
    public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);

    void Begin(Routine routine)
    {
        routines.Add(routine);
        Step(routine);
    }

    void Step(Routine routine)
    {
        if (!routine.steps.MoveNext())
            routines.Remove(routine);
        else
            routine.until = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
    }

    internal void Resume()
    {
        foreach (var routine in routines.ToArray())
            if (routines.Contains(routine) && Time.time >= routine.until)
                Step(routine);
    }
}

public record WaitForSeconds(float seconds);

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z);

public class Transform : Component
{
    /// <summary>
    /// Unlike Unity, a child's position here does not follow its parent when the parent moves.
    /// </summary>
    public Transform parent;
    public Vector3 position;
    public Vector3 eulerAngles;
    /// <summary>
    /// This stub adds the offset to the world position and ignores rotation, unlike Unity, whose
    /// Translate moves along the object's own axes by default.
    /// </summary>
    public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);
}

public static class Time
{
    public static float timeScale = 1;
    public static float deltaTime;
    public static float time;
}

public enum KeyCode { M = 109, N = 110, Q = 113, W = 119 }

public static class Input
{
    internal static string[] keys = [];
    public static bool GetKey(string name) => keys.Contains(name);
    public static bool GetKeyDown(KeyCode key) => GetKey(key.ToString().ToLower());
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
    public static void LoadLevel(int index) => SceneManager.LoadScene(index);
}

public class AudioClip : Object { }

public class AudioListener : Behaviour { }

public class AudioSource : Behaviour
{
    public void PlayOneShot(AudioClip clip)
    {
        // Where Unity would play audio, this stub prints the clip's name.
        if (Object.FindObjectsOfType<AudioListener>().Any(l => l.enabled))
            Console.WriteLine("sound: " + clip.name);
    }
}

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> bools = new();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size;

    internal bool Overlaps(BoxCollider2D other) =>
        Math.Abs(transform.position.x - other.transform.position.x) * 2 < size.x + other.size.x &&
        Math.Abs(transform.position.y - other.transform.position.y) * 2 < size.y + other.size.y;
}

// Stand-in only: the frame loop that the engine runs, driven by the start.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    static readonly HashSet<(Collider2D, Collider2D)> touching = new();
    static float fixedTime;

    // One frame of 1/60 s of scaled time, with these keys down.
    public static void Frame(params string[] keys)
    {
        if (SceneManager.loading >= 0)
        {
            objects.Clear();
            SceneManager.builders[SceneManager.loading]();
            SceneManager.loading = -1;
        }
        Input.keys = keys;
        float delta = Time.timeScale / 60;
        Time.time += delta;
        for (fixedTime += delta; fixedTime >= 0.02f; fixedTime -= 0.02f)
        {
            Time.deltaTime = 0.02f;
            Send("FixedUpdate");
            Triggers();
        }
        Time.deltaTime = delta;
        Send("Update");
        foreach (var script in Scripts())
            script.Resume();
        Input.keys = [];
    }

    static IEnumerable<MonoBehaviour> Scripts() =>
        objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray().Where(s => s.isActiveAndEnabled);

    static void Send(string message)
    {
        foreach (var script in Scripts())
        {
            if (!script.started)
                script.Send("Start");
            script.started = true;
            script.Send(message);
        }
    }

    /// <summary>
    /// Unlike Unity, this stub needs no Rigidbody2D and sends OnTriggerEnter2D only to scripts on
    /// the entering collider's object, not to the trigger's object.
    /// </summary>
    static void Triggers()
    {
        var colliders = Object.FindObjectsOfType<BoxCollider2D>();
        foreach (var collider in colliders)
            foreach (var trigger in colliders.Where(t => t.isTrigger && t != collider))
                if (!collider.Overlaps(trigger))
                    touching.Remove((collider, trigger));
                else if (touching.Add((collider, trigger)))
                    foreach (var script in collider.gameObject.components.OfType<MonoBehaviour>())
                        script.Send("OnTriggerEnter2D", trigger);
    }
}
