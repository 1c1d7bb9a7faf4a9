using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Praise popups on the game screen.
/// </summary>
public class MotivateWordUtil {
	public const float SHOW_SECONDS = 1.5f;

	/// <summary>
	/// One table for both uses of the value: a combo bonus of 1 to 6, or a
	/// CrosswordMain.REWARD_WORD_TYPE_* of 0 to 4. Values outside are clamped to the ends.
	/// </summary>
	public static readonly string[] WORDS = {
		"Good!", "Great!", "Excellent!", "Amazing!", "Awesome!", "Brilliant!", "Unbelievable!"
	};

	/// <summary>
	/// Shows comboWord with the text picked by value, and hides it SHOW_SECONDS later; showing it
	/// again restarts the wait.
	/// </summary>
	public static void ShowMotivateWordForCombo(GameObject layer, GameObject comboWord, int value) {
		string word = WORDS[Mathf.Clamp(value, 0, WORDS.Length - 1)];
		Text text = comboWord.GetComponentInChildren<Text>(true);
		if (text != null) {
			text.text = word;
		}
		comboWord.SetActive(true);
		Animator animator = comboWord.GetComponent<Animator>();
		if (animator != null) {
			animator.SetTrigger("show");
		}
		Hider hider = comboWord.GetComponent<Hider>();
		if (hider == null) {
			hider = comboWord.AddComponent<Hider>();
		}
		hider.mSecondsLeft = SHOW_SECONDS;
	}

	/// <summary>
	/// Deactivates its object when the time left runs out.
	/// </summary>
	public class Hider : MonoBehaviour {
		internal float mSecondsLeft;

		private void Update() {
			mSecondsLeft -= Time.deltaTime;
			if (mSecondsLeft <= 0) {
				gameObject.SetActive(false);
			}
		}
	}
}
