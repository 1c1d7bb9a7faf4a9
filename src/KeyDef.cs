/// <summary>
/// Holds the shared constants that the rest of the game refers to by name instead of by literal
/// text or numbers. KeyDef has config-sheet column names (CFG_), the keys under which GameData
/// stores saved values (GD_, as GameDataUpdater does with GD_VERSION), and plain numeric tuning
/// values mixed in among those keys. LayerDef names layer and dialog prefabs, and MsgCode holds
/// integer message codes grouped in numeric bands. ResourceDef holds resource folder paths, sheet
/// names and sound clip names, StatCode holds analytics event names, and TagDef holds GameObject
/// tags. Every member is a const, so its value is compiled into each place that uses it, and
/// nothing here holds state.
/// </summary>
public class KeyDef
{
    /// <summary>
    /// Three constants share the text "id", along with CFG_SHOP_SKU and CFG_THEME_ITEM_ID. They
    /// stay separate so that one sheet's column can be renamed without touching the others.
    /// </summary>
    public const string CFG_LEVEL_ID = "id";
    /// <summary>
    /// CFG_THEME_ITEM_COIN has the same "coin" text, but it is a separate constant, so changing
    /// this string leaves the theme column name as it is.
    /// </summary>
    public const string CFG_LEVEL_COIN = "coin";
    public const string CFG_LEVEL_CONFIG = "config";
    public const string CFG_LEVEL_PROGRESS = "progress";

    public const string CFG_SHOP_SKU = "id";
    public const string CFG_SHOP_REWARD_COINS = "reward";
    /// <summary>
    /// This constant has the same text as GD_REMOVE_ADS, but it is in the CFG_ group and that one
    /// is in the saved-data keys; editing either string does not change the other.
    /// </summary>
    public const string CFG_SHOP_REMOVE_ADS = "remove_ads";
    public const string CFG_SHOP_CONSUMABLE = "consumable";

    public const string CFG_THEME_ITEM_ID = "id";
    public const string CFG_THEME_ITEM_COIN = "coin";
    public const string CFG_THEME_ITEM_UNLOCK_LEVEL = "unlock_level";
    public const string CFG_THEME_ITEM_TYPE = "type";


    /// <summary>
    /// GD_ strings are the names that saved values are stored under. Changing the text of one means
    /// a value already saved under the old text is no longer read. Renaming the C# constant itself
    /// is harmless.
    /// </summary>
    public const string GD_INITED = "inited";
    /// <summary>
    /// CheckGameDataVersionUpdate reads this key and overwrites it with GD_CURRENT_VERSION.
    /// </summary>
    public const string GD_VERSION = "version";
    public const string GD_COINS = "coins";
    public const string GD_REMOVE_ADS = "remove_ads";

    public const string GD_LEVEL_FINISH = "level_finish";
    public const string GD_UNCROSS_LEVEL_FINISH = "uncross_level_finish";
    /// <summary>
    /// Numeric members like this one are values, not storage keys, even though they sit among the
    /// GD_ key strings.
    /// </summary>
    public const int GD_INIT_COINS = 125;
    public const int GD_MAX_COINS = 1000000;
    /// <summary>
    /// Raising this makes CheckGameDataVersionUpdate write the new number into older saves. With
    /// the value 2, a save holding version 1 is rewritten to 2, and one already at 2 or higher is
    /// left alone. That method changes only the stored version number and touches no other saved
    /// value.
    /// </summary>
    public const int GD_CURRENT_VERSION = 2;

    public const string GD_LEVEL_EXTRA_WORDS = "level_extra_words";
    public const string GD_LEVEL_NEW_EXTRA_WORD_COUNT = "level_extra_word_count";
    public const string GD_LEVEL_NEW_EXTRA_WORD_SCORE = "level_extra_word_score";
    public const string GD_LEVEL_SPECIAL_WORD_COIN_COLLECTED = "level_special_word_coin_collected";

    public const string GD_LEVEL_VERSION_CODE = "level_version_code";
    public const string GD_LEVEL_VALRATOR_CHEST_SHOWN = "level_valrator_chest_shown";
    /// <summary>
    /// Ends with an underscore, so text appended to it stays apart from the prefix in the resulting
    /// key; for example, appending "3" gives "matrix_level_valrator_chest_shown_3".
    /// </summary>
    public const string GD_MATRIX_LEVEL_VALRATOR_CHEST_SHOWN_PREFIX = "matrix_level_valrator_chest_shown_";
    public const string GD_LEVEL_VALRATOR_CHEST_SHOW_FIRST = "level_valrator_chest_show_first";
    public const string GD_LAST_LEVEL_SELECTED_WORDS = "last_level_selected_words";
    public const string GD_LAST_LEVEL_HINT_POS = "last_level_hint_position";
    public const string GD_UNLOCKED_LEVEL_ID = "unlocked_level_id";
    public const string GD_CURRENT_SCORE = "current_score";
    public const string GD_TOTAL_SCORE = "total_score";
    public const string GD_GUIDE_NEW_PLAYER = "guide_new_player";
    public const string GD_GUIDE_PROPS = "guide_props";
    public const string GD_GUIDE_SPECIAL_WORD = "guide_special_word";
    public const string GD_GUIDE_EXTRA_WORDS = "guide_extra_words";
    public const string GD_GUIDE_RATE = "guide_rate";
    public const string GD_GUIDE_RATE_START_TIME = "guide_rate_start_time";
    public const string GD_GUIDE_RATE_SHOW_COUNT = "guide_rate_show_count";
    public const string GD_GUIDE_FEEDBACK_TEXT = "guide_feedback_text";
    public const string GD_GUIDE_RATE_LAST_SHOW_TIME = "guide_rate_last_show_time";
    public const string GD_GUIDE_THEME_UNLOCK_1 = "guide_theme_unlock_1";
    public const string GD_GUIDE_THEME_UNLOCK_2 = "guide_theme_unlock_2";
    public const string GD_GUIDE_THEME_UNLOCK_RED_DOT = "guide_theme_unlock_red_dot";
    public const string GD_GUIDE_THEME_SUBS_RENEW = "guide_theme_subs_renew";
    public const string GD_GUIDE_RATE_FINISHED = "guide_rate_finished";
    public const string GD_GUIDE_DAILY_CHALLENGE = "guide_daily_challenge";
    public const string GD_MUSIC_CLOSE = "music_open";
    public const string GD_SOUND_CLOSE = "sound_open";
    public const string GD_PERMISSION_CLOSE = "permission_open";

    public const string GD_LAST_GOT_CHAPTER_COIN_LEVEL = "last_got_chapter_coin_level";
    public const string GD_PLAYING_LEVEL_ID = "playing_level_id";

    public const string GD_LAST_PROMOTIONAL_GIFT_BUY_NAME = "last_promotional_gift_last_buy_name";
    public const string GD_LAST_PROMOTIONAL_GIFT_DIALOG_SHOW_TIME = "last_promotional_gift_show_show_time";
    public const string GD_HINT_ACTIVITY_CONFIG_CACHE = "hint_activity_config_cache";
    public const string GD_PROMOTIONAL_GIFT_CONFIG_CACHE = "promotiuonal_gift_confid_cache";

    public const string GD_LAST_LOGIN_REWARD_TIME = "last_login_reward_time";

    public const string GD_HAS_DISCOUNT = "has_discount";
    public const string GD_DISCOUNT_END_TIME = "discount_end_time";
    #region GROWTH GIFT
    /// <summary>
    /// Each of the three growth-gift tiers has a matching start-time, bought and dialog-shown key,
    /// numbered LV1 to LV3. A tier that lacks one of the three would break that pattern.
    /// </summary>
    public const string GD_GROWTH_GIFT_LV1_START_TIME = "growth_gift_lv1_start_time";
    public const string GD_GROWTH_GIFT_LV2_START_TIME = "growth_gift_lv2_start_time";
    public const string GD_GROWTH_GIFT_LV3_START_TIME = "growth_gift_lv3_start_time";
    public const string GD_GROWTH_GIFT_LV1_BUYED = "growth_gift_lv1_buyed";
    public const string GD_GROWTH_GIFT_LV2_BUYED = "growth_gift_lv2_buyed";
    public const string GD_GROWTH_GIFT_LV3_BUYED = "growth_gift_lv3_buyed";
    public const string GD_GROWTH_GIFT_LV1_DIALOG_SHOWN = "growth_gift_lv1_dialog_shown";
    public const string GD_GROWTH_GIFT_LV2_DIALOG_SHOWN = "growth_gift_lv2_dialog_shown";
    public const string GD_GROWTH_GIFT_LV3_DIALOG_SHOWN = "growth_gift_lv3_dialog_shown";
    #endregion

    #region DAILY CHALLENGE
    public const string GD_FIRST_CHALLENGE_MONTH_HASH = "first_chllenge_month_hash";
    public const string GD_DAILY_CHALLENGE_GUIDE_FINISH = "daily_challenge_guide_finish";
    public const string GD_DAILY_CHALLENGE_DAY_HASHES = "daily_challenge_day_hashes";
    public const string GD_DAILY_CHALLENGE_COMPLETE_COUNT = "daily_challenge_complete_count";
    public const string GD_DAILY_CHALLENGE_RATE_GUIDE_SHOWN = "daily_challenge_rate_guide_shown";
    public const string GD_DAILY_CHALLENGE_BACK_TO_CROSSWORD = "daily_challenge_back_to_crossword";
    public const string GD_DAILY_CHALLENGE_CURRENT_MONTH = "daily_challenge_current_month";
    public const string GD_DAILY_CHALLENGE_CURRENT_MONTHLY_SCORE = "daily_challenge_current_monthly_score";
    public const string GD_DAILY_CHALLENGE_CURRENT_DAILY_HIGHEST_SCORE = "daily_challenge_current_daily_hightest_score";
    public const string GD_DAILY_CHALLENGE_SUCCESS_JSONARRAY = "daily_challenge_success_jsonarray";
    public const string GD_DAILY_CHALLENGE_HIGHEST_SCORE_JSONARRAY = "daily_challenge_hightest_score_jsonarray";
    public const string GD_DAILY_CHALLENGE_STARS_NUM = "daily_challenge_stars_num";
	public const string GD_DAILY_CHALLENGE_PROP_GUIDE = "daily_challenge_prop_guide";
    #endregion

    #region Sign In
    public const string GD_SIGN_IN_COUNT = "sign_in_count";
    public const string GD_LAST_SIGN_IN_REWARD_TIME = "last_sign_in_reward_time";
	public const string GD_HAS_LOGINED = "has_logined"; 
    #endregion

    #region theme
    /// <summary>
    /// Unlike most keys here, this text begins with "gd_". The stored name is the string value, so
    /// that prefix is part of the key.
    /// </summary>
    public const string GD_THEME_STATE = "gd_theme_state";
    public const string GD_SELECTED_THEME_ID = "selected_theme_id";
    public const string GD_THEME_CURRENT_VERSION = "theme_current_version";
    public const string GD_THEME_DATA = "theme_data";
    public const string GD_THEME_DOWNLOAD_COUNT = "theme_download_count";
    public const string GD_THEME_DOWNLOAD_COUNT_INSUBSCRIPTION = "theme_download_count_insubscription";
    public const string GD_THEME_DOWNLOAD_IDS = "theme_download_ids";
    public const string GD_THEME_DOWNLOAD_IDS_INSUBSCRIPTION = "theme_download_ids_insubscription";
    #endregion
    public const string GD_GDPR_SETTING_SWITCH_ACTIVE = "gdpr_setting_switch_active";

    #region	super || special prop
    public const string GD_SUPER_PROP_UNLOCK= "super_prop_unlock";
    public const string GD_SUPER_PROP_UNLOCK_2= "super_prop_unlock_2";
    public const string GD_GUIDE_SPECIAL_PROP = "guide_special_prop";
    #endregion

    #region 存钱罐
    /// <summary>
    /// The piggy-bank key is a string, and the numbers that follow are plain values.
    /// GD_PIGGY_BANK_ENOUGH_COINS (25) is half of GD_PIGGY_BANK_MAX_COINS (50), so changing only
    /// the maximum changes that ratio.
    /// </summary>
    public const string GD_PIGGY_BANK_COINS = "piggy_bank_coin";
    public const int GD_PIGGY_BANK_START_LEVEL = 9;
    public const int GD_PIGGY_BANK_MAX_COINS = 50;
    public const int GD_PIGGY_BANK_ENOUGH_COINS = 25;
    /// <summary>
    /// These are three ascending values (2, 3 and 4) kept as separate constants, so each can be
    /// tuned alone.
    /// </summary>
    public const int GD_POINTS_EQUAL_COIN_1 = 2;
    public const int GD_POINTS_EQUAL_COIN_2 = 3;
    public const int GD_POINTS_EQUAL_COIN_3 = 4;
    public const string GD_PIGGY_BANK_GET_REWARD_COUNT = "piggy_bank_get_reward_count"; 
    #endregion

    #region Subscription
    /// <summary>
    /// Subscription keys (strings) and reward amounts (ints) are interleaved here. The int members
    /// are amounts, and the strings GD_FREE_SUPER_HINT_COUNT and GD_FREE_SPECIAL_HINT_COUNT name
    /// where the running free-hint totals are saved.
    /// </summary>
    public const string GD_SUBSCRIBED_SKU_INDEX = "subscribed_sku_index";
	public const string GD_SUBSCRIBE_START_DAYHASH = "subscribe_start_dayhash";
	public const string GD_SUBSCRIBE_END_DAYHASH = "subscribe_end_dayhash";
	public const string GD_SUBSCRIBE_RECENT_REWARD_DAYHASH = "subscribe_recent_reward_dayhash";
	public const int GD_SUBS_FIRST_FREE_SUPER_HINT_REWARD = 1;
	public const int GD_SUBS_FIRST_FREE_SPECIAL_HINT_REWARD = 3;
	public const int GD_SUBS_NORMAL_FREE_SUPER_HINT_REWARD = 4;
	/// <summary>
	/// GD_FREE_HINT_COUNT_MAX (99) is larger than each single free-hint reward amount above (1, 3
	/// and 4).
	/// </summary>
	public const int GD_FREE_HINT_COUNT_MAX = 99;
	public const int GD_SUBS_FIRST_COIN_REWARD= 2000;
	public const string GD_FREE_SUPER_HINT_COUNT = "free_super_hint_count";
	public const string GD_FREE_SPECIAL_HINT_COUNT = "free_special_hint_count";
	public const string GD_LAST_SUBS_SHOW_DAYHASH = "last_subscription_show_dayhash";
	public const string GD_HAS_SHOW_SUBSCRIPTION = "has_show_subscription";
    #endregion 

    #region other
    public const int GD_DAILY_CHALLENGE_MIN_LEVEL = 6;

    public const int GD_THEME_MIN_LEVEL_1 = 5;
    public const int GD_THEME_MIN_LEVEL_2 = 8;
    /// <summary>
    /// Level thresholds are independent constants. GD_THEME_MIN_LEVEL_2 and
    /// GD_SPECIAL_PROP_MIN_LEVEL are both 8, but changing one does not move the other.
    /// </summary>
    public const int GD_SPECIAL_PROP_MIN_LEVEL = 8;
    #endregion
}





/// <summary>
/// Names of layers and dialogs. Following ResourceDef.LAYER_DIR, a layer pushed by name is the
/// prefab of that name in UIRes/Layer/, so each LAYER_ value must match a prefab file name there.
/// </summary>
public class LayerDef
{
    //layer
    public const string LAYER_HOME = "Home";
    /// <summary>
    /// For example, pushing LAYER_CROSSWORD uses the prefab at "UIRes/Layer/Crossword".
    /// </summary>
    public const string LAYER_CROSSWORD = "Crossword";
    public const string LAYER_COMPLETE = "Complete";
    public const string LAYER_MATRIX_MODE = "MatrixMode";
    public const string LAYER_DAILY_CHALLENGE = "DailyChallenge";
    public const string LAYER_DAILY_CHALLENGE_COMPLETE = "DailyChallengeComplete";


    //dialog
    public const string DIALOG_PAUSE = "Pause";
    public const string DIALOG_SHOP = "Shop";
    public const string DIALOG_SETTINGS = "Settings";
    public const string DIALOG_EXTRA_WORDS = "ExtraWords";
    public const string DIALOG_DAILY_CHALLENGE_PAUSE = "DailyChallengePause";
    public const string DIALOG_MENU = "Menu";

    //theme
    public const string LAYER_THEME_SHOP = "ThemeShop";
    /// <summary>
    /// The theme layers use LAYER_ names too, so the same prefab-name rule applies to them.
    /// </summary>
    public const string LAYER_THEME_BG = "ThemeBg";
    public const string LAYER_THEME_WORD = "ThemeWord";

    //interaction
    public const string DIALOG_ADD_COIN = "AddCoinDialog";

    //存钱罐
    public const string DIALOG_PIGGY_BANK = "PiggyBankDialog";
    public const string DIALOG_PIGGY_BANK_COMPLETE = "PiggyBankComplete";

    //Subscription
    public const string DIALOG_SUBSCRIPTION = "Subscription";

}

/// <summary>
/// Integer message codes, grouped into bands: small values (12, 13, 23), then the 4000s split into
/// IAP (4000 to 4008), the Unity bridge (4100 to 4113), ads (4300 to 4314), GDPR (4404 to 4409) and
/// the inner store (4500 to 4600), then local codes from 20001. Two constants with the same value
/// could not be told apart by value, so a new code should take a number not listed here.
/// </summary>
public class MsgCode
{
    /* normal msg code */
    public const int MSG_ON_PAUSE = 12;
    public const int MSG_ON_RESUME = 13;

    /* Unity internal store codes */
    public const int MSG_DISMISS_NATIVE_BANNER = 23; //Destroy banner
    public const int MSG_ON_BACK_PRESSED_TO_EXIT_VIA_UNITY = 4100;
    public const int MSG_PLAY_VIDEO = 4101;
    public const int MSG_SHOW_GOLDEN_FINGER_VIA_UNITY = 4102;
    public const int MSG_EXIT_GAME_VIA_UNITY = 4103;
    public const int MSG_HANDLE_GOLDEN_FINGER_TO_UNITY = 4104;
    public const int MSG_START_CHECK_UPDATE_FROM_UNITY = 4105;
    public const int MSG_ON_CHECK_UPDATE_TO_UNITY = 4107;
    public const int MSG_BROWSE_MARKET_VIA_UNITY = 4108;
    public const int MSG_SEND_FEEDBACK_VIA_UNITY = 4109;
    public const int MSG_TURN_TO_GP_VIA_UNITY = 4110;
    public const int MSG_SEND_FEEDBACK_TEXT_VIA_UNITY = 4111;
    public const int MSG_CHECK_REDEEM_CODE = 4112;
    public const int MSG_RESULT_CHECK_REDEEM_CODE = 4113;

    /// <summary>
    /// Ad codes split into requests from 4300 to 4304 and notifications from 4305 to 4314, whose
    /// names begin MSG_NOTIFY_TO_UNITY_.
    /// </summary>
    public const int MSG_START_LOAD_AD = 4300;
    public const int MSG_START_SHOW_AD = 4301;
    public const int MSG_START_HIDE_AD = 4302;
    public const int MSG_CHECK_REWARDED_VIDEO_STATE = 4303;
    public const int MSG_START_SHOW_REWARDED_VIDEO = 4304;

    public const int MSG_NOTIFY_TO_UNITY_AD_MODULE_LOADED = 4305;
    public const int MSG_NOTIFY_TO_UNITY_AD_MODULE_SHOWN = 4306;
    public const int MSG_NOTIFY_TO_UNITY_AD_MODULE_CLOSED = 4307;
    public const int MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_READY = 4308;
    public const int MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_STARTED = 4309;
    public const int MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_FINISHED = 4310;
    public const int MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_ERROR = 4311;
    public const int MSG_NOTIFY_TO_UNITY_REWARDED_VIDEO_CANCEL = 4312;
    public const int MSG_NOTIFY_TO_UNITY_BANNER_CLOSE = 4313;
    public const int MSG_NOTIFY_TO_UNITY_SHOW_RESUME_GAME_INTERSTITIAL = 4314;

    /// <summary>
    /// 4000 is the lowest IAP code, and the purchase codes that follow run from 4001 to 4008.
    /// </summary>
    public const int MSG_CODE_START_IAP = 4000;
    public const int MSG_GP_INVENTORY_QUERIED = 4001;

    public const int MSG_GP_VERIFYING = 4002;
    public const int MSG_GP_PURCHASE_VERIFY_SUCCEED = 4003;
    public const int MSG_GP_START_PURCHASE = 4004;
    public const int MSG_IAP_NOTIFY_PURCHASE_TO_UNITY = 4005;
    public const int MSG_IAP_START_QUERY = 4006;
    public const int MSG_GP_PURCHASED = 4007;
    public const int MSG_SHOW_PAY_FAIL_DIALOG = 4008;

    public const int MSG_GDPR_CHECK = 4404;
    public const int MSG_GDPR_NOTIFY_TO_UNITY_CHECK_RESULT = 4405;
    public const int MSG_GDPR_ON_SIGN_AGREEMENT_DIALOG_SHOW = 4406;
    public const int MSG_GDPR_AGREE = 4407;
    public const int MSG_GDPR_DISAGREE = 4408;
    public const int MSG_GDPR_NOTIFY_TO_UNITY_DISAGREE_RESULT = 4409;

    /// <summary>
    /// CODE_START_INNER_STORE (4500) and CODE_END_INNER_STORE (4600) bracket the inner-store codes
    /// 4501 to 4503, so new inner-store codes fit strictly between the two.
    /// </summary>
    public const int CODE_START_INNER_STORE = 4500;
    public const int REQUEST_INNER_STORE_BG = 4501;
    public const int RESULT_REQUEST_INNER_STORE_BG = 4502;
    public const int RESULT_REQUEST_INNER_STORE_BG2 = 4503;
    public const int CODE_END_INNER_STORE = 4600;


    /* Local msg code */
    public const int MSG_START_MIDDLE_LEVEL = 20001;
    public const int MSG_START_CROSSWORD = 20002;
    public const int MSG_COMPLETE_CROSSWORD = 20003;
    public const int MSG_NOTIFY_SOURCE_DATA_CHANGED = 20004;
    public const int MSG_SET_EXTRA_WORDS = 20005;
    public const int MSG_ON_DAILY_CHALLENGE_COMPLETE_SHOW = 20006;
    public const int MSG_ON_DAILY_CHALLENGE_COMPLETE_HIDE = 20007;
    public const int MSG_DAILY_CHALLENGE_GUIDE_SHOW = 20009;
    /// <summary>
    /// This is declared after 20009 but has the value 20008. Declaration order has no effect; only
    /// the number counts.
    /// </summary>
    public const int MSG_DAILY_CHALLENGE_START_GAME = 20008;
    public const int MSG_DAILY_CHALLENGE_GUIDE_HOME = 20010;
    public const int MSG_DAILY_CHALLENGE_GUIDE_MAIN = 20011;

    //存钱罐
    public const int MSG_PIGGY_BANK_START_EXCHANGE_COIN = 20012;

    public const int MSG_TO_SUBSCRIPTION_ENTRANCE = 20013 ;

    //不退出游戏继续上次的关卡
    public const int MSG_RESUME_CROSSWORD = 20014;
}

/// <summary>
/// Resource locations and asset names, kept together so that paths are built from one place.
/// </summary>
public class ResourceDef
{

    /// <summary>
    /// Directory constants end in a slash so a name can be appended directly; for example,
    /// SHEET_DIR + LEVEL_CONFIG_SHEET gives "Excel2Json/levels_Sheet1".
    /// </summary>
    public const string SHEET_DIR = "Excel2Json/";
    public const string ANIM_DIR = "Animation/";


    public const string EXCEL_KEY = "excel";
    /// <summary>
    /// Sheet names carry no directory or extension and are combined with SHEET_DIR to form a full
    /// path.
    /// </summary>
    public const string LEVEL_CONFIG_SHEET = "levels_Sheet1";
    public const string UNCROSS_LEVEL_CONFIG_SHEET = "levels_uncross_Sheet1";
    public const string SHOP_CONFIG_SHEET = "shop_Sheet1";
    public const string THEME_CONFIG_SHEET = "ThemeItems_Sheet1";

    /// <summary>
    /// UI folder paths also end with a slash, so a prefab or asset name can be appended without a
    /// separator.
    /// </summary>
    public const string GENERAL_DIALOG = "UIRes/GeneralDialog/";
    public const string PLAYER_GUIDE_DIALOG = "UIRes/PlayerGuide/";
    public const string ABOUT_US_DIALOG = "UIRes/AboutUs/";

    public const string LOGIN_REWARD = "UIRes/LoginReward/";
    public const string SIGN_IN = "UIRes/SignIn/";

    public const string GDPR = "UIRes/Gdpr/";

    public const string SUBSCRIPTION_DIALOG = "UIRes/Subscription/";

    public const string COMMON_DIR = "UIRes/Common/";

    /// <summary>
    /// Layers pushed by name (GameMain.PushLayer) are the prefabs in this folder.
    /// </summary>
    public const string LAYER_DIR = "UIRes/Layer/";

    /// <summary>
    /// Sound names are bare clip names with no folder or extension, so whatever loads them must
    /// supply the path.
    /// </summary>
    public const string MUSIC_HOME_BGM = "home_bgm";
    public const string MUSIC_GAME_BGM = "game_bgm";
    public const string MUSIC_BUTTON_ERROR = "button_error";
    public const string MUSIC_BUTTON_CLICK = "button_click";
    public const string MUSIC_GAME_SETTLEMENT = "game_settlement";
    public const string MUSIC_GET_COIN = "get_coin";
    public const string MUSIC_HINT_SUCCESS = "hint_success";
    public const string MUSIC_LINE_BY_LETTER = "line_by_letter";
    public const string MUSIC_REWARD_WORD = "reward_word";
    public const string MUSIC_SPELL_CORRECT = "spell_correct";
    public const string MUSIC_SPELL_ERROR = "spell_error";
    public const string MUSIC_SPELL_WORD_EXIST = "spell_word_exist";
    public const string MUSIC_DAILY_CHALLENGE_BGM = "daily_challenge_bgm";
    public const string MUSIC_DAILY_CHALLENGE_ERROR = "daily_challenge_error";
    public const string MUSIC_DAILY_CHALLENGE_SUCCESS = "daily_challenge_success";
    public const string MUSIC_DAILY_CHALLENGE_LAST_5_SECONDS = "daily_challenge_last_5seconds";
    public const string MUSIC_DAILY_CHALLENGE_TARGET = "daily_challenge_target";
    public const string MUSIC_DAILY_CHALLENGE_TIME_OUT = "daily_challenge_time_out";
}

/// <summary>
/// Analytics event names. The string value, not the constant name, is what gets recorded, so
/// renaming a constant is harmless but changing its text starts a new event name.
/// </summary>
public class StatCode
{
    public const string WORD_GAME_BEGIN = "word_game_begin";

    public const string WORD_LEVEL_BEGIN = "word_level_begin";
    public const string WORD_LEVEL_WIN = "word_level_win";

    public const string WORD_SHOP_ENTER = "word_shop_enter";
    public const string WORD_HINT_CLICK = "word_hint_click";
    public const string WORD_HINT_USE = "word_hint_use";
    public const string WORD_SHUFFLE_USE = "word_shuffle_use";
    public const string WORD_PAY_CLICK = "word_pay_click";
    public const string WORD_PAY_BUY = "word_pay_buy";

    public const string WORD_RATE_SHOW = "word_rate_show";
    public const string WORD_FEEDBACK_SHOW = "word_feedback_show";
    public const string WORD_FEEDBACK_SEND = "word_feedback_send";

    public const string WORD_STAR_SHOW = "word_star_show";
    public const string WORD_STAR_GP = "word_star_gp";

    public const string WORD_HINTBOX_SHOW = "word_hintbox_show";
    public const string WORD_HINTBOX_CLICK = "word_hintbox_click";
    public const string WORD_HINTBOX_WATCH = "word_hintbox_watch";

    public const string WORD_FACEBOOK_INSTALL = "word_facebook_install";

    public const string WORD_OFFER_SHOW = "word_offer_show";
    public const string WORD_OFFER_CLICK = "word_offer_click";

    public const string WORD_NATIVEOFFER_SHOW = "word_nativeoffer_show";
    public const string WORD_NATIVEOFFER_CLICK = "word_nativeoffer_click";

    #region challenge
    public const string WORD_DAILY_ENTER = "word_daily_enter";
    public const string WORD_DAILY_REWARD = "word_daily_reward";
    public const string WORD_DAILY_START = "word_daily_start";
    public const string WORD_DAILY_END = "word_daily_end ";
    public const string WORD_DAILY_Props = "word_daily_prop";
    public const string WORD_DAILY_REPLAY = "word_daily_replay";
    public const string WORD_DAILY_WIN = "word_daily_win";
    #endregion

    /// <summary>
    /// The constant name and the event text differ, and reports list this event as
    /// "word_compensation".
    /// </summary>
    public const string REDEEM_CODE_EXCHANGE_SUCCESS = "word_compensation";

    #region sign in
    public const string WORD_LOGIN_SHOW = "word_login_show";
    public const string WORD_LOGIN_AWARD = "word_login_award";
    #endregion

    #region menu
    public const string WORD_MENU = "word_menu";
    #endregion

    #region Theme
    public const string WORD_HOME= "word_home";
    public const string WORD_THEMES = "word_themes";
    public const string WORD_THEMES_UNLOCK = "word_themes_unlock";
    public const string WORD_THEMES_BUY = "word_themes_buy";
    public const string WORD_THEMES_USE = "word_themes_use";
    #endregion

    #region GDPR
    public const string WORD_AGREEMENT_SHOW = "word_agreement_show";
    public const string WORD_LEARNMORE_SHOW = "word_learnmore_show";
    public const string WORD_AGREEMENT_AGREE = "word_agreement_agree";
    public const string WORD_AGREEMENT_REFUSE = "word_agreement_refuse";

    public const string WORD_AUTHORIZATION_CLICK = "word_authorization_click";
    public const string WORD_AUTHORIZATION_CANCEL = "word_authorization_cancel";
    #endregion

    #region combo 
    public const string WORD_COMBO_TOTAL = "word_combo_total";
    public const string WORD_COMBO_POINT = "word_combo_point"; 
    #endregion

    #region props
    public const string WORD_APROPS_CLICK = "word_aprops_click";
    public const string WORD_APROPS_USE = "word_aprops_use";
    public const string WORD_BPROPS_CLICK = "word_bprops_click";
    public const string WORD_BPROPS_USE = "word_bprops_use";
    public const string WORD_APROPS_LOGIN = "word_aprops_login";
    #endregion

    #region 存钱罐
    public const string WORD_BANK_CLICK = "word_bank_click";
    public const string WORD_BANK_COIN = "word_bank_coin";
    #endregion

    #region NEW FIREBASE ANALYTICS

    /// <summary>
    /// The event text uses the same "word_" prefix as the other events, even though these constants
    /// are named GAME_.
    /// </summary>
    public const string GAME_ENTER = "word_enter";
	public const string GAME_EXIT = "word_exit";

    #endregion

    public const string WORD_VIDEO_READY = "word_video_ready";
	public const string WORD_VIDEO_START = "word_video_start";

    #region Only track internally, used to compare with time that ad actually been shown to player.
    /// <summary>
    /// Its text does not use the "word_" prefix, so a filter on that prefix will not include this
    /// event.
    /// </summary>
    public const string TRIGGER_FULL_SHOW = "ad_full_trigger";
    #endregion

    #region Subscription
    public const string WORD_SUBSCRIPTION_SHOW = "word_subscription_show";
    public const string WORD_SUBSCRIPTION_CLICK = "word_subscription_click";
    public const string WORD_SUBSCRIPTION_CLOSE = "word_subscription_close";
    #endregion

}

/// <summary>
/// GameObject tag names.
/// </summary>
public class TagDef
{
    /// <summary>
    /// EditorOnly is a Unity built-in tag, and objects carrying it are left out of player builds.
    /// </summary>
    public const string TAG_EDITOR_ONLY = "EditorOnly";
    /// <summary>
    /// A custom tag, which must exist in the project's tag list before objects can be given it.
    /// </summary>
    public const string TAG_DYNAMIC_ATTACH = "DynamicAttach";
}
