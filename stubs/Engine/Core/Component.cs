// Stands in for part of the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                    behaviour.Call(value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool IsRunning => !destroyed && isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        /// <summary>
        /// The routine is looked up among the coroutines of every behaviour, not only among this
        /// one's as in Unity.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => EngineHost.coroutines.FirstOrDefault(c => c.routine == routine)?.Stop();
        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in EngineHost.coroutines.Where(c => ReferenceEquals(c.owner, this)).ToArray()) coroutine.Stop();
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, repeatRate = repeatRate });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        // Calls a parameterless method by name (private or protected too), logging its exception as Unity does;
        // a method returning IEnumerator (IEnumerator Start) runs as a coroutine. Returns false if there is none.
        internal bool Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type type = GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                methods[key] = info;
            }
            if (info == null) return false;
            try
            {
                if (info.Invoke(this, null) is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        // Its object became active in the hierarchy (or it was added to an active one).
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (IsRunning) Call("OnEnable");
        }

        // Its object stopped being active in the hierarchy: OnDisable, and its coroutines stop.
        internal void Deactivate()
        {
            if (awoken && enabled) Call("OnDisable");
            StopAllCoroutines();
        }
    }
}
