using Com.FQ.AdSdk;

/// <summary>
/// Bridge to the native host (Com.FQ.AdSdk.NativeHost): host messages, analytics and device facts.
/// Host answers come back later through SendMessage on the named managers and layers.
/// </summary>
public class AppUtils
{
    /// <summary>
    /// Sends a MsgCode message to the host (4300-4304 ads, 4004/4006 billing, 4108-4112 market,
    /// mail and redeem, 4501 theme store).
    /// </summary>
    public static void SendHostMessage(int what, int arg1, int arg2, string extra = null)
    {
        NativeHost.Send(what, arg1, arg2, extra);
    }

    /// <summary>
    /// Analytics event 101. The flag is always true at the call sites and is not sent.
    /// </summary>
    public static void Upload101(string eventName, string value, string entrance, int tab, bool flag)
    {
        Upload101(eventName, value, entrance, "" + tab, flag);
    }

    public static void Upload101(string eventName, string value, string entrance, string tab, bool flag)
    {
        NativeHost.Upload(101, eventName, value, entrance, tab);
    }

    public static void Upload101WithEntrance(string eventName, string value, string entrance)
    {
        NativeHost.Upload(101, eventName, value, entrance, string.Empty);
    }

    public static void Upload101WithTab(string eventName, string value, int tab)
    {
        NativeHost.Upload(101, eventName, value, string.Empty, "" + tab);
    }

    /// <summary>
    /// Subscription analytics: type is 1 when the offer shows at start, else 2.
    /// </summary>
    public static void Upload103(string eventName, string value, int type, string entrance)
    {
        NativeHost.Upload(103, eventName, value, entrance, "" + type);
    }

    public static bool isSubsShowUpOnStart()
    {
        return NativeHost.IsSubsShowUpOnStart;
    }

    public static bool IsInterstitialWild()
    {
        return NativeHost.IsInterstitialWild;
    }

    public static string GetVersionName()
    {
        return NativeHost.VersionName;
    }

    /// <summary>
    /// 0 or an odd code marks a debug build (CrosswordMain shows the golden finger).
    /// </summary>
    public static int GetVersionCode()
    {
        return NativeHost.VersionCode;
    }

    public static bool HasMarket()
    {
        return NativeHost.HasMarket;
    }

    public static bool HasNetwork()
    {
        return NativeHost.HasNetwork;
    }

    /// <summary>
    /// The answer arrives later as PromotionalGift.OnGetPromotionalGiftConfig("name,json").
    /// </summary>
    public static void GetPromotionalGiftConfig(string configName)
    {
        NativeHost.GetPromotionalGiftConfig(configName);
    }
}
