// Stand-in for the Unity engine's object model (UnityEngine.Object, Component, MonoBehaviour,
// GameObject, Transform, MeshFilter and Mesh): only the members the game's scripts call. The
// engine itself is not to be had here; Scene.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        // As in the engine, a destroyed object equals null and tests false.
        public static implicit operator bool(Object o) => o is object && o.Alive;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object FindObjectOfType(Type type)
        {
            return Scene.objects.SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }

        // Copies the whole object the component sits on, with its components and children, and
        // returns the copy's matching component.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Accepts only a component, unlike Unity, which also copies a GameObject; the copy
            // also keeps the source's name, where Unity adds "(Clone)".
            var source = ((Component)original).gameObject;
            var copy = Clone(source);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy.components[source.components.IndexOf((Component)original)];
        }

        private static GameObject Clone(GameObject source)
        {
            var copy = new GameObject(source.name);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (var component in source.components.Skip(1))
                copy.Add((Component)component.MemberwiseClone());
            foreach (Transform child in source.transform)
                Clone(child.gameObject).transform.parent = copy.transform;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destroys at once and accepts only a GameObject, unlike Unity, which waits until the
            // frame's updates end and can remove a single component.
            Scene.Destroy((GameObject)obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Scene.Resume(routine);
        }
    }

    public class GameObject : Object
    {
        // The Transform always comes first.
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            Scene.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Scene.objects.FirstOrDefault(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        // Finds the component class by its name among the loaded assemblies.
        public Component AddComponent(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetTypes())
                .First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
            return Add((Component)Activator.CreateInstance(type));
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // Unity calls Awake and OnEnable as a script is added; this stub never calls either.
            if (component is MonoBehaviour script)
            {
                script.started = false;
                Scene.scripts.Add(script);
            }
            return component;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Unlike Unity, a child's position here does not follow its parent's.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh : Object
    {
    }
}
