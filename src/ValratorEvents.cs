/// <summary>
/// Analytics names and values for AppUtils.Upload*: each event name is the StatCode of the same
/// event; entrances and tabs are short codes of their own.
/// </summary>
public class ValratorEvents
{
    public const string ENCHANT_UPLOAD_EMPTY = "";

    public const string ENCHANT_UPLOAD_WORD_SHOP_ENTER = StatCode.WORD_SHOP_ENTER;
    public const string ENCHANT_UPLOAD_WORD_COMBO_POINT = StatCode.WORD_COMBO_POINT;
    public const string ENCHANT_UPLOAD_WORD_COMBO_TOTAL = StatCode.WORD_COMBO_TOTAL;
    public const string ENCHANT_UPLOAD_WORD_THEMES_UNLOCK = StatCode.WORD_THEMES_UNLOCK;
    public const string ENCHANT_UPLOAD_WORD_RATE_SHOW = StatCode.WORD_RATE_SHOW;
    public const string ENCHANT_UPLOAD_WORD_STAR_SHOW = StatCode.WORD_STAR_SHOW;
    public const string ENCHANT_UPLOAD_WORD_STAR_GP = StatCode.WORD_STAR_GP;
    public const string ENCHANT_UPLOAD_WORD_FEEDBACK_SHOW = StatCode.WORD_FEEDBACK_SHOW;
    public const string ENCHANT_UPLOAD_WORD_FEEDBACK_SEND = StatCode.WORD_FEEDBACK_SEND;

    /// <summary>
    /// Shop entrances: the crossword screen uses "3" (coins) and "4" (props).
    /// </summary>
    public const string ENCHANT_SHOP_ENTRANCE_COMPLETE = "5";
    /// <summary>
    /// The gift dialog entrance, as BillingManager.ENTRANCE_GIFT_DIALOG.
    /// </summary>
    public const string ENCHANT_DIALOG_ENTRANCE_PROMOTIONGIFT = "2";
    public const int ENCHANT_UPLOAD_NORMAL_SHOW = 1;
}
