// A plain stand-in for the Unity engine, not Unity itself: only the members that the scripts in
// src/ call, plus the few that host/ needs to put scenes together and run frames. See
// shared/DESIGN.md, "The stand-in engine". Rotation math is handed on to System.Numerics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        internal Num.Vector3 ToNum() => new Num.Vector3(x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        internal Quaternion(Num.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
        internal static Quaternion identity => new Quaternion(Num.Quaternion.Identity);
        // A quaternion changed by hand through the indexer is normalised when it is used.
        internal Num.Quaternion ToNum() => Num.Quaternion.Normalize(new Num.Quaternion(x, y, z, w));
        internal Quaternion Inverse() => new Quaternion(Num.Quaternion.Inverse(ToNum()));

        /// <summary>
        /// Any index other than 0, 1 or 2 reads or writes w in this stub, where Unity throws.
        /// </summary>
        public float this[int index]
        {
            get => index == 0 ? x : index == 1 ? y : index == 2 ? z : w;
            set { if (index == 0) x = value; else if (index == 1) y = value; else if (index == 2) z = value; else w = value; }
        }

        // Unity turns about z, then x, then y: System.Numerics' roll, pitch, yaw.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.ToNum()), angle * Mathf.Deg2Rad));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.ToNum() * b.ToNum());
        public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(Num.Vector3.Transform(v.ToNum(), q.ToNum()));
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Rad2Deg = 180 / PI, Deg2Rad = PI / 180;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns maxInclusive, which Unity's float
        /// Range can return.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float timeScale = 1, time;
        /// <summary>
        /// Every frame here lasts exactly 0.02 s times timeScale. In Unity, deltaTime is the
        /// measured length of the frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        // The host puts here the keys held in this frame, and moves the mouse.
        public static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> heldBefore = new HashSet<string>();
        public static Vector3 mousePosition;
        public static bool GetKeyDown(string name) => held.Contains(name) && !heldBefore.Contains(name);
        public static bool GetMouseButton(int button) => held.Contains("mouse" + button);
        /// <summary>
        /// Gives -1, 0 or 1 at once from the held keys, without the smoothing that Unity's keyboard
        /// axes apply.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? Held("d", "right") - Held("a", "left") : Held("w", "up") - Held("s", "down");
        static float Held(string key, string arrow) => held.Contains(key) || held.Contains(arrow) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() => hasQuit = true;
    }

    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;
        static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void Save() => File.WriteAllLines(path, Prefs.Select(pair => pair.Key + "=" + pair.Value));
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool seen;     // inside the camera's view at the end of the last frame

        // A GameObject that is not live is a prefab, kept out of the scene.
        public GameObject(string name, bool live = true)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (live) Engine.live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() { var component = new T { gameObject = this }; components.Add(component); return component; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Engine.live.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.live.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            foreach (Component component in components) clone.components.Add(component.CopyFor(clone));
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            return clone;
        }

        // Calls a message by name on each component that has it, private methods too.
        internal void SendMessage(string message, params object[] args)
        {
            foreach (Component component in components.ToArray()) Engine.Call(component, message, args);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // Only the local position and rotation are kept here, so the object's world position
            // shifts with the new parent. Unity's parent setter keeps the world position.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
    }

    public class WaitForSeconds
    {
        internal float left;
        public WaitForSeconds(float seconds) { left = seconds; }
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Writes a line naming the object instead of playing a clip.
        /// </summary>
        public void Play() => Console.WriteLine("[sound] " + gameObject.name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal Vector2 force;
        /// <summary>
        /// Forces change velocity with no mass, gravity or drag. A default Unity Rigidbody2D also
        /// falls under gravity.
        /// </summary>
        public void AddForce(Vector2 force) => this.force += force;
    }

    // A circle at its object's position.
    public class Collider2D : Component
    {
        /// <summary>
        /// Every collider here is a circle. In Unity, Collider2D is a base class that cannot be
        /// added by itself.
        /// </summary>
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    // An orthographic camera looking down at its object's position.
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1280, pixelHeight = 720;
        float halfWidth => orthographicSize * pixelWidth / pixelHeight;

        /// <summary>
        /// Takes the first live camera whatever its tag, whereas Unity's main camera is the one
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x * 2 / pixelWidth - 1) * halfWidth, (position.y * 2 / pixelHeight - 1) * orthographicSize, position.z);

        internal bool Sees(Vector3 point) =>
            Math.Abs(point.x - transform.position.x) <= halfWidth && Math.Abs(point.y - transform.position.y) <= orthographicSize;
    }

    // The live scene and the frame loop; host/ builds the scenes and runs the frames.
    public static class Engine
    {
        public static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<T> Live<T>() => live.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static object Call(Component component, string message, params object[] args) =>
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, args);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine));
        }

        internal static void Clear()
        {
            live.Clear();
            destroyed.Clear();
            started.Clear();
            coroutines.Clear();
            touching.Clear();
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) if (started.Add(behaviour)) Call(behaviour, "Start");
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here. Unity runs it as many times as
                // fixed steps fit into the frame.
                foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) Call(behaviour, "FixedUpdate");
                foreach (Rigidbody2D body in Live<Rigidbody2D>())
                {
                    body.velocity += body.force * Time.deltaTime;
                    body.force = new Vector2();
                    body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
                Contacts();
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) Call(behaviour, "Update");
            coroutines.RemoveAll(c => !live.Contains(c.owner.gameObject) || !Resume(c.routine));

            Camera camera = Camera.main;
            foreach (GameObject obj in live.ToArray())
            {
                bool sees = camera != null && camera.Sees(obj.transform.position);
                if (obj.seen && !sees) obj.SendMessage("OnBecameInvisible");
                obj.seen = sees;
            }

            foreach (GameObject obj in destroyed) Remove(obj);
            destroyed.Clear();
            if (SceneManager.asked != null) SceneManager.LoadScene(SceneManager.asked);

            foreach (Text text in live.SelectMany(o => o.components.OfType<Text>()).ToArray())
            {
                string shown = text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text) ? text.text : null;
                if (shown != null && shown != text.shown) Console.WriteLine("[" + text.gameObject.name + "] " + shown);
                text.shown = shown;
            }
            Input.heldBefore = new HashSet<string>(Input.held);
        }

        static bool Resume(IEnumerator routine) =>
            routine.Current is WaitForSeconds wait && (wait.left -= Time.deltaTime) > 0 || routine.MoveNext();

        static void Remove(GameObject obj)
        {
            live.Remove(obj);
            obj.transform.parent = null;
            foreach (Transform child in obj.transform.children.ToArray()) Remove(child.gameObject);
        }

        static Transform Root(Transform transform) => transform.parent == null ? transform : Root(transform.parent);

        // Circles of two different root objects that begin to touch in this step.
        static void Contacts()
        {
            List<Collider2D> colliders = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Root(a.transform) == Root(b.transform) ||
                        Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            touching = now;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        internal string shown;  // the text as last written out, while shown
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's builders of the scenes by name: Unity's scene files are not written.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string asked;

        public static void LoadSceneAsync(string sceneName) => asked = sceneName;

        public static void LoadScene(string sceneName)
        {
            // This stub clears and builds the scene at once, inside the call. Unity's LoadScene
            // finishes in the next frame.
            Engine.Clear();
            asked = null;
            Console.WriteLine("[scene] " + sceneName);
            scenes[sceneName]();
        }
    }
}
