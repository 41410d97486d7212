// Plain stand-in for the Unity engine (not Unity itself): the frame loop that runs the scripts as the engine
// does, and the hooks by which the start loads scenes and gives input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The set-up of each scene, by the name that SceneManager.LoadScene takes.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float time)> destroys = new List<(GameObject, float)>();
        internal static string scene, pending;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool mouseHeld;
        static GameObject dragged;

        internal static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();
        static List<T> Active<T>() => Active().SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Keeps the object out of the scene until it is instantiated.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            Remove(prefab);
            return prefab;
        }

        /// <summary>The key goes down in the next frame.</summary>
        public static void Key(string name) { Input.keysDown.Add(name); }

        /// <summary>Puts the mouse over a world point; a press picks the collider under it.</summary>
        public static void Pointer(Vector3 world, bool held)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
            if (held && !mouseHeld)
            {
                dragged = Active<BoxCollider2D>().Where(c => c.enabled && c.Contains(world))
                    .OrderBy(c => Math.Abs(c.transform.position.x - world.x) + Math.Abs(c.transform.position.y - world.y))
                    .FirstOrDefault()?.gameObject;
            }
            mouseHeld = held;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.awoken))
                {
                    b.awoken = more = true;
                    Send(b, "Awake");
                }
                foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.started && b.enabled))
                {
                    b.started = more = true;
                    Send(b, "Start");
                }
            }
            Physics();
            if (dragged != null)
            {
                SendAll(dragged, mouseHeld ? "OnMouseDrag" : "OnMouseUp");
                if (!mouseHeld) dragged = null;
            }
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            Visibility();
            foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(due);
                Remove(due.obj);
            }
            Input.keysDown.Clear();
            if (pending != null)
            {
                scene = pending;
                pending = null;
                objects.RemoveAll(o => !Kept(o));
                touching.Clear();
                dragged = null;
                scenes[scene]();
            }
        }

        /// <summary>Gravity and velocity move each body; a solid collider with no body, the ground, stops a body
        /// that falls onto it; colliders that begin to overlap, one of them a trigger, get OnTriggerEnter2D.</summary>
        static void Physics()
        {
            List<BoxCollider2D> colliders = Active<BoxCollider2D>().Where(c => c.enabled).ToList();
            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                foreach (BoxCollider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    foreach (BoxCollider2D ground in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null && c.Overlaps(own)))
                    {
                        if (body.velocity.y > 0f) continue;
                        body.transform.position += new Vector3(0f, ground.Top - own.Bottom);
                        body.velocity.y = 0f;
                    }
                }
            }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        /// <summary>OnBecameInvisible goes to a sprite's object when it was inside Camera.main's view and has left it.</summary>
        static void Visibility()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            foreach (SpriteRenderer sprite in Active<SpriteRenderer>())
            {
                Vector3 v = camera.WorldToViewportPoint(sprite.transform.position);
                bool visible = v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
                if (sprite.visible && !visible) SendAll(sprite.gameObject, "OnBecameInvisible");
                sprite.visible = visible;
            }
        }

        static bool Kept(GameObject o) => o.kept || (o.transform.parent != null && Kept(o.transform.parent.gameObject));

        static void Remove(GameObject o)
        {
            objects.Remove(o);
            foreach (Transform child in o.transform.children) Remove(child.gameObject);
        }

        static void SendAll(GameObject o, string message, params object[] args)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (o.activeInHierarchy) Send(b, message, args);
            }
        }

        /// <summary>Calls the script's method of that name, private or not; an exception is logged and the frame
        /// goes on, as in the engine.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
