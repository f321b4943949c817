using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The chosen level (levelId and chapterId in PlayerPrefs) with its high scores, and the button to
/// play it.
/// </summary>
public class WindowLevel : Window {

	public PanelHightScores panelHightScores;

	public static WindowLevel Instance {
		get {
			return FindObjectOfType<WindowLevel>();
		}
	}

	public override void Show() {
		panelHightScores.UpdateData(PlayerPrefs.GetInt("chapterId"), PlayerPrefs.GetInt("levelId"));
		base.Show();
	}

	/// <summary>
	/// Inside a level the next one is already in PlayerPrefs (LevelManager.PrepareNext); from the
	/// menu the level scene loads.
	/// </summary>
	public void Play() {
		if (Singleton<LevelManager>.Instance != null) {
			Singleton<LevelManager>.Instance.Next();
		} else {
			SceneManager.LoadScene("Level");
		}
	}
}
