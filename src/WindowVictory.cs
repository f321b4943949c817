/*
 * Victory window. On Show it reports level analytics, saves achievements, lights the earned stars,
 * shows the score, merges the result into the user's level records and uploads the user. The
 * rewarded-ad bonus raises the score by 10% and reruns UpdateData, which saves progress again.
 * Share builds a localized message from the merged record, so it relies on SaveProgress having run
 * first.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class WindowVictory : Window {

	public Image[] starImages;
	public Text scoreText;
	public Sprite starOn;
	public GameObject BonusScoreFrame;
	public GameObject BonusScoreUsed;

	private LevelCompleted levelComplete;

    public override void Show() {
		Cloud.SaveLevelAnalytics(Singleton<LevelManager>.Instance.LevelId, Singleton<LevelManager>.Instance.LevelState.Score, Singleton<LevelManager>.Instance.LevelState.Stars, true);
		Storage.SaveAchievement ();
		// UpdateData runs before Cloud.SaveUser so that User.Levels already holds this result when
		// it is uploaded.
		UpdateData();
		Cloud.SaveUser();
		base.Show();
    }

	public void UpdateData() {
		// Stars are only switched on, never off, and Stars must not exceed the length of
		// starImages.
		for (int i = 0; i < Singleton<LevelManager>.Instance.LevelState.Stars; i++) {
			starImages[i].sprite = starOn;
		}
		scoreText.text = LocalizationManager.GetTermTranslation("score")+ ": " + Singleton<LevelManager>.Instance.LevelState.Score.ToString();
        SaveProgress ();
	}

    //======================================
    //ANALYTICS
    //======================================
    public void SendShareAnalytics() {

        Dictionary<string, object> customData = new Dictionary<string, object>() {
			
        };

        Analytics.CustomEvent("eventShare", customData);
    }

	//======================================
	//ANALYTICS
	//======================================
	public void SendVideoAnalytics() {

		Dictionary<string, object> customData = new Dictionary<string, object>() {
			
		};

		Analytics.CustomEvent("eventVideoBonus", customData);
	}

    private void SaveProgress() {
        levelComplete = User.GetLevelCompletedById(Singleton<LevelManager>.Instance.ChapterId, Singleton<LevelManager>.Instance.LevelId);

        if (levelComplete == null) {
            //Nao tinha jogado, inclui na lista
            levelComplete = new LevelCompleted(User.FacebookID, Singleton<LevelManager>.Instance.ChapterId, Singleton<LevelManager>.Instance.LevelId,
                Singleton<LevelManager>.Instance.LevelState.Stars, Singleton<LevelManager>.Instance.LevelState.Score);
            User.Levels.Add(levelComplete);
        }else {
            // Best stars and best score are kept separately, so a stored 3 stars and 900 merged
            // with a run of 2 stars and 1200 becomes 3 stars and 1200.
            if (levelComplete.Stars < Singleton<LevelManager>.Instance.LevelState.Stars) {
                levelComplete.Stars = Singleton<LevelManager>.Instance.LevelState.Stars;
            }

            if (levelComplete.Score < Singleton<LevelManager>.Instance.LevelState.Score) {
                levelComplete.Score = Singleton<LevelManager>.Instance.LevelState.Score;
            }
        }
        //Salva local
        Storage.SaveUser();

        //Envia para o servidor
        Cloud.SaveLevel(levelComplete);
    }

	public void BonusScore() {
		SendVideoAnalytics();
		Singleton<AdsManager>.Instance.ShowRewarded (ShowAdsCallback);
	}

	public void ShowAdsCallback(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			BonusScoreFrame.SetActive (false);
			BonusScoreUsed.SetActive (true);
			// The cast truncates: a score of 1234 becomes 1357 rather than 1357.4.
			Singleton<LevelManager>.Instance.LevelState.Score = (int)(Singleton<LevelManager>.Instance.LevelState.Score * 1.1f);
            User.AdsCounter = 0;
            // Rerunning UpdateData saves the boosted score, but it replaces the stored score only
            // if it is higher.
            UpdateData ();
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

    public void Share() {
		SendShareAnalytics();
        // The title shows LevelId + 1, so LevelId 0 appears as the "level" term followed by 1.
        string title = LocalizationManager.GetTermTranslation("level") + " " + (levelComplete.LevelId + 1).ToString();
        string message = LocalizationManager.GetTermTranslation("shareDescription");
        message = message.Replace("|points|", levelComplete.Score.ToString());
        message = message.Replace("|stars|", levelComplete.Stars.ToString());
        // With exactly one star, the last character of the filled-in message is cut; an empty
        // translation makes Substring throw here.
        if (levelComplete.Stars == 1) {
            message = message.Substring(0,message.Length-1);
        }
        
        Singleton<FacebookManager>.Instance.Share(title, message);
    }
}
