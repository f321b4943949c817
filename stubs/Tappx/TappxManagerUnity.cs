// Stand-in for the Tappx banner ads SDK (TappxManagerUnity): plain; a banner exists only while the host adds this component.
using UnityEngine;

public class TappxManagerUnity : MonoBehaviour
{
    public static TappxManagerUnity instance;   // null while no banner exists
    public bool hidden;

    void Awake() { instance = this; }
    void OnDestroy() { if (instance == this) instance = null; }

    public void hide() { hidden = true; }
}
