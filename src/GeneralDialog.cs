using UnityEngine;

/// <summary>
/// A dialog prefab whose buttons are handled only by its listener.
/// </summary>
public class GeneralDialog : Dialog {
	/// <summary>
	/// Shows ResourceDef.GENERAL_DIALOG + prefabName on top; null when the prefab is missing or
	/// has no GeneralDialog.
	/// </summary>
	public static GeneralDialog ShowGeneralDialog(string prefabName, GameMain gameMain, OnDialogClickDelegate listener = null) {
		return Show(ResourceDef.GENERAL_DIALOG + prefabName, gameMain, listener) as GeneralDialog;
	}

	/// <summary>
	/// Shows ResourceDef.SUBSCRIPTION_DIALOG + prefabName on top; null when the prefab is missing
	/// or has no Dialog.
	/// </summary>
	public static Dialog ShowSubscriptionDialog(string prefabName, GameMain gameMain) {
		return Show(ResourceDef.SUBSCRIPTION_DIALOG + prefabName, gameMain, null);
	}

	private static Dialog Show(string path, GameMain gameMain, OnDialogClickDelegate listener) {
		GameObject prefab = ResourceManager.LoadPrefab(path, false);
		if (prefab == null || gameMain == null) {
			Debug.LogError("Dialog not shown: " + path);
			return null;
		}
		Dialog dialog = gameMain.AddLayer(prefab) as Dialog;
		if (dialog == null) {
			return null;
		}
		dialog.m_GameMain = gameMain;
		// A reused dialog forgets the listener of its last showing.
		dialog.listener = listener;
		return dialog;
	}
}
