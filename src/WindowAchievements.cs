using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 20 achievement counts, each against the threshold it is heading for.
/// </summary>
public class WindowAchievements : Window {

	public Text[] textAchievements;

	public static WindowAchievements Instance {
		get {
			return FindObjectOfType<WindowAchievements>();
		}
	}

	/// <summary>
	/// Thresholds are x, y and z of GameData.AchievementValues: a count below x shows "count/x",
	/// below y "count/y", else "count/z".
	/// </summary>
	public override void UpdateWindow() {
		for (int i = 0; i < textAchievements.Length; i++) {
			Vector3 values = Singleton<GameManager>.Instance.gameData.AchievementValues[i];
			int count = User.Achievement[i];
			float threshold = count < values.x ? values.x : (count < values.y ? values.y : values.z);
			textAchievements[i].text = count + "/" + (int)threshold;
		}
	}
}
