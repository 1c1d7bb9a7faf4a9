/*
 * Runs the settings dialog: the sound and music toggles, the GDPR permission entry, the theme
 * shop, about, support, home and the daily challenge. The static close flags are shared with the
 * rest of the game and written to GameData on each toggle. When the layer below is MatrixMode,
 * both home and challenge ask for confirmation through a quit dialog. isBackToHome records which
 * of the two asked, so JumpToDailyChallenge can pick its target.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 设置弹出框
/// </summary>
public class SettingsMain : Dialog {
    public GameObject m_PermissionItem;
    public SimpleSwitch soundSwitch;
    public SimpleSwitch musicSwitch;
    public SimpleSwitch permissionSwitch;

    //音效开关
    public static bool closeSound = false;
    //音乐开关
    public static bool closeMusic = false;
    /// <summary>
    /// Like the two flags above, this is static and shared by every instance.
    /// </summary>
    public static bool closePermission = false;

    public GameObject challengeText;

    public const string FOLLOW_US_ON_FACEBOOK = "https://social.example/gamestudio/";
    public const string AD_CHOICE = "https://m.facebook.com/ads/ad_choices";
    public const string GP_SUPPORT = "https://support.google.com/googleplay/answer/7018481";
    public const string TERM_OF_SERVICE = "http://static.example/games/app_service.html";
    public const string PRIVACY_POLICY = "http://static.example/games/app_privacy.html";

    /// <summary>
    /// Set just before the quit dialog opens: true for home, false for challenge.
    /// </summary>
    private bool isBackToHome = false;

	public override void OnShow() {
        soundSwitch.Switch(closeSound);
        musicSwitch.Switch(closeMusic);
        m_PermissionItem.SetActive(GameData.GetInstance().GetBool("gdpr_setting_switch_active", false));
        // Inside MatrixMode the challenge button reads ABORT, because pressing it there opens the
        // quit confirmation.
        if(m_GameMain.GetUnderLayer().name == "MatrixMode"){
            SceneUtil.SetText(challengeText, "ABORT");
        }else{
            SceneUtil.SetText(challengeText, "CHALLENGE");
        }
	}

    /// <summary>
    /// A GDPR answer from the native side shows or hides the permission entry at once.
    /// </summary>
    public override bool HandleMessage(Message msg) {
        // Re-reads the saved switch for any message code and always reports the message as
        // handled.
        m_PermissionItem.SetActive(GameData.GetInstance().GetBool(KeyDef.GD_GDPR_SETTING_SWITCH_ACTIVE, false));
        return true;
    }

    public override void OnClick(GameObject go) {
        if (!CanClick()) return;
        switch (go.name) {
            case "close":
                PopLayer();
                break;
            case "resume":
                PopLayer();
                break;
            case "challenge":
				int currentLevel = LevelManager.sLevelFinished;
				// Below the unlock level the button does nothing and no event is uploaded.
				if (currentLevel < KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL) {
					return;
				}
                if(m_GameMain.GetUnderLayer().name == "MatrixMode"){
                    isBackToHome = false;
                    ShowQuitGameDialog();
                }else{
                    PopLayer();
                    PushLayer("DailyChallenge");
                }
				AppUtils.Upload101WithEntrance ("word_daily_enter", string.Empty, "2");
                break;
            case "sound":
                // The flag means closed, and that same value is what gets saved; closing also
                // stops the current sound at once.
                closeSound = !closeSound;
                if (closeSound) {
                    GameMain.m_SoundAudioSource.Stop();
                }
                soundSwitch.Switch(closeSound);
                GameData gdSound = GameData.GetInstance();
                gdSound.SetBool("sound_open", closeSound);
                break;
            case "music":
                closeMusic = !closeMusic;
                // Closing stops the background music at once; reopening restarts the game_bgm
                // track.
                if (closeMusic) {
                    GameMain.m_BgmAudioSource.Stop();
                }else{
                    GameMain.PlayBgm("game_bgm");
                }
                musicSwitch.Switch(closeMusic);
                GameData gdMusic = GameData.GetInstance();
                gdMusic.SetBool("music_open", closeMusic);
                break;
            case "permission":
                AppUtils.Upload101WithEntrance ("word_authorization_click", string.Empty, string.Empty);
                GdprController.Instance.ShowGdprCancelAuthorizeDialog (m_GameMain);
                break;
            case "theme":
                PopLayer();
                AppUtils.Upload101 ("word_themes", string.Empty, "3", 0, true);
                PushLayer("ThemeShop");
                break;
            case "home":
                if(m_GameMain.GetUnderLayer().name == "MatrixMode"){
                    isBackToHome = true;
                    ShowQuitGameDialog();
                }else{
                    // If Home is already directly below, popping this dialog is enough.
                    if(m_GameMain.GetUnderLayer().name != "Home"){
                        PopToLayer("Home");
                    }else{
                        PopLayer();
                    }
                }
                break;
            case "about":
                PopLayer();
                ShowAboutUsDialog();
                break;
            case "support":
                ShowSupportDialog(m_GameMain);
                break;
            default:
                break;
        }
    }

    private void ShowAboutUsDialog() {
        GeneralDialog aboutUsDialog = GeneralDialog.ShowGeneralDialog("AboutUsDialog", m_GameMain);
        // The version line shows the version name followed by the version code in brackets.
        SceneUtil.SetText(SceneUtil.FindChild(aboutUsDialog.gameObject, "version"), "-    V" + AppUtils.GetVersionName() + " (" + AppUtils.GetVersionCode() + ")    -");
        aboutUsDialog.listener = delegate(Dialog dialog2, GameObject go) {
            switch (go.name) {
                case "btn_close":
                    dialog2.Dismiss();
                    break;
                case "rate":
                    AppUtils.SendHostMessage(MsgCode.MSG_TURN_TO_GP_VIA_UNITY, 0, 0);
                    break;
                case "privacy":
                    Application.OpenURL(PRIVACY_POLICY);
                    break;
            }
        };
    }

    private void ShowQuitGameDialog() {
        GeneralDialog quitGamedialog = GeneralDialog.ShowGeneralDialog("QuitDailyChallengeDialog", m_GameMain);
        quitGamedialog.listener = delegate(Dialog dialog2, GameObject go) {
            switch (go.name) {
                case "btn_positive":
                    dialog2.Dismiss();
                    break;
                case "btn_negative":
                    // The negative button is the one that leaves: the jump runs half a second
                    // later, after this dialog is dismissed, while the positive button only closes
                    // the prompt.
                    Invoke("JumpToDailyChallenge", 0.5f);
                    dialog2.Dismiss();
                    break;
            }
        };
    }

    public void JumpToDailyChallenge(){
        // Pops back to Home or to DailyChallenge, as isBackToHome chose when the prompt was
        // opened.
        PopToLayer(isBackToHome ? "Home" : "DailyChallenge");
    }

    public Dialog ShowSupportDialog(GameMain gameMain) {
        GameObject prefab = ResourceManager.LoadPrefab("UIRes/Support/SupportDialog", false);
        Dialog dialog = gameMain.AddLayer(prefab) as Dialog;
        // Same pattern as PlayerGuide.ShowGuideDialog: null when the added layer is not a Dialog,
        // otherwise wired to gameMain.
        if (dialog == null) {
            return null;
        }
        dialog.m_GameMain = gameMain;
        return dialog;
    }
}
