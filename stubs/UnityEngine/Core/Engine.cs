// Stand-in for the Unity player's frame loop and script lifecycle (Unity is not here), plus StandIn, the handle the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        public static void Reset(string dataFolder)
        {
            foreach (var go in Engine.objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear();
            Engine.destroyQueue.Clear(); Engine.pendingLoads.Clear();
            Engine.suspend = Engine.buildingAsset = Engine.fixedSteps = 0;
            Time.Reset();
            Application.Reset(dataFolder);
            SceneManager.active = new Scene("", -1);
            Resources.cache.Clear();
            Networking.NetworkServer.Reset();
        }
        public static void RegisterScene(string name, Action build)
        {
            if (!SceneManager.scenes.Contains(name)) SceneManager.scenes.Add(name);
            SceneManager.builders[name] = build;
        }
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            Resources.prefabs[resourcesPath] = build;
            Resources.cache.Remove(resourcesPath);
        }
        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
        public static GameObject[] SceneObjects => Engine.objects.Where(g => !g.destroyed).ToArray();
        public static string LastOpenedUrl => Application.lastUrl;
        public static bool QuitRequested => Application.quit;
        public static void ApplicationPause(bool paused)
        {
            Engine.SendAll("OnApplicationPause", paused);
            Engine.SendAll("OnApplicationFocus", !paused);
        }
    }

    static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Behaviour> behaviours = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(Object obj, float due)> destroyQueue = new();
        internal static readonly List<(string scene, AsyncOperation op)> pendingLoads = new();
        internal static int suspend, buildingAsset, fixedSteps;
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame();
                RunStarts();
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.inFixed = true;
                    Time.fixedT += Time.fixedDeltaTime;
                    try
                    {
                        Each("FixedUpdate");
                        Guard(() => Physics.InternalStep(Time.fixedDeltaTime));
                        fixedSteps++;
                        Resume(c => c.wait is WaitForFixedUpdate && fixedSteps > c.fixedMark);
                    }
                    finally { Time.inFixed = false; }
                }
                Guard(() => Animator.InternalUpdateAll(Time.deltaTime));
                RunStarts();
                Each("Update");
                Resume(c => c.yieldFrame < Time.frameCount && c.wait switch
                {
                    null => true,
                    WaitForSeconds => Time.time >= c.until,
                    AsyncOperation op => op.isDone,
                    Coroutine co => co.done,
                    WaitForFixedUpdate or WaitForEndOfFrame => false,
                    _ => true,
                });
                Each("LateUpdate");
                Resume(c => c.wait is WaitForEndOfFrame);
                foreach (var d in destroyQueue.ToArray())
                    if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
                // A pending load finishes at the end of the first frame in which
                // allowSceneActivation is true, with no loading in between; Unity loads the scene
                // in the background over several frames.
                foreach (var p in pendingLoads.ToArray())
                    if (p.op.allowSceneActivation) { pendingLoads.Remove(p); LoadScene(p.scene); p.op.Complete(); }
                Guard(() => Input.InternalEndFrame());
            }
            finally { inFrame = false; }
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }

        static void Each(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed && Lifecycle(b.GetType(), name) != null) Call(b, name);
        }

        internal static void SendAll(string name, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b is MonoBehaviour && b.go.activeInHierarchy) Message(b, name, arg);
        }

        internal static void LoadScene(string name)
        {
            if (!SceneManager.builders.TryGetValue(name, out var build))
            {
                Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            SceneManager.active = new Scene(name, SceneManager.scenes.IndexOf(name));
            var before = new HashSet<GameObject>(objects);
            suspend++;
            try { Guard(build); }
            finally { suspend--; }
            foreach (var go in objects.ToArray())
                if (!before.Contains(go)) Refresh(go, false);
            SendAll("OnLevelWasLoaded", SceneManager.active.buildIndex);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Log(e); }
        }

        /// <summary>
        /// Writes to standard error, where Unity hands a caught script exception to its log and
        /// console.
        /// </summary>
        internal static void Log(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("Exception: " + e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static MethodInfo Lifecycle(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var x = t; m == null && x != null && x != typeof(Behaviour); x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0);
            return methods[(t, name)] = m;
        }

        internal static MethodInfo FindMethod(Type t, string name, object arg)
        {
            for (var x = t; x != null && x != typeof(Behaviour); x = x.BaseType)
            {
                var all = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(mi => mi.Name == name).ToArray();
                var m = all.FirstOrDefault(mi => mi.GetParameters().Length == 1 && arg != null && mi.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                    ?? all.FirstOrDefault(mi => mi.GetParameters().Length == 0)
                    ?? all.FirstOrDefault(mi => mi.GetParameters().Length == 1 && arg == null && !mi.GetParameters()[0].ParameterType.IsValueType);
                if (m != null) return m;
            }
            return null;
        }

        static void Call(Behaviour b, string name)
        {
            var m = Lifecycle(b.GetType(), name);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, null) is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Log(e); }
        }

        internal static bool Message(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Log(e); }
            return true;
        }

        internal static void Refresh(GameObject go, bool deep = true)
        {
            if (suspend > 0 || go.isAsset || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is not Behaviour b || b.destroyed) continue;
                if (go.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                bool want = go.activeInHierarchy && b.enabledField && !b.destroyed;
                if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
                else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
                if (!go.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
            }
            if (deep) foreach (var t in go.transform.children.ToArray()) Refresh(t.go);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = new List<GameObject>();
                void Collect(GameObject g) { tree.Add(g); foreach (var t in g.transform.children.ToArray()) Collect(t.go); }
                Collect(go);
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray()) Kill(c);
                    objects.Remove(g);
                    g.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Console.Error.WriteLine("Destroying the transform component is not allowed."); return; }
                Kill(c);
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines.ToArray()) if (which(c)) Stop(c);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && ready(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            // After 100000 steps in one call, the coroutine is parked to resume on the next frame;
            // this cap is specific to this stub's scheduler.
            for (int guard = 0; guard < 100000; guard++)
            {
                if (c.done) return;
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Log(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                if (y is Coroutine co && co.done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                c.fixedMark = fixedSteps;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
            c.yieldFrame = Time.frameCount;
            c.wait = null;
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            Resume(x => x.wait == c);
        }
    }

    public static class Time
    {
        internal const float frame = 1f / 60f;
        internal static double unscaled, scaled, fixedT;
        internal static float dt = frame;
        internal static bool inFixed;
        static float scale = 1f;

        internal static void Reset()
        {
            unscaled = scaled = fixedT = 0;
            dt = frame; scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false;
        }
        /// <summary>
        /// Every frame advances exactly 1/60 s of unscaled time and 1/60 × timeScale of game time,
        /// so at timeScale 0.5 Time.time grows by about 0.0083 per frame; Unity measures the real
        /// time between frames instead.
        /// </summary>
        internal static void BeginFrame()
        {
            frameCount++;
            unscaled += frame;
            dt = frame * scale;
            scaled += dt;
        }

        public static float time => inFixed ? (float)fixedT : (float)scaled;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => frame;
        internal static float fixedTime => (float)fixedT;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Counts frames × 1/60 rather than wall-clock time as in Unity: after 120 frames it reads
        /// 2.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
    }
}
