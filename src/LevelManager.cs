using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The level list and the count of finished levels.
/// </summary>
public class LevelManager {
	/// <summary>
	/// Mirrors GameData "level_finish"; GameMain reads it at start and keeps both in step.
	/// </summary>
	public static int sLevelFinished;
	/// <summary>
	/// Plays the uncross level sheet, whose boards have only horizontal words.
	/// </summary>
	public static bool sUncrossMode;

	private static List<Level> sLevels;
	private static bool sLevelsUncross;

	/// <summary>
	/// Indexed by level id - 1; loaded from the sheet of the current mode on first use.
	/// </summary>
	public static List<Level> mAllLevelConfigs {
		get {
			if (sLevels == null || sLevelsUncross != sUncrossMode) {
				sLevels = LoadLevels(sUncrossMode ? ResourceDef.UNCROSS_LEVEL_CONFIG_SHEET : ResourceDef.LEVEL_CONFIG_SHEET);
				sLevelsUncross = sUncrossMode;
			}
			return sLevels;
		}
	}

	public static void LoadLevelFinished() {
		sLevelFinished = GameData.GetInstance().GetInt(KeyDef.GD_LEVEL_FINISH);
	}

	private static List<Level> LoadLevels(string sheet) {
		List<Level> levels = new List<Level>();
		JSONArray rows = ResourceManager.LoadSheet(sheet);
		for (int i = 0; i < rows.Count; i++) {
			JSONNode row = rows[i];
			Level level = new Level();
			level.coin = row[KeyDef.CFG_LEVEL_COIN].AsInt;
			// A config written as a JSON object reads back as its JSON text.
			level.config = (string)row[KeyDef.CFG_LEVEL_CONFIG];
			level.progress = row[KeyDef.CFG_LEVEL_PROGRESS].AsInt;
			levels.Add(level);
		}
		return levels;
	}

	/// <summary>
	/// The letters in a random order for the keyboard.
	/// </summary>
	public static string RearrangeLetters(string letters) {
		if (string.IsNullOrEmpty(letters)) {
			return letters;
		}
		char[] chars = letters.ToCharArray();
		for (int i = chars.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			char c = chars[i];
			chars[i] = chars[j];
			chars[j] = c;
		}
		return new string(chars);
	}
}
