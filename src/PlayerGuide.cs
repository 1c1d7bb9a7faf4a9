/*
 * Holds guide-related level constants and checks of saved guide flags, plus a loader that adds a
 * guide prefab as a dialog layer.
 */
using UnityEngine;

public class PlayerGuide {
	public const int GUIDE_NEW_PLAYER_LEVEL = 1;
	public const int GUIDE_PROPS_LEVEL = 3;
	public const int GUIDE_SPECIAL_WORD_LEVEL = 10;
	public const int GUIDE_RATE = 12;

	public static bool HasNewPlayerGuideShown() {
        GameData gd = GameData.GetInstance();
        // The new-player guide also counts as shown once any level has been finished.
        return gd.GetBool("guide_new_player") || LevelManager.sLevelFinished > 0;
    }

	public static bool HasExtraWordsGuideShown() {
        GameData gd = GameData.GetInstance();
        return gd.GetBool("guide_extra_words");
    }

	public static bool HasSpecialWordGuideShown() {
        GameData gd = GameData.GetInstance();
        return gd.GetBool("guide_special_word");
    }

	public static bool HasPropsGuideShown() {
        GameData gd = GameData.GetInstance();
        return gd.GetBool("guide_props");
    }

    public static Dialog ShowGuideDialog(string prefabName, GameMain gameMain) {
        GameObject prefab = ResourceManager.LoadPrefab("UIRes/PlayerGuide/" + prefabName, false);
        Dialog dialog = gameMain.AddLayer(prefab) as Dialog;
        // A prefab whose added layer is not a Dialog yields null; otherwise the dialog gets the
        // GameMain it will use.
        if (dialog == null) {
            return null;
        }
        dialog.m_GameMain = gameMain;
        return dialog;
    }
}
