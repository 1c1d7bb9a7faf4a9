/*
 * A shop dialog that sells coin packs, a starter pack, ad removal and a carousel of gift offers.
 * Awake loads the shop sheet into a static field shared by all instances and registers the
 * purchase and ad listeners, which OnDestroy removes. OnShow hides the banner, builds or reorders
 * the gift items inside m_GiftContent, and refreshes the coin label. The ScrollPicker is refreshed
 * through a delayed Invoke so that it sees the new children. Buy buttons pass a tag number to
 * BillingManager, and results come back through OnPurchaseUpdate keyed by SKU index.
 * mShouldShowRewardVideoDialog is reset on every show and cleared when the user starts a purchase
 * or opens the subscription dialog, so closing the shop offers a reward video only if they did
 * neither.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Com.FQ.AdSdk;
using SimpleJSON;

public class ShopMain : Dialog
{
    public override void Awake()
    {
        base.Awake();
        // Static, so the sheet is loaded once and shared by every ShopMain.
        if (sConfig == null)
        {
            sConfig = ResourceManager.LoadSheet("shop_Sheet1");
        }

        BillingManager.AddPurchaseUpdateListener(OnPurchaseUpdate);
        AdManager.AddADUpdateListener(OnADUpdate);

        // init ad title
        AppUtils.SendHostMessage(4006, 0, 0);
        AppUtils.SendHostMessage(4006, 1, 0);
    }

    public override void OnShow()
    {
        AdManager.hideBanner();
        // Reset on each show, so the video offer on close is decided per visit.
        mShouldShowRewardVideoDialog = true;
        CheckGiftContent();
        UpdateCoins();
        BillingManager.m_Entrance = 1;
        // The subscription entry is hidden while a subscription is active.
        SceneUtil.FindChild(gameObject, "subscription").SetActive(!BillingManager.IsInSubsciption());
    }

    public override void OnTranslucentShow()
    {
        AdManager.hideBanner();
        SceneUtil.FindChild(gameObject, "subscription").SetActive(!BillingManager.IsInSubsciption());
    }

    /// <summary>
    /// The promotional item is created at most once and then reused. If its prefab fails to load,
    /// nothing is added. The carousel and its content are hidden unless the promotional gift or at
    /// least one growth gift is active. Because shouldActive is true, any active growth gift turns
    /// anyGift on.
    /// </summary>
    private void CheckGiftContent()
    {
        bool shouldActive = true;

        bool anyGift = false;
        if (PromotionalGift.CanShow())
        {
            if (mPromotionalGiftItem == null)
            {
                GameObject promotionalGiftShopItemPrefab = PromotionalGift.getInstance().LoadPromotionalGiftShopItemPrefab();
                if (promotionalGiftShopItemPrefab != null)
                {
                    mPromotionalGiftItem =
                        Instantiate<GameObject>(promotionalGiftShopItemPrefab, m_GiftContent.transform);
                    GameObject btn = SceneUtil.FindChild(mPromotionalGiftItem, "button_promotional_gift");
                    SceneUtil.AttachNguiButton(btn, OnClick, false);
                    // Delayed so that the carousel reads the children after the new item has been
                    // laid out.
                    Invoke("RefreshGiftCarousel", 0.5f);
                    anyGift = true;
                }
            }
            else
            {
                anyGift = true;
            }
            
        }

        // CheckGrowthGift runs whatever the promotional state is, because it also reorders the
        // promotional item.
        if (CheckGrowthGift())
        {
            anyGift |= shouldActive;
        }
        
        m_GiftScrollRect.gameObject.SetActive(anyGift);
        m_GiftContent.SetActive(anyGift);
    }

    /// <summary>
    /// Tiers are gated on finished levels 39, 24 and 14, a non-empty end-time text and not being
    /// bought. With 30 levels finished and nothing bought, the lv2 and lv1 tiers show and lv3 does
    /// not. The time text is written only when an item is created, not on later calls. A tier
    /// counts as active even if its prefab is unassigned.
    /// </summary>
    private bool CheckGrowthGift()
    {
        GameData data = GameData.GetInstance();
        string growthGift3EndTimeTxt = GiftUtil.getInstance().GetGrowthGiftTimeText(true, 3);
        string growthGift2EndTimeTxt = GiftUtil.getInstance().GetGrowthGiftTimeText(true, 2);
        string growthGift1EndTimeTxt = GiftUtil.getInstance().GetGrowthGiftTimeText(true, 1);

        bool growthGiftActive = false;
        bool lv3Bought = data.GetBool("growth_gift_lv3_buyed");
        bool lv2Bought = data.GetBool("growth_gift_lv2_buyed");
        bool lv1Bought = data.GetBool("growth_gift_lv1_buyed");

        // 1.
        // >= 39 and lv3 time not end and the user hasn't bought lv3 yet, activate glv3
        int playingLv = LevelManager.sLevelFinished;
        if (playingLv >= 39 && !string.Empty.Equals(growthGift3EndTimeTxt) && !lv3Bought)
        {
            if (mGrowthGiftLv3 == null && m_GrowthGiftLv3Prefab != null)
            {
                mGrowthGiftLv3 = Instantiate<GameObject>(m_GrowthGiftLv3Prefab, m_GiftContent.transform);
                SceneUtil.SetText(SceneUtil.FindChild(mGrowthGiftLv3, "lv1_time_text"), growthGift3EndTimeTxt);
                // force an ui layout rebuild immediately.
                LayoutRebuilder.ForceRebuildLayoutImmediate(SceneUtil.FindChild(mGrowthGiftLv3, "timer").GetComponent<RectTransform>());
                GameObject btn = SceneUtil.FindChild(mGrowthGiftLv3, "button_growth_lv1");
                SceneUtil.AttachNguiButton(btn, OnClick, false);
            }
            growthGiftActive = true;
        }

        // 2.
        // >= 24 and lv2 time not end and the user hasn't bought lv2 yet, activate glv2
        if (playingLv >= 24 && !string.Empty.Equals(growthGift2EndTimeTxt) && !lv2Bought)
        {
            if (mGrowthGiftLv2 == null && m_GrowthGiftLv2Prefab != null)
            {
                mGrowthGiftLv2 = Instantiate<GameObject>(m_GrowthGiftLv2Prefab, m_GiftContent.transform);
                SceneUtil.SetText(SceneUtil.FindChild(mGrowthGiftLv2, "lv1_time_text"), growthGift2EndTimeTxt);
                // force an ui layout rebuild immediately.
                LayoutRebuilder.ForceRebuildLayoutImmediate(SceneUtil.FindChild(mGrowthGiftLv2, "timer").GetComponent<RectTransform>());
                GameObject btn = SceneUtil.FindChild(mGrowthGiftLv2, "button_growth_lv1");
                SceneUtil.AttachNguiButton(btn, OnClick, false);
            }
            growthGiftActive = true;
        }

        // 3.
        // >= 14 and lv1 time not end and the user hasn't bought lv1 yet, activate glv1
        if (playingLv >= 14 && !string.Empty.Equals(growthGift1EndTimeTxt) && !lv1Bought)
        {
            if (mGrowthGiftLv1 == null && m_GrowthGiftLv1Prefab != null)
            {
                mGrowthGiftLv1 = Instantiate<GameObject>(m_GrowthGiftLv1Prefab, m_GiftContent.transform);
                SceneUtil.SetText(SceneUtil.FindChild(mGrowthGiftLv1, "lv1_time_text"), growthGift1EndTimeTxt);
                // force an ui layout rebuild immediately.
                LayoutRebuilder.ForceRebuildLayoutImmediate(SceneUtil.FindChild(mGrowthGiftLv1, "timer").GetComponent<RectTransform>());
                GameObject btn = SceneUtil.FindChild(mGrowthGiftLv1, "button_growth_lv1");
                SceneUtil.AttachNguiButton(btn, OnClick, false);
            }
            growthGiftActive = true;
        }

        // Placement starts at position 1, not 0, in the order lv3, promotional, lv2, lv1. If lv3
        // is absent, the promotional item goes to 1, lv2 to 2 and lv1 to 3.
        int idx = 0;
        if (mGrowthGiftLv3 != null && !lv3Bought)
        {
            idx += 1;
            mGrowthGiftLv3.transform.SetSiblingIndex(idx);
        }

        if ( mPromotionalGiftItem != null && PromotionalGift.CanShow() )
        {
            idx += 1;
            mPromotionalGiftItem.transform.SetSiblingIndex(idx);
        }

        if (mGrowthGiftLv2 != null && !lv2Bought)
        {
            idx += 1;
            mGrowthGiftLv2.transform.SetSiblingIndex(idx);
        }

        if (mGrowthGiftLv1 != null && !lv1Bought)
        {
            idx += 1;
            mGrowthGiftLv1.transform.SetSiblingIndex(idx);
        }

        // Called by name through Invoke, so renaming RefreshGiftCarousel breaks this string
        // silently. Each CheckGiftContent can schedule two refreshes.
        Invoke("RefreshGiftCarousel", 0.5f);

        return growthGiftActive;
    }

    public override void OnClick(GameObject go)
    {
        if ( !CanClick())
        {
            return;
        }

        switch (go.name)
        {
            case "close":
                {
                    OnBackPressed();
                }
                break;
            case "subscription":
                {
                    AppUtils.Upload103("word_subscription_show", string.Empty, AppUtils.isSubsShowUpOnStart() ? 1 : 2, "2");
                    // SHOP_ENTRANCE travels in arg1, and SubscriptionMain.HandleMessage reads it
                    // to choose the shop layout and close behaviour.
                    Message msg = Message.Obtain(MsgCode.MSG_TO_SUBSCRIPTION_ENTRANCE, SubscriptionMain.SHOP_ENTRANCE, 0, string.Empty);
                    m_GameMain.PushLayer("Subscription", msg);
                    mShouldShowRewardVideoDialog = false;
                }
                break;
        }

        // Buy buttons are recognised by a name prefix rather than by the switch, and none of the
        // switch's names start with it.
        if (go.name.StartsWith("button_"))
        {
            int tagData = SceneUtil.GetTagData(go);
            AppUtils.Upload101("word_pay_click", string.Empty, "1", tagData, true);
            // Tag 7 is the promotional gift; every other tag is used as a row index into the shop
            // sheet.
            if (tagData == 7)
            {
                BillingManager.StartPurchasePromotionalGiftSku();
            }
            else
            {
                JSONObject skuObj = sConfig[tagData].AsObject;
                string id = (string)skuObj["id"];
                int reward = skuObj["reward"].AsInt;

                BillingManager.StartPurchaseSku(tagData, id, 0);
            }

            mShouldShowRewardVideoDialog = false;
        }
    }

    void RefreshGiftCarousel()
    {
        m_GiftScrollRect.OnContentChange();
    }

    /// <summary>
    /// The banner comes back on leaving. The video offer uses the stored playing level id and is
    /// made at most once per visit.
    /// </summary>
    public override void OnBackPressed()
    {
        base.OnBackPressed();

        AdManager.ShowBanner();

        if (mShouldShowRewardVideoDialog)
        {
            GameData data = GameData.GetInstance();
            int levelId = data.GetInt("playing_level_id");
            m_GameMain.m_AdManager.showWatchVideoDialog(AdManager.VIDEO_ENTRANCE_SHOP, levelId);

            mShouldShowRewardVideoDialog = false;
        }
    }

    /// <summary>
    /// SKU mapping: 0 is the starter pack, 1 is ad removal, and 2 to 6 are coin packs. -1 is the
    /// promotional gift, and 8, 9 and 10 are growth gifts lv1, lv2 and lv3. After each branch, the
    /// subscription entry and the coin label are refreshed.
    /// </summary>
    private void OnPurchaseUpdate(bool removeAd, int addCoin, int skuIndex, bool userBuy)
    {
        if (skuIndex == 0)
        {
            StarterParkPurchased.SetActive(true);
            ButtonStarterPark.SetActive(false);

            if (addCoin > 0)
            {
                GameObject from = SceneUtil.FindChild(gameObject, "starter_pack");
                CoinUtil.PlayValratorCoinAnim(from, m_CoinIcon, m_ValratorCoin, 5, OnValratorCoinReach, 9);
            }
        }
        else if (skuIndex == 1)
        {
            RemovedAdsPurchased.SetActive(true);
            ButtonRemovedAds.SetActive(false);
        }
        else if (skuIndex >= 2 && skuIndex <= 6)
        {
            if (addCoin > 0)
            {
                // The animation starts from the pack whose object name carries the coin amount;
                // addCoin 500 looks up "coin_500".
                GameObject from = SceneUtil.FindChild(gameObject, "coin_" + addCoin);
                CoinUtil.PlayValratorCoinAnim(from, m_CoinIcon, m_ValratorCoin, 5, OnValratorCoinReach, 9);
            }
        }
        else if (skuIndex == -1)
        {
            // destroy promotionalGiftPrefab
            Destroy(mPromotionalGiftItem);
            // Destroy takes effect at the end of the frame, and the delayed re-check then rebuilds
            // the carousel without the item.
            Invoke("CheckGiftContent", 1f);
        }
        else if (skuIndex == 8)
        {
            Destroy(mGrowthGiftLv1);
            Invoke("CheckGiftContent", 1f);
            // The bought flag is written after the Invoke is scheduled, but the re-check runs a
            // second later and so reads it as true.
            GameData.GetInstance().SetBool("growth_gift_lv1_buyed", true);
        }
        else if (skuIndex == 9)
        {
            Destroy(mGrowthGiftLv2);
            Invoke("CheckGiftContent", 1f);
            GameData.GetInstance().SetBool("growth_gift_lv2_buyed", true);
        }
        else if (skuIndex == 10)
        {
            Destroy(mGrowthGiftLv3);
            Invoke("CheckGiftContent", 1f);
            GameData.GetInstance().SetBool("growth_gift_lv3_buyed", true);
        }

        SceneUtil.FindChild(gameObject, "subscription").SetActive(!BillingManager.IsInSubsciption());
        UpdateCoins();
    }

    /// <summary>
    /// Coin arrivals from layers other than the shop are ignored.
    /// </summary>
    private void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin)
    {
        if (entrance != ValratorCoinController.VALRATOR_COIN_LAYER_SHOP)
        {
            return;
        }

        CoinUtil.AddCoin(0, playSound, m_CoinText);
    }

    /// <summary>
    /// Matches the registrations made in Awake.
    /// </summary>
    private void OnDestroy()
    {
        BillingManager.RemovePurchaseUpdateListener(OnPurchaseUpdate);
        AdManager.RemoveADUpdateListener(OnADUpdate);
    }

    /// <summary>
    /// Any ad state change only refreshes the coin label.
    /// </summary>
    private void OnADUpdate(int rewardVideoState, int bannerState, int bannerSize)
    {
        UpdateCoins();
    }

    void UpdateCoins()
    {
        GameData data = GameData.GetInstance();
        int coins = data.GetInt("coins");
        m_CoinText.text = string.Empty + coins;
    }

    [SerializeField]
    public GameObject StarterParkPurchased;
    public GameObject ButtonStarterPark;

  	public GameObject RemovedAdsPurchased;
 	public GameObject ButtonRemovedAds;

    public GameObject m_GiftContent;
    public GameObject m_GrowthGiftLv1Prefab,m_GrowthGiftLv2Prefab,m_GrowthGiftLv3Prefab;
    public ScrollPicker m_GiftScrollRect;
    private int mGiftScrollRectItemToScroll;
    private int mNowGiftScrollRectItem;
    private int mLastGiftContentItem;
    public Text m_CoinText;
    public GameObject m_CoinIcon;
    public GameObject m_ValratorCoin;
    GameObject mPromotionalGiftItem;
    GameObject mGrowthGiftLv1, mGrowthGiftLv2, mGrowthGiftLv3;
    /// <summary>
    /// Starts true so that a first close without any action offers the video.
    /// </summary>
    private bool mShouldShowRewardVideoDialog = true;

    static JSONArray sConfig = null;
}
