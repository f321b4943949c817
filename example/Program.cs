// The host: starts the game at the "Loading" scene and plays it from typed commands, one a line.
using System;
using System.IO;
using UnityEngine;

public static class Program {
	public static void Main() {
		// Progress stays between runs in GAME_DATA_PATH, by default ~/.local/share/hexgame.
		string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		if (string.IsNullOrEmpty(path))
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hexgame");
		Directory.CreateDirectory(path);
		Application.persistentDataPath = path;
		Scenes.Register();
		EngineHost.LoadFirstScene("Loading");
		string line;
		// Application.Quit (the menu's Exit) ends the program, as it ends the player.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			string text = Host.Execute(line);
			if (text.Length > 0) Console.WriteLine(text);
		}
	}
}
