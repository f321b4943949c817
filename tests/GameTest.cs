using System;
using System.IO;
using System.Reflection;
using Facebook.Unity;
using Parse;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: a reset engine and stand-ins, a fresh data folder, the example's scenes.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		EngineHost.Reset();
		ParseClient.Reset();
		FB.UseGraph(null);
		FB.sentRequests.Clear();
		FB.shared.Clear();
		Advertisement.adsLoaded = true;
		Advertisement.shown.Clear();
		Analytics.events.Clear();
		NativeToolkit.notifications.Clear();
		NativeToolkit.rateAnswer = null;
		NativeToolkit.rateDialogs = 0;
		typeof(Cloud).GetField("cloudState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, CloudStateType.LOGGED_OUT);
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		UnityEngine.Random.InitState(1);
		Scenes.Register();
	}

	public void Dispose() {
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}

	/// <summary>Runs a typed command as the player would.</summary>
	protected static string Do(string line) {
		return Host.Execute(line);
	}

	/// <summary>A saved player who has finished the levels before levelId, with 3 stars each.</summary>
	protected static void SavePlayer(int levelsDone, int gold = 0) {
		Storage.CreateUser();
		for (int i = 0; i < levelsDone; i++)
			User.Levels.Add(new LevelCompleted(string.Empty, 0, i, 3, 100));
		User.Gold = gold;
		Storage.SaveUser();
	}

	/// <summary>Starts the game at Loading and runs until the menu shows.</summary>
	protected static void StartGame() {
		EngineHost.LoadFirstScene("Loading");
		Do("wait 1.5");
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	/// <summary>From the menu, opens a level the player has reached and waits until it can be played.</summary>
	protected static void PlayLevel(int levelId) {
		Do("click LevelButton" + levelId + " Click");
		Do("click WindowLevel Play");
		Do("wait 3");
		Assert.Equal(levelId, LevelManager.Instance.LevelId);
	}

	protected static Cell Cell(int index) {
		return Honeycomb.Instance.GetCell(index);
	}
}
