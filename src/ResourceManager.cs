using UnityEngine;
using SimpleJSON;

/// <summary>
/// Loads assets from Resources by path. The bool arguments of the loaders are unused.
/// </summary>
public class ResourceManager {
	public static GameObject LoadPrefab(string path, bool flag) {
		return Resources.Load<GameObject>(path);
	}

	public static Sprite LoadSprite(string path, bool flag) {
		return Resources.Load<Sprite>(path);
	}

	/// <summary>
	/// The rows of sheet ResourceDef.SHEET_DIR + sheetName; empty when the sheet is missing.
	/// </summary>
	public static JSONArray LoadSheet(string sheetName) {
		TextAsset asset = Resources.Load<TextAsset>(ResourceDef.SHEET_DIR + sheetName);
		if (asset == null) {
			Debug.LogError("Sheet not found: " + sheetName);
			return new JSONArray();
		}
		JSONNode node = JSON.Parse(asset.text);
		return node == null ? new JSONArray() : node.AsArray;
	}
}
