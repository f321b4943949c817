/*
 * Shows and spends one power-up slot during a level. Start resolves the slot's power-up type from
 * the saved level and chapter ids and the slot index, then shows its sprite and the player's
 * stock. FixedUpdate refreshes the label whenever the stock in User.PowerUps changes. A click with
 * no stock pauses the level and opens windowPowerUp for this slot. Otherwise it applies the
 * effect, bumps an achievement counter, takes one from the stock and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpButton : MonoBehaviour
{
	public int index;

	public Image image;
	public Text text;

	public WindowPowerUp windowPowerUp;

	private PowerUpType powerUpType;

	/// <summary>
	/// Stock last shown; FixedUpdate compares it with User.PowerUps so the text is rewritten only
	/// on a change.
	/// </summary>
	private int count;

	private void Start()
	{
		int levelId = PlayerPrefs.GetInt("levelId");
		int chapterId = PlayerPrefs.GetInt("chapterId");

		powerUpType = Util.GetPowerUpType(levelId, chapterId, index);

		image.sprite = GameManager.Instance.gameData.powerUps[(int)powerUpType].sprite;

		count = User.PowerUps[(int)powerUpType];

		// A zero stock shows "+" instead of a number.
		if(count == 0)
		{
			text.text = "+";
		}
		else
		{
			text.text = count.ToString();
		}
	}

	private void FixedUpdate()
	{
		if(count != User.PowerUps[(int)powerUpType])
		{
			count = User.PowerUps[(int)powerUpType];
			if(count == 0)
			{
				text.text = "+";
			}
			else
			{
				text.text = count.ToString();
			}
		}
	}

	public void Click()
	{
		// Reads the cached count, so a change to User.PowerUps since the last FixedUpdate is not
		// yet seen here.
		if(count == 0)
		{
			LevelManager.Instance.Pause();

			windowPowerUp.UpdateData(index);

			WindowsManager.Instance.Show(windowPowerUp);
		}
		else
		{
			switch(powerUpType)
			{
			case PowerUpType.MOVES:
				InformationDisplay.Instance.AddMoves();
				User.Achievement[(int)AchievementType.ACHIEVEMENT8_PERFECTIONIST]++;
				break;
			case PowerUpType.CELL:
				Flower.Instance.CreateIndividualNectar();
				User.Achievement[(int)AchievementType.ACHIEVEMENT13_FILL_IN_THE_BLANKS]++;
				break;
			case PowerUpType.BOMB:
				Flower.Instance.CreateBomb();
				User.Achievement[(int)AchievementType.ACHIEVEMENT15_DEMOLISHER]++;
				break;
			case PowerUpType.TIME:
				InformationDisplay.Instance.AddTime();
				User.Achievement[(int)AchievementType.ACHIEVEMENT11_MASTER_OF_TIME]++;
				break;
			case PowerUpType.MULTICOLOR:
				InformationDisplay.Instance.ActivateMulticolorButtons();
				User.Achievement[(int)AchievementType.ACHIEVEMENT18_FESTIVAL_OF_COLORS]++;
					break;
			}

            // One unit is taken per click; the label catches up on the next FixedUpdate, when
            // count no longer matches.
            User.PowerUps[(int)powerUpType] -= 1;
			
			// Saves the user and achievement counters locally, then sends the user to the cloud.
			Storage.SaveUser();
			Storage.SaveAchievement();
			Cloud.SaveUser();
			
		}
	}
}
