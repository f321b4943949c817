using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's files in Application.persistentDataPath, written as XML with Util.Serialize.
/// Achievements have their own file, so loading the user leaves them as they are.
/// </summary>
public static class Storage {

	/// <summary>
	/// Every User field but the achievements, in a form the XML serializer can write.
	/// </summary>
	public class UserData {
		public string Name;
		public string Mail;
		public string FacebookID;
		public int Gold;
		public bool RemoveAds;
		public int AdsCounter;
		public List<int> PowerUps;
		public List<LevelCompleted> Levels;
		public List<LevelCompleted> FriendLevels;
		public DateTime LastUpdate;
		public bool ConfigAudioPreference;
		public int RateAppPreference;
		public DateTime LastRequest;
	}

	/// <summary>
	/// One friend and the request data sent to that friend (a Dictionary cannot be serialized).
	/// </summary>
	public class FriendRequestInfo {
		public string FriendId;
		public string Data;
	}

	private static string FilePath(string name) {
		return Application.persistentDataPath + "/" + name;
	}

	private static void Write(string name, object obj) {
		File.WriteAllText(FilePath(name), Util.Serialize(obj));
	}

	private static object Read(string name, Type type) {
		return Util.DeSerialize(File.ReadAllText(FilePath(name)), type);
	}

	public static bool ExistUserFile() {
		return File.Exists(FilePath("user.xml"));
	}

	// A new player, saved at once.
	public static void CreateUser() {
		User.Name = string.Empty;
		User.Mail = string.Empty;
		User.FacebookID = string.Empty;
		User.Gold = 0;
		User.RemoveAds = false;
		User.AdsCounter = 0;
		// One count per PowerUpType
		User.PowerUps = new List<int>(new int[5]);
		User.Levels = new List<LevelCompleted>();
		User.FriendLevels = new List<LevelCompleted>();
		User.ConfigAudioPreference = true;
		User.RateAppPreference = 0;
		User.Achievement = new List<int>(new int[20]);

		SaveUser();
	}

	public static void LoadUser() {
		UserData data = (UserData)Read("user.xml", typeof(UserData));

		User.Name = data.Name;
		User.Mail = data.Mail;
		User.FacebookID = data.FacebookID;
		User.Gold = data.Gold;
		User.RemoveAds = data.RemoveAds;
		User.AdsCounter = data.AdsCounter;
		User.PowerUps = data.PowerUps;
		User.Levels = data.Levels;
		User.FriendLevels = data.FriendLevels;
		User.LastUpdate = data.LastUpdate;
		User.ConfigAudioPreference = data.ConfigAudioPreference;
		User.RateAppPreference = data.RateAppPreference;
		User.LastRequest = data.LastRequest;
	}

	public static void SaveUser() {
		UserData data = new UserData();

		data.Name = User.Name;
		data.Mail = User.Mail;
		data.FacebookID = User.FacebookID;
		data.Gold = User.Gold;
		data.RemoveAds = User.RemoveAds;
		data.AdsCounter = User.AdsCounter;
		data.PowerUps = User.PowerUps;
		data.Levels = User.Levels;
		data.FriendLevels = User.FriendLevels;
		data.LastUpdate = User.LastUpdate;
		data.ConfigAudioPreference = User.ConfigAudioPreference;
		data.RateAppPreference = User.RateAppPreference;
		data.LastRequest = User.LastRequest;

		Write("user.xml", data);
	}

	/// <summary>
	/// The 20 counts of AchievementType; all zero when none were saved.
	/// </summary>
	public static void LoadAchievement() {
		if (File.Exists(FilePath("achievement.xml"))) {
			User.Achievement = (List<int>)Read("achievement.xml", typeof(List<int>));
		} else {
			User.Achievement = new List<int>(new int[20]);
		}
	}

	public static void SaveAchievement() {
		Write("achievement.xml", User.Achievement);
	}

	/// <summary>
	/// Friend id to the request data sent to that friend; empty when none was saved.
	/// </summary>
	public static Dictionary<string, string> LoadFriendsRequestInfo() {
		Dictionary<string, string> friendsRequestInfo = new Dictionary<string, string>();
		if (File.Exists(FilePath("friendsRequestInfo.xml"))) {
			foreach (FriendRequestInfo info in (List<FriendRequestInfo>)Read("friendsRequestInfo.xml", typeof(List<FriendRequestInfo>))) {
				friendsRequestInfo[info.FriendId] = info.Data;
			}
		}
		return friendsRequestInfo;
	}

	public static void SaveFriendsRequestInfo(Dictionary<string, string> friendsRequestInfo) {
		List<FriendRequestInfo> list = new List<FriendRequestInfo>();
		foreach (KeyValuePair<string, string> pair in friendsRequestInfo) {
			FriendRequestInfo info = new FriendRequestInfo();
			info.FriendId = pair.Key;
			info.Data = pair.Value;
			list.Add(info);
		}
		Write("friendsRequestInfo.xml", list);
	}

	// The picture is kept as PNG bytes, a file per Facebook id.
	public static void SavePicture(string facebookId, Texture2D texture) {
		File.WriteAllBytes(FilePath(facebookId + ".png"), texture.EncodeToPNG());
	}

	/// <summary>
	/// Null when no picture was saved for that id.
	/// </summary>
	public static Texture2D LoadPicture(string facebookId) {
		if (!File.Exists(FilePath(facebookId + ".png"))) {
			return null;
		}
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(FilePath(facebookId + ".png")));
		return texture;
	}
}
