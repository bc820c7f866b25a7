// Stand-in for the Unity engine (there is no Unity here): objects, components, the frame loop with
// Awake/Start/Update and coroutines, scenes, input, audio state, PlayerPrefs and Android's Java bridge,
// with only the members that the game, the example host and the tests call. Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects are searched here, so a component type finds nothing; Unity returns the
        /// matching components.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => GameObject.Active().Where(type.IsInstanceOfType).ToArray();

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        /// <summary>
        /// Takes effect at once and leaves child objects alone; Unity destroys at the end of the
        /// frame, children included.
        /// </summary>
        public static void Destroy(Object target)
        {
            target.destroyed = true;
            if (target is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Active().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(g => g.tag == tag).ToArray();
        internal static List<GameObject> Active() => all.Where(g => g.activeInHierarchy).ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
        }

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // What the engine itself does each frame; the host calls Frame and, in tests, Reset.
    public static class Engine
    {
        internal class Coroutine { public MonoBehaviour owner; public IEnumerator routine; public float at; }
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext())
                coroutine.at = Time.time + ((WaitForSeconds)coroutine.routine.Current).seconds;
            else
                coroutines.Remove(coroutine);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManagement.SceneManager.LoadPending();
            Input.NextFrame();

            var behaviours = GameObject.Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled && b.started))
                Call(behaviour, "Update");

            // Coroutines end only with a destroyed owner; Unity also stops them when the object is
            // deactivated.
            coroutines.RemoveAll(c => c.owner.destroyed);
            foreach (var coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && coroutine.at <= Time.time + 0.0001f)
                    Resume(coroutine);
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        public static void Reset()
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            SceneManagement.SceneManager.scenes.Clear();
            Time.time = 0;
            Application.quitting = false;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Exact float comparison, where Unity treats vectors closer than about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Ignores its angles and returns an all-zero quaternion, not the rotation Unity builds.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, isPlaying, paused;

        /// <summary>
        /// Only flags change: no sound plays, loop is ignored, and isPlaying stays true after a
        /// clip would have ended, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 1;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(
            (position.x - transform.position.x) / (2 * orthographicSize * aspect) + 0.5f,
            (position.y - transform.position.y) / (2 * orthographicSize) + 0.5f,
            position.z - transform.position.z);
    }

    public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static void Press(KeyCode key) => pressed.Add(key);
        /// <summary>
        /// A key given to Press shows as down only during the next Frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string identifier = "com.DefaultCompany.PackMan";
        public static bool quitting;

        public static void Quit() => quitting = true;
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    // Kept in a small file outside the repo, so that settings survive a restart; tests point path elsewhere.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".packman-prefs");

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>
        /// Each SetInt rewrites the file at once; Unity may hold the value until PlayerPrefs.Save
        /// or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class SpaceAttribute : Attribute { }
    public class HideInInspectorAttribute : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // Android's Java bridge as on a device: each call prints its class, method and arguments.
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className) => this.className = className;

        public override string ToString() => className;

        public void Call(string method, params object[] args) => Console.WriteLine("android: " + className + "." + method + "(" + string.Join(", ", args) + ")");

        /// <summary>
        /// Returns the same bridge object cast to T, so a non-object result type such as int
        /// throws; on Android the Java method's result is returned.
        /// </summary>
        public T Call<T>(string method, params object[] args)
        {
            Call(method, args);
            return (T)(object)this;
        }

        public T GetStatic<T>(string field) => typeof(T) == typeof(string)
            ? (T)(object)(className + "." + field)
            : (T)(object)new AndroidJavaObject(className + "." + field);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    // The host registers the build's scenes in order; a load takes effect at the end of the frame.
    public static class SceneManager
    {
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int? pending;

        public static int sceneCountInBuildSettings => scenes.Count;
        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));
        public static void LoadScene(int index) => pending = index;

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = new Scene { name = scenes[pending.Value].name, buildIndex = pending.Value };
            pending = null;
            GameObject.all.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
            scenes[active.buildIndex].build();
        }
    }
}
