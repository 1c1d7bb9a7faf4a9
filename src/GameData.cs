using UnityEngine;

/// <summary>
/// The save data, kept in PlayerPrefs and saved at each write. Bools are stored as ints 0/1, longs
/// as strings, and the *InArray values under "key_index". Unset values read as the default, 0,
/// false or "". The first use on a fresh install gives the starting coins, puts the default theme 0
/// (selected_theme_id 0) in use, as BillingManager's level rules do, and sets "inited".
/// </summary>
public class GameData {
	private static GameData sInstance;

	public static GameData GetInstance() {
		if (sInstance == null) {
			sInstance = new GameData();
		}
		// Checked at each use, as the PlayerPrefs behind the one instance may be swapped.
		sInstance.CheckInited();
		return sInstance;
	}

	private void CheckInited() {
		if (PlayerPrefs.HasKey(KeyDef.GD_INITED)) {
			return;
		}
		if (!PlayerPrefs.HasKey(KeyDef.GD_COINS)) {
			PlayerPrefs.SetInt(KeyDef.GD_COINS, KeyDef.GD_INIT_COINS);
		}
		PlayerPrefs.SetInt(ArrayKey(KeyDef.GD_THEME_STATE, 0), ThemeItem.STATE_SELECTED);
		PlayerPrefs.SetInt(KeyDef.GD_INITED, 1);
		PlayerPrefs.Save();
	}

	public int GetInt(string key, int defaultValue = 0) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public void AddInt(string key, int delta) {
		SetInt(key, GetInt(key) + delta);
	}

	public long GetLong(string key) {
		long value;
		return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : 0;
	}

	/// <summary>
	/// Drops any int kept under the same key first, so a reset with SetLong also reaches GetInt
	/// readers of that key (the default then).
	/// </summary>
	public void SetLong(string key, long value) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.SetString(key, value.ToString());
		PlayerPrefs.Save();
	}

	public bool GetBool(string key, bool defaultValue = false) {
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public void SetBool(string key, bool value) {
		SetInt(key, value ? 1 : 0);
	}

	public string GetString(string key, string defaultValue = "") {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	private static string ArrayKey(string key, int index) {
		return key + "_" + index;
	}

	public int GetIntInArray(string key, int index) {
		return GetInt(ArrayKey(key, index));
	}

	public void SetIntInArray(string key, int index, int value) {
		SetInt(ArrayKey(key, index), value);
	}

	public bool GetBoolInArray(string key, int index) {
		return GetBool(ArrayKey(key, index));
	}

	public void SetBoolInArray(string key, int index, bool value) {
		SetBool(ArrayKey(key, index), value);
	}

	public string GetStringInArray(string key, int index) {
		return GetString(ArrayKey(key, index));
	}

	public void SetStringInArray(string key, int index, string value) {
		SetString(ArrayKey(key, index), value);
	}
}
