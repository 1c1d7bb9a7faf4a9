using System;
using System.IO;
using System.Reflection;
using System.Threading;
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
		// Statics a new app process starts without: purchases begun, the gift bundle's readiness and its dialog shown.
		Array.Clear(BillingManager.m_UserBuy);
		foreach (string field in new[] { "m_IsReady", "isActiveShownPromotionalGift" }) {
			typeof(PromotionalGift).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
		// And AdManager's ad flags (ads loaded, video ready, banner state).
		foreach (FieldInfo field in typeof(AdManager).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)) {
			if (field.FieldType == typeof(bool)) field.SetValue(null, false);
		}
		GameMain game = new GameObject("GameMain").AddComponent<GameMain>();
		Player.Run(1f);
		// The gift bundle is checked and downloaded on worker threads, which the console player's real
		// second lets finish: frames without game time until it is ready, and a few more for a second check.
		for (int i = 0; i < 2000 && (!PromotionalGift.IsReady() || i < 20); i++) {
			Thread.Sleep(1);
			Player.Step(0);
		}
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

	/// <summary>
	/// A swipe over the keyboard's letters, as the player's `swipe` command does.
	/// </summary>
	public static void Swipe(string word, float seconds = 1f) {
		if (!Player.PointerDown(word.Substring(0, 1))) {
			throw new InvalidOperationException("no letter " + word[0] + " on\n" + Player.Screen());
		}
		for (int i = 1; i < word.Length; i++) {
			Player.PointerEnter(word.Substring(i, 1));
		}
		Player.PointerUp(word.Substring(word.Length - 1));
		Player.Run(seconds);
	}
}
