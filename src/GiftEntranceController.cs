using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The promotional gift entrance on the game screen: an instance of the campaign bundle's entrance
/// prefab under this object, shown while PromotionalGift.CanShow(). Tapping it opens the gift
/// dialog.
/// </summary>
public class GiftEntranceController : MonoBehaviour {
	private GameObject mEntrance;

	private void Awake() {
		PromotionalGift.AddPromotionalGiftListener(OnPromotionalGiftUpdate);
	}

	private void OnDestroy() {
		PromotionalGift.RemovePromotionalGiftListener(OnPromotionalGiftUpdate);
	}

	public void OnShow() {
		if (!PromotionalGift.CanShow()) {
			if (mEntrance != null) {
				mEntrance.SetActive(false);
			}
			return;
		}
		// Loading the prefab writes the time left into its "time_text", which the entrance copies.
		GameObject prefab = PromotionalGift.getInstance().LoadPromotionalGiftEntrancePrefab();
		if (prefab == null) {
			return;
		}
		if (mEntrance == null) {
			mEntrance = Instantiate(prefab, transform);
			SceneUtil.AttachNguiButton(mEntrance, OnEntranceClick, false);
		}
		Text timeText = SceneUtil.FindChild(prefab, "time_text").GetComponent<Text>();
		SceneUtil.SetText(SceneUtil.FindChild(mEntrance, "time_text"), timeText.text);
		mEntrance.SetActive(true);
	}

	/// <summary>
	/// The campaign becoming ready, ticking or running out refreshes the entrance while the screen
	/// is up.
	/// </summary>
	private void OnPromotionalGiftUpdate(int timeState) {
		if (gameObject.activeInHierarchy) {
			OnShow();
		}
	}

	private void OnEntranceClick(GameObject go) {
		GiftUtil.getInstance().ShowPromotionalGiftDialog();
	}

	/// <summary>
	/// After the gift is bought: closes its dialog and hides the entrance.
	/// </summary>
	public void HidePromotionalGiftDialog() {
		GiftUtil.getInstance().HidePromotionalGiftDialog();
		OnShow();
	}

	public void HideGrowthGiftDialog() {
		GiftUtil.getInstance().HideGrowthGiftDialog();
	}
}
