// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// Object: identity (a destroyed object equals null), Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object {
    [NonSerialized] internal string nm = "";
    [NonSerialized] internal bool destroyed;

    public string name {
        get { return this is Component c && !(c.go is null) ? c.go.nm : nm; }
        set { if (this is Component c && !(c.go is null)) c.go.nm = value; else nm = value; }
    }

    public override string ToString() => name + " (" + GetType().Name + ")";
    public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && destroyed);
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

    static bool Dead(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);

    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

    // Destroy happens at the end of the frame (after t seconds of scaled time).
    public static void Destroy(Object obj) => Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) { if (!Dead(obj)) EngineCore.destroys.Add((obj, EngineCore.time + t)); }
    public static void DestroyObject(Object obj) => Destroy(obj, 0f);

    public static void DontDestroyOnLoad(Object target) {
        var g = target as GameObject ?? (target as Component)?.go;
        // Here a child object marks its root as kept; Unity accepts only root objects (and their
        // components) and warns for others.
        if (!(g is null)) g.tr.root.go.keep = true;
    }

    // Active scene objects only (no assets, nothing destroyed); subclasses match.
    public static Object FindObjectOfType(Type type) { foreach (var o in EngineCore.Live(type)) return o; return null; }
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in EngineCore.Live(typeof(T))) l.Add((T)o); return l.ToArray(); }

    // Clone of a GameObject (or a component's GameObject) with its children and components. Serialized
    // fields are copied; references into the cloned hierarchy point to the clones.
    static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot) {
        if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>();
        var src = original as GameObject ?? (original as Component)?.go;
        if (src is null) {
            var n = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = n;
            CopyFields(original, n, map);
            n.nm = original.nm + "(Clone)";
            return n;
        }
        var made = new List<GameObject>();
        var g = CloneTree(src, map, made);
        foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
        g.nm = src.nm + "(Clone)";
        g.tr.lp = src.tr.position; g.tr.lr = src.tr.rotation;
        if (place) { g.tr.position = pos; g.tr.rotation = rot; }
        foreach (var m in made) foreach (var c in m.comps.ToArray()) if (c is MonoBehaviour b) EngineCore.Created(b);
        return map[original];
    }

    static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<GameObject> made) {
        var g = new GameObject(s.nm, s.tr is RectTransform) { self = s.self };
        made.Add(g); map[s] = g; map[s.tr] = g.tr;
        foreach (var c in s.comps) {
            if (c is Transform) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g; g.comps.Add(n); map[c] = n;
        }
        foreach (var k in s.tr.kids) { var kg = CloneTree(k.go, map, made); kg.tr.par = g.tr; g.tr.kids.Add(kg.tr); }
        return g;
    }

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();

    // What the engine serializes: the engine's own fields, and a script's public or [SerializeField] fields.
    static FieldInfo[] Fields(Type t) {
        if (fieldCache.TryGetValue(t, out var fs)) return fs;
        var l = new List<FieldInfo>();
        for (var b = t; b != null && b != typeof(object); b = b.BaseType) {
            bool engine = b.Namespace != null && b.Namespace.StartsWith("UnityEngine");
            foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                    l.Add(f);
        }
        return fieldCache[t] = l.ToArray();
    }

    /// <summary>
    /// Nested containers such as List&lt;List&lt;int&gt;&gt; or int[][] pass this check and get
    /// copied; Unity's serializer does not serialize nested containers.
    /// </summary>
    static bool Serializable(Type t) =>
        t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
        || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
        || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !(t.FullName ?? "").StartsWith("System."));

    static void CopyFields(object s, object d, Dictionary<Object, Object> map) {
        foreach (var f in Fields(s.GetType())) f.SetValue(d, Copy(f.GetValue(s), map));
    }

    static object Copy(object v, Dictionary<Object, Object> map) {
        switch (v) {
            // A null field stays null in the clone; Unity's serializer gives a null [Serializable]
            // class field a new default instance and a null array or List an empty one.
            case null: return null;
            case Object o: return map.TryGetValue(o, out var m) ? m : o;
            case string _: return v;
            case Array a:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            case IList l:
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Copy(x, map));
                return nl;
        }
        var t = v.GetType();
        if (t.IsValueType) return v;
        var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, n, map);
        return n;
    }
}

public class ScriptableObject : Object {
    /// <summary>
    /// Only the constructor runs in this stub; Unity's CreateInstance also calls the new object's
    /// Awake and OnEnable.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}
