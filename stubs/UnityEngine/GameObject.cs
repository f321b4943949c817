// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// GameObject, Component, Behaviour, MonoBehaviour and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> comps = new();
    [NonSerialized] internal Transform tr;
    [NonSerialized] internal bool self = true, asset, keep;

    public GameObject(string name) : this(name, false) { }
    public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
    internal GameObject(string name, bool rect) {
        nm = name;
        tr = rect ? new RectTransform() : new Transform();
        tr.go = this; comps.Add(tr);
        EngineCore.objects.Add(this);
    }

    public Transform transform => tr;
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (tr.par is null || tr.par.go.activeInHierarchy);

    public void SetActive(bool value) {
        if (self == value) return;
        bool was = activeInHierarchy;
        self = value;
        if (was != activeInHierarchy) EngineCore.ActiveChanged(this, !was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Adding a RectTransform turns this object's Transform into one (parent and children kept).
    public Component AddComponent(Type type) {
        if (typeof(Transform).IsAssignableFrom(type)) {
            if (type == typeof(RectTransform) && !(tr is RectTransform)) new RectTransform().TakeOver(tr);
            return tr;
        }
        foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in a.types) if (GetComponent(t) is null) AddComponent(t);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this; comps.Add(c);
        if (c is MonoBehaviour b) EngineCore.Created(b);
        return c;
    }

    public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
    public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
    public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
    public T[] GetComponentsInChildren<T>() {
        var l = new List<T>();
        if (activeInHierarchy) Collect(l);
        return l.ToArray();
    }
    void Collect<T>(List<T> l) {
        foreach (var c in comps) if (c is T t) l.Add(t);
        foreach (var k in tr.kids) if (k.go.self) k.go.Collect(l);
    }
}

public class Component : Object {
    [NonSerialized] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.tr;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
}

public class Behaviour : Component {
    bool en = true;
    public bool enabled {
        get => en;
        set { if (en == value) return; en = value; if (this is MonoBehaviour b) EngineCore.EnabledChanged(b); }
    }
    public bool isActiveAndEnabled => en && !(go is null) && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool created, awoken, started, bound;
    [NonSerialized] internal Action upd, fix;

    // The script's own parameterless method of that name (private and base-class ones included), on scaled time.
    public void Invoke(string methodName, float time) => EngineCore.AddInvoke(this, methodName, time, -1f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineCore.AddInvoke(this, methodName, time, Math.Max(0f, repeatRate));
    public void CancelInvoke(string methodName) => EngineCore.CancelInvoke(this, methodName);

    public Coroutine StartCoroutine(IEnumerator routine) => EngineCore.StartCoroutine(this, routine);
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new();
    internal object wait;
    internal int frame;
    internal double until;
    internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
