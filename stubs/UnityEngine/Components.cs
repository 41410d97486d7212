// Plain stand-in for the Unity engine (not Unity itself): the components that the game's scripts use.
// Sound and drawing are not rebuilt: an AudioSource only tracks whether it plays, a sprite has no image.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        internal string state;

        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// This stub's PlayOneShot ignores the clip and plays nothing, and isPlaying stays as it
        /// was, while Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        /// <summary>The default force mode: velocity grows by force / mass over one step.</summary>
        public void AddForce(Vector2 force) { velocity = velocity + force * (Time.deltaTime / mass); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal float Bottom => transform.position.y - size.y / 2f;
        internal float Top => transform.position.y + size.y / 2f;

        internal bool Overlaps(BoxCollider2D other) =>
            System.Math.Abs(transform.position.x - other.transform.position.x) < (size.x + other.size.x) / 2f
            && Bottom < other.Top && other.Bottom < Top;

        internal bool Contains(Vector3 point) =>
            System.Math.Abs(transform.position.x - point.x) <= size.x / 2f && Bottom <= point.y && point.y <= Top;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public int sortingOrder;
        internal bool visible;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        public MainModule main = new MainModule { duration = 1f };
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Here isPlaying stays true forever after Play, while in Unity it turns false once the
        /// system has finished emitting and its particles are gone.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    /// <summary>An orthographic view of 2 x orthographicSize units high, centred on the camera.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5f;
        /// <summary>
        /// A fixed screen size in this stub; in Unity these values are read-only and come from the
        /// actual screen or render target.
        /// </summary>
        public int pixelWidth = 1600, pixelHeight = 900;

        /// <summary>The first camera on an active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float Height => 2f * orthographicSize;
        float Width => Height * pixelWidth / pixelHeight;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / Height + 0.5f, p.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / pixelWidth - 0.5f) * Width, c.y + (s.y / pixelHeight - 0.5f) * Height, c.z + s.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
