using System;
using System.IO;
using Com.FQ.AdSdk;
using UnityEngine;

/// <summary>
/// Starts the game the way the console player does: a fresh scene, a data folder of its own, the
/// scene's one GameMain object and a second of frames.
/// </summary>
static class Game {
	public static GameMain Start(string dataFolder = null) {
		Player.Reset();
		NativeHost.Reset();
		dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "crossword-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
		Player.Reset();
		GameMain game = new GameObject("GameMain").AddComponent<GameMain>();
		Player.Run(1f);
		return game;
	}

	public static string DataFolder {
		get { return Application.persistentDataPath; }
	}

	public static string Top(GameMain game) {
		return game.GetTopLayer().name;
	}

	public static void Click(string name, float seconds = 1f) {
		if (!Player.Click(name)) {
			throw new InvalidOperationException("no button " + name + " on\n" + Player.Screen());
		}
		Player.Run(seconds);
	}
}
