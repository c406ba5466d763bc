// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement), which cannot run here.
// Only the members the game's scripts call, with Unity's names and meanings; Engine.Step does the
// engine's own frame loop: lifecycle calls, overlap physics messages, Invokes and NavMeshAgent walks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool Alive => true;

        // Unity's null check: an object of an ended scene counts as destroyed.
        public static implicit operator bool(Object o) => o is not null && o.Alive;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly int scene = SceneManager.loads;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        internal override bool Alive => scene == SceneManager.loads;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only stores a flag. Unity runs Awake, OnEnable and OnDisable at once when activity
        /// changes, but here Awake waits for the next Engine.Step and OnEnable and OnDisable never
        /// run.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string value) => tag == value;

        /// <summary>
        /// Unity calls Awake at once when a component is added to an active object; this stub waits
        /// for the next Engine.Step.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the named method, private ones too, on each MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // When no behaviour has the method, it is skipped silently. Unity's SendMessage logs
            // an error by default when nothing receives it.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Alive => gameObject.Alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        /// <summary>
        /// Unity calls OnEnable and OnDisable when this changes; this stub only stores the value.
        /// </summary>
        public virtual bool enabled { get => on; set => on = value; }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        /// <summary>
        /// Assigning a parent keeps the local position here. In Unity it keeps the world position.
        /// </summary>
        public Transform parent;

        // World values, carried by the parent chain.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            // There is no scale: Unity also applies each parent's scale, which this stub lacks.
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // Degrees about the local axes.
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        static Quaternion AngleAxis(float degrees, float ax, float ay, float az)
        {
            float half = degrees * MathF.PI / 360f, s = MathF.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
        }

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, 0, 1, 0) * AngleAxis(x, 1, 0, 0) * AngleAxis(z, 0, 0, 1);

        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = forward.magnitude;
            if (length == 0) return identity;
            return Euler(-MathF.Asin(forward.y / length) * 180f / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180f / MathF.PI, 0);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
        public static Color white => new Color(1, 1, 1);
    }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class AudioClip : Object { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Here a clip keeps playing until Stop, whereas Unity's isPlaying turns false when a
        /// non-looping clip ends. playOnAwake is also not acted on, though Unity plays on enable
        /// when it is set.
        /// </summary>
        public void Play() => isPlaying = clip;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetTrigger(string name) => triggers.Add(name);
        // A trigger reads as a bool that is set until a transition uses it; this stand-in has none.
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal bool Touchable => enabled && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    // The host's side of the engine: what Unity does each frame and no script calls.
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due, repeatRate; }

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static HashSet<(Collider, Collider)> touches = new HashSet<(Collider, Collider)>();

        internal static void Schedule(MonoBehaviour target, string method, float delay, float repeatRate) =>
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + delay, repeatRate = repeatRate });

        // Called by SceneManager.LoadScene: the old scene's objects, touches and Invokes are gone.
        internal static void EndScene()
        {
            Objects = new List<GameObject>();
            invokes.Clear();
            touches.Clear();
        }

        // Runs one frame.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList())
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.isActiveAndEnabled).ToList())
            {
                b.started = true;
                b.Call("Start");
            }

            Physics();
            ForEachRunning(behaviours, "Update");

            for (Invocation next; (next = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).FirstOrDefault()) != null;)
            {
                if (next.repeatRate > 0) next.due += next.repeatRate;
                else invokes.Remove(next);
                if (next.target) next.target.Call(next.method);
            }

            ForEachRunning(behaviours, "LateUpdate");

            foreach (NavMeshAgent agent in Objects.SelectMany(g => g.components).OfType<NavMeshAgent>().ToList())
            {
                if (agent.isActiveAndEnabled && agent.hasPath) agent.Walk(deltaTime);
            }
        }

        static void ForEachRunning(List<MonoBehaviour> behaviours, string method)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b && b.started && b.isActiveAndEnabled) b.Call(method);
            }
        }

        // Two colliders touch while their spheres overlap; a collider that is turned off or
        // deactivated leaves its touches without an exit message.
        static void Physics()
        {
            // Unity sends these messages only when a Rigidbody is involved, and sizes every
            // collider shape. This stub needs no Rigidbody and gives any non-sphere collider a
            // radius of zero.
            List<Collider> colliders = Objects.SelectMany(g => g.components).OfType<Collider>().Where(c => c.Touchable).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && Vector3.Distance(a.transform.position, b.transform.position) <= Radius(a) + Radius(b))
                    {
                        now.Add((a, b));
                    }
                }
            }

            foreach ((Collider a, Collider b) in now)
            {
                Send(a, b, touches.Contains((a, b)) ? "Stay" : "Enter");
            }
            foreach ((Collider a, Collider b) in touches.Where(t => !now.Contains(t) && t.Item1.Touchable && t.Item2.Touchable).ToList())
            {
                Send(a, b, "Exit");
            }
            touches = now;
        }

        static float Radius(Collider c) => c is SphereCollider sphere ? sphere.radius : 0f;

        static void Send(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b);
                b.gameObject.SendMessage("OnTrigger" + phase, a);
            }
            else if (phase != "Stay")
            {
                // Unity also sends OnCollisionStay on every frame of contact; this stub sends only
                // Enter and Exit.
                a.gameObject.SendMessage("OnCollision" + phase, new Collision { gameObject = b.gameObject });
                b.gameObject.SendMessage("OnCollision" + phase, new Collision { gameObject = a.gameObject });
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int loads;
        static string activeScene = "";

        /// <summary>
        /// Unity loads the named scene file's objects after the current frame. This stub ends the
        /// old scene at once and creates nothing, so callers build the new scene's objects
        /// themselves.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            loads++;
            activeScene = sceneName;
            Engine.EndScene();
        }

        public static Scene GetActiveScene() => new Scene { name = activeScene };
    }
}
