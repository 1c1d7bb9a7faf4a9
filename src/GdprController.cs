using UnityEngine;

/// <summary>
/// GDPR consent dialogs; prefabs live under ResourceDef.GDPR.
/// </summary>
public class GdprController {
	public const string CANCEL_AUTHORIZE_DIALOG = "GdprCancelAuthorizeDialog";

	private static GdprController sInstance;

	public static GdprController Instance {
		get {
			if (sInstance == null) {
				sInstance = new GdprController();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Asks whether to withdraw the data-use consent: "btn_positive" withdraws it (the host gets
	/// MSG_GDPR_DISAGREE) and closes; "btn_negative" or "btn_close" only close.
	/// </summary>
	public void ShowGdprCancelAuthorizeDialog(GameMain gameMain) {
		GameObject prefab = ResourceManager.LoadPrefab(ResourceDef.GDPR + CANCEL_AUTHORIZE_DIALOG, false);
		if (prefab == null) {
			return;
		}
		Dialog dialog = gameMain.AddLayer(prefab) as Dialog;
		if (dialog == null) {
			return;
		}
		dialog.m_GameMain = gameMain;
		dialog.listener = delegate(Dialog dialog2, GameObject go) {
			switch (go.name) {
			case "btn_positive":
				AppUtils.Upload101WithEntrance(StatCode.WORD_AUTHORIZATION_CANCEL, string.Empty, string.Empty);
				AppUtils.SendHostMessage(MsgCode.MSG_GDPR_DISAGREE, 0, 0);
				dialog2.Dismiss();
				break;
			case "btn_negative":
			case "btn_close":
				dialog2.Dismiss();
				break;
			}
		};
	}
}
