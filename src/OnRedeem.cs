/// <summary>
/// Called by SupportMain.CheckRedeem with the redeemed reward, e.g. ("coin", 100).
/// </summary>
public delegate void OnRedeem(string type, int value);
