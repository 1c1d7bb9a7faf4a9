/*
 * Drives the level-complete screen. A MSG_CROSSWORD_NEXT_NEXT message animates a circular progress
 * bar from the previous level's progress to the current one, and reaching 100 shows a coin bonus
 * that is credited once. OnShow moves the level score into the running total and unlocks themes,
 * and a rate-us dialog chain may open after the enter animation. Ad, purchase and theme listeners
 * are registered in Awake and removed in OnDestroy. The next button plays the following level, or
 * shows a coming-soon dialog after the last one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CompleteMain : LayerMain
{

    public Text m_CoinText;
    public Text m_ScoreText;

    public Image m_Bar;
    public RectTransform m_BarLeft;
    public GameObject m_BarRight;

    public GameObject m_Bonus;

    public GameObject m_Title;

    public GameObject m_ValratorCoin;
    public GameObject m_CoinIcon;

    /// <summary>
    /// Coins for filling the bar on this level; reset by each progress message.
    /// </summary>
    private int curCoin = 0;
    /// <summary>
    /// Ensures the bonus is credited once, either by the reward animation or by pressing next
    /// first.
    /// </summary>
    private bool isCoinReach;

    public override void Awake()
    {
        base.Awake();
        AdManager.AddADUpdateListener(OnADUpdate);
        BillingManager.AddPurchaseUpdateListener(OnPurchaseUpdate);
        ThemeManager.AddThemeChangeListeners(OnThemeChanged);
    }
    void Start()
    {
        GameData gameData = GameData.GetInstance();
        int themeId = gameData.GetInt("selected_theme_id");
        OnThemeChanged(themeId);
    }

    public override void OnClick(GameObject go) {
        if (!CanClick())
        {
            return;
        }
        switch (go.name) {
            case "next":

                // If next is pressed before the reward animation credits the bonus, it is credited
                // at once and the later animation skips.
                if (curCoin != 0 && !isCoinReach) {
                    isCoinReach = true;
                    CoinUtil.AddCoin(curCoin, m_CoinText);
                }
                // Once the finished count equals the number of configured levels, there is no next
                // level to play.
                if (LevelManager.sLevelFinished == LevelManager.mAllLevelConfigs.Count)
                {
                    ShowComingSoon();
                    break;
                }

                AdManager.ShowFullScreenAd(AdManager.BIG_INSERTAD_POS_COMPLETE_CLICK_NEXT);
                m_GameMain.PlayNextLevel();
                break;

            case "coin_add":
                PushLayer("Shop");
                AppUtils.Upload101WithEntrance(ValratorEvents.ENCHANT_UPLOAD_WORD_SHOP_ENTER, string.Empty, ValratorEvents.ENCHANT_SHOP_ENTRANCE_COMPLETE);
                break;
            case "bonus":
                int level = LevelManager.sLevelFinished;
                m_GameMain.m_AdManager.WatchVideo(AdManager.VIDEO_ENTRANCE_CROSSWORD_COMPLETE_BONUS, level, null);
                break;
        }
    }

    private void ShowComingSoon() {
        GeneralDialog dialog = GeneralDialog.ShowGeneralDialog("ComingSoonDialog", m_GameMain);
        dialog.listener = delegate (Dialog dialog2, GameObject gameObject)
        {
            switch (gameObject.name)
            {
                case "btn_positive":
                case "btn_close":
                    Invoke("JumpToHome", 0.5f);
                    dialog2.Dismiss();
                    break;
            }
        };
    }

    public void JumpToHome() {
        PopToLayer("Home");
    }

    public override void OnBackPressed()
    {
    }

    public override void OnShow()
    {
        GameData data = GameData.GetInstance();
        CoinUtil.UpdateCoins(this.gameObject);
        int level = LevelManager.sLevelFinished;
        int score = data.GetInt("current_score");
        AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_COMBO_POINT, "" + score, level);
        m_ScoreText.text = "" + score;
        int totalScore = data.GetInt("total_score");
        // The level score joins the total and the current score is cleared, so showing this layer
        // again adds 0.
        totalScore += score;
        AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_COMBO_TOTAL, "" + totalScore, level);
        data.SetInt("total_score", totalScore);
        data.SetInt("current_score", 0);

        // Only themes whose unlock level equals the level just finished become selectable.
        foreach (ThemeItem item in ThemeManager.mAllThemeItems)
        {
            if (level == item.unlockLevel)
            {
                data.SetIntInArray("gd_theme_state", item.id, (int)ThemeManager.ThemeState.SELECTABLE);
                AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_THEMES_UNLOCK, ValratorEvents.ENCHANT_UPLOAD_EMPTY, item.id);
            }
        }
    }

    public override void OnEnterAnimationEnd()
    {
        ShowGuideRate();
    }

    public override bool HandleMessage(Message msg)
    {
        switch (msg.what)
        {
            case Message.MSG_CROSSWORD_NEXT_NEXT:
                {
                    ChangeProgressUI(msg);
                    break;
                }
            default:
                {
                    return false;
                }
        }
        return true;
    }

    private void ChangeProgressUI(Message msg){
        curCoin = 0;
        isCoinReach = false;
        m_Bonus.SetActive(false);
        // arg1 is a 1-based level number. The previous level's progress is the bar's start, and
        // level 1 starts at 0.
        int level = msg.arg1;

        Level curLevel = LevelManager.mAllLevelConfigs[level - 1];

        int lastLevelProgress = 0;

        if (level > 1)
        {
            Level lastLevel = LevelManager.mAllLevelConfigs[level - 2];
            lastLevelProgress = lastLevel.progress;
        }
        int curLevelProgress = curLevel.progress;       //目标进度
        curCoin = curLevel.coin;

        // A previous value of 100 means the bar was filled and reset, so this level counts up from
        // 0.
        if (lastLevelProgress == 100)
        {
            lastLevelProgress = 0;
        }
        //跳转到主界面的位置
        RectTransform rTrans = SceneUtil.FindChildRectTransform(gameObject.transform, "next");
        // A full bar moves next down 119 units to leave room for the bonus panel; otherwise next
        // stays centred.
        rTrans.anchoredPosition = curLevelProgress == 100 ? new Vector2(0f,-119f) : Vector2.zero;
        StartCoroutine(PlayProgressBar(lastLevelProgress, curLevelProgress));
    }

    /// <summary>
    /// Steps one percent per tick up to and including toProgress, waiting 0.8 s after the first
    /// value and 0.02 s after each later one. For 60 to 100 it draws 41 values in about 1.6 s, then
    /// shows the reward because the target is 100. The left half rotates by -360 degrees times the
    /// fill, so 25 percent gives -90.
    /// </summary>
    IEnumerator PlayProgressBar(int fromProgress, int toProgress) {
        bool enterAnimFinished = false;
        while (true) {
            if (fromProgress >= (toProgress+1))
            {
                if (toProgress == 100)
                {
                    ShowRewardUI();
                }
                break;
            }
            float percent = fromProgress / 100f;
            m_Bar.fillAmount = percent;
            float angle = -percent * 360f;
            m_BarLeft.localEulerAngles = new Vector3(0, 0, angle);
            fromProgress++;
            if (enterAnimFinished == false)
            {
                enterAnimFinished = true;
                yield return new WaitForSeconds(0.8f);
            }
            else
            {
                yield return new WaitForSeconds(0.02f);
            }
        }

    }

    private void ShowRewardUI()
    {
        m_Bonus.SetActive(true);
        SceneUtil.SetText(SceneUtil.FindChild(m_Bonus, "coin_text3"), "" + curCoin);
        gameObject.GetComponent<Animator>().SetTrigger("Complete");
        // The coin flight starts 2 s after the Complete trigger.
        Invoke("ShowRewardCoinAnim", 2f);
    }

    void CoinShowUp()
    {
    }

    /// <summary>
    /// Adds curCoin minus 5 without the flight flag, then the last 5 one at a time after 0.5 s, 0.1
    /// s apart. For 50 coins that is 45, then five single coins.
    /// </summary>
    void ShowRewardCoinAnim()
    {
        if (isCoinReach)
        {
            return;
        }
        isCoinReach = true;
        //更新金币显示文本 在飞行动画期间不通过飞行动画增加
        CoinUtil.AddCoin(curCoin - 5, false, m_CoinText);
        StartCoroutine(StartAddCoin());
    }

    IEnumerator StartAddCoin()
    {
        yield return new WaitForSeconds(.5f);
        for (int i = 0; i < 5; i++)
        {
            CoinUtil.AddCoin(1, true, m_CoinText);
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// The prompt shows only if a start time is stored and it was shown fewer than 3 times. A
    /// market app and network must be present, two days must have passed since the last showing,
    /// and the flow must be unfinished. The showing is counted before the dialog opens.
    /// </summary>
    void ShowGuideRate()
    {
        bool show = true;
        GameData gameData = GameData.GetInstance();
        long guideRateStartTimestamp = gameData.GetLong("guide_rate_start_time");
        show = show && (guideRateStartTimestamp > 0);
        int guideRateShowCount = gameData.GetInt("guide_rate_show_count");
        show = show && (guideRateShowCount < 3);
        show &= AppUtils.HasMarket();
        show &= AppUtils.HasNetwork();
        long lastShowTimeStamp = gameData.GetLong("guide_rate_last_show_time");
        long showInterval = TimeUtil.GetCurrentTimeStamp() - lastShowTimeStamp;
        show = show && (showInterval >= 2 * TimeUtil.MILLISECONDS_IN_DAY);
        bool guideFinished = gameData.GetBool("guide_rate_finished");
        guideFinished = !guideFinished;
        show = show && guideFinished;
        if (!show)
        {
            return;
        }
        AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_RATE_SHOW, string.Empty, 0);
        gameData.SetLong("guide_rate_last_show_time", TimeUtil.GetCurrentTimeStamp());
        gameData.AddInt("guide_rate_show_count", 1);
        Dialog dialog = PlayerGuide.ShowGuideDialog("GuideHavingFun", m_GameMain);
        if (dialog != null)
        {
            dialog.listener = OnGuideHavingFunClick;
        }
    }

    /// <summary>
    /// Positive opens the rate dialog, where positive ends the flow at the market and negative
    /// opens feedback. Closing any step leaves the flow unfinished, so it may return within
    /// ShowGuideRate's limits.
    /// </summary>
    public void OnGuideHavingFunClick(Dialog dialog, GameObject go)
    {
        switch (go.name)
        {
            case "btn_positive":
                dialog.Dismiss();
                dialog = PlayerGuide.ShowGuideDialog("GuideRateUs", dialog.m_GameMain);
                if (dialog != null)
                {
                    dialog.listener = OnGuideRateUsClick;
                }
                AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_STAR_SHOW, string.Empty, 0);
                break;
            case "btn_negative":
                dialog.Dismiss();
                break;
            case "btn_close":
                dialog.Dismiss();
                break;
        }
    }

    public void OnGuideRateUsClick(Dialog dialog, GameObject go)
    {
        switch (go.name)
        {
            case "btn_positive":
                dialog.Dismiss();
                GameData gameData = GameData.GetInstance();
                gameData.SetBool("guide_rate_finished", true);
                AppUtils.SendHostMessage(Message.MSG_REDIRECT_TO_MARKET, 0, 0);
                AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_STAR_GP, string.Empty, 0);
                break;
            case "btn_negative":
                dialog.Dismiss();
                dialog = PlayerGuide.ShowGuideDialog("GuideFeedback", dialog.m_GameMain);
                if (dialog != null)
                {
                    dialog.listener = OnGuideFeedbackClick;
                }
                AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_FEEDBACK_SHOW, string.Empty, 0);
                break;
            case "btn_close":
                dialog.Dismiss();
                break;
        }
    }

    public void OnGuideFeedbackClick(Dialog dialog, GameObject go)
    {
        switch (go.name)
        {
            case "btn_negative":
                dialog.Dismiss();
                break;
            case "btn_positive":
                dialog.Dismiss();
                // The dialog is dismissed first, but its input field is still read for the text
                // that is saved and mailed.
                InputField inputField = SceneUtil.FindChild(dialog.gameObject, "feedback_text").GetComponent<InputField>();
                GameData gameData = GameData.GetInstance();
                gameData.SetString("guide_feedback_text", inputField.text);
                gameData.SetBool("guide_rate_finished", true);
                AppUtils.SendHostMessage(Message.MSG_REDIRECT_TO_MAIL, 0, 0, inputField.text);
                AppUtils.Upload101WithTab(ValratorEvents.ENCHANT_UPLOAD_WORD_FEEDBACK_SEND, string.Empty, 0);
                break;
            case "btn_close":
                dialog.Dismiss();
                break;
        }
    }

    private void OnADUpdate(int rewardVideoState, int bannerState, int bannerSize)
    {
        // After a rewarded video the bonus counts as collected: coins are refreshed, the panel
        // hidden and next moved back to centre.
        if (rewardVideoState == AdManager.REWARD_VIDEO_STATE_FINISH) {
            CoinUtil.UpdateCoins(this.gameObject);
            m_Bonus.SetActive(false);
            SceneUtil.FindChildRectTransform(gameObject.transform, "next").anchoredPosition = Vector2.zero;
        }
    }

    private void OnPurchaseUpdate(bool removeAd, int addCoin, int skuIndex, bool userBuy)
    {
        // Only player-started purchases that added coins change the shown balance.
        if (userBuy && addCoin > 0) {
            CoinUtil.UpdateCoins(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        AdManager.RemoveADUpdateListener(OnADUpdate);
        BillingManager.RemovePurchaseUpdateListener(OnPurchaseUpdate);
        ThemeManager.RemoveThemeChangeListeners(OnThemeChanged);
    }

    private void OnThemeChanged(int themeId)
    {
        ThemeManager.OnChangeTheme(themeId, this.gameObject);
    }

    public override bool OnBannerChange(int bannerHeight)
    {
        return true;
    }
}
