/*
 * Syncs the local User profile and level results with a Parse backend after a Facebook-based
 * login. LogIn signs out any current Parse user, logs in through Facebook and grants 3 gold to
 * accounts created within the last minute. It then reconciles the profile by comparing the remote
 * lastUpdate with the local one: newer remote data overwrites User, and older remote data is
 * overwritten through SaveUser. UpdateLevelsData fetches LevelCompleted records for a set of
 * Facebook ids, merges the player's own into User.Levels and collects the rest in
 * User.FriendLevels. cloudState is written from the async continuations and becomes LOGGED_IN only
 * after a level query succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Parse;
using System.Linq;

public static class Cloud  {

	static CloudStateType cloudState = CloudStateType.LOGGED_OUT;

	public static CloudStateType CloudState { get { return cloudState; } }

	public static bool IsLogIn ()
	{
		if(ParseUser.CurrentUser != null)
			return true;

		return false;
	}

	public static void LogIn (string userId, string token, string expiration_timestamp)
	{
		cloudState = CloudStateType.LOGGING;

		Int32 timestamp = 0;

		// The string is read as Unix seconds. Unparsable, zero or negative values give
		// DateTime.MaxValue, so the token is treated as never expiring. Example: "3600" gives one
		// hour after the epoch.
		DateTime expiration = (Int32.TryParse(expiration_timestamp, out timestamp) && timestamp > 0) ?
			new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp) :
			DateTime.MaxValue;


		LogIn(userId, token, expiration);
	}
	
	
	public static void LogIn (string userId, string token, DateTime accessTokenExpiresAt)
	{
		cloudState = CloudStateType.LOGGING;
		ParseUser.LogOutAsync();
		// On failure or cancellation the state returns to LOGGED_OUT. On success it stays LOGGING,
		// because only UpdateLevelsData sets LOGGED_IN.
		ParseFacebookUtils.LogInAsync(userId, token, accessTokenExpiresAt).ContinueWith(t => {
			if(t.IsFaulted || t.IsCanceled) {
				if(t.IsFaulted)
					Debug.LogError(t.Exception.Message);

				cloudState = CloudStateType.LOGGED_OUT;
			}else{
				TimeSpan userAge = DateTime.UtcNow.Subtract(t.Result.CreatedAt.Value);
				// An account whose creation time is at most one minute old counts as new and
				// receives the 3-gold bonus.
				if(userAge.TotalMinutes <=1)
					User.Gold +=3;

				UpdateUserData();
			}
		});
	}
	
	private static void UpdateUserData ()
	{
		// With no remote lastUpdate key, local data is pushed up. If the timestamps are equal,
		// neither side changes.
		if(ParseUser.CurrentUser.Keys.Contains("lastUpdate")){
			DateTime remoteLastUpdate = (DateTime)ParseUser.CurrentUser["lastUpdate"];
			if(remoteLastUpdate > User.LastUpdate){
				User.LastUpdate = remoteLastUpdate;
				User.Gold = ParseUser.CurrentUser.Get<int>("gold");
				User.RemoveAds = ParseUser.CurrentUser.Get<bool>("removeAds");
				
				User.PowerUps.Clear();
				// Power-ups are read from powerUp0, powerUp1 and so on, up to 5. Reading stops at
				// the first missing key.
				for (int i = 0; i < 5; i++) {
					int powerUp = 0;
					if(ParseUser.CurrentUser.TryGetValue<int>("powerUp"+i.ToString(), out powerUp)){
						User.PowerUps.Add(powerUp);
					}else{
						break;
					}
				}

				// Achievements overwrite User.Achievement slots in place. Slots after the first
				// missing key keep their local values.
				for (int i = 0; i < 20; i++) {
					int achievement = 0;
					if(ParseUser.CurrentUser.TryGetValue<int>("achievement"+i.ToString(), out achievement)){
						User.Achievement[i] = achievement;
					}else{
						break;
					}
				}
			}else if(remoteLastUpdate < User.LastUpdate){
				SaveUser();	
			}	
		}else{
			SaveUser();
		}
	}
	
	
	
	
	
	/// <summary>
	/// The player's own records are found by matching User.FacebookID. They are merged only if that
	/// id is among facebookIds.
	/// </summary>
	public static void UpdateLevelsData (string[] facebookIds)
	{

		var query = ParseObject.GetQuery("LevelCompleted")
			.WhereContainedIn("facebookId", facebookIds);
		
		query.FindAsync().ContinueWith(t => {
			
			try {

				if(t.IsFaulted) {
					Debug.LogError("Error in Parse: " + t.Exception);
					cloudState = CloudStateType.LOGGED_OUT;
				}else{
					// FriendLevels is replaced, not appended to, on each successful query.
					User.FriendLevels = new List<LevelCompleted>();
					IEnumerable<ParseObject> results = t.Result;
					
					foreach (ParseObject item in results) {
						LevelCompleted lc = new LevelCompleted(item.Get<string>("facebookId"), item.Get<int>("chapter"), item.Get<int>("level"), item.Get<int>("stars"), item.Get<int>("score"));
						if(item.Get<string>("facebookId") == User.FacebookID){
							UpdateLevelData(lc);
						}else{
							User.FriendLevels.Add(lc);
						}				
					}
					cloudState = CloudStateType.LOGGED_IN;					
				}
			}catch (Exception ex) {
				Debug.LogError(ex);

				cloudState = CloudStateType.LOGGED_OUT;
			}
		});
		
	}
	
	/// <summary>
	/// Keeps the best result per chapter and level. An unseen level is added, and an existing one
	/// is updated only on a strictly higher score. Stars follow the score even if they are lower.
	/// </summary>
	private static void UpdateLevelData (LevelCompleted newLevelCompleted)
	{
		LevelCompleted lc = User.GetLevelCompletedById(newLevelCompleted.ChapterId, newLevelCompleted.LevelId);
		
		if(lc == null){
			User.Levels.Add(newLevelCompleted);
		}else if(newLevelCompleted.Score > lc.Score){
			lc.Score = newLevelCompleted.Score;
			lc.Stars = newLevelCompleted.Stars;
		}
		
	}
	
	
	public static void SaveLevel (LevelCompleted levelComplete)
	{
		// Each call creates a new LevelCompleted record rather than updating an existing one.
		if(User.FacebookID != string.Empty){
			ParseObject lc = new ParseObject("LevelCompleted");
			lc["createdBy"] = ParseUser.CurrentUser;
			lc["chapter"] = levelComplete.ChapterId;
			lc["level"] = levelComplete.LevelId;
			lc["stars"] = levelComplete.Stars;		
			lc["score"] = levelComplete.Score;
			lc["facebookId"] = User.FacebookID;
			
			lc.SaveAsync();	
			
		}		
	}


	/// <summary>
	/// Writes the whole local profile and stamps lastUpdate with the current UTC time.
	/// UpdateUserData later compares that stamp against User.LastUpdate.
	/// </summary>
	public static void SaveUser ()
	{
		if(ParseUser.CurrentUser != null){	
			ParseUser.CurrentUser["username"] = User.Name;
			ParseUser.CurrentUser["email"] = User.Mail;
			ParseUser.CurrentUser["gold"] = User.Gold;
			ParseUser.CurrentUser["removeAds"] = User.RemoveAds;

			int i = 0;
			foreach (int item in User.PowerUps) {
				ParseUser.CurrentUser["powerUp"+i.ToString()] = item;
				i++;
			}

			for (int j = 0; j < 20; j++) {
				ParseUser.CurrentUser["achievement"+j.ToString()] = User.Achievement[j];
			}
			
			ParseUser.CurrentUser["lastUpdate"] = DateTime.UtcNow;
			
			ParseUser.CurrentUser.SaveAsync();
			
		}	
	}

	public static void SaveLevelAnalytics (int levelId, int score, int stars, bool win)
	{
	}
	
}
