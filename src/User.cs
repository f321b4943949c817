/*
 * Keeps the current player's profile, gold, ad and rating preferences, power-up values, own and
 * friends' completed levels and achievements in static fields. Nothing here loads or saves data;
 * other code assigns the fields, and each property simply passes its field through. The lists are
 * null until assigned, so Levels must be set before GetLevelCompletedById runs, and Levels,
 * FriendLevels and PowerUps must be set before LogData runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class User {
	
	//USER INFO
	private static string  		name;
    private static string       mail;
    private static string  		facebookID;
	private static int     		gold;
	private static bool    		removeAds;
	/// <summary>
	/// WindowVictory resets this to 0 after a rewarded ad finishes.
	/// </summary>
	private static int			adsCounter;
	private static List<int>	powerUps;
	private static List<LevelCompleted> levels;

	private static List<LevelCompleted> friendLevels;

	private static DateTime 	lastUpdate;

	private static bool    configAudioPreference;
	private static int     rateAppPreference;
	private static DateTime lastRequest;

	private static List<int>    achievement;

	public static string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}
    public static string Mail {
        get {
            return mail;
        }
        set {
            mail = value;
        }
    }
    public static string FacebookID {
		get {
			return facebookID;
		}

		set {
			facebookID = value;
		}
	}

	public static int Gold {
		get {
			return gold;
		}
		set {
			gold = value;
		}
	}

	public static bool RemoveAds {
		get {
			return removeAds;
		}
		set {
			removeAds = value;
		}
	}

	public static int AdsCounter {
		get {
			return adsCounter;
		}
		set {
			adsCounter = value;
		}
	}

	public static List<int> PowerUps {
		get {
			return powerUps;
		}
		set {
			powerUps = value;
		}
	}

	/// <summary>
	/// The getter returns the stored list itself, so callers such as WindowVictory that add to it
	/// change the user's data directly.
	/// </summary>
	public static List<LevelCompleted> Levels {
		get {
			return levels;
		}

		set {
			levels = value;
		}
	}

	public static List<LevelCompleted> FriendLevels {
		get {
			return friendLevels;
		}

		set {
			friendLevels = value;
		}
	}

	public static DateTime LastUpdate {
		get {
			return lastUpdate;
		}

		set {
			lastUpdate = value;
		}
	}

	public static bool ConfigAudioPreference {
		get {
			return configAudioPreference;
		}
		set {
			configAudioPreference = value;
		}
	}

	public static int RateAppPreference {
		get {
			return rateAppPreference;
		}
		set {
			rateAppPreference = value;
		}
	}

	public static DateTime LastRequest {
		get {
			return lastRequest;
		}
		set {
			lastRequest = value;
		}
	}

	public static List<int> Achievement {
		get {
			return achievement;
		}
		set {
			achievement = value;
		}
	}

	/// <summary>
	/// This is a linear search that returns the first match, so later duplicates are never reached.
	/// It returns null when there is no record, which WindowVictory uses to decide to add a new
	/// one.
	/// </summary>
	public static LevelCompleted GetLevelCompletedById(int chapterId, int levelId) {
		foreach(LevelCompleted level in levels) {
			if (level.ChapterId == chapterId && level.LevelId == levelId) {
				return level;
			}
		}

		return null;
	}

	public static void LogData() {
		string levelsString = "\n";
		string friendLevelsString = "\n";
		string powerUpString = "\n";

		foreach (LevelCompleted level in levels) {
			levelsString += "\tFacebookId: " + level.FacebookId +
						   "\n\tLevelId: " + level.LevelId +
						   "\n\tChapter: " + level.ChapterId +
						   "\n\tStars: " + level.Stars +
						   "\n\tScore: " + level.Score +
						   "\n";
		}

		foreach (LevelCompleted level in friendLevels) {
			friendLevelsString += "\tFacebookId: " + level.FacebookId +
							"\n\tLevelId: " + level.LevelId +
							"\n\tChapter: " + level.ChapterId +
							"\n\tStars: " + level.Stars +
							"\n\tScore: " + level.Score +
							"\n";
		}

		// i is the position in the list, so the second entry is printed with label "PorweUp1"
		// followed by its value.
		int i = 0;
		foreach (int power in powerUps) {
			powerUpString += "\tPorweUp" + i + " :" + power + "\n";
			i++;
		}

		// RemoveAds, AdsCounter, the audio and rating preferences and the achievements are not
		// part of this log.
		Debug.Log("USER DATA:" +
				"\nName: " + name +
                "\nMail: " + mail +
				"\nFacebookID: " + facebookID +
				"\nGold: " + gold +
				"\nLast Update: " + lastUpdate.ToString() +
				"\nLast Request: " + lastRequest.ToString() +
				"\nPowers: " + powerUpString +
				"\nLevels Completed: " + levelsString +
				"\nFriends Levels Completed: " + friendLevelsString
				);
	}
}
