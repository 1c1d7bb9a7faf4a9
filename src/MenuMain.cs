using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 菜单对话框
/// </summary>
public class MenuMain : Dialog {
    public GameObject dailyIcon;
    public GameObject dailyIconUnlock;
    public GameObject m_MenuRedDot;
    private GeneralDialog GuideDailyChallenge2;

    public override void OnShow() {
        int nowlevelFinished = LevelManager.sLevelFinished;
        // Daily challenge unlocks after 6 finished levels; exactly one of the two icons is shown.
        dailyIcon.SetActive(nowlevelFinished >= KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL);
        dailyIconUnlock.SetActive(nowlevelFinished < KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL);
        GameData gd = GameData.GetInstance ();
        // The red dot shows if any theme is newly unlocked; the loop stops at the first match,
        // otherwise the last theme checked decides. With no themes the dot keeps its previous
        // state.
        for (int i = 0; i < ThemeManager.mAllThemeItems.Count; i++) {
            if (gd.GetIntInArray("gd_theme_state", i) == ThemeItem.STATE_NEW_UNLOCK) {
                m_MenuRedDot.SetActive(true);
                    break;
                }else{
                    m_MenuRedDot.SetActive(false);
                }
        }
        // The pending theme-unlock flag forces the dot on regardless of theme states.
        if (gd.GetBool("guide_theme_unlock_red_dot")) {
            m_MenuRedDot.SetActive(true);
        }
    }

    public override void OnClick(GameObject go) {
        if (!CanClick()) return;
        GameData gd = GameData.GetInstance ();
        switch (go.name) {
            case "mask":
                PopLayer();
                break;
            case "theme":
                PopLayer();
                // Opening the theme shop clears the unlock flag so the red dot is not forced on
                // next time.
                if(gd.GetBool("guide_theme_unlock_red_dot")){
                    gd.SetBool("guide_theme_unlock_red_dot", false);
                }
                AppUtils.Upload101 ("word_themes", string.Empty, "1", 0, true);
                PushLayer ("ThemeShop");
                break;
            case "challenge":
                StartCoroutine(JumpToChallenge());
                break;
        case "home":
                AppUtils.Upload101 ("word_home", string.Empty, string.Empty, 0, true);
                PopToLayer ("Home");
                break;
            case "challenge_unlock":
                GeneralDialog comingSoonDialog = GeneralDialog.ShowGeneralDialog("ComingSoonDialog", m_GameMain);
                // The unlock level follows the threshold of 6 finished levels checked in OnShow.
                SceneUtil.SetText(SceneUtil.FindChild(comingSoonDialog.gameObject, "content"), "Unlock at Lv " + (KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL + 1) + "!");
                comingSoonDialog.listener = delegate(Dialog dialog2, GameObject gameObject) {
                    switch (gameObject.name) {
                        case "btn_positive":
                        case "btn_close":
                            comingSoonDialog.Dismiss();
                            break;
                    }
                };
                break;
        }
    }

    private IEnumerator JumpToChallenge() {
        Message msg = null;
        // When guide part 2 is open, it is closed and a guide-show message is passed on so the next
        // screen can continue the guide. The 0.3s wait lets the dismissal play before this menu is
        // popped.
        if(GuideDailyChallenge2 != null){
            GuideDailyChallenge2.Dismiss();
            GuideDailyChallenge2 = null;
            msg = Message.Obtain (MsgCode.MSG_DAILY_CHALLENGE_GUIDE_SHOW, 0, 0, null);
            yield return new WaitForSeconds (0.3f);
        }
        PopLayer();
        AppUtils.Upload101 ("word_daily_enter", string.Empty, string.Empty, 3, true);
        m_GameMain.PushLayer ("DailyChallenge", msg);
    }

    public override bool HandleMessage(Message msg) {
        switch (msg.what) {
            case MsgCode.MSG_DAILY_CHALLENGE_GUIDE_SHOW:
                // The guide dialog is kept so JumpToChallenge can close it and pass the guide on.
                GuideDailyChallenge2 = GeneralDialog.ShowGeneralDialog ("GuideDailyChallenge2", m_GameMain);
                break;
            default:
                return false;
        }
        return true;
    }
}
