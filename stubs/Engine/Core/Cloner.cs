// Stands in for part of the Unity engine: what Object.Instantiate does to a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            // Any Object other than a GameObject or a Component throws here, unlike Unity, which
            // also clones assets such as a ScriptableObject.
            GameObject source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component component && !(component is Transform)) CopyFields(component, (Component)pair.Value, map);

            root.transform.Attach(parent);
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else if (parent is null)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (GameObject go in root.Hierarchy().Where(go => go.activeInHierarchy))
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray()) behaviour.Activate();
            return (T)map[original];
        }

        // New objects, transforms and components (field initialisers run), mapped from the originals.
        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        // Serialized fields as Unity copies them: of scripts the public and [SerializeField] ones, of the engine
        // stand-in's own components every field; the bookkeeping of Component/Behaviour/MonoBehaviour is not copied.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour) ((Behaviour)to).enabled = behaviour.enabled;
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engineType && (field.IsInitOnly || !field.IsPublic && !field.IsDefined(typeof(SerializeField)))) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object reference:
                    return map.TryGetValue(reference, out Object clone) ? clone : reference;
                case UnityEventBase unityEvent: // runtime listeners are not copied
                    // The fresh event also drops persistent (inspector) listeners, which Unity
                    // keeps in the clone.
                    return Activator.CreateInstance(unityEvent.GetType(), true);
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                default:
                    // Other values pass on as the same instance: a [Serializable] class object is
                    // shared with the original, and an unserialized type such as a Dictionary
                    // carries over. Unity copies the first and leaves the second at its field
                    // initialiser.
                    return value;
            }
        }
    }
}
