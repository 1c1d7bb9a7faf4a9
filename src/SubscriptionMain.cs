/*
 * A subscription offer dialog opened from either the home screen or the shop. The opener must send
 * MSG_TO_SUBSCRIPTION_ENTRANCE, which stores the entrance and picks the layout. On the home
 * layout, the close button appears after two seconds. The try button buys the SKU at row
 * m_SkuIndex of the shop sheet; any purchase update dismisses the dialog and asks BillingManager
 * to check the subscription reward. Closing logs the entrance and, from home only, restores the
 * banner and the start screen.
 */
using UnityEngine;
using SimpleJSON;

public class SubscriptionMain : Dialog
{
    public override void Awake()
    {
        base.Awake();
        BillingManager.AddPurchaseUpdateListener(OnPurchaseUpdate);
        if (sConfig == null)
        {
            sConfig = ResourceManager.LoadSheet("shop_Sheet1");
        }
    }

    public override void OnShow()
    {
        AdManager.hideBanner();
    }

    public override void OnClick(GameObject go)
    {
        if (!CanClick())
        {
            return;
        }
        switch (go.name)
        {
            case "btn_try":
                {
                    AppUtils.Upload103("word_subscription_click", string.Empty, AppUtils.isSubsShowUpOnStart() ? 1 : 2, string.Empty);
                    // Row 11 of the same sheet ShopMain loads, which is the subscription SKU here.
                    JSONObject skuObj = sConfig[m_SkuIndex].AsObject;
                    string id = (string)skuObj["id"];

                    BillingManager.StartPurchaseSku(m_SkuIndex, id, 1);
                }
                break;
            case "btn_close":
                {
                    AppUtils.Upload103("word_subscription_close", "" + entrance, AppUtils.isSubsShowUpOnStart() ? 1 : 2, string.Empty);
                    Dismiss();
                    // Only the home entrance restores the banner and start screen; the shop
                    // entrance just dismisses.
                    if (entrance == MAIN_ENTRANCE)
                    {
                        // show again
                        AdManager.ShowBanner();

                        m_GameMain.ShowStartGameFullScreen();
                    }
                }
                break;
            case "link_gp":
                {
                    Application.OpenURL("https://support.google.com/googleplay/answer/7018481");
                }
                break;
            case "link_tos":
                {
                    Application.OpenURL("http://terms.example/service.html");
                }
                break;
            case "link_pp":
                {
                    Application.OpenURL("http://terms.example/privacy.html");
                }
                break;

        }
    }

    /// <summary>
    /// The entrance message carries the entrance in arg1 and must arrive before the user acts, since
    /// entrance drives the layout and close behaviour.
    /// </summary>
    public override bool HandleMessage(Message msg)
    {
        switch (msg.what)
        {
            case MsgCode.MSG_TO_SUBSCRIPTION_ENTRANCE:
                {
                    entrance = msg.arg1;
                    if (entrance == MAIN_ENTRANCE)
                    {
                        m_HomeContent.SetActive(true);
                        m_ShopContent.SetActive(false);
                        m_BtnClose.SetActive(false);
                        // The close button stays hidden for two seconds. ShowCloseButton is called
                        // by name, so renaming it breaks this string.
                        Invoke("ShowCloseButton", 2f);
                    }
                    else
                    {
                        m_HomeContent.SetActive(false);
                        m_ShopContent.SetActive(true);
                    }
                }
                break;
        }
        // Returns true for every message, handled or not.
        return true;
    }

    private void ShowCloseButton()
    {
        m_BtnClose.SetActive(true);
    }

    /// <summary>
    /// Fires for any SKU result, not only the subscription, and dismisses the dialog.
    /// </summary>
    private void OnPurchaseUpdate(bool removeAd, int addCoin, int skuIndex, bool userBuy)
    {
		Dismiss();
        BillingManager.CheckSubsReward(m_GameMain);
	}

    private void OnDestroy()
    {
        BillingManager.RemovePurchaseUpdateListener(OnPurchaseUpdate);
    }

    public GameObject m_HomeContent;
    public GameObject m_ShopContent;
    public GameObject m_BtnClose;

    /// <summary>
    /// Stays 0 until the entrance message arrives. 0 matches neither constant, so closing then
    /// behaves like the shop entrance.
    /// </summary>
    private int entrance;
    public BillingManager m_BillingManager;
    public const int MAIN_ENTRANCE = 1;
    public const int SHOP_ENTRANCE = 2;

    private int m_SkuIndex = 11;
    static JSONArray sConfig = null;
}
