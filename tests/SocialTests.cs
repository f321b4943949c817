/*
 * Tests the social features against an in-memory Facebook graph and Parse store. Graph supplies a
 * profile, two installed friends, one invitable friend and four app requests. LogIn hands that
 * graph to FB before the game starts, clicks login and waits for the cloud sign-in. Tests seed
 * Parse rows or a remote user beforehand, then check what login copies into User, what is saved
 * locally and which rows the game writes. Play finishes levels by placing pieces automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest {
	/// <summary>
	/// Single quotes become double quotes to form the JSON. Request r3 carries no data and r4 has
	/// no sender, which later shows up as an empty row title.
	/// </summary>
	static readonly string Graph = (@"{'me':{'id':'10','name':'Ann','email':'ann@mail.org'},
		'friends':[{'id':'20','name':'Bob','installed':true},{'id':'21','name':'Cy','installed':true}],
		'invitable_friends':[{'id':'t30','name':'Dee','picture':{'data':{'is_silhouette':false,'url':'none.png'}}}],
		'apprequests':[{'id':'r1','from':{'id':'20','name':'Bob'},'to':{'id':'10','name':'Ann'},'message':'A gift','data':'donate','created_time':'t'},
		{'id':'r2','from':{'id':'21','name':'Cy'},'to':{'id':'10','name':'Ann'},'message':'Help me','data':'BOMB','created_time':'t'},
		{'id':'r3','from':{'id':'21','name':'Cy'},'to':{'id':'10','name':'Ann'},'message':'Hello','created_time':'t'},
		{'id':'r4','to':{'id':'10','name':'Ann'},'message':'Welcome','created_time':'t'}]}").Replace('\'', '"');

	static FacebookManager Fb { get { return FacebookManager.Instance; } }

	/// <summary>With the graph handed, starts the game, logs in from the menu and lets the cloud answer.</summary>
	static void LogIn() {
		FB.UseGraph(Graph);
		StartGame();
		// A successful login click is expected to reply with an empty string.
		Assert.Equal("", Do("click FacebookManager Login"));
		Do("wait 1.5");
	}

	static void AddRow(string facebookId, int level, int stars, int score, int chapter = 0) {
		ParseObject row = new ParseObject("LevelCompleted");
		row["chapter"] = chapter; row["level"] = level; row["stars"] = stars; row["score"] = score; row["facebookId"] = facebookId;
		row.SaveAsync();
	}

	static List<ParseObject> Rows(string className) {
		return ParseObject.GetQuery(className).FindAsync().Result.ToList();
	}

	static List<Transform> Children(Transform t) {
		return t.Cast<Transform>().ToList();
	}

	/// <summary>Places each piece (turned until it fits) on an empty spot, one that completes no line first, while the level is on and not done.</summary>
	static void Play(Func<bool> done) {
		while (LevelManager.Instance.LevelState.State == LevelStateType.STATE1_ACTIVE && !done()) {
			string name = Host.Piece().name;
			// Cover gives null where the piece cannot fit, so the null-conditional and == true
			// skip those cells. Spots are ordered by how many lines would be full after placing,
			// so the first spot completes the fewest.
			int[] spots = Enumerable.Range(0, 61).Where(c => Scenes.Cover(name, c)?.All(i => Cell(i).CellState == CellStateType.EMPTY) == true)
				.OrderBy(c => Scenes.Lines.Count(l => l.All(i => Cell(i).CellState != CellStateType.EMPTY || Scenes.Cover(name, c).Contains(i)))).ToArray();
			// With no free spot it taps and expects a reply containing "piece:"; otherwise it
			// drags the piece to the best spot.
			Assert.Contains(spots.Length == 0 ? "piece:" : "placed at", Do(spots.Length == 0 ? "tap" : "drag " + spots[0]));
		}
	}

	[Fact]
	public void AskingFriendsForAPowerUp() {
		SavePlayer(1);
		LogIn();
		PlayLevel(1);
		Do("click PowerUpButton0 Click");
		Do("wait 0.1");
		WindowPowerUp window = UnityEngine.Object.FindObjectOfType<WindowPowerUp>();
		Assert.True(window.IsShowing());
		Do("click WindowPowerUp ShowFriends");
		List<ToggleFriendSelector> rows = Children(window.friendsContent).Select(t => t.GetComponent<ToggleFriendSelector>()).ToList();
		// Installed friends are listed first, then invitable ones.
		Assert.Equal(new[] { "Bob", "Cy", "Dee" }, rows.Select(r => r.textName.text));
		// Toggling rows 0 and 2 picks one installed and one invitable friend. The request goes to
		// both ids, and each is stored with MOVES in the friend request info, while the unselected
		// friend is not stored.
		EngineHost.Call(() => { rows[0].OnToggle(true); rows[2].OnToggle(true); });
		Do("click WindowPowerUp Ask");
		FB.SentRequest sent = Assert.Single(FB.sentRequests);
		Assert.Equal(new[] { "20", "t30" }, sent.To);
		Assert.Equal("MOVES", sent.Data);
		Dictionary<string, string> info = Storage.LoadFriendsRequestInfo();
		Assert.Equal("MOVES", info["20"]);
		Assert.Equal("MOVES", info["t30"]);
		Assert.False(info.ContainsKey("21"));
	}

	// A timed level (5) won with one star: the share text drops its last letter.
	[Fact]
	public void VictoryBonusAdAndShare() {
		SavePlayer(4);
		FB.UseGraph(Graph);
		StartGame();
		PlayLevel(4);
		// Level index 4 is timed. Play stops once the score reaches 264, and 95 seconds of
		// half-second frames then let the clock run out.
		Play(() => LevelManager.Instance.LevelState.Score >= 264);
		EngineHost.FrameTime = 0.5f;
		// The finally restores the frame step even if the wait throws.
		try { Do("wait 95"); } finally { EngineHost.FrameTime = 0.02f; }
		Assert.True(UnityEngine.Object.FindObjectOfType<WindowVictory>().IsShowing());
		// The bonus multiplies the score by 1.1 and truncates the result, so 264 would become 290.
		int score = (int)(LevelManager.Instance.LevelState.Score * 1.1f);
		Do("click WindowVictory BonusScore");
		Assert.Equal(score, LevelManager.Instance.LevelState.Score);
		Storage.LoadUser();
		Assert.Equal(score, User.GetLevelCompletedById(0, 4).Score);
		// The saved level keeps its single star along with the bonus score.
		Assert.Equal(1, User.GetLevelCompletedById(0, 4).Stars);
		Do("click WindowVictory Share");
		FB.SharedLink link = Assert.Single(FB.shared);
		// Titles count from 1, so index 4 appears as "Level 5".
		Assert.Equal("Level 5", link.Title);
		Assert.Equal("I scored " + score + " points and won 1 star", link.Description);
	}

	[Fact]
	public void FacebookLoginInviteAndDeleteRequest() {
		SavePlayer(0);
		LogIn();
		// Login fills the profile fields, the installed friends, the invitable token and all four
		// requests in graph order.
		Assert.Equal(FacebookStateType.LOGGED_IN, Fb.FacebookState);
		Assert.Equal(new[] { "Ann", "ann@mail.org", "10" }, new[] { User.Name, User.Mail, User.FacebookID });
		Assert.Equal(new[] { "Bob", "Cy" }, Fb.Friends.Select(f => f.Name));
		Assert.Equal("t30", Assert.Single(Fb.InvitableFriends).TokenId);
		Assert.Equal(new[] { "r1", "r2", "r3", "r4" }, Fb.Request.Select(r => r.Id));

		// One invite raises achievement slot 3 to 1 in the saved file.
		Do("click FacebookManager Invite");
		Storage.LoadAchievement();
		Assert.Equal(1, User.Achievement[3]);

		// Deleting r1 removes it, and a second login does not bring it back.
		Do("click FacebookManager DeleteRequest r1");
		Assert.Equal(new[] { "r2", "r3", "r4" }, Fb.Request.Select(r => r.Id));
		Do("click FacebookManager Login");
		Assert.Equal(new[] { "r2", "r3", "r4" }, Fb.Request.Select(r => r.Id));

		// With no graph loaded, login fails and the state returns to logged out.
		FB.UseGraph(null);
		Do("click FacebookManager Login");
		Assert.Equal(FacebookStateType.LOGGED_OUT, Fb.FacebookState);
	}

	[Fact]
	public void MessagesListAcceptAndDonate() {
		SavePlayer(0);
		// The CELL entry stored for friend 20 is what accepting that friend's gift uses.
		Storage.SaveFriendsRequestInfo(new Dictionary<string, string> { { "20", "CELL" } });
		LogIn();
		Assert.True(WindowMessages.Instance.IsShowing());
		Message[] rows = UnityEngine.Object.FindObjectsOfType<Message>();
		Assert.Equal(new[] { "Bob: A gift", "Cy: Help me", "Cy: Hello", ": Welcome" }, rows.Select(m => m.textTitle.text + ": " + m.textMessage.text));

		// Donating on row 1 sends a request to that row's sender, 21, with data "donate".
		Do("click Message1 Donate");
		FB.SentRequest sent = Assert.Single(FB.sentRequests);
		Assert.Equal(new[] { "21" }, sent.To);
		Assert.Equal("donate", sent.Data);

		// Accepting row 0, the gift from 20, adds one to power-up slot 2, the slot the test
		// expects for the stored CELL entry.
		Do("click Message0 Accept");
		Storage.LoadUser();
		Assert.Equal(new[] { 0, 0, 1, 0, 0 }, User.PowerUps);
	}

	[Fact]
	public void CloudFirstLoginAddsGoldAndSaves() {
		// The first cloud login turns 5 gold into 8 and writes that value both to the single _User
		// row and to the save file.
		SavePlayer(0, 5);
		LogIn();
		Assert.Equal(CloudStateType.LOGGED_IN, Cloud.CloudState);
		Assert.Equal(8, Assert.Single(Rows("_User")).Get<int>("gold"));
		Storage.LoadUser();
		Assert.Equal(8, User.Gold);
	}

	/// <summary>A player saved in the cloud for the graph's id, stamped at remote; the game starts logged out of it.</summary>
	static void RemotePlayer(DateTime remote) {
		SavePlayer(0, 5);
		User.LastUpdate = new DateTime(2020, 1, 1);
		User.PowerUps = new List<int> { 0, 0, 0, 0, 7 };
		Storage.SaveUser();
		User.Achievement = new List<int>(new int[20]);
		User.Achievement[3] = 7; User.Achievement[4] = 8;
		Storage.SaveAchievement();
		// Logs in as the graph's id to create the cloud user, sets its fields, and logs out again
		// so that the game's own login finds it.
		ParseUser user = ParseFacebookUtils.LogInAsync("10", "token", DateTime.UtcNow.AddDays(1)).Result;
		user["lastUpdate"] = remote; user["gold"] = 50; user["removeAds"] = true;
		for (int i = 0; i < 3; i++) user["powerUp" + i] = i + 1;
		for (int i = 0; i < 3; i++) user["achievement" + i] = i + 4;
		// achievement3 is never set, so a merge that stops at the first missing key keeps only
		// keys 0 to 2 and ignores achievement4.
		user["achievement4"] = 9;
		user.SaveAsync();
		ParseUser.LogOutAsync();
	}

	// Also the merge rule: power-ups and achievements taken up to the first missing key.
	[Fact]
	public void CloudNewerRemotePlayerReplacesLocal() {
		RemotePlayer(new DateTime(2021, 1, 1));
		LogIn();
		Assert.Equal(50, User.Gold);
		Assert.True(User.RemoveAds);
		// Only powerUp0 to powerUp2 exist remotely, so the list becomes three entries.
		// Achievements take 4, 5 and 6 from the cloud and keep the local 7 and 8.
		Assert.Equal(new[] { 1, 2, 3 }, User.PowerUps);
		Assert.Equal(new[] { 4, 5, 6, 7, 8, 0 }, User.Achievement.Take(6));
	}

	[Fact]
	public void CloudOlderRemotePlayerIsOverwritten() {
		RemotePlayer(new DateTime(2019, 1, 1));
		LogIn();
		// The local player wins, with the same 5-to-8 gold change as a first login. Its powerUp4
		// value and a fresh lastUpdate are written to the cloud.
		Assert.Equal(8, User.Gold);
		ParseObject saved = Assert.Single(Rows("_User"));
		Assert.Equal(8, saved.Get<int>("gold"));
		Assert.Equal(7, saved.Get<int>("powerUp4"));
		Assert.True(saved.Get<DateTime>("lastUpdate") > new DateTime(2021, 1, 1));
	}

	[Fact]
	public void CloudRowsFillOwnAndFriendLevels() {
		SavePlayer(0);
		// Rows for the player's id and for a friend's id fill Levels and FriendLevels; id 99 is
		// not a friend and is ignored.
		AddRow("10", 0, 2, 300);
		AddRow("20", 0, 3, 500);
		AddRow("99", 0, 3, 900);
		LogIn();
		LevelCompleted own = Assert.Single(User.Levels);
		Assert.Equal(new[] { 0, 2, 300 }, new[] { own.LevelId, own.Stars, own.Score });
		LevelCompleted friend = Assert.Single(User.FriendLevels);
		Assert.Equal("20", friend.FacebookId);
		Assert.Equal(500, friend.Score);
	}

	[Fact]
	public void CloudSavedLevelBecomesARow() {
		SavePlayer(1);
		LogIn();
		PlayLevel(1);
		// Plays until the level ends; the finished level saves one row under the player's id with
		// the final score.
		Play(() => false);
		Do("wait 1.5");
		ParseObject row = Assert.Single(Rows("LevelCompleted"));
		Assert.Equal("10", row.Get<string>("facebookId"));
		Assert.Equal(1, row.Get<int>("level"));
		Assert.Equal(LevelManager.Instance.LevelState.Score, row.Get<int>("score"));
	}

	[Fact]
	public void HighScoresRankedWithOwnBestMarked() {
		SavePlayer(1);
		AddRow("20", 0, 3, 500);
		AddRow("21", 0, 1, 50);
		// This row is for chapter 1, so it stays out of level 0's ranking. The ranking is friend
		// 500, own 100 from SavePlayer, friend 50, with only the player's best marked and the
		// saved 7-pixel picture shown.
		AddRow("21", 0, 3, 900, 1);
		LogIn();
		Assert.Equal(CloudStateType.LOGGED_IN, Cloud.CloudState);
		Storage.SavePicture("10", new Texture2D(7, 7));
		Do("click LevelButton0 Click");
		Transform content = WindowLevel.Instance.panelHightScores.friendsContent.transform;
		List<FriendLevelData> rows = Children(content).Select(t => t.GetComponent<FriendLevelData>()).ToList();
		Assert.Equal(new[] { "1 Bob 500", "2 Ann 100", "3 Cy 50" }, rows.Select(r => r.textPosition.text + " " + r.textName.text + " " + r.textScore.text));
		Assert.Equal(new[] { false, true, false }, rows.Select(r => r.maxScoreMark.activeSelf));
		Assert.Equal(7, rows[1].imageFriend.sprite.rect.width);

		Do("click WindowsManager Back");
		// No one has a score on level 1, so the list holds only a single first-record entry.
		Do("click LevelButton1 Click");
		Transform first = Assert.Single(Children(content));
		Assert.Null(first.GetComponent<FriendLevelData>());
		Assert.Equal("FirstRecordLevelData(Clone)", first.name);
	}

	[Fact]
	public void AchievementsShownAgainstThresholds() {
		SavePlayer(0);
		User.Achievement = new List<int>(new int[20]);
		User.Achievement[0] = 50; User.Achievement[1] = 10; User.Achievement[4] = 600;
		Storage.SaveAchievement();
		StartGame();
		Do("click WindowsManager Show WindowAchievements");
		Do("wait 0.1");
		Do("click WindowsManager UpdateWindows");
		Text[] texts = WindowAchievements.Instance.textAchievements;
		// Each text reads progress/threshold, and a value past its threshold is shown as it is, as
		// in 600/500.
		Assert.Equal(new[] { "50/100", "10/50", "0/10", "0/1", "600/500" }, texts.Take(5).Select(t => t.text));
	}

	[Fact]
	public void ValidateResultRejectsErrorCancelledAndEmpty() {
		FB.UseGraph(Graph);
		StartGame();
		List<bool> answers = new List<bool>();
		// Only the successful login validates. The unknown path, the failed login, the empty raw
		// result and null all give false.
		FB.LogInWithReadPermissions(null, r => answers.Add(Fb.ValidateResult(r)));
		FB.API("/nobody", HttpMethod.GET, r => answers.Add(Fb.ValidateResult(r)));
		FB.UseGraph(null);
		FB.LogInWithReadPermissions(null, r => answers.Add(Fb.ValidateResult(r)));
		answers.Add(Fb.ValidateResult(new EmptyResult()));
		answers.Add(Fb.ValidateResult(null));
		Assert.Equal(new[] { true, false, false, false, false }, answers);
	}

	/// <summary>
	/// No error and not cancelled, but an empty raw result, so emptiness alone must make validation
	/// fail.
	/// </summary>
	class EmptyResult : IResult {
		public string Error { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get { return null; } }
		public string RawResult { get { return string.Empty; } }
		public bool Cancelled { get { return false; } }
	}
}
