/*
 * Once a second, after a one-second delay, moves this object to the world point for the screen
 * position taken from fillAnchor's position, using the main camera.
 */
using UnityEngine;

public class ParticleMagnet : MonoBehaviour
{
    public RectTransform fillAnchor;
    private Camera current;

	void Start ()
    {
        current = Camera.main;

		InvokeRepeating("UpdatePosition", 1, 1);
	}

    void UpdatePosition()
    {
        transform.position = current.ScreenToWorldPoint(fillAnchor.position);
    }
}
