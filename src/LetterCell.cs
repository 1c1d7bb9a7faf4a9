using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One square of the crossword board. Its children: "letter" (a Text, optionally with an Image
/// for the letter sprite) shows the letter once the cell is Visible or Hint; "bg_special" is the
/// tap target shown while a special hint lets the player pick this cell; "selected" marks the
/// picked cell; "hint_bg" shows behind a letter revealed by a hint; "coin" shows while a hidden cell
/// carries a special-word coin. Any child may be
/// missing. Cells are made inactive and set up before their first activation, so every lookup is
/// done on demand rather than in Awake.
/// </summary>
public class LetterCell : MonoBehaviour {
	public int row;
	public int col;
	public char letter = ' ';
	/// <summary>
	/// Letter sprites indexed by Alphabet.GetCharIndex.
	/// </summary>
	public Sprite[] mLetterImages;

	private LetterState mLetterState = LetterState.Hidden;
	private bool mCoin;
	private bool mSelected;
	private bool mHighlight;

	public LetterState letterState {
		get { return mLetterState; }
		set {
			mLetterState = value;
			// A hint pays a coin letter's coin, so the cell no longer carries it.
			mCoin &= value != LetterState.Hint;
			UpdateLetter();
			UpdateCoin();
		}
	}

	public bool coin {
		get { return mCoin; }
		set {
			mCoin = value;
			UpdateCoin();
		}
	}

	/// <summary>
	/// The cell picked during a special hint.
	/// </summary>
	public bool Selected {
		get { return mSelected; }
		set {
			mSelected = value;
			SetChildActive("selected", value);
		}
	}

	/// <summary>
	/// Marks a hidden cell as pickable during a special hint by showing its "bg_special" button.
	/// </summary>
	public bool Highlight {
		get { return mHighlight; }
		set {
			mHighlight = value;
			SetChildActive("bg_special", value);
		}
	}

	/// <summary>
	/// Flashes the cell when the player spells a word already found: the Animator's "exist"
	/// trigger, or a shake when the cell has no Animator.
	/// </summary>
	public void ShowExist() {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetTrigger("exist");
		} else {
			UIAnimationManager.StartAnimation(UIAnimationManager.SHAKE, transform);
		}
	}

	/// <summary>
	/// (x, y) is the cell's centre in the panel, (width, height) its size.
	/// </summary>
	public void SetPositionAndSize(float x, float y, float width, float height) {
		RectTransform rectTransform = (RectTransform)transform;
		rectTransform.anchoredPosition = new Vector2(x, y);
		rectTransform.sizeDelta = new Vector2(width, height);
	}

	private void UpdateLetter() {
		bool shown = mLetterState != LetterState.Hidden && letter != ' ';
		SetChildActive("hint_bg", mLetterState == LetterState.Hint);
		GameObject letterObject = SceneUtil.FindChild(gameObject, "letter");
		if (letterObject == null) {
			return;
		}
		Text text = letterObject.GetComponent<Text>();
		if (text != null) {
			text.text = shown ? char.ToUpperInvariant(letter).ToString() : string.Empty;
		}
		Image image = letterObject.GetComponent<Image>();
		if (image != null && shown) {
			int index = Alphabet.IsValidChar(char.ToLowerInvariant(letter)) ? Alphabet.GetCharIndex(char.ToLowerInvariant(letter)) : -1;
			if (mLetterImages != null && index >= 0 && index < mLetterImages.Length) {
				image.sprite = mLetterImages[index];
			}
		}
		letterObject.SetActive(shown);
	}

	private void UpdateCoin() {
		SetChildActive("coin", mCoin && mLetterState == LetterState.Hidden);
	}

	private void SetChildActive(string childName, bool active) {
		GameObject child = SceneUtil.FindChild(gameObject, childName);
		if (child != null) {
			child.SetActive(active);
		}
	}
}
