// Stand-in for Unity's API (UnityEngine): the object model of scenes, objects and components.
// Unity can't run here; this runs the game's scripts for real, with only the members that they,
// the example and the tests call. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

#pragma warning disable CS0660, CS0661 // as in Unity, == treats a destroyed object as null
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool Alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).Root.kept = true;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, null, position, rotation);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Instantiate(original, parent, Vector3.zero, Quaternion.identity);

        public static T FindAnyObjectByType<T>() where T : Object =>
            FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            Engine.Live().SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new();
        internal bool isAsset, kept;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent is null ? this : transform.parent.gameObject.Root;

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree()));

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy && !isAsset && !Engine.loading) Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => ActiveComponentsInTree<T>().FirstOrDefault();

        // Self first, then the children, depth first; inactive objects left out.
        internal IEnumerable<T> ActiveComponentsInTree<T>() =>
            Tree().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>();

        /// <summary>
        /// Inactive parents are searched here as well, whereas Unity's GetComponentInParent skips
        /// inactive objects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>() =>
            GetComponent<T>() ?? (transform.parent is null ? default : transform.parent.gameObject.GetComponentInParent<T>());

        /// <summary>
        /// Any string is compared as it stands, whereas Unity reports an error when the tag is not
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool awake = !isAsset && !Engine.loading;
            if (awake && !value) Engine.Disable(this);
            activeSelf = value;
            if (awake && value) Engine.WakeTree(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() =>
            Engine.coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, this));
    }

    /// <summary>Position and z rotation (2D). A child's position follows its parent's; its rotation doesn't.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        internal Vector3 local;
        internal float angle;

        /// <summary>
        /// The setter is private here, so scripts must call SetParent, whereas Unity's parent
        /// property can also be assigned.
        /// </summary>
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? local : parent.position + local;
            set => local = parent is null ? value : value - parent.position;
        }

        public Quaternion rotation => Quaternion.AroundZ(angle);

        public Vector3 up => new Vector3(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);

        /// <summary>
        /// A null parent throws here because Attach reads its children list, whereas Unity's
        /// SetParent(null) moves the object to the scene root.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            Attach(newParent);
            position = world;
        }

        // Keeps the local position. A child of a prefab is part of the prefab.
        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
            if (!newParent.gameObject.isAsset) return;
            gameObject.isAsset = true;
            Engine.objects.Remove(gameObject);
        }
    }
}
