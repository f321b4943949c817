/*
 * On start, stretches the attached sprite so it fills the main camera's orthographic view, scaling
 * each axis separately from the sprite's own bounds.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	void Start()
	{
		ResizeSpriteToScreen();
	}


	void ResizeSpriteToScreen()
	{
		var sr = GetComponent<SpriteRenderer>();
		if (sr == null) return;

		transform.localScale = new Vector3(1, 1, 1);

		var width = sr.sprite.bounds.size.x;
		var height = sr.sprite.bounds.size.y;
		
		var world_hieght = Camera.main.orthographicSize * 2.0;
		var world_width = world_hieght / Screen.height * Screen.width;
		
		// Example: orthographic size 5 on a 1920x1080 screen gives a world height of 10 and a
		// width of about 17.8. The 0.01 added to each axis gives a slight overlap.
		transform.localScale = new Vector3((float)(world_width / width) + 0.01f, (float)(world_hieght / height) + 0.01f, 1);
	}
}
