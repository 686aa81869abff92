// Stand-in for the Unity engine's player loop: the one scene, its frames and the physics step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<string> labels = new List<string>();
        internal static int frameCount;
        static HashSet<(Behaviour, Behaviour)> meetings = new HashSet<(Behaviour, Behaviour)>();

        /// <summary>The GUI labels drawn in the last frame.</summary>
        public static IReadOnlyList<string> Labels => labels;

        /// <summary>Empties the scene and sets the clock back to 0.</summary>
        public static void Clear()
        {
            all.Clear();
            keys.Clear();
            labels.Clear();
            meetings.Clear();
            frameCount = 0;
            Application.LoadLevel(null);
        }

        /// <summary>The key reads as pressed in the next frame only.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>
        /// Unlike Unity's player loop, a frame here never calls Awake, OnEnable, OnDisable,
        /// LateUpdate or OnDestroy, and it runs FixedUpdate exactly once, with a fixed 0.02 s step.
        /// </summary>
        public static void Frame()
        {
            foreach (var b in Scripts())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            Send("FixedUpdate");
            Step();
            Send("Update");
            labels.Clear();
            Send("OnGUI");
            frameCount++;
            keys.Clear();
        }

        static MonoBehaviour[] Scripts() => all.OfType<MonoBehaviour>().ToArray();

        static bool Runs(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Send(string message)
        {
            foreach (var b in Scripts())
            {
                if (b.started && Runs(b))
                {
                    Call(b, message, null);
                }
            }
        }

        // Calls a script's message by name, private or not; an exception is printed and the frame goes on.
        internal static void Call(Component c, string message, object argument)
        {
            var m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Behaviour => all.OfType<T>().Where(Runs).ToArray();

        static void Step()
        {
            foreach (var body in all.OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToArray())
            {
                body.Step();
            }
            var now = new HashSet<(Behaviour, Behaviour)>();
            var colliders = Live<Behaviour>().Where(c => c is Collider || c is Collider2D).ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Meet(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now)
            {
                Tell(pair, meetings.Contains(pair) ? "Stay" : "Enter");
            }
            foreach (var pair in meetings.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToArray())
            {
                Tell(pair, "Exit");
            }
            meetings = now;
        }

        /// <summary>
        /// Every collider counts as a sphere of its radius, and two 2D colliders meet by x-y
        /// distance with no body needed, whereas Unity reports 2D contacts only when one side has a
        /// Rigidbody2D.
        /// </summary>
        static bool Meet(Behaviour a, Behaviour b)
        {
            if (a.gameObject == b.gameObject)
            {
                return false;
            }
            var d = a.transform.position - b.transform.position;
            if (a is Collider2D p && b is Collider2D q)
            {
                return d.x * d.x + d.y * d.y < (p.radius + q.radius) * (p.radius + q.radius);
            }
            if (!(a is Collider c && b is Collider k) || d.magnitude >= c.radius + k.radius)
            {
                return false;
            }
            Rigidbody ra = Body(a), rb = Body(b);
            return (ra != null || rb != null || a is CharacterController || b is CharacterController) && (ra == null || ra != rb);
        }

        // The Rigidbody on the collider's object or its nearest parent.
        static Rigidbody Body(Component c)
        {
            for (var t = c.transform; t != null; t = t.parent)
            {
                var r = t.GetComponent<Rigidbody>();
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        static bool IsTrigger(Behaviour c) => c is Collider k ? k.isTrigger : ((Collider2D)c).isTrigger;

        // Sends OnTrigger/OnCollision + phase (2D as well) to the scripts of both objects, enabled or not.
        static void Tell((Behaviour, Behaviour) pair, string phase)
        {
            var (a, b) = pair;
            bool flat = a is Collider2D, trigger = IsTrigger(a) || IsTrigger(b);
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + (flat ? "2D" : "");
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object argument = trigger ? other : flat ? new Collision2D { collider = (Collider2D)other } : new Collision { collider = (Collider)other };
                foreach (var s in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Call(s, message, argument);
                }
            }
        }
    }
}
