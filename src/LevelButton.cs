/*
 * A level-select button that shows one of three looks by comparing its level index with the
 * player's count of entries in User.Levels: locked, the next playable level, or a finished level
 * with its stars. Clicking it stores the chosen chapter and level in PlayerPrefs and opens the
 * level window.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
	private int chapterId;
	private int levelId;

	public Sprite spriteStarOn;
	public Sprite spriteStarOff;

	public Sprite spriteBackgroundOn;
	public Sprite spriteBackgroundOff;

	public Text textLevelNumber;
	public Image background;
	public Image padLock;
	public Image star1;
	public Image star2;
	public Image star3;

	public int ChapterId {
		get {
			return chapterId;
		} set {
			chapterId = value;
		}
	}

	public int LevelId {
		get {
			return levelId;
		} set {
			levelId = value;
		}
	}

	/// <summary>
	/// Shown number is 1-based. With User.Levels.Count = 3, levels 0–2 show stars, level 3 is open
	/// without stars, and level 4 and later are locked.
	/// </summary>
	public void UpdateData(int chapterId, int levelId) {
		this.chapterId = chapterId;
		this.levelId = levelId;
		textLevelNumber.text = (levelId + 1).ToString();
		int userLevel = User.Levels.Count;
		if (levelId == userLevel) {
			background.sprite = spriteBackgroundOn;
			padLock.gameObject.SetActive (false);
			GetComponent<Button> ().interactable = true;
		} else if (levelId < userLevel) {
			background.sprite = spriteBackgroundOn;
			padLock.gameObject.SetActive (false);
			LevelCompleted levelCompleted = User.GetLevelCompletedById (chapterId, levelId);
			if (levelCompleted != null) {
				// Exactly 1 or 2 stars light that many; any other stored value lights all three.
				if (levelCompleted.Stars == 1) {
					star1.sprite = spriteStarOn;
					star2.sprite = spriteStarOff;
					star3.sprite = spriteStarOff;
				} else if (levelCompleted.Stars == 2) {
					star1.sprite = spriteStarOn;
					star2.sprite = spriteStarOn;
					star3.sprite = spriteStarOff;
				} else {
					star1.sprite = spriteStarOn;
					star2.sprite = spriteStarOn;
					star3.sprite = spriteStarOn;
				}
			}
			GetComponent<Button> ().interactable = true;
		} else {
			background.sprite = spriteBackgroundOff;
			padLock.gameObject.SetActive (true);
			star1.sprite = spriteStarOff;
			star2.sprite = spriteStarOff;
			star3.sprite = spriteStarOff;
			GetComponent<Button> ().interactable = false;
		}
	}

	public void Click() {
		PlayerPrefs.SetInt("levelId", levelId);
		PlayerPrefs.SetInt("chapterId", chapterId);
		Singleton<WindowsManager>.Instance.Show(WindowLevel.Instance);
	}
}
