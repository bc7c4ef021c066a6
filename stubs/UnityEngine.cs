// Stand-in for the Unity engine (UnityEngine), which is not here and is not rebuilt: the members that the
// game's scripts call, plus the few that the start needs to play Unity's part (PlayerLoop.RunFrame,
// Application.Quit, PlayerPrefs.UseFile, Input.SetTouch, Camera.WorldToScreenPoint, FindObjectsOfType).
// Messages are found by name, as Unity does; positions ignore a parent's rotation and scale, and
// colliders are plain circles.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// In this stub the copy keeps the original's name; Unity adds "(Clone)" to it.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = original.Copy(parent);
            if (copy.activeInHierarchy)
            {
                copy.Wake();
            }
            return copy;
        }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) => PlayerLoop.destroying.Add((GameObject)obj);

        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool destroyed;

        /// <summary>
        /// In this stub any string can be set; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public bool activeSelf { get; private set; } = true;

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
            {
                (component as Behaviour)?.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Switching off sends no OnDisable in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            if (activeInHierarchy)
            {
                Wake();
            }
        }

        // Awake and OnEnable for this object and its active children, once it is active in the hierarchy.
        internal void Wake()
        {
            foreach (Component component in components.ToArray())
            {
                (component as Behaviour)?.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Wake();
                }
            }
        }

        internal void Send(string message, params object[] args)
        {
            foreach (Component component in components.ToArray())
            {
                component.Send(message, args);
            }
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component component in components.Skip(1))
            {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Unload()
        {
            destroyed = true;
            all.Remove(this);
            transform.SetParent(null);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Unload();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name => gameObject.name;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        // A Unity message: the method of that name, public or not, if the script has one.
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is Behaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled)
            {
                Send("OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutine.running.Remove(routine);
    }

    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        float resumeAt;
        bool atEndOfFrame;

        // Runs at once up to its first yield, as in Unity.
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            running.Add(this);
            Step();
        }

        void Step()
        {
            if (!routine.MoveNext())
            {
                running.Remove(this);
                return;
            }
            frame = PlayerLoop.frameCount;
            atEndOfFrame = routine.Current is WaitForEndOfFrame;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        // null and WaitForSeconds resume in a later frame; WaitForEndOfFrame at the end of this one.
        // A coroutine whose object is no longer active stops, as in Unity.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy)
                {
                    running.Remove(c);
                }
                else if (running.Contains(c) && c.atEndOfFrame == endOfFrame && (endOfFrame || (PlayerLoop.frameCount > c.frame && Time.time >= c.resumeAt)))
                {
                    c.Step();
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // Unity's frame: triggers, Start once before the first Update, Update, coroutines, then destruction.
    public static class PlayerLoop
    {
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        internal static int frameCount;

        public static void RunFrame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            Collider2D.SendTriggers();
            Behaviour[] live = Object.FindObjectsOfType<Behaviour>();
            foreach (Behaviour behaviour in live)
            {
                if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (Behaviour behaviour in live)
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Update");
                }
            }
            Coroutine.Resume(false);
            Coroutine.Resume(true);
            foreach (GameObject gameObject in destroying)
            {
                gameObject.Unload();
            }
            destroying.Clear();
            Input.EndFrame();
        }

        internal static void Clear()
        {
            GameObject.all.Clear();
            Coroutine.running.Clear();
            destroying.Clear();
            Collider2D.touching.Clear();
        }
    }

    public static class Application
    {
        // OnApplicationQuit to every active object, then the scene is gone, as when the game's process ends.
        public static void Quit()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    gameObject.Send("OnApplicationQuit");
                }
            }
            PlayerLoop.Clear();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Vector3 localScale = Vector3.one;

        public Vector3 eulerAngles;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// In this stub the angles add up without wrapping, while Unity's eulerAngles read back
        /// within 0 to 360.
        /// </summary>
        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
    }

    // A circle of radius units, scaled with its object's localScale.x.
    public class Collider2D : Behaviour
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public float radius = 0.5f;

        float worldRadius => radius * Mathf.Abs(transform.localScale.x);

        public bool OverlapPoint(Vector2 point) =>
            enabled && gameObject.activeInHierarchy && Distance(transform.position, point) < worldRadius;

        static float Distance(Vector2 a, Vector2 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        // OnTriggerEnter2D to both objects, once, when two enabled colliders begin to overlap.
        internal static void SendTriggers()
        {
            // In this stub any two enabled colliders trigger, with no Rigidbody2D or isTrigger
            // needed as in Unity. OnTriggerStay2D and OnTriggerExit2D are never sent.
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Distance(a.transform.position, b.transform.position) >= a.worldRadius + b.worldRadius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        a.gameObject.Send("OnTriggerEnter2D", b);
                        b.gameObject.Send("OnTriggerEnter2D", a);
                    }
                }
            }
            touching = now;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// In this stub it is set by whichever camera wakes last, whatever its tag; Unity's
        /// Camera.main is an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main;

        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        void Awake()
        {
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) => transform.position + new Vector3(
            (point.x / Screen.width * 2 - 1) * orthographicSize * aspect, (point.y / Screen.height * 2 - 1) * orthographicSize, point.z);

        public Vector3 WorldToScreenPoint(Vector3 point) => new Vector3(
            ((point.x - transform.position.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
            ((point.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height, point.z - transform.position.z);
    }

    public class Sprite : Object
    {
    }

    public class HeaderAttribute : System.Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub; Unity keeps it in the attribute.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.01745329f;

        public static float Abs(float f) => System.Math.Abs(f);
        public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max is excluded.
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        /// <summary>
        /// In this stub max is never returned, while Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        // A fixed frame step: 30 frames a second, as phones run Unity games by default.
        public static float deltaTime = 1f / 30;

        public static float time;
    }

    // Kept in a file, written on each change, so that progress lasts from one launch to the next.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
            }
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    // Fed by the start: one touch, down in the frame it begins.
    public static class Input
    {
        static bool held, down;

        public static Vector3 mousePosition;

        public static void SetTouch(bool touching)
        {
            down = touching && !held;
            held = touching;
        }

        /// <summary>
        /// The button number is ignored in this stub, so every button reads the one touch; Unity
        /// tells the left, right and middle buttons apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;

        public static bool GetMouseButton(int button) => held;

        internal static void EndFrame() => down = false;
    }
}
