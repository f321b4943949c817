/*
 * Applying a dragged bomb spawns an explosion and its sound, bombs the honeycomb at the first
 * item, then clears the items.
 */
using UnityEngine;

public class Bomb : DraggableObject {
	public GameObject explosion;
	protected override void ApplyDraggableObject() {
		Instantiate(explosion, transform.position, Quaternion.identity);
		Singleton<AudioManager>.Instance.Bomb();
        Honeycomb.Instance.Bomb (items[0].GetPanelItem ());
		items.Clear();
		base.ApplyDraggableObject();
	}
}
