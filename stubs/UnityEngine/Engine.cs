// Engine stand-in: the part of the Unity player that runs scripts. It keeps the scene's
// objects, runs the frame loop on a simulated clock (Start, physics, Update, Invoke,
// coroutines, tweens, destroys, scene loads) and calls each script's message methods by
// name, catching and logging their exceptions as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long on the simulated clock, unlike Unity, where
        /// Time.deltaTime follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime;
        public static int FrameCount { get; private set; }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<(double at, UnityEngine.Object obj)> delayed = new List<(double, UnityEngine.Object)>();
        static readonly List<UnityEngine.Object> destroyQueue = new List<UnityEngine.Object>();
        static readonly List<Scheduled> scheduled = new List<Scheduled>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, UnityEngine.Object> resources = new Dictionary<string, UnityEngine.Object>();
        static string pendingScene;
        static bool loading;
        static int order;

        /// <summary>Where Debug.Log lines go; the player prints them.</summary>
        public static Action<string> LogSink = Console.WriteLine;

        public static string SceneName { get; private set; }

        class InvokeCall { public MonoBehaviour owner; public string method; public double at; public float repeat; }
        class Scheduled { public double at; public int notBefore; public Action action; }

        internal static int NextOrder() => ++order;

        /// <summary>Forgets every object, timer and scene, as a fresh start of the process.</summary>
        public static void Reset()
        {
            roots.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
            delayed.Clear(); destroyQueue.Clear(); scheduled.Clear(); scenes.Clear(); resources.Clear();
            pendingScene = null; SceneName = null; loading = false;
            time = unscaledTime = 0; deltaTime = unscaledDeltaTime = 0; FrameCount = 0;
            Time.timeScale = 1;
            Input.Reset();
            DG.Tweening.TweenManager.Reset();
            Physics2DWorld.Reset();
            Font.ResetRebuiltHandlers();
            Facebook.Unity.FB.Reset();
            PhoneActivity.Reset();
            Sdk.Calls.Clear();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterResource(string path, UnityEngine.Object asset) => resources[path] = asset;

        internal static UnityEngine.Object LoadResource(string path) => resources.TryGetValue(path, out var o) ? o : null;

        /// <summary>A prefab: an object kept out of the scene, which gets no callbacks and no Find finds.</summary>
        public static GameObject NewAsset(string name) => new GameObject(name, false) { assetRoot = true };

        public static void Log(string line) => LogSink?.Invoke(line);

        // ---- scene membership ----

        internal static void AddRoot(GameObject g)
        {
            if (!g.assetRoot && !roots.Contains(g)) roots.Add(g);
        }

        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        /// <summary>Every live object of the scene and of DontDestroyOnLoad, depth first.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in Subtree(r))
                    yield return g;
        }

        /// <summary>The raycast-target graphics in root and its children under a world point, topmost (latest in the hierarchy) first.</summary>
        public static IEnumerable<UnityEngine.UI.Graphic> RaycastTargets(GameObject root, Vector3 world) =>
            root.GetComponentsInChildren<UnityEngine.UI.Graphic>()
                .Where(g => g.enabled && g.raycastTarget && g.rectTransform && g.rectTransform.Contains(world))
                .Reverse();

        public static IReadOnlyList<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        internal static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject>();
            void Walk(GameObject x)
            {
                if (x.destroyed) return;
                list.Add(x);
                foreach (var c in x._transform.children.ToArray()) Walk(c._go);
            }
            Walk(g);
            return list;
        }

        internal static void DontDestroyOnLoad(UnityEngine.Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is not null) g.Root.dontDestroy = true;
        }

        internal static RectTransform MakeRect(GameObject g)
        {
            var old = g._transform;
            var rt = new RectTransform { _go = g, _parent = old._parent, lp = old.lp, lr = old.lr, ls = old.ls };
            rt.children.AddRange(old.children);
            foreach (var c in rt.children) c._parent = rt;
            if (old._parent is not null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            g.components[g.components.IndexOf(old)] = rt;
            g._transform = rt;
            old.destroyed = true;
            return rt;
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (loading || c._go.IsAsset || !c._go.activeInHierarchy) return;
            c.Activated();
            if (c is MonoBehaviour b) Wake(b);
        }

        internal static void ActiveChanged(GameObject g, bool before)
        {
            if (loading || g.destroyed || g.IsAsset) return;
            bool now = g.activeInHierarchy;
            if (now == before) return;
            if (now) Activate(g); else Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || b._go.IsAsset || !b._go.activeInHierarchy || b is not MonoBehaviour m || !m.awoken) return;
            if (b.enabled && !m.onEnableCalled) { m.onEnableCalled = true; Call(m, "OnEnable"); }
            else if (!b.enabled && m.onEnableCalled) { m.onEnableCalled = false; Call(m, "OnDisable"); }
        }

        internal static void Activate(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c.destroyed) continue;
                c.Activated();
                if (c is MonoBehaviour b) Wake(b);
            }
            foreach (var child in g._transform.children.ToArray()) Activate(child._go);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                pendingStart.Add(b);
                Call(b, "Awake");
            }
            if (b && b.enabled && !b.onEnableCalled && b._go.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray())
            {
                if (c is not MonoBehaviour b || c.destroyed) continue;
                StopCoroutines(b, _ => true);
                if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
            }
            foreach (var child in g._transform.children.ToArray())
                if (child._go.activeSelf_) Deactivate(child._go);
        }

        // ---- messages ----

        internal static object Call(MonoBehaviour b, string method, params object[] args)
        {
            var m = Messages.Find(b.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        /// <summary>Runs host-side work (a button's listeners, a stand-in's callback) as Unity would: an exception is logged, not thrown.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static void SendMessage(GameObject g, string method, object value)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b) continue;
                if (value != null && Messages.Find(b.GetType(), method, 1) != null) Call(b, method, value);
                else Call(b, method);
            }
        }

        static void Broadcast(string method, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (b && b.awoken && b._go.activeInHierarchy) Call(b, method, args);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner._go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, owner) && which(c)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                c.waitingOn = y;
                switch (y)
                {
                    case WaitForSeconds w: c.resumeAt = time + w.seconds; c.realtime = false; return;
                    case WaitForSecondsRealtime r: c.resumeAt = unscaledTime + r.seconds; c.realtime = true; return;
                    case Coroutine _: return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.resumeFrame = FrameCount + 1; c.waitingOn = null; return;
                }
            }
        }

        static bool Ready(Coroutine c) => c.waitingOn switch
        {
            Coroutine other => other.done,
            WaitForSeconds _ => time >= c.resumeAt - 1e-6,
            WaitForSecondsRealtime _ => unscaledTime >= c.resumeAt - 1e-6,
            _ => FrameCount >= c.resumeFrame,
        };

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner._go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            invokes.Add(new InvokeCall { owner = owner, method = method, at = time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && i.method == method);

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!i.owner) { invokes.Remove(i); continue; }
                if (time < i.at - 1e-6) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- Destroy ----

        internal static void Destroy(UnityEngine.Object obj, float t)
        {
            if (!obj) return;
            if (t > 0) delayed.Add((time + t, obj));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            foreach (var d in delayed.ToArray())
                if (time >= d.at - 1e-6) { delayed.Remove(d); Destroy(d.obj, 0); }
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(UnityEngine.Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var all = Subtree(g);
                if (g.activeInHierarchy && !g.IsAsset)
                    foreach (var x in all)
                        foreach (var b in x.components.OfType<MonoBehaviour>().ToArray())
                            if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
                foreach (var x in all)
                    foreach (var b in x.components.OfType<MonoBehaviour>().ToArray())
                        if (b.awoken) Call(b, "OnDestroy");
                var parent = g._transform._parent;
                if (parent is null) RemoveRoot(g); else parent.children.Remove(g._transform);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                }
            }
            else if (o is Component c && c is not Transform)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c._go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // ---- stand-ins' own timers (unscaled, always in a later frame) ----

        public static void Schedule(float realDelay, Action action) =>
            scheduled.Add(new Scheduled { at = unscaledTime + realDelay, notBefore = FrameCount + 1, action = action });

        static void RunScheduled()
        {
            foreach (var s in scheduled.ToArray())
            {
                if (FrameCount < s.notBefore || unscaledTime < s.at - 1e-6) continue;
                scheduled.Remove(s);
                Guard(s.action);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Loads a registered scene at once (the player's start).</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded"); return; }
            foreach (var r in roots.ToArray())
                if (!r.dontDestroy) DestroyNow(r);
            FlushDestroys();
            loading = true;
            try { build(); }
            finally { loading = false; }
            SceneName = name;
            var fresh = roots.Where(r => !r.dontDestroy).SelectMany(Subtree).SelectMany(g => g.components)
                .OrderBy(c => c.order).ToArray();
            foreach (var c in fresh)
            {
                if (!c || !c._go.activeInHierarchy) continue;
                c.Activated();
                if (c is MonoBehaviour b) Wake(b);
            }
        }

        // ---- the frame ----

        public static void Step()
        {
            FrameCount++;
            unscaledDeltaTime = FrameTime;
            deltaTime = FrameTime * Time.timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;

            RunStarts();
            // 2D physics steps once per frame with the frame's scaled delta here, unlike Unity,
            // which steps it on a fixed timestep, zero or more times per frame.
            Physics2DWorld.Step(deltaTime);
            // Only Update is sent in the frame loop: this stub calls no FixedUpdate and no
            // LateUpdate, both of which Unity sends.
            foreach (var b in behaviours.ToArray())
                if (b && b.started && b.enabled && b._go.activeInHierarchy) Call(b, "Update");
            RunInvokes();
            RunCoroutines();
            DG.Tweening.TweenManager.Update(deltaTime, unscaledDeltaTime);
            RunScheduled();
            FlushDestroys();
            behaviours.RemoveAll(b => !b);
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            for (int round = 0; round < 20 && pendingStart.Count > 0; round++)
            {
                bool any = false;
                foreach (var b in pendingStart.ToArray())
                {
                    if (!b) { pendingStart.Remove(b); continue; }
                    if (!b.enabled || !b._go.activeInHierarchy) continue;
                    pendingStart.Remove(b);
                    b.started = true;
                    any = true;
                    // A Start declared as IEnumerator is only called here and its returned
                    // iterator is dropped, so its body never runs, unlike Unity, which runs such a
                    // Start as a coroutine.
                    Call(b, "Start");
                }
                if (!any) break;
            }
        }

        /// <summary>Plays the given seconds of frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>The phone sends the app to the background (true) or brings it back (false).</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Quitting: OnApplicationQuit to everything, then the objects go, then the save is written.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            FlushDestroys();
            foreach (var r in roots.ToArray()) DestroyNow(r);
            PlayerPrefs.Save();
        }
    }

    /// <summary>Finds a script's message methods by name (private ones too), as Unity does.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            return cache[key] = m;
        }
    }
}
