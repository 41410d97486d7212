// Plain stand-in for the Unity engine (not Unity itself): the object model that the game's scripts use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Copies a GameObject with its components and children into the scene, named "name(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here, and a component passed in throws
            // InvalidCastException, while Unity also instantiates components.
            return (T)(Object)((GameObject)(Object)original).Copy(null, original.name + "(Clone)");
        }

        /// <summary>The GameObject goes at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // The cast means a component passed in throws here, while Unity destroys just that
            // component.
            Engine.destroys.Add(((GameObject)obj, Time.time + t));
        }

        /// <summary>Keeps the component's GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((Component)target).gameObject.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            return Engine.Active().SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Here only the flag changes, with no OnEnable or OnDisable calls as Unity makes.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(o => o.tag == tag).ToArray();

        internal GameObject Copy(Transform parent, string copyName)
        {
            GameObject copy = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform, child.name);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>The object itself first, then its parents; none from an inactive object unless asked.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false) where T : class
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return null;
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        internal Component Clone()
        {
            // MemberwiseClone is shallow, so arrays and references to objects inside the copied
            // hierarchy still point at the original's, whereas Unity copies serialized arrays and
            // remaps such references to the copy.
            Component clone = (Component)MemberwiseClone();
            if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>Position is the parent's position plus localPosition, so children move with their parent.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }
}
