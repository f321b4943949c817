/*
 * Builds a ranked list of the player's and friends' scores for one chapter and level inside a UI
 * container. When isMenu is set, the first FixedUpdate after enabling that finds the cloud logged
 * in reads the chapter and level ids from PlayerPrefs and rebuilds once; UpdateData can also be
 * called directly. A rebuild collects matching friend records plus the player's own, sorts them by
 * score from highest to lowest, replaces the container's children with one prefab row each, and
 * widens the container to fit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelHightScores: MonoBehaviour
{
	public GameObject friendsContent;
	public GameObject friendLevelDataPrefab;
	public GameObject firstRecordLevelDataPrefab;

	public bool isMenu;
	/// <summary>
	/// Cleared on every enable, so the list is rebuilt once each time the panel is shown.
	/// </summary>
	private bool coudUpdated = false;

	void OnEnable()
	{
		coudUpdated = false;
	}

	void FixedUpdate()
	{
		if(isMenu && !coudUpdated && Cloud.CloudState == CloudStateType.LOGGED_IN)
		{
			coudUpdated = true;
			int levelId = PlayerPrefs.GetInt("levelId");
			int chapterId = PlayerPrefs.GetInt("chapterId");

			UpdateData(chapterId, levelId);
		}
	}

	public void UpdateData(int chapterId, int levelId)
	{
		if(Cloud.CloudState != CloudStateType.LOGGED_IN) return;

		List<LevelCompleted> list = new List<LevelCompleted>();

		foreach(LevelCompleted levelCompleted in User.FriendLevels)
		{
			if(levelCompleted.ChapterId == chapterId && levelCompleted.LevelId == levelId)
			{
				list.Add(levelCompleted);
			}
		}

		LevelCompleted myLevelCompleted = User.GetLevelCompletedById(chapterId, levelId);
		// Stays -1 when the player has no record for this level; every row receives it as the
		// player's score.
		int maxScore = -1;
		
		if(myLevelCompleted != null)
		{
			list.Add(myLevelCompleted);
			maxScore = myLevelCompleted.Score;
		}
		
		// Comparing y to x sorts from highest to lowest, e.g. scores 120, 300, 80 become 300, 120,
		// 80, so index + 1 is the rank shown.
		list.Sort(delegate (LevelCompleted x, LevelCompleted y) 
		{
			return y.Score.CompareTo(x.Score); 
		});

		int index = 0;
		//destruir nivelesFriends;
		foreach (Transform child in friendsContent.transform) 
		{
			Destroy(child.gameObject);
		}

		foreach (LevelCompleted levelCompleted in list) 
		{
			GameObject go = Instantiate(friendLevelDataPrefab);
			go.transform.SetParent(friendsContent.transform);
			// SetParent keeps world position by default, which can change local scale, so scale is
			// reset to 1.
			go.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			go.GetComponent<FriendLevelData>().UpdateData(index + 1, levelCompleted, maxScore);
			index++;
		}

		// With no records, one placeholder row is shown and index becomes 1, so the container is
		// sized for one entry.
		if(list.Count == 0)
		{
			GameObject go = Instantiate(firstRecordLevelDataPrefab);
			go.transform.SetParent(friendsContent.transform);
			go.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);

			index = 1;
		}
		
		// Width is 150 units per row, e.g. 4 rows give 600; the height is left unchanged.
		friendsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(index * 150.0f, friendsContent.GetComponent<RectTransform>().sizeDelta.y);
	}
}
