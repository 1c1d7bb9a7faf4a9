using UnityEngine;

/// <summary>
/// The home screen: "play" opens the next level, "settings" the settings dialog, and "coin_text"
/// (beside "coin_icon", where flying coins land) shows the coins.
/// </summary>
public class HomeMain : LayerMain {
	public override void OnShow() {
		GameMain.PlayBgm(ResourceDef.MUSIC_HOME_BGM);
		UpdateCoins();
	}

	public override void OnTranslucentShow() {
		UpdateCoins();
	}

	public override void OnClick(GameObject go) {
		if (!CanClick()) {
			return;
		}
		switch (go.name) {
		case "play":
			m_GameMain.PlayNextLevel();
			break;
		case "settings":
			PushLayer(LayerDef.DIALOG_SETTINGS);
			break;
		}
	}

	private void UpdateCoins() {
		SceneUtil.SetText(SceneUtil.FindChild(gameObject, "coin_text"), string.Empty + GameData.GetInstance().GetInt(KeyDef.GD_COINS));
	}
}
