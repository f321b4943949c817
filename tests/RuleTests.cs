/*
 * Checks storage and small rule helpers without going through the menu flow. It covers a full save
 * round trip through the Loading scene, star thresholds, time and colour formatting, and the
 * choice of power-up by level type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest {
	[Fact]
	public void StorageRoundTripsAndEmptyAnswers() {
		// With no files present, the achievements load as 20 zeros, the friend requests as an
		// empty map and a missing picture as null.
		Assert.False(Storage.ExistUserFile());
		Storage.LoadAchievement();
		Assert.Equal(new int[20], User.Achievement);
		Assert.Empty(Storage.LoadFriendsRequestInfo());
		Assert.Null(Storage.LoadPicture("42"));

		Storage.CreateUser();
		User.Name = "Ann";
		User.Gold = 12;
		User.RemoveAds = true;
		User.PowerUps[4] = 3;
		User.Levels.Add(new LevelCompleted("42", 0, 5, 2, 345));
		User.FriendLevels.Add(new LevelCompleted("7", 0, 1, 3, 900));
		User.LastRequest = new DateTime(2020, 5, 6, 7, 8, 9);
		User.RateAppPreference = -1;
		Storage.SaveUser();
		User.Achievement[3] = 8;
		Storage.SaveAchievement();
		// Every field is cleared before the Loading scene runs, so each value asserted below must
		// come from the files.
		User.Name = null; User.Gold = 0; User.RemoveAds = false; User.RateAppPreference = 0; User.LastRequest = default;
		User.PowerUps = User.Achievement = null; User.Levels = User.FriendLevels = null;
		EngineHost.LoadFirstScene("Loading"); // LoadingManager loads the user and achievements
		Assert.Equal(("Ann", 12, true, 3, -1), (User.Name, User.Gold, User.RemoveAds, User.PowerUps[4], User.RateAppPreference));
		Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), User.LastRequest);
		LevelCompleted level = User.GetLevelCompletedById(0, 5);
		Assert.Equal(("42", 2, 345), (level.FacebookId, level.Stars, level.Score));
		Assert.Equal("7", User.FriendLevels[0].FacebookId);
		Assert.Equal(8, User.Achievement[3]);

		Storage.SaveFriendsRequestInfo(new Dictionary<string, string> { { "7", "BOMB" }, { "9", "TIME" } });
		Assert.Equal(new Dictionary<string, string> { { "7", "BOMB" }, { "9", "TIME" } }, Storage.LoadFriendsRequestInfo());

		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 5, 8, 6, 0, 0, 0 };
		Texture2D picture = new Texture2D(2, 2);
		picture.LoadImage(png);
		Storage.SavePicture("42", picture);
		Texture2D loaded = Storage.LoadPicture("42");
		// The picture is saved under its id and comes back with identical PNG bytes and the same
		// size.
		Assert.Equal(png, loaded.EncodeToPNG());
		Assert.Equal((3, 5), (loaded.width, loaded.height));
	}

	[Fact]
	public void StarsAtAndAroundThresholds() {
		LevelData data = ScriptableObject.CreateInstance<LevelData>();
		data.pointsToStar1 = 100; data.pointsToStar2 = 200; data.pointsToStar3 = 300;
		LevelDataState state = new LevelDataState(data);
		// Each threshold counts as reached: 99 gives 0 stars, 100 gives 1, 300 gives 3, and any
		// score above 300, such as 5000, stays at 3.
		int[] scores = { 0, 99, 100, 199, 200, 299, 300, 5000 }, stars = { 0, 0, 1, 1, 2, 2, 3, 3 };
		for (int i = 0; i < scores.Length; i++) {
			state.Score = scores[i];
			Assert.Equal(stars[i], state.Stars);
		}
	}

	[Fact]
	public void TimeFormatting() {
		Assert.Equal("00:00", Util.SecondsToString(0));
		// 65.4 seconds truncates to 01:05. The long form adds hours, so 3725 seconds is 1 hour, 2
		// minutes and 5 seconds.
		Assert.Equal("01:05", Util.SecondsToString(65.4f));
		Assert.Equal("59:59", Util.SecondsToString(3599));
		Assert.Equal("01:02:05", Util.SecondsToLargeString(3725));
		Assert.Equal("00:00:59", Util.SecondsToLargeString(59));
	}

	[Fact]
	public void HexColourWithAndWithoutAlpha() {
		Assert.Equal((Color)new Color32(255, 128, 0, 255), Util.HexToColor("#FF8000"));
		// A 0x prefix and a fourth hex pair are accepted, and that pair sets the alpha, 128 here.
		Assert.Equal((Color)new Color32(0, 255, 16, 128), Util.HexToColor("0x00FF1080"));
	}

	[Fact]
	public void PowerUpByLevelType() {
		EngineHost.LoadFirstScene("Loading");
		// The asserts pin the type of each chosen level. Slot 0 follows the type: TIME for timed,
		// MOVES for the others. Slot 1 is always CELL, and slot 2 is MULTICOLOR for orders and
		// BOMB for the other two.
		int timed = 4, orders = 2, moves = 0;
		Assert.Equal(LevelType.TIMED, Scenes.Data.chapters[0].levels[timed].levelType);
		Assert.Equal(LevelType.ORDERS, Scenes.Data.chapters[0].levels[orders].levelType);
		Assert.Equal(LevelType.MOVES, Scenes.Data.chapters[0].levels[moves].levelType);
		PowerUpType[] Types(int levelId) { return new[] { 0, 1, 2 }.Select(i => Util.GetPowerUpType(levelId, 0, i)).ToArray(); }
		Assert.Equal(new[] { PowerUpType.TIME, PowerUpType.CELL, PowerUpType.BOMB }, Types(timed));
		Assert.Equal(new[] { PowerUpType.MOVES, PowerUpType.CELL, PowerUpType.MULTICOLOR }, Types(orders));
		Assert.Equal(new[] { PowerUpType.MOVES, PowerUpType.CELL, PowerUpType.BOMB }, Types(moves));
	}
}
