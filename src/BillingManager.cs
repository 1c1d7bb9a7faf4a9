/*
 * Tracks in-app purchases and subscription state. On Awake it loads the shop sheet once into a
 * shared static table and asks the host to query every row's SKU; the host's replies arrive as
 * JSON strings in HandleMessage. A purchase reply writes ad removal, coins or gift flags into
 * GameData and then calls every registered listener. A lost-subscription reply resets themes and
 * records the end day. Purchases are started by the static StartPurchase methods, which message
 * the host, and CheckSubsReward pays subscription rewards from day hashes stored in GameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BillingManager : MonoBehaviour
{
   /// <summary>
   /// In-memory ad-removal flag. Start reloads it from the saved "remove_ads" value, and a first
   /// subscription also sets it.
   /// </summary>
   public  static bool m_RemovedAd = false;
   /// <summary>
   /// Indexed by SKU row and set only by StartPurchaseSku, so it marks purchases the player started
   /// rather than those reported back by QueryAll. Coins are granted only for marked rows, and
   /// indexes must be below 64.
   /// </summary>
   public  static bool[] m_UserBuy = new bool[64];
    /// <summary>
    /// Shared by all instances, so subscribers must remove themselves, as CompleteMain does in
    /// OnDestroy. Listeners must not add or remove entries while being called, because the list is
    /// walked with foreach.
    /// </summary>
    private static List<OnPurchaseUpdateMethod> mPurchaseUpdateListeners = new List<OnPurchaseUpdateMethod>(); 

    public delegate void OnPurchaseUpdateMethod(bool removeAd,int addCoin, int skuIndex, bool userBuy);

    public GameMain m_GameMain;

    /// <summary>
    /// Rows of the shop sheet: a row's position is its SKU index, and its "id", "reward" and
    /// "remove_ads" fields drive purchase handling.
    /// </summary>
    private static SimpleJSON.JSONArray sConfig;

    public const int GROWTH_GIFT_LV1_SKU_INDEX = 8;
    public const int GROWTH_GIFT_LV2_SKU_INDEX = 9;
    public const int GROWTH_GIFT_LV3_SKU_INDEX = 10;
    public const int SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX = 11;
    public const int SMALL_PIGGY_BANK_SKU_INDEX = 12;
    public const int BIG_PIGGY_BANK_SKU_INDEX = 13;
    public const int ENTRANCE_SHOP = 1;
    public const int ENTRANCE_GIFT_DIALOG = 2;
    [NonSerialized]
    public static int m_Entrance;

    /// <summary>
    /// Passed as the SKU index for the promotional gift, which has no row in the shop sheet.
    /// </summary>
    public const int PROMOTIONAL_GIFT_INDEX = -1;

    public const int ITEM_TYPE_INAPP = 0;
    public const int ITEM_TPE_SUBS = 1;

    void Awake()
    {
        // Loaded once and kept across scene loads; it must be set before QueryAll, which reads it.
        if (sConfig == null)
        {
            sConfig = ResourceManager.LoadSheet("shop_Sheet1");
        }
        DontDestroyOnLoad(this);
        QueryAll();
    }

    // Use this for initialization
    void Start()
    {
        GameData data = GameData.GetInstance();
        m_RemovedAd = data.GetBool("remove_ads");
    }

    void Update()
    {
    }

    public static void AddPurchaseUpdateListener(OnPurchaseUpdateMethod deleg)
    {
        mPurchaseUpdateListeners.Add(deleg);
    }

    public static void RemovePurchaseUpdateListener(OnPurchaseUpdateMethod deleg)
    {
        mPurchaseUpdateListeners.Remove(deleg);
    }

    public static bool isRemovedAd()
    {
        // True for a bought ad removal or for an active subscription, since the subscription flag
        // in GameData is read on each call.
        return m_RemovedAd || IsInSubsciption();
    }

    public void HandleMessage(string msgString)
    {
        Debug.Log("IabHelper -> msgString = " + msgString);
        Message msg = Message.Obtain(msgString);
        int what = msg.what;
        switch (what)
        {
            case Message.MSG_PURCHASE_UPDATE:
                {
                    int skuIndex = msg.arg1;
                    bool purchased = msg.arg2 == 1 ? true : false;
                    string sku;

                    long subscribeEndTime = 0;
                    // A lost subscription arrives with extra as "sku|endTime"; every other reply
                    // carries the bare SKU. For example, "x|500" gives sku "x" and end time 500.
                    if (!purchased && skuIndex == SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX)
                    {
                        string[] extra = msg.extra.Split('|');
                        sku = extra[0];
                        subscribeEndTime = long.Parse(extra[1]);
                    } else {
                        sku = msg.extra;
                    }

                    Debug.Log("IabHelper" + msg.extra + "#purchased = " + purchased + "#skuIndex = " + skuIndex);


                    // Promotional gifts are matched by SKU before the sheet lookup, since their
                    // index is -1.
                    if (CheckIsPromotionalGift(sku))
                    {
                        if (purchased)
                        {
                            OnBuyPromotionalGift(sku);
                        }
                    }
                    else
                    {
                        SimpleJSON.JSONObject config = sConfig[skuIndex].AsObject;
                        // The reported index is used only if that row's id matches the SKU.
                        // Otherwise rows are searched in order and the first match wins, and if
                        // none matches the reported index is kept. For example, a reply with index
                        // 3 for the SKU stored in row 5 is handled as row 5.
                        if (!config["id"].Equals(sku))
                        {
                            for (int i = 0 ; i < sConfig.Count ; i++)
                            {
                                SimpleJSON.JSONObject tmpConfig = sConfig[i].AsObject;
                                if (tmpConfig["id"].Equals(sku))
                                {
                                    skuIndex = i;
                                    break;
                                }
                            }
                        }
                        config = sConfig[skuIndex].AsObject;
                        GameData gameData = GameData.GetInstance();

                        if (purchased)
                        {
                            // Indexes from SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX upward, the
                            // subscription and both piggy banks, never set the saved ad-removal
                            // flag here.
                            if (config["remove_ads"].AsInt == 1 && skuIndex < SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX)
                            {
                                m_RemovedAd = true;
                                gameData.SetBool("remove_ads", m_RemovedAd);
                                AdManager.hideBanner();
                            }
                            int coinAdd = 0;
                            // A purchase reported by QueryAll still sets flags but adds 0 coins,
                            // and listeners receive that 0.
                            if (m_UserBuy[skuIndex] && skuIndex < SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX)
                            {
                                coinAdd = config["reward"].AsInt;
                                int coins = gameData.GetInt("coins");
                                gameData.SetInt("coins", coins + coinAdd);
                            }

                            if (skuIndex == GROWTH_GIFT_LV1_SKU_INDEX)
                            {
                                gameData.SetBool("growth_gift_lv1_buyed", true);
                                GiftUtil.getInstance().HideGrowthGiftDialog();
                            }

                            if (skuIndex == GROWTH_GIFT_LV2_SKU_INDEX)
                            {
                                gameData.SetBool("growth_gift_lv2_buyed", true);
                                GiftUtil.getInstance().HideGrowthGiftDialog();
                            }

                            if (skuIndex == GROWTH_GIFT_LV3_SKU_INDEX)
                            {
                                gameData.SetBool("growth_gift_lv3_buyed", true);
                                GiftUtil.getInstance().HideGrowthGiftDialog();
                            }

                            // Only a reply while no subscription is stored records the start day
                            // and SKU. Later replies for an active subscription just restart the
                            // discount check.
                            if (skuIndex == SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX) {
                                //初次订阅
                                if (gameData.GetInt("subscribed_sku_index", 0) == 0) {
                                    System.DateTime today = System.DateTime.Today;
                                    gameData.SetInt("subscribe_start_dayhash", PropUtil.GetTodayHash());
                                    gameData.SetInt("subscribed_sku_index", skuIndex);
                                    m_RemovedAd = true;
                                    AdManager.hideBanner();
                                }
                                PropUtil.getInstance().StartCheckHasDiscount();
                            }

                            foreach (OnPurchaseUpdateMethod deleg in mPurchaseUpdateListeners)
                            {
                                deleg(m_RemovedAd, coinAdd, skuIndex, m_UserBuy[skuIndex]);
                            }
                        } else if (skuIndex == SUBSCRIPTION_DIAMOND_MEMBERSHIP_SKU_INDEX) {
                            // Resets state only if the stored subscription is this one, so a
                            // repeated loss reply after the reset does nothing.
                            if (gameData.GetInt("subscribed_sku_index", 0) == skuIndex) {
                                gameData.SetLong("subscribe_start_dayhash", 0);
                                System.DateTime dtSubEndTime = TimeUtil.ConvertToDateTime(subscribeEndTime);
                                int endDayhash = ChallengeCalendar.DayHash(dtSubEndTime.Year, dtSubEndTime.Month, dtSubEndTime.Day);
                                gameData.SetInt("subscribe_end_dayhash", endDayhash);
                                gameData.SetInt("subscribed_sku_index", 0);

                                int levelFinished = LevelManager.sLevelFinished;
                                // Every theme first becomes subscription-locked, then themes whose
                                // unlock level the player has reached are unlocked again. Theme 0
                                // is then selected and marked current.
                                foreach (ThemeItem item in ThemeManager.mAllThemeItems)
                                {
                                    gameData.SetIntInArray("gd_theme_state", item.id,
                                            (int)ThemeManager.ThemeState.UNLOCK_FOR_SUBSCRIPTION);
                                    if (levelFinished >= item.unlockLevel)
                                    {
                                        gameData.SetIntInArray("gd_theme_state", item.id,
                                            (int)ThemeManager.ThemeState.UNLOCK);
                                    }
                                }
                                gameData.SetInt("selected_theme_id", 0);
                                gameData.SetIntInArray("gd_theme_state", 0,
                                (int)ThemeManager.ThemeState.CURRENT);

                                gameData.SetBool("guide_theme_subs_renew", true);

                            }
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Queries every sheet row as an in-app item, passing the row index as arg1 so the host's reply
    /// can be matched back to the row in HandleMessage.
    /// </summary>
    public void QueryAll()
    {
        for (int i = 0; i < sConfig.Count; i++)
        {
            SimpleJSON.JSONObject config = sConfig[i].AsObject;
            string sku = (string)config["id"];
            int itemType = ITEM_TYPE_INAPP;
            AppUtils.SendHostMessage((int)Message.MSG_QUERY_PURCHASED, i, itemType, sku);
        }
    }

    public static void StartPurchaseSku(int skuIndex ,String sku , int itemType)
    {
        // Marked before sending so that HandleMessage grants this purchase's coins; skuIndex must
        // fit the 64-entry array.
        m_UserBuy[skuIndex] = true;
        AppUtils.SendHostMessage((int)Message.MSG_PURCHASE, skuIndex , itemType,sku);
    }

    public static void StartPurchasePromotionalGiftSku()
    {
        String sku = PromotionalGift.m_SkuId[0];
        int itemType = ITEM_TYPE_INAPP;
        Debug.Log("StartPurchasePromotionalGiftSku , sku = " + sku);
        AppUtils.SendHostMessage((int)Message.MSG_PURCHASE, PROMOTIONAL_GIFT_INDEX, itemType, sku);
    }

    public bool CheckIsPromotionalGift(string sku)
    {
        // Before the gift data is ready, no SKU counts as a promotional gift, so HandleMessage
        // falls through to the sheet lookup.
        if (!PromotionalGift.IsReady())
        {
            return false;
        }
        return sku == PromotionalGift.m_SkuId[0];
    }

    public void OnBuyPromotionalGift(string sku)
    {
        GameData gameData = GameData.GetInstance();
        string lastGiftId = gameData.GetString("last_promotional_gift_last_buy_name");
        //防止重复购买
        if (lastGiftId == PromotionalGift.m_GiftId[0])
        {
            return;
        }
        if (sku == PromotionalGift.m_SkuId[0])
        {
            // The gift's string fields are parsed on each purchase. Ad removal can be switched on
            // here but never off.
            bool removeAd = bool.Parse(PromotionalGift.m_Remove[0]);
            int coinAdd = int.Parse(PromotionalGift.m_CoinAdd[0]);
            m_RemovedAd = (m_RemovedAd || removeAd);
            gameData.SetBool("remove_ads", m_RemovedAd);
            int coins = gameData.GetInt("coins");
            gameData.SetInt("coins", coins + coinAdd);
            // The stored gift id is what the duplicate check compares against, so each gift id is
            // granted once and a new gift id is granted again.
            gameData.SetString("last_promotional_gift_last_buy_name", PromotionalGift.m_GiftId[0]);
            GiftUtil.getInstance().HidePromotionalGiftDialog();
            foreach (OnPurchaseUpdateMethod deleg in mPurchaseUpdateListeners)
            {
                deleg(m_RemovedAd, coinAdd, PROMOTIONAL_GIFT_INDEX, true);
            }
            AppUtils.Upload101("word_pay_buy", string.Empty, ValratorEvents.ENCHANT_DIALOG_ENTRANCE_PROMOTIONGIFT, ValratorEvents.ENCHANT_UPLOAD_NORMAL_SHOW, true);
        }
    }

    public static bool IsInSubsciption()
    {
        // Index 0 means no subscription. HandleMessage writes the SKU index on first subscribe and
        // resets it to 0 on loss.
        return GameData.GetInstance().GetInt("subscribed_sku_index", 0) > 0;
    }

    /// <summary>
    /// Pays subscription rewards by comparing day hashes. The first call in a subscription grants
    /// 2000 coins, 1 super hint and 3 normal hints. Later calls grant 4 super hints per hash step
    /// since the last reward; a difference of 3 gives 12.
    /// </summary>
    public static void CheckSubsReward(GameMain gameMain)
    {
        GameData gameData = GameData.GetInstance();
        int todayHash = PropUtil.GetTodayHash();
        int lastRewardDayHash = gameData.GetInt("subscribe_recent_reward_dayhash", 0);

        if (IsInSubsciption())
        {
            int subscribeStartDayHash = gameData.GetInt("subscribe_start_dayhash", 0);
            if (lastRewardDayHash == 0)
            {
                int superHintNum = 1;
                int normalHintNum = 3;
                ShowSubsRewardDialog(gameMain, 0, true);
                int coins = gameData.GetInt("coins");
                gameData.SetInt("coins", coins + 2000);
                PropUtil.AddSubsFreeHintCount(null, superHintNum, true);
                PropUtil.AddSubsFreeHintCount(null, normalHintNum, false);
                gameData.SetInt("subscribe_recent_reward_dayhash", todayHash);
            }
            else
            {
                if (todayHash > lastRewardDayHash)
                {
                    int fewDaysFromLastReward = todayHash - lastRewardDayHash;
                    int superHintNum = fewDaysFromLastReward * 4;
                    ShowSubsRewardDialog(gameMain, superHintNum, false);
                    PropUtil.AddSubsFreeHintCount(null, superHintNum, true);
                    gameData.SetInt("subscribe_recent_reward_dayhash", todayHash);
                }
            }
        }
        else
        {
            int lastSubscribedEndDayhash = gameData.GetInt("subscribe_end_dayhash", 0);
            // Catch-up runs only if a reward was ever given and the end day is after it. Resetting
            // both hashes stops it from paying twice.
            if (lastRewardDayHash != 0 && lastSubscribedEndDayhash > lastRewardDayHash)
            {
                int fewDaysFromLastReward = lastSubscribedEndDayhash - lastRewardDayHash;
                int superHintNum = fewDaysFromLastReward * 4;
                ShowSubsRewardDialog(gameMain, superHintNum, false);
                PropUtil.AddSubsFreeHintCount(null, superHintNum, true);
                gameData.SetInt("subscribe_end_dayhash", 0);
                gameData.SetInt("subscribe_recent_reward_dayhash", 0);
            }
        }
    }

    /// <summary>
    /// The first-day dialog shows a fixed gift, while the other writes the super hint count into
    /// its "super_hint_num" child. Both close on any click.
    /// </summary>
    public static void ShowSubsRewardDialog(GameMain gameMain, int superHintNum , bool isFirstDay)
    {
        if (isFirstDay)
        {
            Dialog dialog = GeneralDialog.ShowSubscriptionDialog("SignupGiftsDialog", gameMain);
            dialog.listener = delegate (Dialog dialog2, GameObject gameObject)
            {
                dialog.Dismiss();
            };
        }
        else
        {
            Dialog dialog = GeneralDialog.ShowSubscriptionDialog("VIPGiftsDialog", gameMain);
            SceneUtil.SetText(SceneUtil.FindChild(((Component)dialog).gameObject, "super_hint_num"), string.Empty + superHintNum);
            dialog.listener = delegate (Dialog dialog2, GameObject gameObject)
            {
                dialog.Dismiss();
            };
        }
    }

    public void Test()
    {
        // Feeds a fixed host reply for SKU index 11 with arg2 1 through HandleMessage, so it takes
        // the purchased path.
        HandleMessage("{\"what\":4005,\"arg1\":11,\"arg2\":1,\"extra\":\"com.freeword.scramble.swipe_diamond_membership|0\"}");
    }

}
