/*
 * Drives the menu and level scenes end to end through typed commands, then checks what the player
 * sees and what was written to disk. Each test seeds the save file with SavePlayer or SaveLevels
 * before StartGame, because the Loading scene reads that file when it starts. Afterwards,
 * Storage.LoadUser or LoadAchievement rereads the file, which proves a change was saved and not
 * just held in memory. Waits advance simulated time so that windows, transitions and ads finish
 * before the asserts run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest {
	static string Scene() { return SceneManager.GetActiveScene().name; }
	static bool Showing(string window) { return Host.Find(window).GetComponent<Window>().IsShowing(); }
	static AudioSource[] Sources() {
		AudioSource[] sources = Object.FindObjectOfType<AudioManager>().GetComponentsInChildren<AudioSource>();
		// Exactly five sources are required, so a changed count fails here instead of letting the
		// mute checks pass on a partial set.
		Assert.Equal(5, sources.Length);
		return sources;
	}

	/// <summary>
	/// Unlike SavePlayer, this gives each level its own star count: level i gets stars[i], and
	/// every level scores 100.
	/// </summary>
	static void SaveLevels(params int[] stars) {
		Storage.CreateUser();
		for (int i = 0; i < stars.Length; i++) User.Levels.Add(new LevelCompleted(string.Empty, 0, i, stars[i], 100));
		Storage.SaveUser();
	}

	static LevelButton Button(int levelId) {
		// Single throws when no button or more than one button has the id, so a missing or
		// duplicated button fails the test.
		return Object.FindObjectsOfType<LevelButton>().Single(b => b.LevelId == levelId);
	}

	[Fact]
	public void StartUpCreatesOrLoadsThePlayer() {
		// The data folder is new, so no user file exists until StartGame creates one.
		Assert.False(Storage.ExistUserFile());
		StartGame();
		Assert.True(File.Exists(Path.Combine(dataPath, "user.xml")));
		// Setting gold to 99 and then reloading shows that the values come from the file, which
		// holds a new player's defaults.
		User.Gold = 99;
		Storage.LoadUser();
		Assert.Equal(0, User.Gold);
		Assert.Empty(User.Levels);
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, User.PowerUps);
		Assert.True(User.ConfigAudioPreference);

		// Resetting the engine and registering the scenes again simulates a second launch inside
		// the same test and the same data folder.
		EngineHost.Reset();
		Scenes.Register();
		SavePlayer(2, 7);
		User.Achievement[0] = 4;
		Storage.SaveAchievement();
		// Memory is cleared before starting, so the gold, levels and achievement asserted below
		// must have been read back from disk.
		User.Gold = 0;
		User.Achievement = null;
		StartGame();
		Assert.Equal(7, User.Gold);
		Assert.Equal(2, User.Levels.Count);
		Assert.Equal(4, User.Achievement[0]);
	}

	[Fact]
	public void MenuAppliesAudioNotificationsRateAndStars() {
		SaveLevels(1, 2, 3);
		User.ConfigAudioPreference = false;
		User.RateAppPreference = 8;
		Storage.SaveUser();
		User.Achievement[2] = 50;
		Storage.SaveAchievement();
		// The rate dialog will be answered with "0"; the loop further down shows that this answer
		// stops later dialogs.
		NativeToolkit.rateAnswer = "0";
		StartGame();
		Assert.All(Sources(), s => Assert.True(s.mute));
		Assert.Equal(2, NativeToolkit.notifications.Count);
		Storage.LoadAchievement();
		// Starting the menu changes saved achievement slot 2 from 50 to 6, and the test pins that
		// result.
		Assert.Equal(6, User.Achievement[2]);
		Do("wait 3.1");
		// The rate check fires after a delay, so each visit waits 3.1 seconds before the dialogs
		// are counted.
		Assert.Equal(0, NativeToolkit.rateDialogs); // 9th visit

		EngineHost.Call(() => SceneManager.LoadScene("Menu"));
		Do("wait 3.1");
		Assert.Equal(1, NativeToolkit.rateDialogs); // 10th visit, answered "0"
		// Eleven more menu visits after the "0" answer leave the dialog count at one.
		for (int i = 0; i < 11; i++) {
			EngineHost.Call(() => SceneManager.LoadScene("Menu"));
			Do("wait 3.1");
		}
		Assert.Equal(1, NativeToolkit.rateDialogs);
	}

	[Fact]
	public void LevelGridShowsStarsOpenAndLocked() {
		SaveLevels(1, 2);
		StartGame();
		// With levels 0 and 1 done, level 2 is open and level 3 is still locked.
		LevelButton one = Button(0), two = Button(1), open = Button(2), locked = Button(3);
		// Level 0, saved with 1 star, lights only star1; level 1, saved with 2, lights star1 and
		// star2.
		Assert.Equal(new[] { true, false, false }, new[] { one.star1, one.star2, one.star3 }.Select(s => s.sprite == one.spriteStarOn));
		Assert.Equal(new[] { true, true, false }, new[] { two.star1, two.star2, two.star3 }.Select(s => s.sprite == two.spriteStarOn));
		Assert.False(open.padLock.gameObject.activeSelf);
		Assert.True(open.GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.True(locked.padLock.gameObject.activeSelf);
		Assert.False(locked.GetComponent<UnityEngine.UI.Button>().interactable);
		// A locked button replies "is locked" instead of opening the level window.
		Assert.EndsWith("is locked", Do("click LevelButton3 Click"));
		PlayLevel(2);
		Assert.Equal("Level", Scene());
	}

	[Fact]
	public void WindowFlowPauseRetryNextAndExit() {
		// 29 finished levels open every level up to 29, which the check at the end needs.
		SavePlayer(29);
		StartGame();
		PlayLevel(1);
		Do("key escape");
		Do("wait 0.1");
		Assert.True(Showing("WindowPause"));
		// Pausing sets timeScale to 0 and the level state to pause; Back restores both once the
		// window's close delay has passed.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(LevelStateType.STATE2_PAUSE, LevelManager.Instance.LevelState.State);
		Do("click WindowsManagerLevel Back");
		Do("wait 1.1");
		Assert.False(Showing("WindowPause"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(LevelStateType.STATE1_ACTIVE, LevelManager.Instance.LevelState.State);

		LevelManager before = LevelManager.Instance;
		Do("click LevelManager Retry");
		Do("wait 1.1");
		// Retry reloads the scene, so a new LevelManager replaces the old one while keeping the
		// same level id.
		Assert.NotEqual(before, LevelManager.Instance);
		Assert.Equal(1, LevelManager.Instance.LevelId);

		// The score is changed inside EngineHost.Call, and 20 points are enough here to reach the
		// victory window.
		EngineHost.Call(() => LevelManager.Instance.LevelState.Score = 20);
		Do("click LevelManager EndLevel");
		Do("wait 1.3");
		Assert.True(Showing("WindowVictory"));
		Do("click LevelManager PrepareNext");
		Do("click WindowLevel Play");
		Do("wait 1.1");
		Assert.Equal(2, LevelManager.Instance.LevelId);
		Do("click LevelManager Exit");
		Do("wait 1.1");
		Assert.Equal("Menu", Scene());

		// From level 29, PrepareNext leads back to the menu rather than to another level window.
		PlayLevel(29);
		Do("click LevelManager PrepareNext");
		Do("wait 1.1");
		Assert.Equal("Menu", Scene());
	}

	[Fact]
	public void InterstitialEveryAdsFrequencyUnlessRemoved() {
		SavePlayer(2);
		// The counter starts two below AdsFrequency. The first EndLevel leaves it one short, and
		// no ad shows. The second reaches the frequency, shows one ad with an empty placement, and
		// saves the counter as 0.
		User.AdsCounter = Scenes.Data.AdsFrequency - 2;
		Storage.SaveUser();
		StartGame();
		PlayLevel(1);
		Do("click LevelManager EndLevel");
		Do("wait 1.5");
		Assert.Empty(Advertisement.shown);
		Do("click LevelManager Retry");
		Do("wait 1.1");
		Do("click LevelManager EndLevel");
		Do("wait 1.5");
		Assert.Equal(new[] { "" }, Advertisement.shown);
		Storage.LoadUser();
		Assert.Equal(0, User.AdsCounter);

		// RemoveAds is set only in memory; with the counter one short again, the next end adds no
		// ad, so shown keeps a single entry.
		User.RemoveAds = true;
		User.AdsCounter = Scenes.Data.AdsFrequency - 1;
		Do("click LevelManager Retry");
		Do("wait 1.1");
		Do("click LevelManager EndLevel");
		Do("wait 1.5");
		Assert.Single(Advertisement.shown);
	}

	[Fact]
	public void TutorialLevelAndLevelDetail() {
		SavePlayer(1);
		StartGame();
		PlayLevel(0);
		// Level 0 is the tutorial: its first message shows, and only the placement at cell 29 is
		// accepted.
		Assert.True(Showing("Message1Level1"));
		string piece = Host.Piece().name;
		int[] allowed = Scenes.Cover(piece, 29);
		// This finds the first cell where the piece fits on empty cells without touching the
		// allowed cover, so a refusal there can only come from the tutorial rule.
		int other = Enumerable.Range(0, 61).First(c => Scenes.Cover(piece, c) is int[] cells && !cells.Intersect(allowed).Any()
			&& cells.All(i => Cell(i).CellState == CellStateType.EMPTY));
		CellStateType[] board = Enumerable.Range(0, 61).Select(i => Cell(i).CellState).ToArray();
		Assert.EndsWith("not placed at " + other, Do("drag " + other));
		// A refused drag leaves every cell, the score and the second message unchanged.
		Assert.Equal(board, Enumerable.Range(0, 61).Select(i => Cell(i).CellState));
		Assert.Equal(0, LevelManager.Instance.LevelState.Score);
		Assert.False(Showing("Message2Level1"));
		Assert.StartsWith(piece + " placed at 29", Do("drag 29"));
		Assert.True(LevelManager.Instance.LevelState.Score > 0); // it landed and filled its row
		Do("wait 0.2");
		Assert.True(Showing("Message2Level1"));

		Do("click LevelManager Exit");
		Do("wait 1.1");
		Do("click LevelButton1 Click");
		Do("click WindowLevel Play");
		Do("wait 0.5");
		// Level 1 shows a detail window first and keeps the level inactive until the window
		// closes, about 2.6 seconds here.
		Assert.True(Showing("WindowLevelDetail"));
		Assert.Equal(LevelStateType.STATE0_INACTIVE, LevelManager.Instance.LevelState.State);
		Do("wait 2.1");
		Assert.Equal(LevelStateType.STATE1_ACTIVE, LevelManager.Instance.LevelState.State);
	}

	[Fact]
	public void StoreAnswersUnpaidUnlessPaid() {
		SavePlayer(0, 5);
		StartGame();
		Do("click WindowsManager Show WindowStore");
		// Without PayNextPurchase, ids 0 to 6 all stay unpaid: gold and RemoveAds do not change,
		// but each attempt logs one eventStore event.
		for (int id = 0; id <= 6; id++) Do("click WindowStore Buy " + id);
		Storage.LoadUser();
		Assert.Equal(5, User.Gold);
		Assert.False(User.RemoveAds);
		Assert.Equal(7, UnityEngine.Analytics.Analytics.events.Count(e => e == "eventStore"));
		// Paid purchases: product 1 adds 50 gold (5 becomes 55) and product 6 turns on RemoveAds.
		UnityPurchasing.PayNextPurchase();
		Do("click WindowStore Buy 1");
		UnityPurchasing.PayNextPurchase();
		Do("click WindowStore Buy 6");
		Storage.LoadUser();
		Assert.Equal(55, User.Gold);
		Assert.True(User.RemoveAds);
	}

	[Fact]
	public void AudioMuteAndPlay() {
		StartGame();
		// Mute and Play switch every source and write the preference to the save file, which
		// LoadUser then reads back.
		Do("click AudioManager Mute");
		Assert.All(Sources(), s => Assert.True(s.mute));
		Storage.LoadUser();
		Assert.False(User.ConfigAudioPreference);
		Do("click AudioManager Play");
		Assert.All(Sources(), s => Assert.False(s.mute));
		Storage.LoadUser();
		Assert.True(User.ConfigAudioPreference);
	}

	[Fact]
	public void LevelExportImportRoundTrip() {
		// The level chosen has several orders, so the order round trip covers more than one entry.
		LevelData level = Scenes.Data.chapters[0].levels.First(l => l.levelType == LevelType.ORDERS && l.orders.Length > 1);
		// The line at the level's index in data/levels.txt must equal Export exactly, which shows
		// that Import kept every field of that line.
		string line = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "data", "levels.txt"))[Scenes.Data.chapters[0].levels.IndexOf(level)];
		Assert.Equal(line, level.Export()); // Import read every field of the line
		LevelData copy = ScriptableObject.CreateInstance<LevelData>();
		copy.Import(level.Export());
		Assert.Equal(new[] { level.pointsToStar1, level.pointsToStar2, level.pointsToStar3, level.moves, level.time },
			new[] { copy.pointsToStar1, copy.pointsToStar2, copy.pointsToStar3, copy.moves, copy.time });
		Assert.Equal(level.levelType, copy.levelType);
		Assert.Equal(level.difficulty, copy.difficulty);
		Assert.Equal(level.cells, copy.cells);
		Assert.Equal(level.glases, copy.glases);
		Assert.Equal(level.randomPercentages, copy.randomPercentages);
		Assert.Equal(level.orders.Select(o => o.orderType + " " + o.value), copy.orders.Select(o => o.orderType + " " + o.value));
	}
}
