// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// Built-in components: Transform, RectTransform, Camera, SpriteRenderer, BoxCollider2D, CanvasGroup, AudioSource.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable {
    internal Vector3 lp;
    internal Quaternion lr = Quaternion.identity;
    internal Vector3 ls = Vector3.one;
    [NonSerialized] internal Transform par;
    [NonSerialized] internal List<Transform> kids = new();

    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 position { get => par is null ? lp : par.TransformPoint(lp); set => lp = par is null ? value : par.InverseTransformPoint(value); }
    public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
    public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
    public Transform parent => par;
    public Transform root => par is null ? this : par.root;
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

    public Vector3 TransformPoint(Vector3 p) { var q = lp + lr * Vector3.Scale(ls, p); return par is null ? q : par.TransformPoint(q); }
    public Vector3 InverseTransformPoint(Vector3 p) {
        var q = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
        return Div(q, ls);
    }
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
        bool was = go.activeInHierarchy;
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        par?.kids.Remove(this);
        par = p;
        p?.kids.Add(this);
        if (worldPositionStays) { position = wp; rotation = wr; ls = p is null ? ws : Div(ws, p.lossyScale); }
        if (was != go.activeInHierarchy) EngineCore.ActiveChanged(go, !was);
    }

    internal void TakeOver(Transform old) {
        lp = old.lp; lr = old.lr; ls = old.ls; par = old.par; kids = old.kids; go = old.go;
        if (!(par is null)) par.kids[par.kids.IndexOf(old)] = this;
        foreach (var k in kids) k.par = this;
        go.comps[go.comps.IndexOf(old)] = this;
        go.tr = this;
        old.destroyed = true;
    }
}

// UI placement: anchoredPosition is the local x/y; the size is sizeDelta plus the parent's size
// spread by the anchors.
public sealed class RectTransform : Transform {
    public enum Axis { Horizontal }
    public Vector2 sizeDelta;
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

    public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    Vector2 ParentSize => par is RectTransform p ? p.rect.size : Vector2.zero;
    public Rect rect {
        get {
            var s = sizeDelta + Vector2.Scale(ParentSize, anchorMax - anchorMin);
            return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
        }
    }
    public Vector2 offsetMin {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
    }
    public Vector2 offsetMax {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
    }
    public void SetSizeWithCurrentAnchors(Axis axis, float size) {
        var spread = Vector2.Scale(ParentSize, anchorMax - anchorMin);
        sizeDelta.x = size - spread.x;
    }
}

// Orthographic camera over the whole Screen; it looks along +z from its position.
public class Camera : Behaviour {
    internal static readonly List<Camera> all = new();
    public bool orthographic = true;
    public float orthographicSize = 5f;

    public Camera() { all.Add(this); }

    /// <summary>
    /// Unity returns the first enabled camera tagged MainCamera. This stub has no tag check: it
    /// returns the first active, enabled, non-asset camera in creation order, or null.
    /// </summary>
    public static Camera main {
        get {
            all.RemoveAll(c => c.destroyed);
            foreach (var c in all) if (!(c.go is null) && !c.go.asset && c.isActiveAndEnabled) return c;
            return null;
        }
    }
    public float aspect => (float)Screen.width / Screen.height;

    /// <summary>
    /// Unlike Unity, this ignores the camera's rotation, viewport rect and orthographic flag, so
    /// both conversions map the full Screen orthographically with the camera facing +z. For
    /// example, with orthographicSize 5 on a 200 by 100 screen, 20 by 10 units are visible.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 p) {
        var c = transform.position; float h = orthographicSize * 2f, w = h * aspect;
        return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) {
        var c = transform.position; float h = orthographicSize * 2f, w = h * aspect;
        return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
    }
}

public class Renderer : Component { }

public class SpriteRenderer : Renderer {
    public Sprite sprite;
}

public class Collider2D : Behaviour { }
public class BoxCollider2D : Collider2D { }

public class CanvasGroup : Behaviour {
    public float alpha = 1f;
    public bool interactable = true, blocksRaycasts = true;
}

// Plays nothing: no sound is made here.
public class AudioSource : Behaviour {
    public AudioClip clip;
    public bool mute;
    public void Play() { }
    public void PlayOneShot(AudioClip clip) { }
}

public class AudioClip : Object { }
