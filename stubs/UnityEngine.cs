// Stand-in for the Unity engine, which is not rebuilt: the types and members the control scripts
// call, and a small frame loop (Engine) that a host drives in place of the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>Ends the object's updates and coroutines and sends OnDestroy to its components.</summary>
        public static void Destroy(GameObject gameObject) {
            // Destruction happens at once here: the object leaves the frame loop and OnDestroy
            // runs before Destroy returns. Unity delays it until after the current frame's Update
            // loop.
            gameObject.destroyed = true;
            GameObject.all.Remove(gameObject);
            foreach (var component in gameObject.components.ToArray())
                Engine.Call(component, "OnDestroy");
        }
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name = null) {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get { return GetComponent<Transform>(); } }

        /// <summary>Activating a GameObject wakes the components added while it was inactive.</summary>
        public void SetActive(bool value) {
            // Deactivating sends nothing here, whereas Unity calls OnDisable on deactivation and
            // OnEnable on activation.
            activeSelf = value;
            foreach (var component in components.ToArray())
                Wake(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// Adds the component and calls its Awake, at once on an active GameObject, else when it is
        /// activated. A RectTransform replaces the Transform.
        /// </summary>
        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            if (component is Transform)
                components.RemoveAll(c => c is Transform);
            component.gameObject = this;
            components.Add(component);
            Wake(component);
            return component;
        }

        private void Wake(Component component) {
            if (!activeSelf || component.awake)
                return;
            component.awake = true;
            Engine.Call(component, "Awake");
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object {
        internal bool awake;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's part of the engine: one frame step, and the keyboard.</summary>
    public static class Engine {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Calls Start once on each new component, then Update on every component of an active
        /// GameObject, then resumes the coroutines whose wait is over, in scaled time.
        /// </summary>
        public static void Step(float deltaTime) {
            Time.deltaTime = deltaTime * Time.timeScale;
            Input.NextFrame();
            var behaviours = GameObject.all.Where(g => g.activeSelf)
                .SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours.Where(b => !b.started)) {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => !b.gameObject.destroyed))
                Call(behaviour, "Update");
            // Coroutines started during this step's Update calls are in this list too, so one that
            // yielded null resumes within the same step. Unity resumes it after the next frame's
            // Update.
            foreach (var coroutine in coroutines.ToArray())
                if ((coroutine.wait -= Time.deltaTime) <= 0)
                    Resume(coroutine);
        }

        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }

        internal static void Resume(Coroutine coroutine) {
            if (!coroutine.owner.gameObject.destroyed && coroutine.routine.MoveNext()) {
                var wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.wait = wait == null ? 0 : wait.seconds;
            } else {
                coroutines.Remove(coroutine);
            }
        }

        /// <summary>Calls the component's parameterless method of that name, private ones too.</summary>
        internal static void Call(Component component, string method) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = component.GetType(); type != null; type = type.BaseType) {
                var info = type.GetMethod(method, flags, Type.EmptyTypes);
                if (info != null) {
                    info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component {
        /// <summary>
        /// A plain field that reads back what was written, so -30 stays -30; Unity's property reads
        /// angles back in 0..360, here 330.
        /// </summary>
        public Vector3 localEulerAngles;

        /// <summary>Turns a world direction into local space, undoing the Y, then X, then Z rotation.</summary>
        public Vector3 InverseTransformDirection(Vector3 direction) {
            // Uses only this transform's own angles, while Unity uses the world rotation with
            // parents included.
            Turn(ref direction.z, ref direction.x, -localEulerAngles.y);
            Turn(ref direction.y, ref direction.z, -localEulerAngles.x);
            Turn(ref direction.x, ref direction.y, -localEulerAngles.z);
            return direction;
        }

        private static void Turn(ref float a, ref float b, float degrees) {
            double radians = degrees * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            var turnedA = (float)(a * cos - b * sin);
            b = (float)(a * sin + b * cos);
            a = turnedA;
        }
    }

    public class RectTransform : Transform {
        /// <summary>
        /// Only RectTransform has a position here, a plain field that moves nothing; in Unity every
        /// Transform has position.
        /// </summary>
        public Vector3 position;
    }

    public class Rigidbody : Component {
        /// <summary>
        /// Stored only: nothing here moves the car or changes velocity, unlike Unity's physics.
        /// </summary>
        public Vector3 velocity;
    }

    public class Animation : Component {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, since nothing stops it; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Sprite : Object {
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 up { get { return new Vector2(0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        /// <summary>The unsigned angle between two directions, 0 to 180 degrees.</summary>
        public static float Angle(Vector2 from, Vector2 to) {
            var lengths = from.magnitude * to.magnitude;
            if (lengths < 1e-15f)
                return 0;
            return (float)(Math.Acos(Mathf.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * 180 / Math.PI);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color from, Color to, float t) {
            return new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
        }
    }

    public static class Mathf {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        /// <summary>Interpolates from a to b, with t clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
        public static bool Approximately(float a, float b) {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }

    public static class Time {
        /// <summary>The last frame's length, scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { A, D, Space }

    /// <summary>GetKeyDown and GetKeyUp hold for the one frame after the key changed.</summary>
    public static class Input {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static KeyCode[] down = new KeyCode[0];
        private static KeyCode[] up = new KeyCode[0];

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        internal static void Set(KeyCode key, bool isDown) {
            if (isDown ? held.Add(key) : held.Remove(key))
                (isDown ? pressed : released).Add(key);
        }

        internal static void NextFrame() {
            down = pressed.ToArray();
            up = released.ToArray();
            pressed.Clear();
            released.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }
}
