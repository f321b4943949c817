using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of PanelHightScores: position, name, score and picture of a player who completed the
/// level.
/// </summary>
public class FriendLevelData : MonoBehaviour
{
	public Text textPosition;
	public Text textName;
	public Text textScore;
	public Image imageFriend;
	public GameObject maxScoreMark;

	public void UpdateData(int position, LevelCompleted levelCompleted, int maxScore)
	{
		textPosition.text = position.ToString();

		// The player's own record comes from User.Levels, the others are friends'.
		string facebookId = levelCompleted.FacebookId;
		if(User.Levels.Contains(levelCompleted))
		{
			textName.text = User.Name;
			facebookId = User.FacebookID;
		}
		else
		{
			textName.text = Singleton<FacebookManager>.Instance.GetFriendName(levelCompleted.FacebookId);
		}

		textScore.text = levelCompleted.Score.ToString();

		Texture2D picture = Storage.LoadPicture(facebookId);
		if(picture != null)
		{
			imageFriend.sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
		}

		// maxScore is the player's best, -1 when the player has none.
		maxScoreMark.SetActive(levelCompleted.Score == maxScore);
	}
}
