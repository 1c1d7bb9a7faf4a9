using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Gift offers: the promotional gift dialog from the campaign bundle, and the growth gifts. Growth
/// gift tier N (1 to 3) opens when GROWTH_GIFT_LEVELS[N] levels are finished, lasts GROWTH_GIFT_HOURS from
/// then, and is sold as shop sheet row 7 + N (BillingManager.GROWTH_GIFT_LV*_SKU_INDEX).
/// GameMain makes the one instance as a root object named GiftUtil and sets m_GameMain.
/// </summary>
public class GiftUtil : MonoBehaviour {
	public const int GROWTH_GIFT_HOURS = 48;
	/// <summary>
	/// Finished levels that open each tier, indexed by tier (entry 0 unused).
	/// </summary>
	public static readonly int[] GROWTH_GIFT_LEVELS = { 0, 14, 24, 39 };
	public const string GROWTH_GIFT_DIALOG = "GrowthGiftDialog";

	private static readonly string[] START_TIME_KEYS = { null, KeyDef.GD_GROWTH_GIFT_LV1_START_TIME,
			KeyDef.GD_GROWTH_GIFT_LV2_START_TIME, KeyDef.GD_GROWTH_GIFT_LV3_START_TIME };
	private static readonly string[] BOUGHT_KEYS = { null, KeyDef.GD_GROWTH_GIFT_LV1_BUYED,
			KeyDef.GD_GROWTH_GIFT_LV2_BUYED, KeyDef.GD_GROWTH_GIFT_LV3_BUYED };
	private static readonly string[] DIALOG_SHOWN_KEYS = { null, KeyDef.GD_GROWTH_GIFT_LV1_DIALOG_SHOWN,
			KeyDef.GD_GROWTH_GIFT_LV2_DIALOG_SHOWN, KeyDef.GD_GROWTH_GIFT_LV3_DIALOG_SHOWN };

	private static GiftUtil sInstance;
	private static JSONArray sShopConfig;

	public GameMain m_GameMain;

	private Dialog mPromotionalGiftDialog;
	private Dialog mGrowthGiftDialog;

	public static GiftUtil getInstance() {
		if (sInstance == null) {
			GameObject g = new GameObject("GiftUtil");
			g.AddComponent<GiftUtil>();
		}
		return sInstance;
	}

	private void Awake() {
		if (sInstance == null) {
			sInstance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(this);
		}
	}

	private void OnDestroy() {
		if (sInstance == this) {
			sInstance = null;
		}
	}

	private GameMain GetGameMain() {
		if (m_GameMain == null) {
			GameObject go = GameObject.Find("GameMain");
			if (go != null) {
				m_GameMain = go.GetComponent<GameMain>();
			}
		}
		return m_GameMain;
	}

	#region promotional gift
	/// <summary>
	/// Adds the bundle's dialog prefab as a layer; its "btn_buy" buys the gift and "btn_close"
	/// closes it. Nothing happens while the gift cannot be shown (no bundle, bought, or out of its
	/// time window).
	/// </summary>
	public void ShowPromotionalGiftDialog() {
		GameMain gameMain = GetGameMain();
		if (gameMain == null || !PromotionalGift.CanShow()) {
			return;
		}
		GameObject prefab = PromotionalGift.getInstance().LoadPromotionalGiftDialogPrefab();
		if (prefab == null) {
			return;
		}
		Dialog dialog = gameMain.AddLayer(prefab) as Dialog;
		if (dialog == null) {
			return;
		}
		dialog.m_GameMain = gameMain;
		dialog.listener = OnPromotionalGiftDialogClick;
		mPromotionalGiftDialog = dialog;
	}

	private void OnPromotionalGiftDialogClick(Dialog dialog, GameObject go) {
		switch (go.name) {
		case "btn_buy":
			BillingManager.m_Entrance = BillingManager.ENTRANCE_GIFT_DIALOG;
			BillingManager.StartPurchasePromotionalGiftSku();
			break;
		case "btn_close":
			dialog.Dismiss();
			break;
		}
	}

	public void HidePromotionalGiftDialog() {
		if (mPromotionalGiftDialog != null) {
			mPromotionalGiftDialog.Dismiss();
		}
		mPromotionalGiftDialog = null;
	}
	#endregion

	#region growth gift
	/// <summary>
	/// Called at each level start with the count of finished levels: opens every tier whose level
	/// is reached (its clock starts now) and shows the dialog of the highest open tier whose
	/// dialog has not been shown yet, one dialog per call.
	/// </summary>
	public void CheckGrowthGift(int levelFinished) {
		GameData data = GameData.GetInstance();
		for (int tier = 1; tier < GROWTH_GIFT_LEVELS.Length; tier++) {
			if (levelFinished >= GROWTH_GIFT_LEVELS[tier] && data.GetLong(START_TIME_KEYS[tier]) == 0) {
				data.SetLong(START_TIME_KEYS[tier], TimeUtil.GetCurrentTimeStamp());
			}
		}
		for (int tier = GROWTH_GIFT_LEVELS.Length - 1; tier >= 1; tier--) {
			if (levelFinished >= GROWTH_GIFT_LEVELS[tier] && !data.GetBool(DIALOG_SHOWN_KEYS[tier])
					&& GetGrowthGiftMillisLeft(tier) > 0) {
				data.SetBool(DIALOG_SHOWN_KEYS[tier], true);
				ShowGrowthGiftDialog(tier);
				return;
			}
		}
	}

	/// <summary>
	/// Shows GeneralDialog "GrowthGiftDialog&lt;tier&gt;" with the time left in its "time_text";
	/// "btn_buy" buys the tier and "btn_close" closes it.
	/// </summary>
	public void ShowGrowthGiftDialog(int tier) {
		GameMain gameMain = GetGameMain();
		if (gameMain == null) {
			return;
		}
		GeneralDialog dialog = GeneralDialog.ShowGeneralDialog(GROWTH_GIFT_DIALOG + tier, gameMain);
		if (dialog == null) {
			return;
		}
		GameObject timeText = SceneUtil.FindChild(dialog.gameObject, "time_text");
		if (timeText != null) {
			SceneUtil.SetText(timeText, GetGrowthGiftTimeText(true, tier));
		}
		dialog.listener = delegate(Dialog dialog2, GameObject go) {
			switch (go.name) {
			case "btn_buy":
				StartPurchaseGrowthGift(tier);
				break;
			case "btn_close":
				dialog2.Dismiss();
				break;
			}
		};
		mGrowthGiftDialog = dialog;
	}

	private void StartPurchaseGrowthGift(int tier) {
		if (sShopConfig == null) {
			sShopConfig = ResourceManager.LoadSheet(ResourceDef.SHOP_CONFIG_SHEET);
		}
		int skuIndex = BillingManager.GROWTH_GIFT_LV1_SKU_INDEX - 1 + tier;
		string sku = (string)sShopConfig[skuIndex].AsObject[KeyDef.CFG_SHOP_SKU];
		BillingManager.m_Entrance = BillingManager.ENTRANCE_GIFT_DIALOG;
		BillingManager.StartPurchaseSku(skuIndex, sku, BillingManager.ITEM_TYPE_INAPP);
	}

	public void HideGrowthGiftDialog() {
		if (mGrowthGiftDialog != null) {
			mGrowthGiftDialog.Dismiss();
		}
		mGrowthGiftDialog = null;
	}

	/// <summary>
	/// Time left of tier giftLevel: "&lt;h&gt;H &lt;m&gt;M" when shortText, else "hh:mm"; empty
	/// when the tier has not started, is bought or is over (the shop treats empty as expired).
	/// </summary>
	public string GetGrowthGiftTimeText(bool shortText, int giftLevel) {
		long left = GetGrowthGiftMillisLeft(giftLevel);
		if (left <= 0) {
			return string.Empty;
		}
		long hours = left / (60L * 60 * 1000);
		long minutes = left / (60L * 1000) % 60;
		return shortText ? hours + "H " + minutes + "M" : hours.ToString("00") + ":" + minutes.ToString("00");
	}

	/// <summary>
	/// Milliseconds left of the tier; 0 when it has not started, is bought or is over.
	/// </summary>
	public long GetGrowthGiftMillisLeft(int tier) {
		if (tier < 1 || tier >= GROWTH_GIFT_LEVELS.Length) {
			return 0;
		}
		GameData data = GameData.GetInstance();
		long start = data.GetLong(START_TIME_KEYS[tier]);
		if (start <= 0 || data.GetBool(BOUGHT_KEYS[tier])) {
			return 0;
		}
		long left = start + GROWTH_GIFT_HOURS * 60L * 60 * 1000 - TimeUtil.GetCurrentTimeStamp();
		return Math.Max(0, left);
	}
	#endregion
}
