// Stand-in for the Tappx banner ads SDK (TappxManagerUnity): plain; no banner is ever shown, so instance stays null.
using UnityEngine;

public class TappxManagerUnity : MonoBehaviour
{
    public static TappxManagerUnity instance;   // null while no banner exists

    public void hide() { }
}
