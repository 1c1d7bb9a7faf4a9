using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin balance helpers shared by the dialogs: the balance lives in GameData "coins".
/// </summary>
public class CoinUtil {
	/// <summary>
	/// The same as AddCoin(add, false, coinText).
	/// </summary>
	public static void AddCoin(int add, Text coinText) {
		AddCoin(add, false, coinText);
	}

	/// <summary>
	/// Adds add (negative allowed, no clamping) to the stored coins and writes the new total into
	/// coinText, also for 0, which callers use to refresh the label alone.
	/// </summary>
	public static void AddCoin(int add, bool playSound, Text coinText) {
		GameData data = GameData.GetInstance();
		if (add != 0) {
			data.AddInt("coins", add);
		}
		if (coinText != null) {
			coinText.text = string.Empty + data.GetInt("coins");
		}
		if (playSound) {
			GameMain.PlaySound(ResourceDef.MUSIC_GET_COIN);
		}
	}

	/// <summary>
	/// Writes the stored coins into the layer's "coin_text".
	/// </summary>
	public static void UpdateCoins(GameObject layer) {
		if (layer == null) {
			return;
		}
		GameObject coinText = SceneUtil.FindChild(layer, "coin_text");
		if (coinText != null) {
			SceneUtil.SetText(coinText, string.Empty + GameData.GetInstance().GetInt("coins"));
		}
	}

	/// <summary>
	/// Flies count coins from "from" to "to" the way CrosswordMain.PlayValratorCoinAnim flies one.
	/// Each coin calls listener once on arrival with entrance as its layer; only the first is
	/// flagged to play the sound and only the last is flagged last. Their paths grow longer one
	/// after another, so the coin flagged last is also the last to arrive.
	/// </summary>
	public static void PlayValratorCoinAnim(GameObject from, GameObject to, GameObject coinPrefab, int count,
			ValratorCoinController.OnValratorCoinReach listener, int entrance) {
		if (from == null || to == null || coinPrefab == null || count <= 0) {
			return;
		}
		Transform cameraTransform = Camera.main.transform;
		Vector3 localPosition = cameraTransform.InverseTransformPoint(from.transform.position);
		localPosition.y += 1;
		for (int i = 0; i < count; i++) {
			GameObject go = Object.Instantiate(coinPrefab, localPosition, coinPrefab.transform.rotation);
			ValratorCoinController valratorCoinController = go.GetComponent<ValratorCoinController>();
			valratorCoinController.setOrigin(go.transform);
			valratorCoinController.setTerminus(to.transform);
			// 30 for the first coin up to 60 (initBezier's cap) for the last.
			int samplingRate = count == 1 ? 40 : 30 + 30 * i / (count - 1);
			valratorCoinController.initBezier(samplingRate);
			valratorCoinController.setCurrentLayer(entrance);
			valratorCoinController.setFirstValratorCoin(i == 0);
			valratorCoinController.setLastValratorCoin(i == count - 1);
			valratorCoinController.setValratorCoinReachListener(listener);
		}
	}
}
