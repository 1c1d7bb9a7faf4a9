using UnityEngine;

/// <summary>
/// The theme list: one item per sheet theme ("theme_<id>") with its preview and a text for its
/// state. A tap uses an owned or new theme, or any theme while a subscription runs; the themes
/// shown as new are owned once the list closes.
/// </summary>
public class ThemeShopMain : LayerMain {
	public GameObject m_Content;
	public GameObject m_ThemeItemPrefab;

	public override void Awake() {
		foreach (ThemeItem item in ThemeManager.mAllThemeItems) {
			GameObject go = Instantiate<GameObject>(m_ThemeItemPrefab, m_Content.transform);
			go.name = "theme_" + item.id;
			go.GetComponent<TagData>().data = item.id;
			SceneUtil.SetImage(SceneUtil.FindChild(go, "preview"), ResourceManager.LoadSprite("UIRes/Theme/s" + item.id, true));
		}
		base.Awake();
	}

	public override void OnShow() {
		UpdateThemes();
	}

	public override void OnHide() {
		GameData gd = GameData.GetInstance();
		foreach (ThemeItem item in ThemeManager.mAllThemeItems) {
			if (gd.GetIntInArray(KeyDef.GD_THEME_STATE, item.id) == ThemeItem.STATE_NEW_UNLOCK) {
				gd.SetIntInArray(KeyDef.GD_THEME_STATE, item.id, ThemeItem.STATE_OWN);
			}
		}
	}

	public override void OnClick(GameObject go) {
		base.OnClick(go);
		TagData tag = go.GetComponent<TagData>();
		if (tag == null || !CanClick()) {
			return;
		}
		GameData gd = GameData.GetInstance();
		int id = tag.data;
		if (IsLocked(gd.GetIntInArray(KeyDef.GD_THEME_STATE, id)) && !BillingManager.IsInSubsciption()) {
			return;
		}
		foreach (ThemeItem item in ThemeManager.mAllThemeItems) {
			if (gd.GetIntInArray(KeyDef.GD_THEME_STATE, item.id) == ThemeItem.STATE_SELECTED) {
				gd.SetIntInArray(KeyDef.GD_THEME_STATE, item.id, ThemeItem.STATE_OWN);
			}
		}
		gd.SetInt(KeyDef.GD_SELECTED_THEME_ID, id);
		gd.SetIntInArray(KeyDef.GD_THEME_STATE, id, ThemeItem.STATE_SELECTED);
		ThemeManager.ChangeTheme(id);
		AppUtils.Upload101WithTab(StatCode.WORD_THEMES_USE, string.Empty, id);
		UpdateThemes();
	}

	private void UpdateThemes() {
		GameData gd = GameData.GetInstance();
		foreach (ThemeItem item in ThemeManager.mAllThemeItems) {
			int state = gd.GetIntInArray(KeyDef.GD_THEME_STATE, item.id);
			string text = string.Empty;
			if (state == ThemeItem.STATE_SELECTED) {
				text = "IN USE";
			} else if (state == ThemeItem.STATE_NEW_UNLOCK) {
				text = "NEW";
			} else if (IsLocked(state)) {
				text = "Lv " + item.unlockLevel;
			}
			SceneUtil.SetText(m_Content.transform.Find("theme_" + item.id + "/state").gameObject, text);
		}
	}

	/// <summary>
	/// Unset (never unlocked) or 102 (locked again after a subscription ended).
	/// </summary>
	private static bool IsLocked(int state) {
		return state != ThemeItem.STATE_OWN && state != ThemeItem.STATE_SELECTED && state != ThemeItem.STATE_NEW_UNLOCK;
	}
}
