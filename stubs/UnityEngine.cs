// Stand-in for the Unity engine, which cannot be had here: only the types and members that src/ and
// example/ call, doing plain real work. Host runs the frames of the one scene, as the engine would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space }

    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destroys at once, where Unity waits until the end of the frame; destroying a GameObject
        /// here removes its components but leaves its children, which Unity destroys too.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var c in g.components.ToArray())
                {
                    Destroy(c);
                }
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                Host.all.Remove(c);
            }
            o.destroyed = true;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeOwn = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf => activeOwn;
        public bool activeInHierarchy => activeOwn && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => activeOwn = value; }
        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeOwn = value;

        /// <summary>
        /// Unity calls Awake and OnEnable on a new script during AddComponent; this stub calls
        /// neither, and Host calls Start at the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Host.all.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A message with no receiver is ignored silently here, where Unity logs an error by
        /// default.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
            {
                Host.Call(c, methodName, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        // A new parent keeps the child's place and rotation in the world.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position;
                var r = rotation;
                parentTransform = value;
                position = p;
                rotation = r;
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
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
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

        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public override string ToString() => FormattableString.Invariant($"({Round(x)}, {Round(y)}, {Round(z)})");
        // Adding 0.0 turns -0.0 into 0.0.
        static string Round(float v) => FormattableString.Invariant($"{Math.Round(v, 1) + 0.0:F1}");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Degrees; applied about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Time
    {
        public static float time => Host.frameCount * deltaTime;
        /// <summary>
        /// A fixed 0.02 s per frame, so Time.time is the frame count times 0.02; Unity measures the
        /// real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount => Host.frameCount;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Input
    {
        /// <summary>
        /// Always the bottom-left corner, unlike Unity, which gives the real mouse position.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(0, 0, 0);
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Host.labels.Add(text);
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Only records the name; unlike Unity, nothing is loaded.
        /// </summary>
        public static void LoadLevel(string name) => loadedLevelName = name;
    }

    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetBool(string key, bool value) => values[key] = value;
        public void SetFloat(string key, float value) => values[key] = value;
        public bool GetBool(string key) => values.TryGetValue(key, out var v) && (bool)v;
        public float GetFloat(string key) => values.TryGetValue(key, out var v) ? (float)v : 0;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag that stays on until Stop; unlike Unity, no clip plays or ends by
        /// itself.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody : Component
    {
        Vector3 v;
        internal bool driven;

        public Vector3 velocity
        {
            get => v;
            set
            {
                v = value;
                driven = true;
            }
        }

        // Moves the body; ground friction slows it when nothing set its velocity since the last step.
        internal void Step()
        {
            // There is no gravity, unlike a default Unity Rigidbody; instead a body with no
            // velocity set since the last step loses 0.12 units/s per step, e.g. from 1 to 0.88.
            float speed = v.magnitude, slow = 6 * Time.deltaTime;
            if (!driven)
            {
                v = speed <= slow ? new Vector3(0, 0, 0) : v * ((speed - slow) / speed);
            }
            driven = false;
            transform.position += v * Time.deltaTime;
        }
    }

    public class Collider : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by the whole motion and collides with nothing, while Unity's Move stops at
        /// colliders.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (enabled)
            {
                transform.position += motion;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / direction.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera, not the one tagged MainCamera as Unity does.
        /// </summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault();

        // A 60 degree vertical field of view; the screen centre looks along forward.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float half = Screen.height / 2f, tan = 0.577f;
            var d = new Vector3((p.x - Screen.width / 2f) / half * tan, (p.y - half) / half * tan, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public static class Physics
    {
        // Every enabled collider that the ray passes through from outside, unsorted.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Host.Live<Collider>())
            {
                var oc = c.transform.position - ray.origin;
                float t = Vector3.Dot(oc, ray.direction), off = Vector3.Dot(oc, oc) - t * t, r2 = c.radius * c.radius;
                float entry = t - (float)Math.Sqrt(Math.Max(0, r2 - off));
                if (off <= r2 && entry >= 0)
                {
                    hits.Add(new RaycastHit { collider = c, distance = entry });
                }
            }
            return hits.ToArray();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
