/*
 * Shows the coins saved in the piggy bank and lets the player collect them for free or buy an 8x
 * or 30x payout. OnShow reads piggy_bank_coin, sets the progress bar and picks the empty, enough
 * or full panel. It also computes the two multiplied amounts that OnPurchaseUpdate later pays.
 * Each payout zeroes the bank, raises piggy_bank_get_reward_count and credits all but five coins
 * at once; the last five arrive one by one through OnValratorCoinReach, and the last of them
 * closes the dialog, which a second later pushes the Complete layer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
/// <summary>
/// 扑满已满时界面
/// </summary>
public class PiggyBankCompleteMain : Dialog
{
    /// <summary>
    /// Loaded once and shared by all instances; its row indexes match the tag data on the btn_buy
    /// buttons.
    /// </summary>
    private static JSONArray sConfig;
    public MaskProgressBar m_ProgressBar;
    private GameObject m_EmptyState;
    private GameObject m_EnoughState;
    private GameObject m_FullState;
    private Text m_PopupCoinText;
    private Text m_8TimesText;
    private Text m_30TimesText;
    public GameObject m_ValratorCoin;
    public Text m_CoinText;
    public GameObject m_CoinIcon;

    /// <summary>
    /// These multipliers match the x8 and x30 labels.
    /// </summary>
    private const int TIMES_1 = 8;
    private const int TIMES_2 = 30;

    //八倍结算实际增加的金币数初始值
    private int cur_Coins1;
    //三十倍结算实际增加的金币数初始值
    private int cur_Coins2;

    public override void Awake() {
        base.Awake();
        if (sConfig == null) {
            sConfig = ResourceManager.LoadSheet("shop_Sheet1");
        }
        // Registered here and removed in OnDestroy, so purchase results reach this dialog only
        // while it exists.
        BillingManager.AddPurchaseUpdateListener(OnPurchaseUpdate);

        m_EmptyState = SceneUtil.FindChild(gameObject, "empty");
        m_EnoughState = SceneUtil.FindChild(gameObject, "enough");
        m_FullState = SceneUtil.FindChild(gameObject, "full");
        m_PopupCoinText = SceneUtil.FindChild(gameObject, "popup_coin_text").GetComponent<Text>();
        m_8TimesText = SceneUtil.FindChild(gameObject, "x8_coins").GetComponent<Text>();
        m_30TimesText = SceneUtil.FindChild(gameObject, "x30_coins").GetComponent<Text>();
    }

    public override void OnShow() {
        CoinUtil.UpdateCoins(gameObject);
        int coin = GameData.GetInstance().GetInt("piggy_bank_coin", 0);
        // Integer percentage of the maximum, rounded down: a bank holding a quarter of the maximum
        // shows 25.
        m_ProgressBar.SetProgress(coin * 100/ KeyDef.GD_PIGGY_BANK_MAX_COINS);
        m_PopupCoinText.text = "" + coin;
        CheckPiggyBankState(coin);
    }

    private void CheckPiggyBankState(int totalCoins) {
        // Computed before the branch so the purchase handler sees amounts in every state; 100
        // saved coins give 800 and 3000.
        cur_Coins1 = totalCoins * TIMES_1;
        cur_Coins2 = totalCoins * TIMES_2;

        if (totalCoins < KeyDef.GD_PIGGY_BANK_ENOUGH_COINS) {
            m_EmptyState.SetActive(true);
            m_EnoughState.SetActive(false);
            m_FullState.SetActive(false);
        } else if (totalCoins < KeyDef.GD_PIGGY_BANK_MAX_COINS) {
            m_EmptyState.SetActive(false);
            m_EnoughState.SetActive(true);
            m_FullState.SetActive(false);
            cur_Coins1 = totalCoins * TIMES_1;
            cur_Coins2 = totalCoins * TIMES_2;
            m_8TimesText.text = "" + cur_Coins1;
            m_30TimesText.text = "" + cur_Coins2;
        } else {
            m_EmptyState.SetActive(false);
            m_EnoughState.SetActive(false);
            m_FullState.SetActive(true);
        }
    }

    public override void OnClick(GameObject go) {
        if (!CanClick()) return;
        switch (go.name) {
            case "btn_close":
            case "btn_ok":
                Close();
                break;
            case "btn_get_coins":
                AppUtils.Upload101WithTab("word_bank_click", string.Empty, 1);
                GameData gd = GameData.GetInstance();
                int coinNum = gd.GetInt("piggy_bank_coin");
                int rewardCount = gd.GetInt("piggy_bank_get_reward_count", 0);
                gd.SetInt("piggy_bank_coin", 0);
                gd.SetInt("piggy_bank_get_reward_count", ++rewardCount);
                // Five coins are held back and added one each as the animated coins land; with 120
                // saved coins, 115 are added here.
                CoinUtil.AddCoin(coinNum - 5, m_CoinText);
                // The piggy-bank entrance tags these coins so OnValratorCoinReach ignores animations from other
                // callers.
                CoinUtil.PlayValratorCoinAnim(go, m_CoinIcon, m_ValratorCoin, 5, OnValratorCoinReach, ValratorCoinController.VALRATOR_COIN_LAYER_PIGGY_BANK_COMPLETE_DIALOG);
                AppUtils.Upload101WithTab("word_bank_coin", string.Empty, 0);
                break;
            case "btn_get_coins_grey":
                AppUtils.Upload101WithTab("word_bank_click", string.Empty, 2);
                break;
            default:
                if (go.name.StartsWith("btn_buy")) {
                    // The button's tag data selects the config row and is also passed on as the
                    // purchase index.
                    int tagData = SceneUtil.GetTagData(go);
                    AppUtils.Upload101("word_pay_click", string.Empty, "1", tagData, true);
                    JSONObject item = sConfig[tagData].AsObject;
                    string sku = item["id"];
                    int reward = item["reward"].AsInt;
                    BillingManager.StartPurchaseSku(tagData, sku, 0);
                }
                break;
        }
    }

    public override void OnBackPressed() {
        Close();
    }

    private void Close() {
        Dismiss();
        // Complete is pushed one second after dismissal, through Invoke on this component.
        Invoke("CompleteByInvoke", 1f);
    }

    private void CompleteByInvoke() {
        PushLayer("Complete");
        int levelId = LevelManager.sLevelFinished;
        // The Complete layer receives the finished level id in arg1.
        Message msg = Message.Obtain(MsgCode.MSG_COMPLETE_CROSSWORD, levelId, 0, null);
        m_GameMain.DispatchMessage("Complete", msg);
    }

    private void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin) {
        // Animations started by other callers with a different entrance value are skipped.
        if(entrance != ValratorCoinController.VALRATOR_COIN_LAYER_PIGGY_BANK_COMPLETE_DIALOG) return;
        CoinUtil.AddCoin(1, playSound, m_CoinText);
        if (lastCoin) {
            Close();
        }
    }

    private void OnPurchaseUpdate(bool removeAd, int addCoin, int skuIndex, bool userBuy) {
        if (userBuy) {
            GameData gd = GameData.GetInstance();
            int rewardCount = gd.GetInt("piggy_bank_get_reward_count", 0);
            // Only sku indexes 12 and 13 pay out here, as the 8x and 30x amounts; a zero amount
            // from an empty bank pays nothing.
            if(skuIndex == 12) {
                if (cur_Coins1 != 0) {
                    gd.SetInt("piggy_bank_coin", 0);
                    gd.SetInt("piggy_bank_get_reward_count", ++rewardCount);
                    CoinUtil.AddCoin(cur_Coins1 - 5, m_CoinText);
                    // Works like the free collection: all but five coins are added now and the
                    // rest arrive per animated coin, starting from the item1 child.
                    CoinUtil.PlayValratorCoinAnim(SceneUtil.FindChild(gameObject, "item1"), m_CoinIcon, m_ValratorCoin, 5, OnValratorCoinReach, 8);
                }
            }else if (skuIndex == 13) {
                if (cur_Coins2 != 0) {
                    gd.SetInt("piggy_bank_coin", 0);
                    gd.SetInt("piggy_bank_get_reward_count", ++rewardCount);
                    CoinUtil.AddCoin(cur_Coins2 - 5, m_CoinText);
                    CoinUtil.PlayValratorCoinAnim(SceneUtil.FindChild(gameObject, "item2"), m_CoinIcon, m_ValratorCoin, 5, OnValratorCoinReach, 8);
                }
            }
        }
    }

    void OnDestroy() {
        BillingManager.RemovePurchaseUpdateListener(OnPurchaseUpdate);
    }
}
