// Stand-in for Unity, which no registry serves: only the members that the game's scripts (src/) and
// the start (example/) call, and a player loop (Player) that does the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal bool destroyed;
    public string name;

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

    public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Component =>
        all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    /// <summary>
    /// Destruction takes effect at once here, children first, while Unity waits until after the
    /// current frame's updates.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        foreach (GameObject child in all.Where(g => ReferenceEquals(g.transform.parent, obj.transform)).ToList())
        {
            Destroy(child);
        }
        obj.components.ForEach(c => c.destroyed = true);
        obj.destroyed = true;
        all.Remove(obj);
    }

    public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool kept;
    public string tag;
    public bool activeSelf = true;
    public Transform transform;

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public GameObject gameObject => this;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { name = name, gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() where T : Component =>
        all.Where(g => g.activeInHierarchy && g.transform.IsChildOf(transform)).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour { internal bool awoken, started; }

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion localRotation;
    public Vector3 forward = new Vector3(0, 0, 1);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        // The parent's rotation and scale are ignored here, unlike Unity, where position goes
        // through the parent's full transform.
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public bool IsChildOf(Transform other) => ReferenceEquals(this, other) || parent != null && parent.IsChildOf(other);
    public void LookAt(Transform target) => forward = (target.position - position).normalized;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3();
    public static Vector3 one => new Vector3(1, 1, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// A zero vector gives NaN here, while Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized => this / magnitude;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);

    // A critically damped spring towards target.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
        float omega = 2 / smoothTime;
        float x = omega * Time.deltaTime;
        float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
        Vector3 change = current - target;
        Vector3 temp = (velocity + change * omega) * Time.deltaTime;
        velocity = (velocity - temp * omega) * decay;
        return target + (change + temp) * decay;
    }
}

public struct Quaternion { public static Quaternion identity => new Quaternion(); }

public class Camera : Behaviour { public static Camera main => FindObjectOfType<Camera>(); }

public enum KeyCode { None, Escape }

public static class Input
{
    internal static bool mouseDown;
    internal static KeyCode keyDown;
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetKeyDown(KeyCode key) => key == keyDown;
}

/// <summary>
/// The arguments are dropped here, unlike Unity's Rect, which keeps them.
/// </summary>
public struct Rect { public Rect(float x, float y, float width, float height) { } }

public struct Color { public static Color white => new Color(); }

public enum TextAnchor { UpperCenter }

public class GUIStyleState { public Color textColor; }

public class GUIStyle
{
    public int fontSize;
    public TextAnchor alignment;
    public GUIStyleState normal = new GUIStyleState();
}

public class GUISkin
{
    Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
    public GUIStyle GetStyle(string name) => styles.TryGetValue(name, out GUIStyle style) ? style : styles[name] = new GUIStyle();
}

public static class GUI
{
    public static GUISkin skin = new GUISkin();
    // What the last frame drew: labels as they are, buttons as [text].
    public static List<string> drawn = new List<string>();
    internal static string pressed;

    /// <summary>
    /// Returns true when the text equals the label given to Frame, not on a mouse click inside the
    /// rectangle as in Unity.
    /// </summary>
    public static bool Button(Rect position, string text, GUIStyle style = null)
    {
        drawn.Add("[" + text + "]");
        return text == pressed;
    }

    public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
}

public class Rigidbody : Component { }

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public static List<string> played = new List<string>();

    public void PlayOneShot(AudioClip clip)
    {
        played.Add(clip.name);
        Console.WriteLine("sound: " + clip.name);
    }
}

/// <summary>
/// Fixed at one sixtieth here, while Unity gives each frame's measured time.
/// </summary>
public static class Time { public static float deltaTime => 1f / 60; }

public static class Screen { public static int width = 960, height = 640; }

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Application
{
    public static string persistentDataPath = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LockBoxes");
    public static bool quit;
    /// <summary>
    /// Only sets the flag that the start's read loop checks; Unity closes the player.
    /// </summary>
    public static void Quit() => quit = true;
}

// The engine's part: one call of Frame is one frame. Reset starts an empty world.
public static class Player
{
    public static void Reset()
    {
        Object.all.ToList().ForEach(Object.Destroy);
        AudioSource.played.Clear();
        Application.quit = false;
    }

    /// <summary>
    /// Awake runs here at the next frame for each script not yet woken, while Unity calls it as
    /// soon as the component is added. OnGUI runs once per frame here, while Unity may call it
    /// several times.
    /// </summary>
    public static void Frame(GameObject clicked = null, string pressed = null, KeyCode key = KeyCode.None)
    {
        MonoBehaviour script;
        while ((script = Scripts().FirstOrDefault(s => !s.awoken)) != null)
        {
            script.awoken = true;
            Call(script, "Awake");
        }
        while ((script = Scripts().FirstOrDefault(s => !s.started)) != null)
        {
            script.started = true;
            Call(script, "Start");
        }
        Input.mouseDown = clicked != null;
        Input.keyDown = key;
        GUI.pressed = pressed;
        Scripts().Where(s => s.gameObject == clicked).ToList().ForEach(s => Call(s, "OnMouseOver"));
        Scripts().ForEach(s => Call(s, "Update"));
        GUI.drawn.Clear();
        Scripts().ForEach(s => Call(s, "OnGUI"));
        Input.mouseDown = false;
        Input.keyDown = KeyCode.None;
    }

    // The enabled scripts of active objects, in the order they were made.
    static List<MonoBehaviour> Scripts() => Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled).ToList();

    static void Call(MonoBehaviour script, string method)
    {
        if (script != null && script.gameObject.activeInHierarchy && script.enabled)
        {
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }
}
