using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The letter wheel. One object per letter is made from m_LetterPrefab under this object and named
/// by its letter. A swipe (press on a letter, enter more letters, release) spells a word,
/// shown in the "CurrentWord" Text and handed to CrosswordMain on release. Letter objects carry no
/// pointer handler of their own, so the events reach this component on their parent.
/// </summary>
public class Keyboard : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler {
	public CrosswordMain m_CrosswordMain;
	public GameObject m_LetterPrefab;
	/// <summary>
	/// Shows the word being spelled.
	/// </summary>
	public Text m_CurrentWord;

	/// <summary>
	/// False from SetLetters, or from a resume, until the board is laid out (OnGameReady); input is
	/// ignored meanwhile.
	/// </summary>
	public bool isGameReady;

	private string mLetters = string.Empty;
	private List<GameObject> mLetterObjects = new List<GameObject>();
	private List<GameObject> mSelected = new List<GameObject>();
	private bool mSwiping;

	public string currentWord {
		get {
			string word = string.Empty;
			foreach (GameObject go in mSelected) {
				word += go.name;
			}
			return word;
		}
	}

	public void SetLetters(string letters, Sprite[] letterSprites, Sprite[] currentWordLetterSprites) {
		isGameReady = false;
		ClearCurrentWord();
		foreach (GameObject old in mLetterObjects) {
			// Deactivated at once, since Destroy only happens at the end of the frame and the new
			// letters carry the same names.
			if (old != null) {
				old.SetActive(false);
				Destroy(old);
			}
		}
		mLetterObjects = new List<GameObject>();
		mLetters = letters == null ? string.Empty : letters;
		foreach (char c in mLetters) {
			GameObject go = Instantiate(m_LetterPrefab, transform);
			go.name = c.ToString();
			go.SetActive(true);
			Text text = go.GetComponentInChildren<Text>(true);
			if (text != null) {
				text.text = char.ToUpperInvariant(c).ToString();
			}
			Image image = go.GetComponent<Image>();
			char lower = char.ToLowerInvariant(c);
			if (image != null && letterSprites != null && Alphabet.IsValidChar(lower)
					&& Alphabet.GetCharIndex(lower) < letterSprites.Length) {
				image.sprite = letterSprites[Alphabet.GetCharIndex(lower)];
			}
			SetLetterSelected(go, false);
			mLetterObjects.Add(go);
		}
		LayoutLetters();
	}

	public void OnGameReady() {
		isGameReady = true;
	}

	/// <summary>
	/// Plays the spell sound for the result and clears the spelled word. Results that arrive
	/// before the game is ready come from restoring found words, so they stay silent.
	/// </summary>
	public void OnSelectWordResult(int selectResult) {
		if (isGameReady) {
			switch (selectResult) {
			case SelectWordResult.OK:
				GameMain.PlaySound(ResourceDef.MUSIC_SPELL_CORRECT);
				break;
			case SelectWordResult.WORD_EXIST:
				GameMain.PlaySound(ResourceDef.MUSIC_SPELL_WORD_EXIST);
				break;
			default:
				GameMain.PlaySound(ResourceDef.MUSIC_SPELL_ERROR);
				break;
			}
		}
		ClearCurrentWord();
	}

	/// <summary>
	/// Puts the letter objects in a new random order: sibling order, places on the wheel and the
	/// letters string all follow it.
	/// </summary>
	public void Shuffle() {
		if (!isGameReady || mLetterObjects.Count < 2) {
			return;
		}
		ClearCurrentWord();
		string before = mLetters;
		for (int tries = 0; tries < 5 && mLetters == before; tries++) {
			for (int i = mLetterObjects.Count - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				GameObject tmp = mLetterObjects[i];
				mLetterObjects[i] = mLetterObjects[j];
				mLetterObjects[j] = tmp;
			}
			mLetters = string.Empty;
			foreach (GameObject go in mLetterObjects) {
				mLetters += go.name;
			}
		}
		// The letters keep the block of sibling places they had, in their new order.
		int first = mLetterObjects[0].transform.GetSiblingIndex();
		foreach (GameObject go in mLetterObjects) {
			first = Mathf.Min(first, go.transform.GetSiblingIndex());
		}
		for (int i = 0; i < mLetterObjects.Count; i++) {
			mLetterObjects[i].transform.SetSiblingIndex(first + i);
		}
		LayoutLetters();
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (!isGameReady || !m_CrosswordMain.CanClick()) {
			return;
		}
		GameObject letter = FindLetter(eventData.pointerPress != null ? eventData.pointerPress : eventData.pointerEnter);
		if (letter == null) {
			return;
		}
		ClearCurrentWord();
		mSwiping = true;
		AddLetter(letter);
	}

	/// <summary>
	/// Entering a new letter adds it. Entering a letter already in the word uses an unused letter
	/// object with the same letter if there is one, so a word with a repeated letter ("did") can be
	/// spelled by letter names; otherwise entering the letter before the last takes the last back.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData) {
		if (!isGameReady || !mSwiping) {
			return;
		}
		GameObject letter = FindLetter(eventData.pointerEnter);
		if (letter == null) {
			return;
		}
		if (!mSelected.Contains(letter)) {
			AddLetter(letter);
			return;
		}
		foreach (GameObject other in mLetterObjects) {
			if (other.name == letter.name && !mSelected.Contains(other)) {
				AddLetter(other);
				return;
			}
		}
		if (mSelected.Count >= 2 && mSelected[mSelected.Count - 2] == letter) {
			GameObject last = mSelected[mSelected.Count - 1];
			mSelected.RemoveAt(mSelected.Count - 1);
			SetLetterSelected(last, false);
			UpdateCurrentWord();
		}
	}

	/// <summary>
	/// Ends the swipe; a word of two or more letters goes to CrosswordMain, whose result comes
	/// back through OnSelectWordResult.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		if (!mSwiping) {
			return;
		}
		mSwiping = false;
		string word = currentWord;
		if (isGameReady && word.Length >= 2 && m_CrosswordMain != null) {
			m_CrosswordMain.OnSelectWordFromKeyboard(word, true);
		}
		ClearCurrentWord();
	}

	private void AddLetter(GameObject letter) {
		mSelected.Add(letter);
		SetLetterSelected(letter, true);
		UpdateCurrentWord();
		GameMain.PlaySound(ResourceDef.MUSIC_LINE_BY_LETTER);
	}

	/// <summary>
	/// The letter object that go is, or lies under; null for anything else.
	/// </summary>
	private GameObject FindLetter(GameObject go) {
		Transform t = go == null ? null : go.transform;
		while (t != null) {
			if (mLetterObjects.Contains(t.gameObject)) {
				return t.gameObject;
			}
			t = t.parent;
		}
		return null;
	}

	private void ClearCurrentWord() {
		mSwiping = false;
		foreach (GameObject go in mSelected) {
			if (go != null) {
				SetLetterSelected(go, false);
			}
		}
		mSelected = new List<GameObject>();
		UpdateCurrentWord();
	}

	private void UpdateCurrentWord() {
		m_CurrentWord.text = currentWord.ToUpperInvariant();
	}

	/// <summary>
	/// Shows a letter's "selected" child, if it has one, while the letter is part of the word.
	/// </summary>
	private void SetLetterSelected(GameObject letter, bool selected) {
		GameObject mark = SceneUtil.FindChild(letter, "selected");
		if (mark != null) {
			mark.SetActive(selected);
		}
	}

	/// <summary>
	/// Sets the letters on a circle of 35% of the keyboard's smaller side, the first at the top,
	/// going clockwise.
	/// </summary>
	private void LayoutLetters() {
		int count = mLetterObjects.Count;
		Rect rect = ((RectTransform)transform).rect;
		float radius = Mathf.Min(rect.width, rect.height) * 0.35f;
		for (int i = 0; i < count; i++) {
			float angle = Mathf.PI / 2 - 2 * Mathf.PI * i / count;
			RectTransform rectTransform = (RectTransform)mLetterObjects[i].transform;
			rectTransform.anchoredPosition = new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
		}
	}
}
