// Stands in for part of the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        // Every object's transform is a RectTransform, so GetComponent<RectTransform>() always answers.
        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any string is accepted as a tag here, so an undefined tag just gives false; Unity
        /// reports an error for a tag the project does not define.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf != value) ChangeHierarchy(() => activeSelf = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type type in required.types)
                    if (!components.Any(type.IsInstanceOfType)) AddComponent(type);
            var component = (Component)Activator.CreateInstance(componentType, true);
            // Unity's serializer gives a script's serialized strings "", never null.
            foreach (var field in componentType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (field.FieldType == typeof(string) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.GetValue(component) == null)
                    field.SetValue(component, "");
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Self first, then depth-first through the active children (children whose activeSelf is false are skipped).
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        // A name or a path "a/b" ("/a/b" from a root), over active objects.
        // An object and its descendants in the hierarchy's order (depth-first, by sibling index), as Find searches.
        static IEnumerable<GameObject> InHierarchyOrder(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(child => InHierarchyOrder(child.gameObject)));

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.objects.Where(root => root.transform.parent is null).SelectMany(InHierarchyOrder))
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool matches = true;
                for (int i = parts.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = !(t is null) && t.name == parts[i];
                }
                if (matches && (!name.StartsWith('/') || t.parent is null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array here, and null from FindGameObjectWithTag; Unity
        /// throws a UnityException for a tag the project does not define.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) EngineHost.behaviours.Add(behaviour);
        }

        // This object and its descendants, parents first.
        internal List<GameObject> Hierarchy()
        {
            var all = new List<GameObject> { this };
            for (int i = 0; i < all.Count; i++) all.AddRange(all[i].transform.children.Select(c => c.gameObject));
            return all;
        }

        // Runs a change (activation, reparenting) and then Awake/OnEnable or OnDisable where activeInHierarchy changed.
        internal void ChangeHierarchy(Action change)
        {
            List<GameObject> all = Hierarchy();
            bool[] before = all.Select(go => go.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].activeInHierarchy == before[i]) continue;
                foreach (MonoBehaviour behaviour in all[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (before[i]) behaviour.Deactivate();
                    else behaviour.Activate();
                }
            }
        }
    }
}
