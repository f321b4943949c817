/*
 * Shows the colour-change buttons for three moves after activation and hides buttons for colours
 * with a zero spawn percentage. Activated at 10 moves, the panel hides once Moves reaches 13.
 */
using UnityEngine;

public class MulticolorButtons : MonoBehaviour {
	public GameObject[] buttons;
	private int starMove;

	private void Start() {
		starMove = LevelManager.Instance.LevelData.moves;
		for (int i = 0; i < 4; i++) {
			// Only the first four colours are checked.
			if (LevelManager.Instance.LevelData.randomPercentages [i] == 0) {
				buttons [i].SetActive (false);
			}
		}
	}

	public void Activate() {
		starMove = LevelManager.Instance.LevelState.Moves;
		GetComponent<CanvasGroup> ().interactable = true;
		GetComponent<CanvasGroup> ().alpha = 1;
	}

	private void FixedUpdate() {
		if (GetComponent<CanvasGroup> ().alpha == 1 && LevelManager.Instance.LevelState.Moves - 3 >= starMove) {
			GetComponent<CanvasGroup> ().alpha = 0;
			GetComponent<CanvasGroup> ().interactable = false;
		}
	}

	public void ConvertTo(int index) {
		AudioManager.Instance.Success2();
		// The button index is cast directly to NectarType.
		Flower.Instance.ConvertPartTo ((NectarType)index);
	}
}
