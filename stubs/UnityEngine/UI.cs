// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SocialPlatforms):
// plain replacement so the game's scripts run without the engine. UI elements only hold their state.
namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour { }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        float fill = 1f;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour {
        public bool interactable = true;
    }

    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems {
}

namespace UnityEngine.SocialPlatforms {
}
