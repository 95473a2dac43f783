// Stand-in for the Unity engine, written from what src/ calls; it is not the engine. It holds the members the
// scripts use, and Engine, the engine's own part (scenes, the frame step), which the host drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        internal virtual bool Dead => dead;

        /// <summary>Copies the object that holds original; the copy is active, as a prefab asset is.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            // The rotation argument is ignored, and the copy's Transform is new, so its angle is 0
            // and its scale 1 whatever the original's; Unity applies the rotation passed and keeps
            // the original's scale.
            var copy = new GameObject(original.gameObject.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            foreach (var part in original.gameObject.components.Where(part => !(part is Transform)))
            {
                var clone = (Component)part.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy.GetComponent<T>();
        }

        /// <summary>
        /// Destroying a component sets only the component's own flag, which Dead ignores, and
        /// removes nothing, so the component stays in use; Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only OnDisable is sent here; Unity also calls OnEnable on the scripts of an object that
        /// becomes active, which this stub never does.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf && !value)
                foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                    Engine.Call(behaviour, "OnDisable");
            activeSelf = value;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();

        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => gameObject.dead;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // Objects have no children here, so only the object itself is searched.
        public T GetComponentInChildren<T>() => GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        // A 2D game turns about z alone.
        public void Rotate(float x, float y, float z) => eulerAngles.z = ((eulerAngles.z + z) % 360 + 360) % 360;

        // Moves along the object's own axes, turned by its rotation.
        public void Translate(Vector3 translation)
        {
            double angle = eulerAngles.z * Math.PI / 180;
            position += new Vector3((float)(translation.x * Math.Cos(angle) - translation.y * Math.Sin(angle)),
                (float)(translation.x * Math.Sin(angle) + translation.y * Math.Cos(angle)), translation.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class SpriteRenderer : Behaviour { }
    public class TrailRenderer : Behaviour { }
    public class ParticleSystem : Component { }

    public class AudioSource : Behaviour
    {
        // No sound device here.
        public void Play() { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color Lerp(Color from, Color to, float t) =>
            new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
    }

    internal static class Mathf
    {
        internal static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        public static int Range(int min, int max) => source.Next(min, max);
    }

    /// <summary>Keeps its keys in PlayerPrefs.txt in the working directory, one "key TAB value" line each, so they outlast a run.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";
        public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(file, all.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // Set by the host.
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
    }

    /// <summary>Set by the host; what it sets lasts one frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static KeyCode[] keysDown = new KeyCode[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase { Began }
    public enum KeyCode { LeftArrow, RightArrow }

    public static class Screen
    {
        public static int width = 1080;
    }

    /// <summary>The engine's own part: the host registers scene builders, loads a scene and steps frames.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene { get; private set; }
        internal static string loading;
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>Removes the scene's objects and builds the named scene with the builder registered for it.</summary>
        public static void Load(string name)
        {
            foreach (var old in objects) old.dead = true;
            objects.Clear();
            destroys.Clear();
            started.Clear();
            touching.Clear();
            loading = null;
            scene = name;
            scenes[name]();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = Live<MonoBehaviour>();
            foreach (var behaviour in behaviours)
                if (started.Add(behaviour)) Call(behaviour, "Start");

            foreach (var body in Live<Rigidbody2D>())
                body.transform.position += new Vector2(body.velocity.x * deltaTime, body.velocity.y * deltaTime);
            var boxes = Live<BoxCollider2D>();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    if (!a.enabled || !b.enabled || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null
                        || !Overlap(a.transform, b.transform)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, "OnTriggerEnter2D", other);
                }
            touching = now;

            foreach (var behaviour in behaviours)
                if (behaviour.enabled && behaviour.gameObject.activeSelf) Call(behaviour, "Update");

            foreach (var due in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(due);
                due.obj.dead = true;
                objects.Remove(due.obj as GameObject);
            }
            Input.touches = new Touch[0];
            Input.keysDown = new KeyCode[0];
            if (loading != null) Load(loading);
        }

        static List<T> Live<T>() where T : Component => objects.Where(o => o.activeSelf)
            .SelectMany(o => o.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled).ToList();

        // A box is its position plus and minus half its scale; rotation is ignored.
        static bool Overlap(Transform a, Transform b) =>
            Math.Abs(a.position.x - b.position.x) < (a.localScale.x + b.localScale.x) / 2 &&
            Math.Abs(a.position.y - b.position.y) < (a.localScale.y + b.localScale.y) / 2;

        // The scripts' lifecycle methods are private, so they are found by name.
        internal static void Call(MonoBehaviour target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color;
    }
}
