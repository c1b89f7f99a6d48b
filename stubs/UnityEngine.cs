// Stand-in for the Unity engine (UnityEngine with UnityEngine.SceneManagement, UnityEngine.UI,
// UnityEngine.Events and UnityEngine.Serialization): the objects, messages, maths, time,
// coroutines, scenes, PlayerPrefs and box physics that the game's scripts call, and EngineLoop,
// the part of Unity's player that runs the frames. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. As in Unity, an object of an unloaded scene compares equal to
    /// null and counts as false.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour m && EngineLoop.live && activeInHierarchy) EngineLoop.Wake(m);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>This object's component, else the first of its active children's.</summary>
        public T GetComponentInChildren<T>() => !activeInHierarchy ? default
            : components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).Where(c => c != null)).FirstOrDefault();

        /// <summary>Scripts below an object that turns active or inactive get OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            bool before = activeInHierarchy;
            activeSelf = value;
            if (EngineLoop.live && before != activeInHierarchy) EngineLoop.Activate(this, value);
        }

        /// <summary>Calls the method on every script of this object, enabled or not.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Unity's default SendMessageOptions.RequireReceiver logs an error when no script has
            // the method; this stub passes over it without a word.
            foreach (var m in components.OfType<MonoBehaviour>().ToList()) EngineLoop.Call(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy) EngineLoop.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)EngineLoop.Method(GetType(), methodName).Invoke(this, null));

        /// <summary>Runs the routine to its first yield at once; the frames carry it on.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// A running routine: WaitForSeconds counts scaled time, WaitUntil and null are looked at once
    /// a frame; an exception ends it.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        float wait;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            frame = Time.frameCount;
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Debug.LogException(e); }
            // Unity makes a routine that yields a Coroutine wait until that one ends; here any
            // yield other than WaitForSeconds and WaitUntil, a Coroutine included, resumes on the
            // next frame.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        internal void Tick()
        {
            if (done || frame == Time.frameCount) return;
            try
            {
                if (routine.Current is WaitUntil until ? until.predicate() : (wait -= Time.deltaTime) <= 1e-4f) Step();
            }
            catch (Exception e) { done = true; Debug.LogException(e); }
        }
    }

    /// <summary>
    /// Stand-in for Unity's player loop: the objects of the loaded scene, the scene builders that
    /// the host gives in build order, and the frames of 1/50 s: Start, Update, coroutines, tweens,
    /// then a scene load that was asked for.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;
        public static readonly List<Action> scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool live;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The first object of the scene with that name, active or not.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        public static void Load(int index)
        {
            live = false;
            // Unity also sends OnDestroy to each script of an unloaded scene; this stub sends only
            // OnDisable, and only to awake, enabled scripts on active objects.
            foreach (var m in Behaviours(objects)) if (m.awoken && m.enabled) Call(m, "OnDisable");
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            DG.Tweening.Tweener.running.Clear();
            SceneManager.active = index;
            scenes[index]();
            Debug.Log($"Scene {index} loaded");
            live = true;
            foreach (var m in Behaviours(objects)) if (!m.awoken && m.gameObject.activeInHierarchy) Wake(m);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            var behaviours = Behaviours(objects).Where(m => m.awoken && m.enabled).ToList();
            foreach (var m in behaviours.Where(m => !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            foreach (var m in behaviours) if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "Update");
            foreach (var c in coroutines.ToList()) c.Tick();
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.Tweener.Update(Time.deltaTime);
            if (SceneManager.pending >= 0)
            {
                int index = SceneManager.pending;
                SceneManager.pending = -1;
                Load(index);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> list) =>
            list.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Wake(MonoBehaviour m)
        {
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        internal static void Activate(GameObject o, bool active)
        {
            foreach (var m in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (active && !m.awoken) Wake(m);
                else if (m.enabled && m.awoken) Call(m, active ? "OnEnable" : "OnDisable");
                if (!active) coroutines.ForEach(c => c.done |= c.owner == m);
            }
            foreach (var child in o.transform.children.ToList()) if (child.gameObject.activeSelf) Activate(child.gameObject, active);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        /// <summary>Sends a message to a script; an exception in it is printed and the game goes on.</summary>
        internal static void Call(MonoBehaviour m, string name, object value = null)
        {
            var method = Method(m.GetType(), name);
            try { method?.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Unity's log keeps the stack trace; this prints only the exception's type and message.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception.GetType().Name}: {exception.Message}");
        /// <summary>
        /// Unity draws the line in the editor's Scene view; this body is empty.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application quit");
            // Unity's player closes after quitting; here Quit only prints and raises quitting, and
            // it is the host's handler that stops reading commands.
            quitting?.Invoke();
        }
    }

    /// <summary>Saved keys, kept in a file so that they last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "playerprefs.json");
        static Dictionary<string, string> keys;

        static Dictionary<string, string> Keys => keys ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(keys));
        }

        public static bool HasKey(string key) => Keys.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Keys.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>
        /// Unity keeps a change in memory until PlayerPrefs.Save or the application quits; this
        /// stub writes the whole file on every SetString and DeleteAll.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Keys[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Keys.Clear();
            Save();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// Unity's float Range can return maxInclusive itself; NextDouble stays below 1, so this
        /// one never quite reaches it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Floor(float f) => MathF.Floor(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        /// <summary>
        /// Exact comparison here, while Unity's Vector2 == also counts vectors whose difference is
        /// below about 1e-5 as equal; the Input System stub uses it to tell a control at rest from
        /// one moved.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => (x, y).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Unity gives the zero vector when the magnitude is tiny; here a zero vector divides by
        /// zero and gives NaN components.
        /// </summary>
        public Vector3 normalized => this / magnitude;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Unity's order: z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(0, y) * Axis(1, x) * Axis(2, z);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        static Quaternion Axis(int axis, float degrees)
        {
            float half = degrees * MathF.PI / 360;
            return axis == 0 ? new Quaternion(0, MathF.Sin(half), 0, MathF.Cos(half))
                : axis == 1 ? new Quaternion(MathF.Sin(half), 0, 0, MathF.Cos(half))
                : new Quaternion(0, 0, MathF.Sin(half), MathF.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                float pitch = MathF.Asin(Mathf.Clamp(-2 * (y * z - w * x), -1, 1));
                float yaw = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float roll = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                float Degrees(float r) => (r * 180 / MathF.PI % 360 + 360) % 360;
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>
        /// Unity clamps t to 0..1; here a t outside it, as an overshooting ease such as InOutBack
        /// gives, extrapolates past the end rotations.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            float angle = MathF.Acos(Math.Min(dot, 1)), sin = MathF.Sin(angle);
            float wa = sin < 1e-5f ? 1 - t : MathF.Sin((1 - t) * angle) / sin, wb = sin < 1e-5f ? t : MathF.Sin(t * angle) / sin;
            return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            var t = 2 * Cross(u, v);
            return v + q.w * t + Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>Setting it keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                // Unity's parent setter keeps the world position and rotation and changes the
                // local ones; this one keeps the local ones, so the object moves with its new
                // parent.
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Transform GetChild(int index) => children[index];
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Unity's material getter gives a renderer its own copy of its shared material on first
        /// use; this field is the very Material assigned, so renderers given one Material share
        /// every change, and it is null until set.
        /// </summary>
        public Material material;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }

    /// <summary>An axis-aligned box around the object's position (rotation is not taken).</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual Vector3 Min => transform.position;
        internal virtual Vector3 Max => transform.position;

        internal bool Overlaps(Collider other)
        {
            for (int i = 0; i < 3; i++)
                if (Min[i] >= other.Max[i] || Max[i] <= other.Min[i]) return false;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Min => transform.position + center - size / 2;
        internal override Vector3 Max => transform.position + center + size / 2;
    }

    /// <summary>
    /// A box of radius and height around the object's position, moved by Move: solid boxes stop it,
    /// steps up to stepOffset are climbed, and it stands on what lies within skinWidth below.
    /// </summary>
    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f, stepOffset = 0.3f, skinWidth = 0.08f;
        public bool isGrounded { get; private set; }
        readonly List<Collider> touching = new List<Collider>();
        internal override Vector3 Min => transform.position - new Vector3(radius, height / 2, radius);
        internal override Vector3 Max => transform.position + new Vector3(radius, height / 2, radius);

        public void Move(Vector3 motion)
        {
            var boxes = Physics.Boxes().ToList();
            var solid = boxes.Where(b => !b.isTrigger).ToList();
            foreach (int axis in new[] { 0, 2 })
            {
                var before = solid.Where(b => Overlaps(b)).ToList();
                var p = transform.position;
                p[axis] += motion[axis];
                transform.position = p;
                foreach (var b in solid.Where(b => Overlaps(b) && !before.Contains(b) && b.Max.y > Min.y + stepOffset))
                {
                    p[axis] = motion[axis] > 0 ? Math.Min(p[axis], b.Min[axis] - radius) : Math.Max(p[axis], b.Max[axis] + radius);
                    transform.position = p;
                }
            }
            var pos = transform.position;
            float bottom = Min.y, top = Max.y;
            isGrounded = false;
            if (motion.y > 0)
            {
                foreach (var b in solid.Where(b => OverlapsFlat(b, 0) && b.Min.y >= top - 1e-4f))
                    motion.y = Math.Min(motion.y, b.Min.y - top);
                pos.y += motion.y;
            }
            else
            {
                float below = bottom + motion.y;
                var ground = solid.Where(b => OverlapsFlat(b, skinWidth) && b.Max.y <= bottom + stepOffset && b.Max.y >= below - skinWidth).ToList();
                isGrounded = ground.Count > 0;
                pos.y = (isGrounded ? ground.Max(b => b.Max.y) : below) + height / 2;
            }
            transform.position = pos;

            var inside = boxes.Where(b => b.isTrigger && Overlaps(b)).ToList<Collider>();
            foreach (var t in inside) Touch(t, touching.Contains(t) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var t in touching.Except(inside)) Touch(t, "OnTriggerExit");
            touching.Clear();
            touching.AddRange(inside);
        }

        bool OverlapsFlat(Collider b, float skin) =>
            Min.x - skin < b.Max.x && Max.x + skin > b.Min.x && Min.z - skin < b.Max.z && Max.z + skin > b.Min.z;

        void Touch(Collider trigger, string message)
        {
            gameObject.SendMessage(message, trigger);
            trigger.gameObject.SendMessage(message, this);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static IEnumerable<BoxCollider> Boxes() =>
            EngineLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled);

        /// <summary>The nearest solid box that the ray enters within maxDistance, on the layers of the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~4)
        {
            hitInfo = default;
            direction = direction.normalized;
            // Unity's raycasts hit triggers by default (Physics.queriesHitTriggers); this stub
            // skips every trigger.
            foreach (var b in Boxes().Where(b => !b.isTrigger && (layerMask >> b.gameObject.layer & 1) != 0))
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(direction[i]) < 1e-8f)
                    {
                        if (origin[i] < b.Min[i] || origin[i] > b.Max[i]) far = -1;
                        continue;
                    }
                    float t1 = (b.Min[i] - origin[i]) / direction[i], t2 = (b.Max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = b, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", "Ground", "Rock", "Metal" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>A scene asked for is loaded at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static int active = -1, pending = -1;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;
        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>A slider from 0 to 1 that tells its listeners each new value.</summary>
    public class Slider : MonoBehaviour
    {
        float _value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, 1);
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
