// Stand-in for the Unity engine: objects, game objects and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        // Read from worker threads as well.
        internal volatile bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;

        // A destroyed object equals null.
        public static implicit operator bool(Object o) => !Dead(o);

        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        // Copies the tree with its components; the copy is named "name(Clone)" and goes last under parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = (Component)(Object)original;
            var copy = source.gameObject.Copy("(Clone)");
            copy.transform.SetParent(parent);
            return (T)(Object)copy.components[source.gameObject.components.IndexOf(source)];
        }

        // Takes effect at the end of the frame (the scripts destroy game objects only).
        public static void Destroy(Object obj) => Engine.destroying.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => !c.destroyed);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        // keep: survives scene loads. blank: stands in for scene or prefab data, so the children and
        // engine components asked for are made on demand. asset: a loaded prefab, outside the scene.
        internal bool active = true, keep, blank, asset;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (!asset) Engine.roots.Add(transform);
        }

        public Transform transform { get; private set; }

        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.up is null ? !asset : transform.up.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value) Engine.Activation(transform, () => active = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m && m.Scripted)
            {
                Engine.behaviours.Add(m);
                if (activeInHierarchy) Engine.Enable(m);
            }
            return c;
        }

        // An engine component that is missing is added (scene and prefab data are not here); a
        // project component that is missing is null.
        public T GetComponent<T>() => (T)(object)Get(typeof(T), true);

        internal Component Get(Type type, bool add)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            var engineType = type.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
            return add && engineType ? AddComponent(type) : null;
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        // A copy of this tree outside the scene.
        internal GameObject Copy(string suffix)
        {
            var copy = new GameObject(name + suffix, true) { active = active, layer = layer, blank = blank };
            copy.components.Clear();
            foreach (var c in components.Where(c => !c.destroyed)) copy.components.Add(c.Clone(copy));
            copy.transform = (Transform)copy.components[0];
            foreach (var child in transform.children)
            {
                var childCopy = child.gameObject.Copy("");
                childCopy.asset = false;
                childCopy.transform.Attach(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        // As in Unity, a destroyed component's object cannot be reached.
        public GameObject gameObject
        {
            get => destroyed ? throw new InvalidOperationException($"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it.") : owner;
            internal set => owner = value;
        }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => (T)(object)(Below(typeof(T)).FirstOrDefault() ?? gameObject.Get(typeof(T), true));

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        // As in Unity: only the components of objects active in the hierarchy, unless includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            (includeInactive || gameObject.activeInHierarchy ? Below(typeof(T), !includeInactive) : Enumerable.Empty<Component>()).Cast<T>().ToArray();

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>());
        }

        // This object, then every descendant (with activeOnly, those whose own activeSelf is set).
        IEnumerable<Component> Below(Type type, bool activeOnly = true) =>
            transform.All(activeOnly).SelectMany(t => t.gameObject.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

        // A shallow copy; listeners added in code are not copied.
        internal virtual Component Clone(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Activator.CreateInstance(f.FieldType));
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, null);
                }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // The scripts' components get Awake, Start, Update, OnEnable and OnDestroy; the engine's own do not.
        internal bool Scripted => GetType().Assembly != typeof(Object).Assembly;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        internal override Component Clone(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Clone(owner);
            copy.awoken = copy.started = false;
            if (Scripted) Engine.behaviours.Add(copy);
            return copy;
        }
    }
}
