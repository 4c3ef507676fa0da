// Stand-in for the Unity engine (UnityEngine), not Unity itself: game objects with components, Unity's lifecycle run
// frame by frame on a simulated clock, and real vector maths; nothing is drawn. Members marked "host's part" are what
// the engine does by itself; only the example and the tests use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Mathf
    {
        public static bool Approximately(float a, float b) => Math.Abs(a - b) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-30f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static readonly Vector2 zero = default;
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static readonly Vector3 zero = default, right = new(1, 0, 0), up = new(0, 1, 0), forward = new(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => this / magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static readonly Quaternion identity = new(0, 0, 0, 1);
        static Quaternion Axis(Vector3 a, float degrees)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360);
            return new(a.x * s, a.y * s, a.z * s, (float)Math.Cos(degrees * Math.PI / 360));
        }
        // Unity's order: about z first, then x, then y.
        public static Quaternion Euler(Vector3 euler) => Axis(Vector3.up, euler.y) * Axis(Vector3.right, euler.x) * Axis(Vector3.forward, euler.z);
        public Vector3 eulerAngles => new(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x, a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static readonly Color clear = new(0, 0, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect { public Rect(float x, float y, float width, float height) { } }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Object
    {
        public string name;
        public static T FindObjectOfType<T>() where T : Object => GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new();
        internal readonly List<Component> components = new();
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, Awake and OnEnable run here even when the game object is inactive;
            // Unity waits until the object is activated.
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour b) { b.Call("Awake"); b.Call("OnEnable"); }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object's own behaviours are told; unlike Unity, children of a deactivated
        /// object stay live and keep getting updates, since Host checks each object's activeSelf
        /// alone.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) b.Call(value ? "OnEnable" : "OnDisable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GameObject.scene.Where(g => g.transform.parent == transform)
            .Select(g => g.transform.GetComponentInChildren<T>()).Prepend(GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>A parent only groups its children: every position here is a world position.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal object Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Host.Resume(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wake;
    }

    public class WaitForEndOfFrame { }

    public class WaitForSecondsRealtime
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public class SerializeField : Attribute { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public float fieldOfView = 60;
        /// <summary>
        /// Unlike Unity, a disabled camera with the tag still counts here.
        /// </summary>
        public static Camera main => GameObject.scene.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public void Render() { } // draws nothing

        /// <summary>Perspective: z is the distance from the camera along its forward.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = position.z * (float)Math.Tan(fieldOfView * Math.PI / 360), w = h * Screen.width / Screen.height;
            return transform.position + transform.rotation * new Vector3((2 * position.x - 1) * w, (2 * position.y - 1) * h, position.z);
        }
    }

    /// <summary>
    /// Never null here: any name gives a new shader, where Unity gives null for a shader it cannot
    /// find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new();
        public Material(Shader shader) { }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public class Texture : Object { public int width, height; }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { } // nothing is drawn, so nothing is read
        public void Apply() { }
        public Color[] GetPixels() => new Color[width * height];
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void DiscardContents() { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Rigidbody : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Moves at once, where Unity applies MovePosition during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public static class Handheld { public static void Vibrate() => Debug.Log("Handheld: vibrate"); }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public static class RenderSettings { public static Material skybox; }

    public static class Physics { public static Vector3 gravity = new(0, -9.81f, 0); }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers, where Unity seeds its generator
        /// differently at each start.
        /// </summary>
        static System.Random random = new(1);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity's
        /// inclusive float Range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    /// <summary>The host's part sets the screen size.</summary>
    public static class Screen { public static int width = 1080, height = 1920; }

    /// <summary>The host's part advances realtimeSinceStartup by fixedDeltaTime each frame.</summary>
    public static class Time { public static float fixedDeltaTime = 0.02f, realtimeSinceStartup; }

    public static class Input
    {
        // The host's part: the touch state and position.
        public static bool touching;
        public static Vector3 mousePosition;
        internal static bool wasTouching;
        /// <summary>
        /// The button number is ignored here: every button reads as the one touch.
        /// </summary>
        public static bool GetMouseButton(int button) => touching;
        public static bool GetMouseButtonDown(int button) => touching && !wasTouching;
        public static bool GetMouseButtonUp(int button) => !touching && wasTouching;
    }

    /// <summary>The host's part: the engine's own loop.</summary>
    public static class Host
    {
        public static event Action onFrame;
        static readonly List<Coroutine> coroutines = new();
        static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        static bool Live(MonoBehaviour b) => b.gameObject.activeSelf && GameObject.scene.Contains(b.gameObject);

        /// <summary>One frame: Start where due, FixedUpdate (unless no physics step falls in it), Update, tweens, then
        /// coroutines whose wait is over.</summary>
        public static void Frame(bool physicsStep = true)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.enabled && Live(b))
                {
                    b.started = true;
                    if (b.Call("Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            foreach (string method in physicsStep ? new[] { "FixedUpdate", "Update" } : new[] { "Update" })
                foreach (MonoBehaviour b in Behaviours())
                    if (b.started && b.enabled && Live(b)) b.Call(method);
            onFrame?.Invoke();
            foreach (Coroutine c in coroutines.ToList())
                if (!Live(c.owner)) coroutines.Remove(c);
                else if (Time.realtimeSinceStartup >= c.wake) Resume(c);
            Input.wasTouching = Input.touching;
            Time.realtimeSinceStartup += Time.fixedDeltaTime;
        }

        internal static void Resume(Coroutine c)
        {
            coroutines.Remove(c);
            if (!c.routine.MoveNext()) return;
            // Any other yield, WaitForEndOfFrame included, resumes at the next frame's coroutine
            // step, not at the end of this frame as in Unity.
            c.wake = Time.realtimeSinceStartup + (c.routine.Current is WaitForSecondsRealtime wait ? wait.waitTime : 0);
            coroutines.Add(c);
        }

        /// <summary>Unloads the scene: OnDisable on what is enabled, then every object and coroutine is gone.</summary>
        public static void Unload()
        {
            // Unlike Unity, no OnDestroy is called.
            foreach (MonoBehaviour b in Behaviours()) if (b.enabled && b.gameObject.activeSelf) b.Call("OnDisable");
            GameObject.scene.Clear();
            coroutines.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's part: the scene the host is to build next.</summary>
        public static string requested;

        public static void LoadScene(string sceneName)
        {
            // Unity finishes the current frame and loads on a later one; here the old scene is
            // gone at once, so behaviours this frame has not reached yet no longer run.
            Host.Unload();
            requested = sceneName;
        }
    }
}
