/*
 * Runs a seven-day sign-in calendar. OnShow reads the saved sign-in count, marks earlier days
 * claimed and later days unclaimed, and highlights today. Pressing OK grants today's reward once.
 * Day index 1 unlocks the super prop guide, indexes 2 and 6 open LoginRewardDialog, and any other
 * day adds coins, partly through a flying-coin animation. The count then advances modulo 7 and the
 * date is saved. A static OnDialogClose callback, set by ShowSigninRewardDialog, fires once when
 * the dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SignInDialog : Dialog {
	/// <summary>
	/// Indexed by the sign-in count. The zeros at 1, 2 and 6 are never used, since those days take
	/// other branches. Day 3 adds 45-5 = 40 directly plus 5 flying coins.
	/// </summary>
	public readonly int[] REWARD_COIN_NUM = new int[] { 15, 0, 0, 45, 55, 65, 0 };

	public GameObject m_CoinIcon;
	
	public Text m_CoinText;

	public GameObject m_ValratorCoin;

	public GameObject[] m_Days;

	private int signInCount	;

	private bool isAwardCoinAnimShowing;

	private bool isSignInFinish;

    public static Action OnDialogClose { get; set; }

	public override void OnShow() {
		AppUtils.Upload101WithEntrance("word_login_show", string.Empty, string.Empty);
		GameData gameData = GameData.GetInstance();
		m_CoinText.text = "" + gameData.GetInt("coins");
		signInCount = gameData.GetInt("sign_in_count");
		for (int i = 0; i < signInCount; i++) {
			SetItemState(m_Days[i], SignInDayItem.SIGN_IN_STATE_TOKEN);
		}
		// Starts one past today, because today's slot is set separately below.
		for (int i = signInCount + 1; i < m_Days.Length; i++) {
			SetItemState(m_Days[i], SignInDayItem.SIGN_IN_STATE_UNTOKEN);
		}
		// The stored count is kept within 0..6 by the modulo below, so this index is valid for a
		// seven-item m_Days.
		SetItemState(m_Days[signInCount], SignInDayItem.SIGN_IN_STATE_TODAY);
		
		isSignInFinish = false;
	}

	void SetItemState(GameObject go, int state) {
		if (go == null) {
			return;
		}
		SignInDayItem dayItem = go.GetComponent<SignInDayItem>();
		dayItem.SetDayItemState(state);
	}

	public override void OnClick(GameObject go) {
		switch (go.name){
		case "icon_prop":
			AppUtils.Upload101WithTab("word_aprops_login", string.Empty, 0);
			Dialog dialog1 = GeneralDialog.ShowGeneralDialog("GuideSuperPropUnlock1", m_GameMain);
			SceneUtil.FindChild(dialog1.gameObject, "btn_positive").SetActive (false);
			dialog1.listener = (Dialog dialog2, GameObject go2) => {dialog2.Dismiss();};
			break;
		case "btn_ok":
			// isSignInFinish is reset only in OnShow, so each showing grants at most one reward.
			if (!isSignInFinish && !isAwardCoinAnimShowing) {
				isSignInFinish = true;
				isAwardCoinAnimShowing = true;
				AppUtils.Upload101("word_login_award", string.Empty, string.Empty, signInCount + 1, true);
				SetItemState(m_Days[signInCount], SignInDayItem.SIGN_IN_STATE_TOKEN);

				GameData gameData = GameData.GetInstance();
				// The dialog is closed first, so OnDialogClose fires before the guide or chest
				// dialog appears.
				if (signInCount == 1) {
					Close();
					if (!gameData.GetBool("super_prop_unlock")) {
						gameData.SetBool("super_prop_unlock", true);
						ShowGuideSuperPropUnlock();
					}
				} else if (signInCount == 2 || signInCount == 6) {
					Close();
					int chestIndex = (signInCount == 2 ? LuckyConfig.CHEST_SIGN_IN_3 : LuckyConfig.CHEST_SIGN_IN_7);
                    LoginRewardDialog.ShowLoginRewardDialog(m_GameMain, true, chestIndex);
				} else {
					CoinUtil.AddCoin(REWARD_COIN_NUM[signInCount] - 5, false, m_CoinText);
					CoinUtil.PlayValratorCoinAnim(m_Days[signInCount], m_CoinIcon, m_ValratorCoin, 5, new ValratorCoinController.OnValratorCoinReach(OnValratorCoinReach), ValratorCoinController.VALRATOR_COIN_LAYER_SIGN_IN_DIALOG);
				}

				// After day index 6 the count wraps back to 0.
				gameData.SetInt("sign_in_count", (signInCount + 1) % 7);
                gameData.SetString("last_sign_in_reward_time", string.Format("{0:D}-{1:D2}-{2:D2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day));
			}
			break;
		case "close":
			Close();
			break;
		}
	}

	void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin) {
		// The sign-in entrance marks coins sent by this dialog.
		if (entrance != ValratorCoinController.VALRATOR_COIN_LAYER_SIGN_IN_DIALOG) {
			return;
		}
		CoinUtil.AddCoin(1, playSound, m_CoinText);
		// The dialog closes itself when the last flying coin lands.
		if (lastCoin) {
			isAwardCoinAnimShowing = false;

			Close();
		}
	}

	public override void OnBackPressed() {
		Close();
	}

	void Close() {
        if (OnDialogClose != null)
        {
            OnDialogClose();
            // Cleared after the call, so the callback runs at most once.
            OnDialogClose = null;
        }

        Dismiss();
	}

	void ShowGuideSuperPropUnlock() {

		Dialog dialog1 = GeneralDialog.ShowGeneralDialog("GuideSuperPropUnlock", m_GameMain);
		dialog1.listener = (Dialog dialog2, GameObject go2) => {
			switch (go2.name){
			case "btn_positive":
                dialog2.Dismiss();
				m_GameMain.PlayNextLevel();
				break;
			case "btn_close":
                dialog2.Dismiss();
				break;
			}
		};
	}


    public static Dialog ShowSigninRewardDialog(GameMain gameMain, Action onDialogClose)
    {
        // The callback is stored before the prefab loads, and it stays set even if the dialog
        // fails to load.
        OnDialogClose = onDialogClose;

        GameObject go = ResourceManager.LoadPrefab("UIRes/SignIn/SignInDialog", false);
        Dialog dialog = gameMain.AddLayer(go) as Dialog;
        if (dialog == null)
        {
            return null;
        }
        dialog.m_GameMain = gameMain;

        return dialog;
    }
}
