// Stand-in for the Unity engine (UnityEngine.SceneManagement): plain replacement so the game's scripts run
// without the engine. Scenes are built by the host's builders (EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement;

public struct Scene {
    public string name { get; internal set; }
}

public static class SceneManager {
    // Takes effect at the end of the frame.
    public static void LoadScene(string sceneName) { EngineCore.pendingScene = sceneName; }
    public static Scene GetActiveScene() => new Scene { name = EngineCore.activeScene };
}
