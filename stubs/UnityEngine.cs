// Stand-in for the Unity engine (UnityEngine): only the types and members that the game's scripts,
// the example and the tests call. Nothing is drawn, heard or simulated: components hold the values
// set on them. Engine.Frame is the host's call that runs one frame; Input takes what the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeFieldAttribute : Attribute { }

    public class Object
    {
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            // Only the object's own components are copied, each memberwise so reference fields
            // stay shared, and children are left out; Unity clones the whole hierarchy with its
            // serialized values.
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, active = source.active };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                copy.Attach((Component)c.MemberwiseClone());
            }
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        // The object goes at the end of the frame, or once t seconds of game time have passed.
        public static void Destroy(GameObject obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.clock + t));
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public class GameObject : Object
    {
        public string name;
        /// <summary>
        /// Any string is taken as a tag here, whereas Unity throws when a tag is set that the
        /// project has not defined.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal bool active = true, destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; }
        public bool CompareTag(string t) { return tag == t; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.started = false;
                Engine.behaviours.Add(b);
                // Awake runs at once here, even on an inactive object; Unity waits until the
                // object is first active.
                b.Send("Awake");
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Positions here are plain world values that do not follow a parent; in Unity a child
        /// moves with its parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Transform parent;
        public void Translate(Vector3 translation) { position = position + translation; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Unity calls Awake, Start, Update and FixedUpdate by name, whatever their access.
        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (c.Step())
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        double until;
        int frame;

        // Runs to the next yield; false once the routine has ended.
        internal bool Step()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            until = Engine.clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            frame = Engine.frameCount;
            return true;
        }

        internal bool Ready => Engine.frameCount > frame && Engine.clock >= until - 1e-6;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The host's side of the engine: the scene's objects and one frame of the player loop.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(GameObject obj, double at)> destroys = new List<(GameObject, double)>();
        internal static double clock, fixedClock;
        const float FixedStep = 0.02f;   // Unity's default fixed timestep
        internal static int frameCount;

        static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.ToArray().Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy);
        }

        public static void Frame(float dt = 0.02f)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            clock += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            // FixedUpdate runs once per fixed step of game time that has passed, with deltaTime the step.
            float frameTime = Time.deltaTime;
            Time.deltaTime = FixedStep;
            for (; fixedClock + FixedStep <= clock; fixedClock += FixedStep)
            {
                foreach (MonoBehaviour b in Live()) { b.Send("FixedUpdate"); }
            }
            Time.deltaTime = frameTime;
            foreach (MonoBehaviour b in Live()) { b.Send("Update"); }
            foreach (Coroutine c in coroutines.ToArray())
            {
                GameObject owner = c.owner.gameObject;
                if (owner.destroyed || !owner.activeInHierarchy || c.Ready && !c.Step())
                {
                    coroutines.Remove(c);
                }
            }
            DG.Tweening.DOTween.Step();
            foreach (var d in destroys.Where(d => clock >= d.at).ToArray())
            {
                destroys.Remove(d);
                d.obj.destroyed = true;
                objects.Remove(d.obj);
                behaviours.RemoveAll(b => b.gameObject == d.obj);
            }
            Input.keysDown.Clear();
            string scene = SceneManager.next;
            if (scene != null)
            {
                objects.ForEach(o => o.destroyed = true);
                objects.Clear();
                behaviours.Clear();
                coroutines.Clear();
                destroys.Clear();
                SceneManager.next = null;
                SceneManager.builder(scene);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, unscaledDeltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Width is fixed at 1920 here; Unity gives the real screen or window width.
        /// </summary>
        public static int width = 1920;
    }

    public enum KeyCode { Space }

    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();   // cleared after each frame
        /// <summary>
        /// The set value comes back as it is, whereas Unity smooths keyboard axes toward their
        /// target over several frames.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Round(float f) { return MathF.Round(f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return ints.GetValueOrDefault(key); }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// A zero vector turns into NaNs here; Unity's Normalize leaves it at zero.
        /// </summary>
        public void Normalize() { this = this * (1 / magnitude); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a + b * -1).magnitude; }
        public override string ToString() { return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})"); }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"); }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public int solverIterations, solverVelocityIterations;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction, staticFriction, bounciness;
    }

    public class Collider : Component
    {
        public PhysicMaterial material;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class AudioClip : Object
    {
        public string name;
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true for good here; in Unity it goes false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}
