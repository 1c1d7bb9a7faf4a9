/*
 * Bridges the game and a host-side ad SDK: requests go out through AppUtils.SendHostMessage, and
 * results come back as strings through HandleMessage, which updates static ready and closed flags
 * and notifies registered listeners. Banners and interstitials are skipped once BillingManager
 * reports ads removed. Most of them are also held back until the player has finished at least
 * SHOW_FULLSCREEN_AND_BANNER_MIN_LEVEL levels. Rewarded videos go through WatchVideo, which
 * remembers the entrance and level so the finish message can grant coins; if no video is ready, a
 * loading dialog waits until the ready message shows it. A GDPR check is requested at start, and
 * its answer is stored and passed on to the Settings layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Compared against LevelManager.sLevelFinished: with 5 levels finished, banners and
    /// interstitials stay hidden; with 6 they may show.
    /// </summary>
    public const int SHOW_FULLSCREEN_AND_BANNER_MIN_LEVEL = 6;
    public const int AD_GAME_LEVEL_OVER_FULLSCREEN = 0x1EED;
    public const int AD_QUIT_GAME_FULL_SCREEN = 0x1EEE;
    public const int AD_BACK_GAME_FULL_SCREEN = 0x1EEF;
    public const int AD_LEVEL_START_FULL_SCREEN = 0x1EF0;
    /// <summary>
    /// Shared by every AdManager and called in order of registration; a listener must not add or
    /// remove listeners while it is being called, since changing a List during foreach throws.
    /// </summary>
    private static List<OnADUpdateMethod> mADUpdateListeners = new List<OnADUpdateMethod>();
    public const int AD_GAME_BOTTOM_BANNER = 0x1EEC;
    public const int AD_START_GAME_FULL_SCREEN = 0x1EF2;
    /// <summary>
    /// The full-screen ad shown when "next" is pressed on the Complete screen.
    /// </summary>
    public const int BIG_INSERTAD_POS_COMPLETE_CLICK_NEXT = AD_GAME_LEVEL_OVER_FULLSCREEN;
    /// <summary>
    /// Set by the host's ready message and cleared on failure or after a finished video; WatchVideo
    /// reads it to choose between showing the video now and waiting.
    /// </summary>
    private static bool RewardVideoReady = false;
    public static int REWARD_VIDEO_STATE_READY = 0;
    public static int REWARD_VIDEO_STATE_FINISH = 1;
    public static int BANNER_STATE_SHOW = 0;
    public static int BANNER_STATE_CLOSE = 1;
    /// <summary>
    /// bannerClose tracks whether the banner is hidden, and bannerReady whether a loaded banner is
    /// waiting; ShowBanner uses both to choose between loading and showing.
    /// </summary>
    public static bool bannerClose = false;
    public static bool bannerReady = false;
    public const int VIDEO_ENTRANCE_SHOP = 1;
    public const int VIDEO_ENTRANCE_CROSSWORD_VALRATOR_CHEST = 2;
    public const int VIDEO_ENTRANCE_CROSSWORD_COMPLETE_BONUS = 3;
    public const int VIDEO_ENTRANCE_MATRIXMODE_VALRATOR_CHEST = 4;
    private GeneralDialog rewardVideoLoadingDialog = null;
    /// <summary>
    /// Set by WatchVideo so the finished-video handler knows which reward to grant.
    /// </summary>
    public static int videoEntrance = 0;
    public static int videoLevelId;
    private ValratorChestController valratorChestController;

    /// <summary>
    /// Each call fills only the slot its event concerns and passes -1 in the others, so listeners
    /// should ignore -1 values.
    /// </summary>
    public delegate void OnADUpdateMethod(int rewardVideoState, int bannerClose, int bannerSize);

    private void Awake()
    {
        // Keeps this object across scene loads so that host messages still find it.
        DontDestroyOnLoad(this);
        // Runs in Awake, so loading starts before Start sends the GDPR check.
        StartLoadAd();
    }

    private void Start()
    {
        AppUtils.SendHostMessage(MsgCode.MSG_GDPR_CHECK, 0, 0);
    }

    private void Update()
    {

    }


    public static bool isQuitGameFullScreenReady = false;
    public static bool isStartGameFullScreenReady = false;
    public static bool isEnterGame = false;
    public GameMain m_GameMain;

    /// <summary>
    /// 添加一个ad数据发生变化时的监听
    /// </summary>
    /// <param name="deleg"></param>
    public static void AddADUpdateListener(OnADUpdateMethod deleg)
    {
        mADUpdateListeners.Add(deleg);
    }

    /// <summary>
    /// 移除一个ad数据监听
    /// </summary>
    /// <param name="deleg"></param>
    public static void RemoveADUpdateListener(OnADUpdateMethod deleg)
    {
        mADUpdateListeners.Remove(deleg);
    }


    public static bool isRewardVideoReady()
    {
        return RewardVideoReady;
    }

    public void StartLoadAd()
    {
        // With ads removed, nothing is loaded and no delayed load is scheduled.
        if (BillingManager.isRemovedAd())
        {
            return;
        }
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_START_GAME_FULL_SCREEN, 0);
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_GAME_BOTTOM_BANNER, 0);
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_LEVEL_START_FULL_SCREEN, 0);
        // Invoke finds the method by name, so renaming LoadFullScreenAdDelay would silently stop
        // the second batch; the delay is 10 s when IsInterstitialWild is true, else 7 s.
        Invoke("LoadFullScreenAdDelay",AppUtils.IsInterstitialWild()?10f:7f);
    }

    public void LoadFullScreenAdDelay()
    {
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_GAME_LEVEL_OVER_FULLSCREEN, 0);
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_QUIT_GAME_FULL_SCREEN, 0);
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_BACK_GAME_FULL_SCREEN, 0);
    }

    public static void LoadBanner()
    {
        if (BillingManager.isRemovedAd())
        {
            return;
        }
        AppUtils.SendHostMessage(MsgCode.MSG_START_LOAD_AD, AD_GAME_BOTTOM_BANNER, 0);
    }

    public static void ShowBanner()
    {
        if (BillingManager.isRemovedAd())
        {
            return;
        }
        //如果没有banner缓存
        if (!bannerReady && bannerClose)
        {
            // When the banner is hidden and nothing is cached, this requests one and returns; the
            // loaded message then sets bannerReady and calls ShowBanner again.
            LoadBanner();
            return;
        }
        int currentLevel = LevelManager.sLevelFinished;
        if (currentLevel < SHOW_FULLSCREEN_AND_BANNER_MIN_LEVEL)
        {
            return;
        }
        // Both arguments carry the banner module; afterwards the cache counts as used and the
        // banner as visible.
        AppUtils.SendHostMessage(MsgCode.MSG_START_SHOW_AD, AD_GAME_BOTTOM_BANNER, AD_GAME_BOTTOM_BANNER);
        bannerReady = false;
        bannerClose = false;
    }

    public static void hideBanner()
    {
        AppUtils.SendHostMessage(MsgCode.MSG_START_HIDE_AD, AD_GAME_BOTTOM_BANNER, 0);
        bannerClose = true;
        // Listeners learn of the hide here, since no host message is awaited for it.
        foreach (OnADUpdateMethod deleg in mADUpdateListeners)
        {
            deleg(-1, BANNER_STATE_CLOSE, -1);
        }
    }

    public static void ShowFullScreenAd(int moduleId)
    {
        if (BillingManager.isRemovedAd())
        {
            return;
        }
        // Uses the same gate as banners: with fewer than 6 levels finished, the call does nothing.
        int currentLevel = LevelManager.sLevelFinished;
        if (currentLevel < SHOW_FULLSCREEN_AND_BANNER_MIN_LEVEL)
        {
            return;
        }
        AppUtils.SendHostMessage(MsgCode.MSG_START_SHOW_AD, moduleId, moduleId);
    }

    public static void ShowRewardVideo(int entrance, int levelId)
    {
        // Unlike the other show calls, this checks neither ad removal nor level.
        AppUtils.SendHostMessage(MsgCode.MSG_START_SHOW_REWARDED_VIDEO, entrance, levelId);
    }

    //---------------------------ad start-------------------------------

    public void HandleMessage(string msgString)
    {
        // msg.what picks the event, and arg1 mostly carries the ad module id.
        Message msg = Message.Obtain(msgString);
        switch (msg.what)
        {
            case MsgCode.MSG_NOTIFY_TO_UNITY_AD_MODULE_LOADED: //adsdk广告加载完成消息（终端用户层）
                Debug.Log("unity -> AdManager : 收到android广告加载完成消息 moduleid = " + msg.arg1);
                int module_finished = msg.arg1;
                if (module_finished == AD_GAME_BOTTOM_BANNER)
                {
                    //banner广告加载好
                    bannerReady = true;
                    // Shows the banner at once if the level gate allows; otherwise bannerReady
                    // stays true for a later ShowBanner.
                    ShowBanner();
                }
                if (module_finished == AD_QUIT_GAME_FULL_SCREEN)
                {
                    isQuitGameFullScreenReady = true;
                }
                if (module_finished == AD_START_GAME_FULL_SCREEN)
                {
                    isStartGameFullScreenReady = true;
                }
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_AD_MODULE_CLOSED://如果用户的退出游戏全屏广告关闭
                int module_close = msg.arg1;
                if (module_close == AD_QUIT_GAME_FULL_SCREEN)
                {
                    isQuitGameFullScreenReady = false;
                    // Quitting waits until the quit ad has been closed.
                    Application.Quit();
                }
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_READY: //adsdk的激励型视频广告关闭 加载完成
                RewardVideoReady = true;
                foreach (OnADUpdateMethod deleg in mADUpdateListeners)
                {
                    deleg(REWARD_VIDEO_STATE_READY, -1, -1);
                }
                // Acts only if a loading dialog is open, meaning a video was asked for while none
                // was ready.
                OnVideoReady();
                break;
            case 0x10D5: //adsdk的激励型视频广告关闭 加载失败
                RewardVideoReady = false;
                // Asks the host to report the rewarded video state again.
                AppUtils.SendHostMessage(MsgCode.MSG_CHECK_REWARDED_VIDEO_STATE, 0, 0);
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_FINISHED: //用户完整看完激励广告（激励广告不能跳过，在广告未看完无法关闭）
                // The watched video is used up until the next one loads.
                RewardVideoReady = false;
                AppUtils.SendHostMessage(MsgCode.MSG_CHECK_REWARDED_VIDEO_STATE, 0, 0);
                // The chest entrance gives nothing here, and other values such as 4 fall through without a
                // reward. Listeners still get the finish event either way.
                switch (videoEntrance)
                {
                    case VIDEO_ENTRANCE_SHOP:
                        GameData gameData = GameData.GetInstance();
                        int currentCoins = gameData.GetInt("coins");
                        gameData.SetInt("coins", currentCoins + CrosswordMain.REWARD_VIDEO_COIN_GET);
                        m_GameMain.PushLayer("AddCoinDialog");
                        break;
                    case VIDEO_ENTRANCE_CROSSWORD_VALRATOR_CHEST:
                        break;
                    case VIDEO_ENTRANCE_CROSSWORD_COMPLETE_BONUS:
                        GameData gameData1 = GameData.GetInstance();
                        // The index is levels finished minus one, so with 10 finished the coin
                        // amount comes from mAllLevelConfigs[9].
                        Level level = LevelManager.mAllLevelConfigs[LevelManager.sLevelFinished - 1];
                        int currentCoins1 = gameData1.GetInt("coins");
                        gameData1.SetInt("coins", currentCoins1 + level.coin);
                        m_GameMain.PushLayer("AddCoinDialog");
                        break;
                }
                foreach (OnADUpdateMethod deleg in mADUpdateListeners)
                {
                    deleg(REWARD_VIDEO_STATE_FINISH, -1, -1);
                }
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_BANNER_CLOSE://adsdk的 返回全屏广告 用户因为点击跳转时
                bannerClose = true;
                foreach (OnADUpdateMethod deleg in mADUpdateListeners)
                {
                    // getBannerState returns BANNER_STATE_CLOSE here, because bannerClose was just
                    // set.
                    deleg(-1, getBannerState(), -1);
                }
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_AD_MODULE_SHOWN: //banner广告展示
                int moduleClose = msg.arg1;
                int bannerSize = msg.arg2;
                if (moduleClose == AD_GAME_BOTTOM_BANNER)
                {
                    // Only banner shows touch the flag; arg2 is passed on to listeners as the
                    // banner size.
                    AdManager.bannerClose = false;
                    foreach (OnADUpdateMethod deleg in mADUpdateListeners)
                    {
                        deleg(-1, getBannerState(), bannerSize);
                    }
                }
                break;
            case MsgCode.MSG_GDPR_NOTIFY_TO_UNITY_CHECK_RESULT:
            case MsgCode.MSG_GDPR_NOTIFY_TO_UNITY_DISAGREE_RESULT:
                // Consent given shows Settings' permission entry; a withdrawal hides it.
                GameData.GetInstance().SetBool(KeyDef.GD_GDPR_SETTING_SWITCH_ACTIVE, msg.what == MsgCode.MSG_GDPR_NOTIFY_TO_UNITY_CHECK_RESULT && msg.arg1 == 1);
                // The Settings layer also receives the raw message.
                m_GameMain.DispatchMessage(LayerDef.DIALOG_SETTINGS, msg);
                break;
            case MsgCode.MSG_NOTIFY_TO_UNITY_SHOW_RESUME_GAME_INTERSTITIAL://adsdk的返回全屏广告点击展示
                Debug.Log("ad_sdk: 收到展示返回全屏");
                // The same ad-removal and level checks apply as for any interstitial.
                ShowFullScreenAd(AD_BACK_GAME_FULL_SCREEN);
                break;
        }
    }

    private int getBannerState()
    {
        return (bannerClose) ? BANNER_STATE_CLOSE : BANNER_STATE_SHOW;
    }

    public void showWatchVideoDialog(int entrance, int currentLevelId)
    {
        // The positive button starts WatchVideo without a chest controller; close just dismisses
        // the dialog.
        GeneralDialog dialog = GeneralDialog.ShowGeneralDialog("RewardVideoDialog", m_GameMain);
        dialog.listener = delegate (Dialog dialog2, GameObject go)
        {
            switch (go.name)
            {
                case "btn_positive":
                    dialog.Dismiss();
                    WatchVideo(entrance, currentLevelId, null);
                    break;
                case "btn_close":
                    dialog.Dismiss();
                    break;
            }
        };
    }

    /// <summary>
    /// Entrance and level are stored before the readiness check so that both the finish handler and
    /// OnVideoReady can use them; returns true only when the video is shown at once.
    /// </summary>
    public bool WatchVideo(int entrance, int currentLevelId, ValratorChestController controller = null)
    {
        videoEntrance = entrance;
        videoLevelId = currentLevelId;
        if (isRewardVideoReady())
        {
            ShowRewardVideo(entrance, currentLevelId);
            return true;
        }
        else
        {
            showWatchVideoLoadingDialog(controller);
            return false;
        }

    }

    private void showWatchVideoLoadingDialog(ValratorChestController controller)
    {
        // Kept in a field so OnVideoReady can dismiss it and show the video once the host reports
        // ready.
        rewardVideoLoadingDialog = GeneralDialog.ShowGeneralDialog("RewardVideoLodingDialog", m_GameMain);
        rewardVideoLoadingDialog.listener = delegate (Dialog dialog2, GameObject go)
        {
            switch (go.name)
            {
                case "btn_negative":
                    // Cancelling clears the field, so a later ready message will not open the
                    // video, and it replays the chest animation.
                    rewardVideoLoadingDialog.Dismiss();
                    rewardVideoLoadingDialog = null;
                    if (controller != null)
                    {
                        controller.playAnim();
                    }
                    break;
            }
        };
        // Remembered for OnVideoReady, which calls OnAnimFinish on it.
        this.valratorChestController = controller;
    }
    private void OnVideoReady()
    {
        if (rewardVideoLoadingDialog != null)
        {
            rewardVideoLoadingDialog.Dismiss();
            rewardVideoLoadingDialog = null;
            if (this.valratorChestController != null)
            {
                valratorChestController.OnAnimFinish();
                this.valratorChestController = null;
            }
            ShowRewardVideo(videoEntrance, videoLevelId);
            // videoEntrance stays set for the finish handler; only the level id is reset.
            videoLevelId = -1;
        }
    }

    public static bool canShowQuitGameFullScreen()
    {
        int currentLevel = LevelManager.sLevelFinished;
        if (currentLevel < SHOW_FULLSCREEN_AND_BANNER_MIN_LEVEL)
        {
            return false;
        }
        // Decides whether the quit ad may be shown; when that ad closes, HandleMessage quits the
        // app.
        return isQuitGameFullScreenReady && !BillingManager.isRemovedAd();
    }
}
