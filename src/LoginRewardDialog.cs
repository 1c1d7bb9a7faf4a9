/*
 * Shows a pick-one-of-three chest dialog for the sign-in chest days. ShowLoginRewardDialog stores
 * the chest index in a static field and clears LuckyConfig's cached reward. Start then draws one
 * reward for that index. A chest click locks input, fades the other two chests and slides the
 * chosen one to the second chest's spot. OpenChest then reveals a coin or discount collect button.
 * Collecting saves today's date and the discount flag, then dismisses the dialog. Coin rewards are
 * split between a direct add and five flying coins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginRewardDialog : Dialog
{
    public static bool mHasOtherDialog = false;

    public GameObject m_chest1;
    public GameObject m_chest2;
    public GameObject m_chest3;
    public GameObject m_chestAll1;
    public GameObject m_chestAll2;
    public GameObject m_chestAll3;
    public Animator[] m_ChestAnimators;
    public GameObject[] m_ChestCloses;
    public GameObject m_ValratorCoin;
    public GameObject m_CoinIcon;

    String mCurrentTime;
    RewardBean mRewardBean;
    GameData mGameData;
    bool mHasClick;
    /// <summary>
    /// Static, so the value set by ShowLoginRewardDialog is already in place when this instance's
    /// Start runs.
    /// </summary>
    private static int mChestIndex;

    // Use this for initialization
    void Start()
    {
        mGameData = GameData.GetInstance();
        mRewardBean = LuckyConfig.GetLuckyReward(mChestIndex);
        int year = System.DateTime.Now.Year;
        int month = System.DateTime.Now.Month;
        int today = System.DateTime.Now.Day;
        // Month and day are zero-padded to two digits (3 becomes 03), the same format SignInDialog
        // saves.
        mCurrentTime = string.Format("{0:D}-{1:D2}-{2:D2}", year, month, today);
    }

    public static Dialog ShowLoginRewardDialog(GameMain gameMain, bool hasOtherDialog, int chestIndex) {
		GameObject go = ResourceManager.LoadPrefab ("UIRes/LoginReward/LoginRewardDialog", false);
		Dialog dialog = gameMain.AddLayer(go) as Dialog;
		if (dialog == null) {
			return null;
		}
		dialog.m_GameMain = gameMain;
        mHasOtherDialog = hasOtherDialog;
        mChestIndex = chestIndex;
        // A new dialog draws anew: the reward cached for the last chest is cleared.
        LuckyConfig.mRewardBean = null;
        return dialog;
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "chest_close_1":
                // All three chests yield the same mRewardBean. The chest choice only decides which
                // one animates and which index is reported.
                ClickChest(mRewardBean.mKind, 0, m_chest1);
                break;
            case "chest_close_2":
                ClickChest(mRewardBean.mKind, 1, m_chest2);
                break;
            case "chest_close_3":
                ClickChest(mRewardBean.mKind, 2, m_chest3);
                break;
            case "collect_coin":
                ClickCollectCoin(go);
                Dismiss();
                break;
            case "collect_discount":
                ClickCollectDiscount();
                AppUtils.Upload101("word_login_award", string.Empty, string.Empty, 5, true);
                Dismiss();
                break;
            case "close":
                OnBackPressed();
                break;
        }
    }

    void ClickChest(int kind, int selectedChestIndex, GameObject selectedChest)
    {
        // mHasClick stays set for the dialog's lifetime, so only the first chest click has any
        // effect.
        if (mHasClick) {
			return;
		}
		mHasClick = true;
        m_ChestCloses[0].GetComponent<Button>().onClick = null;
        m_ChestCloses[1].GetComponent<Button>().onClick = null;
        m_ChestCloses[2].GetComponent<Button>().onClick = null;
        // The reported chest index is one-based.
        AppUtils.Upload101WithEntrance("word_login_show", string.Empty, selectedChestIndex + 1 + "");
        for (int i = 0; i < m_ChestAnimators.Length; i++) {
			if (selectedChestIndex != i) {
				m_ChestAnimators[i].SetBool("DisappearChest", true);
			}
		}
		Vector2 from = selectedChest.transform.localPosition;
		// The chosen chest slides to the second chest's position. Choosing the second chest itself
		// means from equals to, so it opens at once.
		Vector2 to = m_chest2.transform.localPosition;
		if (from == to) {
			OpenChest(kind, selectedChestIndex);
		} else {
            TranslateAnimation translate = new TranslateAnimation(from.x, from.y, to.x, to.y);
			translate.duration = 0.3f;
			translate.startDelay = 0.05f;
			translate.Start(selectedChest);
            // OpenChest waits until the slide finishes.
            translate.endListener = (UIAnimation anim2) =>
            {
                OpenChest(kind, selectedChestIndex);
            };
		}
    }

    /// <summary>
    /// Opens the chosen chest and shows the one collect button for what it holds: the coins with
    /// their count, or the discount.
    /// </summary>
    void OpenChest(int kind, int chestIndex)
    {
        m_ChestAnimators[chestIndex].SetBool("OpenChest", true);
        // Any kind other than KIND_COIN shows the discount button.
        GameObject collect = SceneUtil.FindChild(gameObject, kind == RewardBean.KIND_COIN ? "collect_coin" : "collect_discount");
        if (kind == RewardBean.KIND_COIN) {
            SceneUtil.SetText(collect, "" + mRewardBean.mCoinCount);
        }
        collect.SetActive(true);
    }

    void ClickCollectCoin(GameObject go) {
        mGameData.SetString("last_login_reward_time", mCurrentTime);
        mGameData.SetBool("has_discount", false);

        GameObject coinIcon = SceneUtil.FindChild(GameObject.Find("Home"), "coin_icon");

        // Five coins are held back for the flying animation, each added by OnValratorCoinReach, so
        // the total stays mCoinCount; e.g. 50 adds 45 now plus 5 on arrival. Below 5 coins, Max
        // keeps the direct part at zero.
        CoinUtil.AddCoin(Mathf.Max(0, mRewardBean.mCoinCount - 5), false, GameObject.Find("coin_text").GetComponent<Text>());
        // The home entrance marks coins from this dialog so OnValratorCoinReach ignores other flights.
        CoinUtil.PlayValratorCoinAnim(go, coinIcon, m_ValratorCoin, Mathf.Min(5, mRewardBean.mCoinCount), new ValratorCoinController.OnValratorCoinReach(OnValratorCoinReach), ValratorCoinController.VALRATOR_COIN_LAYER_HOME);

        // Coin counts without a case here upload nothing. This includes 60, 100 and 120, which
        // LuckyConfig can award.
        switch (mRewardBean.mCoinCount)
        {
            case 15:
                AppUtils.Upload101("word_login_award", string.Empty, string.Empty, 1, true);
                break;
            case 25:
                AppUtils.Upload101("word_login_award", string.Empty, string.Empty, 2, true);
                break;
            case 50:
                AppUtils.Upload101("word_login_award", string.Empty, string.Empty, 3, true);
                break;
            case 75:
                AppUtils.Upload101("word_login_award", string.Empty, string.Empty, 4, true);
                break;
            default:
                break;
        }

    }

    void ClickCollectDiscount()
    {
        mGameData.SetString("last_login_reward_time", mCurrentTime);
        mGameData.SetBool("has_discount", true);
        // DateTime.ToString() uses the current culture's format, unlike the fixed date string
        // above.
        mGameData.SetString("discount_end_time", DateTime.Now.ToString());
    }

    void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin) {
        // Flights sent with other entrance values are ignored, so only this dialog's five coins
        // are added here.
        if (entrance != ValratorCoinController.VALRATOR_COIN_LAYER_HOME) {
            return;
        }
        CoinUtil.AddCoin(1, playSound, GameObject.Find("coin_text").GetComponent<Text>());
    }
}
