// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// The engine's loop: object registry, messages, frames, coroutines, invokes, destroys, scene loads, tasks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

internal sealed class Invocation { public MonoBehaviour target; public string name; public MethodInfo method; public double due; public float rate; public bool dead; }

// Frames run inside a task on this scheduler, so a script's ContinueWith lands in its queue and runs
// on the main thread at the next frame.
internal sealed class Scheduler : TaskScheduler {
    readonly ConcurrentQueue<Task> queue = new();
    Thread main;
    protected override void QueueTask(Task task) => queue.Enqueue(task);
    protected override bool TryExecuteTaskInline(Task task, bool queued) => Thread.CurrentThread == main && TryExecuteTask(task);
    protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();
    internal void RunQueued() { for (int n = queue.Count; n > 0 && queue.TryDequeue(out var t); n--) TryExecuteTask(t); }
    /// <summary>
    /// Frames and host calls run as a task on this scheduler, so inside them TaskScheduler.Current
    /// is this scheduler. In Unity, where frames run outside any task, a ContinueWith with no
    /// scheduler given runs on the thread pool instead.
    /// </summary>
    internal void Run(Action body) {
        main = Thread.CurrentThread;
        var t = new Task(body);
        t.RunSynchronously(this);
        if (t.IsFaulted) ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
    }
}

internal static class EngineCore {
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> behaviours = new(), startPending = new(), deferred = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<Invocation> invokes = new();
    internal static readonly List<(Object obj, double due)> destroys = new();
    internal static readonly Dictionary<string, Action> builders = new();
    internal static string activeScene = "", pendingScene;
    internal static bool building;
    internal static double time;
    internal static int frame;
    internal static Scheduler scheduler = new Scheduler();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();
    const double Eps = 1e-5;

    // Active scene objects (GameObjects and their components) of a type, in creation order.
    internal static IEnumerable<Object> Live(Type type) {
        for (int i = 0; i < objects.Count; i++) {
            var g = objects[i];
            if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
            if (type.IsInstanceOfType(g)) yield return g;
            foreach (var c in g.comps) if (type.IsInstanceOfType(c)) yield return c;
        }
    }

    // A message: the parameterless method of that name on the most derived type first, private included.
    internal static MethodInfo Find(Type type, string name) {
        if (methods.TryGetValue((type, name), out var m)) return m;
        for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        return methods[(type, name)] = m;
    }

    internal static void Send(MonoBehaviour b, string name) {
        var m = Find(b.GetType(), name);
        if (m == null) return;
        try { if (m.Invoke(b, null) is IEnumerator e) StartCoroutine(b, e); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static Action Bind(MonoBehaviour b, string name) {
        var m = Find(b.GetType(), name);
        return m != null && m.ReturnType == typeof(void) ? (Action)Delegate.CreateDelegate(typeof(Action), b, m) : null;
    }

    internal static void Created(MonoBehaviour b) {
        if (b.go.asset) return;
        b.created = true;
        behaviours.Add(b); startPending.Add(b);
        if (building) deferred.Add(b);
        else if (b.go.activeInHierarchy) Awake(b);
    }

    static void Awake(MonoBehaviour b) {
        b.awoken = true;
        Send(b, "Awake");
        if (!b.destroyed && b.enabled && b.go.activeInHierarchy) Send(b, "OnEnable");
    }

    internal static void ActiveChanged(GameObject g, bool on) {
        if (building || g.asset) return;
        Activate(g, on);
        if (!on) foreach (var c in coroutines) if (!c.owner.go.activeInHierarchy) c.done = true;
    }

    static void Activate(GameObject g, bool on) {
        foreach (var c in g.comps.ToArray())
            if (c is MonoBehaviour b && b.created && !b.destroyed) {
                if (!on) { if (b.awoken && b.enabled) Send(b, "OnDisable"); }
                else if (!b.awoken) Awake(b);
                else if (b.enabled) Send(b, "OnEnable");
            }
        foreach (var k in g.tr.kids.ToArray()) if (k.go.self) Activate(k.go, on);
    }

    internal static void EnabledChanged(MonoBehaviour b) {
        if (b.created && b.awoken && !b.destroyed && !building && b.go.activeInHierarchy) Send(b, b.enabled ? "OnEnable" : "OnDisable");
    }

    internal static void DestroyNow(Object o) {
        if (o is null || o.destroyed) return;
        if (o is GameObject g) {
            if (g.activeInHierarchy) ActiveChanged(g, false);
            Mark(g);
            g.tr.par?.kids.Remove(g.tr);
        }
        else if (o is Component c) {
            // Unity refuses to destroy a Transform and logs an error, but here the call is dropped
            // with no message.
            if (c is Transform) return;
            if (c is MonoBehaviour b && b.awoken && !c.go.asset) {
                if (b.isActiveAndEnabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.go.comps.Remove(c);
            c.destroyed = true;
        }
        else o.destroyed = true;
    }

    static void Mark(GameObject g) {
        foreach (var c in g.comps.ToArray()) {
            if (c is MonoBehaviour b && b.awoken && !g.asset) Send(b, "OnDestroy");
            c.destroyed = true;
        }
        g.destroyed = true;
        foreach (var k in g.tr.kids.ToArray()) Mark(k.go);
    }

    internal static void AddInvoke(MonoBehaviour b, string name, float t, float rate) {
        var m = Find(b.GetType(), name);
        if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called."); return; }
        invokes.Add(new Invocation { target = b, name = name, method = m, due = time + t, rate = rate });
    }

    internal static void CancelInvoke(MonoBehaviour b, string name) {
        foreach (var v in invokes) if (ReferenceEquals(v.target, b) && (name == null || v.name == name)) v.dead = true;
    }

    // Runs the routine to its first yield at once.
    internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e) {
        if (e == null || b.destroyed || !b.go.activeInHierarchy) {
            Debug.LogError("Coroutine couldn't be started on '" + b.name + "' (inactive object or no routine)");
            return null;
        }
        var c = new Coroutine { owner = b };
        c.stack.Push(e); coroutines.Add(c); Step(c);
        return c;
    }

    static bool Ready(Coroutine c) {
        if (frame <= c.frame) return false;
        switch (c.wait) {
            case Coroutine w: return w.done;
            case WaitForSeconds _: return time + Eps >= c.until;
            // Any other yielded value, null included, resumes at the next frame. So a wait that
            // Unity ends later in the same frame, such as waiting for the end of the frame, here
            // lasts a whole frame.
            default: return true;
        }
    }

    static void Step(Coroutine c) {
        while (c.stack.Count > 0) {
            var e = c.stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception x) { Debug.LogException(x); c.done = true; return; }
            if (!more) { c.stack.Pop(); continue; }
            if (e.Current is IEnumerator sub) { c.stack.Push(sub); continue; }
            c.wait = e.Current; c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
            return;
        }
        c.done = true;
    }

    static void Tick(bool fixedStep) {
        for (int i = 0, n = behaviours.Count; i < n; i++) {
            var b = behaviours[i];
            if (b.destroyed || !b.started || !b.isActiveAndEnabled) continue;
            if (!b.bound) { b.bound = true; b.upd = Bind(b, "Update"); b.fix = Bind(b, "FixedUpdate"); }
            var a = fixedStep ? b.fix : b.upd;
            if (a != null) try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    // One frame: queued tasks, Start, FixedUpdate, Update, coroutines, invokes, destroys, scene load.
    internal static void Frame() {
        frame++;
        Time.unscaledDeltaTime = EngineHost.FrameTime;
        Time.deltaTime = EngineHost.FrameTime * Time.timeScale;
        time += Time.deltaTime;
        Input.BeginFrame();
        scheduler.RunQueued();

        for (int i = 0; i < startPending.Count;) {
            var b = startPending[i];
            if (b.destroyed) startPending.RemoveAt(i);
            else if (b.awoken && b.isActiveAndEnabled) { startPending.RemoveAt(i); b.started = true; Send(b, "Start"); }
            else i++;
        }
        // FixedUpdate runs exactly once each frame, before Update, whatever the frame time,
        // whereas Unity runs it zero or more times per frame to keep a fixed timestep.
        Tick(true);
        Tick(false);

        for (int i = 0, n = coroutines.Count; i < n; i++) {
            var c = coroutines[i];
            if (c.done) continue;
            if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
            else if (Ready(c)) Step(c);
        }
        coroutines.RemoveAll(c => c.done);

        for (int i = 0, n = invokes.Count; i < n; i++) {
            var v = invokes[i];
            if (v.dead) continue;
            if (v.target.destroyed || !v.target.go.activeInHierarchy) { v.dead = true; continue; }
            if (time + Eps < v.due) continue;
            if (v.rate < 0) v.dead = true; else v.due += v.rate;
            try { v.method.Invoke(v.target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
        invokes.RemoveAll(v => v.dead);

        for (int i = 0; i < destroys.Count; i++)
            if (time + Eps >= destroys[i].due) { var o = destroys[i].obj; destroys.RemoveAt(i--); DestroyNow(o); }
        Compact();
        Input.down.Clear();

        if (pendingScene != null) { var s = pendingScene; pendingScene = null; Load(s); }
    }

    static void Compact() {
        objects.RemoveAll(g => g.destroyed);
        behaviours.RemoveAll(b => b.destroyed);
        startPending.RemoveAll(b => b.destroyed);
    }

    // Destroys the scene objects not kept by DontDestroyOnLoad, then runs the scene's builder.
    internal static void Load(string name) {
        if (!builders.TryGetValue(name, out var builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered"); return; }
        foreach (var g in objects.ToArray()) if (!g.destroyed && !g.asset && !g.keep && g.tr.par is null) DestroyNow(g);
        Compact();
        coroutines.RemoveAll(c => c.owner.destroyed);
        invokes.RemoveAll(v => v.target.destroyed);
        activeScene = name;
        building = true;
        try { builder(); } finally { building = false; }
        var list = deferred.ToArray(); deferred.Clear();
        foreach (var b in list) if (!b.destroyed && !b.go.asset && !b.awoken && b.go.activeInHierarchy) Awake(b);
    }

    internal static void MakeAsset(GameObject g) {
        g.asset = true;
        foreach (var k in g.tr.kids) MakeAsset(k.go);
    }

    internal static void Reset() {
        foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
        objects.Clear(); behaviours.Clear(); startPending.Clear(); deferred.Clear();
        coroutines.Clear(); invokes.Clear(); destroys.Clear(); builders.Clear();
        Camera.all.Clear();
        activeScene = ""; pendingScene = null; building = false;
        time = 0; frame = 0;
        Time.timeScale = 1f; Time.deltaTime = Time.unscaledDeltaTime = 0f;
        scheduler = new Scheduler();
    }
}
