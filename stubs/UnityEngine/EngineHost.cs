// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// EngineHost: what only the host and the tests call to do the engine's part (scenes, frames, input, reset).
using System;

namespace UnityEngine;

public static class EngineHost {
    public static float FrameTime = 0.02f;

    public static void RegisterScene(string name, Action builder) { EngineCore.builders[name] = builder; }

    // Builds the scene now; its objects get Awake/OnEnable after the builder returns, Start at the next frame.
    public static void LoadFirstScene(string name) { EngineCore.scheduler.Run(() => EngineCore.Load(name)); }

    // go and its children become a prefab: no messages, not found, kept across scene loads.
    public static void MakeAsset(GameObject go) {
        EngineCore.MakeAsset(go);
        Predicate<MonoBehaviour> inAsset = b => b.go.asset;
        EngineCore.behaviours.RemoveAll(inAsset);
        EngineCore.startPending.RemoveAll(inAsset);
        EngineCore.deferred.RemoveAll(inAsset);
        EngineCore.coroutines.RemoveAll(c => c.owner.go.asset);
        EngineCore.invokes.RemoveAll(v => v.target.go.asset);
    }

    public static void Frame() { EngineCore.scheduler.Run(EngineCore.Frame); }

    public static void Run(float seconds) {
        int n = Math.Max(seconds > 0 ? 1 : 0, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < n; i++) Frame();
    }

    // Host code run as a script call (like a UI event); its exceptions are logged.
    public static void Call(Action action) {
        EngineCore.scheduler.Run(() => { try { action(); } catch (Exception e) { Debug.LogException(e); } });
    }

    public static void MouseDown(GameObject go) {
        var cam = Camera.main;
        var p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
        Input.mousePosition = new Vector3(p.x, p.y, 0);
        Input.held = true;
        Mouse(go, "OnMouseDown");
    }

    public static void MouseDrag(GameObject go, Vector3 screenPosition) {
        Input.mousePosition = screenPosition;
        Mouse(go, "OnMouseDrag");
    }

    public static void MouseUp(GameObject go) {
        Input.held = false;
        Mouse(go, "OnMouseUp", "OnMouseUpAsButton");
    }

    // Sent to the object's scripts only while it is active and its BoxCollider2D is enabled.
    static void Mouse(GameObject go, params string[] messages) => Call(() => {
        foreach (var m in messages) {
            if (!go || !go.activeInHierarchy) return;
            var col = go.GetComponent<BoxCollider2D>();
            if (col == null || !col.enabled) return;
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour b && b.isActiveAndEnabled) EngineCore.Send(b, m);
        }
    });

    public static void PressKey(KeyCode key) { Input.next.Add(key); }

    // Destroys everything (assets too) and clears scenes, invokes, coroutines, Time, PlayerPrefs, Input, tasks.
    public static void Reset() {
        EngineCore.Reset();
        PlayerPrefs.DeleteAll();
        Input.Reset();
        Random.Unseed();
        Application.quitRequested = false;
    }
}
