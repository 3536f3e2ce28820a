// Stands in for part of the Unity engine: the player loop, driven by the host (example/ and tests/) from one thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeatRate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        static Action pendingScene;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static TimeSpan lastFrame;
        internal static int frame;

        // Web requests sent and not finished: the networking stand-in increments it on send and decrements it on completion.
        internal static int pendingRequests;

        public static IEnumerable<GameObject> AllObjects => objects.ToArray();

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes.RemoveAll(scene => scene.index == index);
            scenes.Add((index, name, build));
        }

        // By name, or by index when name is null; built at the end of the frame.
        internal static void LoadScene(int index, string name)
        {
            var found = scenes.FirstOrDefault(scene => name == null ? scene.index == index : scene.name == name);
            if (found.build == null) Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded: not registered");
            else pendingScene = found.build;
        }

        // One frame, in Unity's order.
        public static void Step()
        {
            Thread.Sleep(5);
            TimeSpan now = clock.Elapsed;
            // The step is capped at 0.1 s of real time, where Unity's default maximum delta time
            // is a third of a second.
            Time.deltaTime = (float)Math.Min((now - lastFrame).TotalSeconds, 0.1) * Time.timeScale;
            Time.time += Time.deltaTime;
            lastFrame = now;
            frame++;
            Input.NextFrame();
            if (Input.GetMouseButtonDown(0)) EventSystem.current.Press(); // the event system first, as in Unity

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started || !behaviour.IsRunning) continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
            // FixedUpdate runs once per frame here, unlike Unity, which runs it on a fixed
            // timestep, zero or several times in one frame.
            CallStarted("FixedUpdate");
            CallStarted("Update");
            RunCoroutines(false);
            RunInvokes();
            CallStarted("LateUpdate");
            GUI.labels.Clear();
            // OnGUI is called once per frame here, unlike Unity, which calls it several times a
            // frame, once per GUI event.
            CallStarted("OnGUI");
            RunCoroutines(true);

            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.at > Time.time) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }

            if (pendingScene != null)
            {
                Action build = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.Where(go => go.transform.parent is null && !go.dontDestroyOnLoad).ToArray()) DestroyNow(go);
                build();
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        // Frames until Time.time has advanced by gameSeconds (none while the time scale is 0).
        public static void RunSeconds(float gameSeconds)
        {
            float end = Time.time + gameSeconds;
            while (Time.time < end && Time.timeScale > 0) Step();
        }

        // At least 2 frames, then frames until no request is pending and no coroutine waits on one.
        public static void RunUntilIdle(float maxRealSeconds = 15)
        {
            var watch = Stopwatch.StartNew();
            RunFrames(2);
            while (pendingRequests > 0 || coroutines.Any(c => c.WaitsOnRequest))
            {
                if (watch.Elapsed.TotalSeconds > maxRealSeconds)
                {
                    Debug.LogWarning("RunUntilIdle: still busy after " + maxRealSeconds + " s");
                    return;
                }
                Step();
            }
        }

        // Calls OnApplicationQuit on every live MonoBehaviour.
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) behaviour.Call("OnApplicationQuit");
        }

        static void CallStarted(string method)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && behaviour.IsRunning) behaviour.Call(method);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.finished && coroutine.Ready(endOfFrame)) coroutine.Advance();
        }

        // Invokes run on their time whether or not the behaviour is enabled, until it is destroyed or they are cancelled.
        static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.at > Time.time || !invokes.Contains(invocation)) continue;
                if (invocation.repeatRate > 0) invocation.at = Time.time + invocation.repeatRate;
                else invokes.Remove(invocation);
                if (!invocation.owner.Call(invocation.method))
                    Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.method + " couldn't be called.");
            }
        }

        // Whole hierarchy: OnDisable where it was running, then OnDestroy; then detached and equal to null.
        internal static void DestroyNow(Object target)
        {
            // Destroying a Transform is silently ignored here, unlike Unity, which logs an error
            // and keeps the Transform.
            if (target is null || target.destroyed || target is Transform) return;
            if (target is GameObject go)
            {
                List<GameObject> all = go.Hierarchy();
                foreach (GameObject g in all.Where(g => g.activeInHierarchy).ToArray())
                    foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray()) behaviour.Deactivate();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
                        if (behaviour.awoken) behaviour.Call("OnDestroy");
                go.transform.Attach(null);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component component in g.components) Forget(component);
                }
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (component.gameObject.activeInHierarchy) behaviour.Deactivate();
                    if (behaviour.awoken) behaviour.Call("OnDestroy");
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else target.destroyed = true;
        }

        static void Forget(Component component)
        {
            component.destroyed = true;
            if (!(component is MonoBehaviour behaviour)) return;
            behaviours.Remove(behaviour);
            behaviour.StopAllCoroutines();
            behaviour.CancelInvoke();
        }
    }
}
