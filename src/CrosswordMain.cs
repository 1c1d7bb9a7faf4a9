/*
 * Runs the screen for one crossword level. A start message sets the level id, then StartCrossword
 * loads that level's JSON into the keyboard and the panel through SetPuzzle, and a resume message
 * replays the saved hints and words. Words the player finds come back as callbacks that drive the
 * score, the combo, extra-word rewards and special-word coins; the coins fly to the coin icon and
 * are credited one at a time as they land. Per-level progress, coins, score and which guides have
 * been seen are kept in GameData. Finishing a level clears the resume data, pays for extra words
 * and, one second later, opens the next dialog. Listeners added in Awake are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class CrosswordMain : LayerMain {
	public const int REWARD_VIDEO_COIN_GET = 25;
	public const int HINT_COST = 50;

	public static readonly int[] SCORE = new int[]{0, 0, 0, 1, 3, 5, 7, 9, 11, 13, 15};
	/// <summary>
	/// True only while SetPuzzle is running; OnSelectWordResult checks it and sends no keyboard
	/// feedback while a puzzle is being built.
	/// </summary>
	public static bool sSettingPuzzle = false;
	public static bool mHasShowLoginRewardDialog = false;
	
	private bool mHasPuzzle = false;
	private int mCurrentLevelId = 1;
	
	public bool m_EditorMode = false;
	public CrosswordPanel m_Panel;
	public Keyboard m_Keyboard;
	public GameObject m_Log;
	public string m_Json;
	
	public Text m_CoinText;
	public SpriteGroup m_LettersSprites;
	public SpriteGroup m_CurrentWordsLettersSprites;
	
	public const int REWARD_WORD_TYPE_LAST_WORD = 0;
	public const int REWARD_WORD_TYPE_LETTER_MAX = 1;
	public const int REWARD_WORD_TYPE_SPECIAL_WORD = 2;
	public const int REWARD_WORD_TYPE_FIRST_WORD = 3;
	public const int REWARD_WORD_TYPE_FINISH_FIVE_WORD = 4;
	public GameObject m_ValratorCoin;
	public GameObject m_CoinIcon;
	
	/// <summary>
	/// Holds whether the special word was the last word of the puzzle, so completion waits until
	/// the last flying coin has landed.
	/// </summary>
	private bool mShouldCallOnPuzzleCompleted;

	public const int VALRATOR_CHEST_START_LEVEL = 4;
	public const float VALRATOR_CHEST_SHOW_DURATION_FIRST = 29;
	public const float VALRATOR_CHEST_SHOW_DURATION_NORMAL = 59;
	public GameObject m_ValratorChestPrefab;
	private GameObject mValratorChest;
	/// <summary>
	/// Holds the WaitAndShowValratorChest coroutine started by StartValratorChestTimer.
	/// </summary>
	private IEnumerator mValratorChestCoroutine;

	public GameObject m_GiftEntrance;
	public GameObject m_Hint;
	public GameObject m_SuperHint;
	public GameObject m_SpecialHint;
	
	public GameObject m_MenuRedDot;
	public GameObject m_GoldenFinger;
	
	public GameObject mExtraWords;
	private bool mExtraWordGuideShown;
	/// <summary>
	/// Counts extra words found on this level and is saved per level. OnPuzzleCompleted pays it out
	/// as coins and then resets it to zero.
	/// </summary>
	private int mNewExtraWordCount;
	/// <summary>
	/// The list form of mAllSelectedExtraWords, which joins the same words with '|' and is saved
	/// per level under "level_extra_words".
	/// </summary>
	private List<string> mSelectedExtraWords = new List<string>();
	private string mAllSelectedExtraWords = string.Empty;
	
	/// <summary>
	/// Per-level flag. Once it is set, the special word pays no more coins, and SetPuzzle tells the
	/// panel not to show coins.
	/// </summary>
	private bool mSpecialWordCoinCollected;
	
	/// <summary>
	/// Cached copy of the "coins" value in GameData. AddCoin, UpdateCoins and OnShow keep it in
	/// step with the coin text.
	/// </summary>
	private int mCoins;
	private GeneralDialog GuideDailyChallenge1;
	
	/// <summary>
	/// Counts words found in a row. CheckIsCombo raises it and OnComboFail resets it to zero.
	/// </summary>
	private int m_ComboCount;
	public long intervalTime = 5;
	private long m_LastComboTime;
	private bool isComboState = false;

	public GameObject scoreText;
	/// <summary>
	/// Saved as "current_score" by UpdateScore and reloaded in StartCrossword, so the score carries
	/// over between levels. On completion it is sent to the piggy bank dialog.
	/// </summary>
	private int m_Score;

	private GameObject m_HintMask;
	private GeneralDialog m_GuideSpecialHintDialog;
	private GameData m_GameData;
	public GameObject m_ComboWord;
	/// <summary>
	/// Cleared for one second after the guided special-hint click; CheckCanSpecialHintClick exposes
	/// it.
	/// </summary>
	private bool canSpecialHintClick = true;

	public override void Awake() {
		base.Awake();
		// Each listener added here is removed in OnDestroy, so the static managers stop calling
		// back into this layer once it is destroyed.
		BillingManager.AddPurchaseUpdateListener(OnPurchaseUpdate);
		AdManager.AddADUpdateListener(OnADUpdate);
		ThemeManager.AddThemeChangeListeners(OnThemeChanged);
		
		m_GameData = GameData.GetInstance();
	}
	
	// Use this for initialization
	void Start () {
		// The matching RESULT_REQUEST_INNER_STORE_BG result is handled in HandleStoreResult.
		AppUtils.SendHostMessage(MsgCode.REQUEST_INNER_STORE_BG, 1, 0);
		
		m_HintMask = SceneUtil.FindChild(this.gameObject, "hint_mask");
		
		Debug.Log("" + m_GameData.GetInt("selected_theme_id"));
		OnThemeChanged(m_GameData.GetInt("selected_theme_id"));
		
		mExtraWordGuideShown = PlayerGuide.HasExtraWordsGuideShown();
		// The extra-words button stays hidden until its guide has been seen; OnExtraWord shows it
		// when the first extra word is found.
		mExtraWords.SetActive(mExtraWordGuideShown);
		
		// The serialized m_Json is used only if no start message has already set a puzzle.
		if (!mHasPuzzle && m_Json != null && m_Json != string.Empty) {//for debug
			SetPuzzle(m_Json, false);
		}
		
		int code = AppUtils.GetVersionCode();
		// The golden finger is shown when the version code is 0 or odd. For example, 7 shows it
		// and 8 hides it.
		if (code == 0) {
			m_GoldenFinger.SetActive(true);
		} else {
			m_GoldenFinger.SetActive(!(code % 2 == 0));
		}
	}
	
	public void SetPuzzle(string puzzle, bool editorMode) {
		JSONNode json = JSON.Parse(puzzle);
		SetPuzzle(json, editorMode);
	}
	
	/// <summary>
	/// The saved per-level state is read first, because the panel needs !mSpecialWordCoinCollected
	/// to build the grid. mCurrentLevelId must already hold the right level, which HandleMessage
	/// ensures before StartCrossword runs.
	/// </summary>
	public void SetPuzzle(JSONNode json, bool editorMode) {
		m_Panel.m_UncrossMode = LevelManager.sUncrossMode;
		
		mHasPuzzle = true;
		sSettingPuzzle = true;
		
		mSpecialWordCoinCollected = m_GameData.GetBoolInArray("level_special_word_coin_collected", mCurrentLevelId);
		mNewExtraWordCount = m_GameData.GetIntInArray("level_extra_word_count", mCurrentLevelId);
		
		// Replaces m_Json with the serialized text of the parsed node.
		m_Json = json.ToString();
		string letters = LevelManager.RearrangeLetters(json["letters"]);
		m_Keyboard.SetLetters(letters, m_LettersSprites.m_Sprites, m_CurrentWordsLettersSprites.m_Sprites);
		m_Panel.SetPuzzle(json, editorMode, m_LettersSprites.m_Sprites, !mSpecialWordCoinCollected);
		
		// A null value counts as no words. Empty pieces from the split are skipped, so an empty
		// string leaves the list empty.
		mAllSelectedExtraWords = m_GameData.GetStringInArray("level_extra_words", mCurrentLevelId);
		if (mAllSelectedExtraWords == null) {
			mAllSelectedExtraWords = string.Empty;
		}
		string[] words = mAllSelectedExtraWords.Split(CrosswordPanel.WORD_SEPARATOR);
		mSelectedExtraWords.Clear();
		foreach (string word in words) {
			if (!string.IsNullOrEmpty(word)) {
				mSelectedExtraWords.Add(word);
			}
		}
		
		sSettingPuzzle = false;
	}
	
	/// <summary>
	/// Replays each saved word through the normal selection path with isUserInput false. Empty
	/// entries are skipped. It runs on resume, after SetHintWords.
	/// </summary>
	public void SetSelectedWords() {
		string lastWords = m_GameData.GetString("last_level_selected_words");
		string[] words = lastWords.Split(CrosswordPanel.WORD_SEPARATOR);
		for (int i = 0; i < words.Length; i++) {
			if (!string.IsNullOrEmpty(words[i])) {
				OnSelectWordFromKeyboard(words[i], false);
			}
		}
	}
	
	/// <summary>
	/// The saved text is read as integers taken two at a time. For example, "3 5 7 2" calls
	/// ResumeHint(3, 5) and then ResumeHint(7, 2). The text must hold an even number of numeric
	/// tokens.
	/// </summary>
	public void SetHintWords(bool isResume) {
		string lastHints = m_GameData.GetString("last_level_hint_position").Trim();
		string[] hints = lastHints.Split(' ');
		List<int> cells = new List<int>();
		for (int i = 0; i < hints.Length; i++) {
			if (!string.IsNullOrEmpty(hints[i])) {
				cells.Add(int.Parse(hints[i]));
			}
		}
		for (int i = 0; i < cells.Count; i += 2) {
			m_Panel.ResumeHint(cells[i], cells[i + 1], isResume);
		}
	}
	
	public bool CheckCanSpecialHintClick() {
		return canSpecialHintClick;
	}

	public void OnGameReady() {
		m_Keyboard.OnGameReady();
	}
	
	public void OnSelectWordFromKeyboard(string word, bool isUserInput) {
		m_Panel.SelectWord(word, isUserInput);
	}

	/// <summary>
	/// Results are held back while SetPuzzle runs (see sSettingPuzzle).
	/// </summary>
	public void OnSelectWordResult(int selectResult) {
		if (!sSettingPuzzle) {
			m_Keyboard.OnSelectWordResult(selectResult);
		}
	}
	
	/// <summary>
	/// Each word scores its length minus 2, so a 5-letter word adds 3. From the second word in a
	/// row, a bonus of count minus 1, capped at 6, is added. For example, a 4-letter word found
	/// third in a row adds 2 + 2 = 4, and the seventh word in a row onward gets the full 6.
	/// </summary>
	public void CheckIsCombo(int wordLength) {
		m_Score += wordLength - 2;
		m_ComboCount++;
		if (m_ComboCount >= 2) {
			int addScore = m_ComboCount - 1;
			addScore = addScore > 6 ? 6 : addScore;
			m_Score += addScore;
			SceneUtil.FindChild(this.gameObject, "combo_rect").SetActive(true);
			MotivateWordUtil.ShowMotivateWordForCombo(this.gameObject, m_ComboWord, addScore);
		}
		UpdateScore();
	}
	
	/// <summary>
	/// After a break, the next word starts the count again at 1 and earns no bonus.
	/// </summary>
	public void OnComboFail() {
		isComboState = false;
		m_ComboCount = 0;
		SceneUtil.FindChild(this.gameObject, "combo_rect").SetActive(false);
	}
	
	public void OnSpecialWord(string word, Vector3[] position, bool[] hasCoin, bool lastWord) {
		if (m_Log != null) {
			m_Log.GetComponent<Text>().text = "special word";
		}
		
		// Coins are paid only the first time per level. The flag is saved before the animation, so
		// reloading the level does not pay again.
		if (!mSpecialWordCoinCollected) {
			mSpecialWordCoinCollected = true;
			m_GameData.SetBoolInArray("level_special_word_coin_collected", mCurrentLevelId, true);
			
			mShouldCallOnPuzzleCompleted = lastWord;
			PlayValratorCoinAnim(word, position, hasCoin);
		}
	}
	
	/// <summary>
	/// Flies one coin from a world point, which is converted with the main camera's
	/// InverseTransformPoint and lifted one unit on y. It is marked first and not last, so its
	/// arrival credits one coin but never triggers completion.
	/// </summary>
	public void PlayValratorCoinAnim(Vector3 terminus) {
		Transform cameraTransform = Camera.main.transform;
		Vector3 localPosition = cameraTransform.InverseTransformPoint(terminus);
		localPosition.y += 1;
		GameObject go = Object.Instantiate(m_ValratorCoin, localPosition, m_ValratorCoin.transform.rotation);
		ValratorCoinController valratorCoinController = go.GetComponent<ValratorCoinController>();
		valratorCoinController.setOrigin (go.transform);
		valratorCoinController.setTerminus(m_CoinIcon.transform);
		valratorCoinController.initBezier(40);
		valratorCoinController.setCurrentLayer(ValratorCoinController.VALRATOR_COIN_LAYER_CROSSWORDMAIN);
		valratorCoinController.setFirstValratorCoin(true);
		valratorCoinController.setLastValratorCoin(false);
		valratorCoinController.setValratorCoinReachListener(OnValratorCoinReach);
	}

	/// <summary>
	/// hasCoin and position must hold at least word.Length entries. The first loop finds the
	/// highest index that carries a coin, and only the coin flown from that index is flagged as
	/// last.
	/// </summary>
	private void PlayValratorCoinAnim(string word, Vector3[] position, bool[] hasCoin) {
		Transform cameraTransform = Camera.main.transform;
		bool hasPlayed = false;
		int lastCoinIndex = -1;
		for (int i = word.Length - 1; i >= 0; i--) {
			if (hasCoin[i] && lastCoinIndex < 0) {
				lastCoinIndex = i;
				break;
			}
		}
		bool flyCoin = false;
		for (int i = 0; i < word.Length; i++) {
			if (hasCoin[i]) {
				flyCoin = true;
				Vector3 localPosition = cameraTransform.InverseTransformPoint(position[i]);
				localPosition.y += 1;
				GameObject go = Object.Instantiate(m_ValratorCoin, localPosition, m_ValratorCoin.transform.rotation);
				ValratorCoinController valratorCoinController = go.GetComponent<ValratorCoinController>();
				valratorCoinController.setOrigin (go.transform);
				valratorCoinController.setTerminus(m_CoinIcon.transform);
				// Later letters get a larger value. Index 0 gives 30 and index 2 gives 50.
				valratorCoinController.initBezier(20 + (i + 1) * 10);
				valratorCoinController.setCurrentLayer(ValratorCoinController.VALRATOR_COIN_LAYER_CROSSWORDMAIN);
				if (!hasPlayed) {
					hasPlayed = true;
					valratorCoinController.setFirstValratorCoin(hasPlayed);
				} else {
					valratorCoinController.setFirstValratorCoin(false);
				}
				if (i == lastCoinIndex) {
					valratorCoinController.setLastValratorCoin(true);
				} else {
					valratorCoinController.setLastValratorCoin(false);
				}
				valratorCoinController.setValratorCoinReachListener(OnValratorCoinReach);
			}
		}
		// When no letter carried a coin, nothing will land, so the deferred completion runs at
		// once.
		if (!flyCoin && mShouldCallOnPuzzleCompleted) {
			OnPuzzleCompleted();
		}
	}
	
	/// <summary>
	/// Only the crossword entrance credits coins; each arriving coin adds exactly one.
	/// </summary>
	private void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin) {
		if (entrance == ValratorCoinController.VALRATOR_COIN_LAYER_CROSSWORDMAIN) {
			AddCoin(1, playSound);
			// Only the coin flagged as last, together with the deferred flag from OnSpecialWord,
			// ends the level, and only after that coin has been credited.
			if (lastCoin && mShouldCallOnPuzzleCompleted) {
				OnPuzzleCompleted();
			}
		}
	}

	public void OnExtraWord(string word) {
		if (m_Log != null) {
			m_Log.GetComponent<Text>().text = "bonus word: " + word;
		}
		
		// A word found again only replays the button animation; it is not stored or counted a
		// second time.
		if (mSelectedExtraWords.Contains(word)) {
			mExtraWords.GetComponent<Animator>().SetTrigger("ShowUpAgain");
		} else {
			mSelectedExtraWords.Add(word);
			if (mAllSelectedExtraWords == string.Empty) {
				mAllSelectedExtraWords = word;
			} else {
				mAllSelectedExtraWords = mAllSelectedExtraWords + "|" + word;
			}
			m_GameData.SetStringInArray("level_extra_words", mCurrentLevelId, mAllSelectedExtraWords);
			mExtraWords.SetActive(true);
			// The first time, a different animation plays, and the guide opens two seconds later.
			if (!mExtraWordGuideShown) {
				mExtraWords.GetComponent<Animator>().SetTrigger("FirstShow");
				Invoke("ShowGuideExtraWords", 2);
			} else {
				mExtraWords.GetComponent<Animator>().SetTrigger("FirstShowUp");
			}
			mNewExtraWordCount++;
			m_GameData.SetIntInArray("level_extra_word_count", mCurrentLevelId, mNewExtraWordCount);
		}
	}
	
	/// <summary>
	/// In editor mode only the log is updated.
	/// </summary>
	public void OnPuzzleCompleted() {
		if (m_Log != null) {
			m_Log.GetComponent<Text>().text = "game completed!";
		}
		
		if (m_EditorMode) {
			return;
		}
		
		// Clearing the resume data stops the next level from replaying this level's words and
		// hints.
		m_GameData.SetString("last_level_selected_words", string.Empty);
		m_GameData.SetString("last_level_hint_position", string.Empty);
		
		// One coin is paid per extra word. For example, 3 words give AddCoin(3).
		if (mNewExtraWordCount > 0) {
			AddCoin(mNewExtraWordCount);
		}
		
		// The assignment sets both the field and the saved value to 0.
		m_GameData.SetIntInArray("level_extra_word_count", mCurrentLevelId, mNewExtraWordCount = 0);
		
		AppUtils.Upload101WithTab("word_level_win", "" + m_GameData.GetInt("coins"), mCurrentLevelId);
		
		m_GameMain.OnCompleteLevel(mCurrentLevelId);

		DestroyValratorChest();
		
		// The result dialog opens one second later, through CompleteByInvoke.
		Invoke("CompleteByInvoke", 1);
	}

	/// <summary>
	/// From GD_PIGGY_BANK_START_LEVEL on, the piggy bank dialog gets the score and level id; before
	/// that, the Complete layer gets the level id. Each layer is pushed before the message is sent
	/// to it by name.
	/// </summary>
	void CompleteByInvoke() {
		if (mCurrentLevelId >= KeyDef.GD_PIGGY_BANK_START_LEVEL) {
			PushLayer("PiggyBankDialog");
			Message m = Message.Obtain(MsgCode.MSG_PIGGY_BANK_START_EXCHANGE_COIN, m_Score, mCurrentLevelId, null);
			m_GameMain.DispatchMessage("PiggyBankDialog", m);
		} else {
			PushLayer("Complete");
			Message m = Message.Obtain(MsgCode.MSG_COMPLETE_CROSSWORD, mCurrentLevelId, 0, null);
			m_GameMain.DispatchMessage("Complete", m);
		}
	}
	
	private static Dictionary<string, int> cn = new Dictionary<string, int>(){
		{"zh", 100},
		{"zh-TW", 200}
	};
	private static OnDialogClickDelegate co = (Dialog dialog, GameObject gameObject) => {
		switch (gameObject.name) {
		case "btn_positive":
			dialog.Dismiss();
			break;
		}
	};

	/// <summary>
	/// Only the hint, super hint, special hint and shuffle buttons wait for the keyboard to be
	/// ready; the other buttons work at any time.
	/// </summary>
	private bool CanPlay() {
		return m_Keyboard.isGameReady;
	}
	
	/// <summary>
	/// Clicks are routed by the name of the clicked GameObject, after the base CanClick check.
	/// </summary>
	public override void OnClick(GameObject go) {
		if (!CanClick()) {
			return;
		}
		
		switch (go.name) {
		case "hint":
			if (!CanPlay()) {
				return;
			}
			AppUtils.Upload101WithTab("word_hint_click", string.Empty, mCurrentLevelId);
			// When the panel reports that the hint was not used, the shop opens instead.
			if (!m_Panel.Hint(false)) {
				PushLayer("Shop");
				AppUtils.Upload101WithEntrance("word_shop_enter", string.Empty, "4");
			} else {
				AppUtils.Upload101WithTab("word_hint_use", string.Empty, mCurrentLevelId);
			}
			break;
		case "super_hint":
			if (!CanPlay()) {
				return;
			}
			AppUtils.Upload101WithTab("word_aprops_click", string.Empty, mCurrentLevelId);
			if(!m_Panel.SuperHint2()) {
				PushLayer("Shop");
				AppUtils.Upload101WithEntrance("word_shop_enter", string.Empty, "4");
			} else {
				AppUtils.Upload101WithTab("word_hint_use", string.Empty, mCurrentLevelId);
			}
			break;
		case "special_hint":
			if (!CanPlay()) {
				return;
			}
			AppUtils.Upload101WithTab("word_bprops_click", string.Empty, mCurrentLevelId);
			bool hintTwo = false;
			// While the special-hint guide is active, the click moves the guide to step 2, blocks
			// further special-hint clicks for one second, and asks the panel for the guided
			// variant.
			if (m_GuideSpecialHintDialog != null) {
				canSpecialHintClick = false;
				hintTwo = true;
				Invoke("SpecialHintCanClick", 1);
				m_GuideSpecialHintDialog.Dismiss();
				m_GuideSpecialHintDialog = GeneralDialog.ShowGeneralDialog("GuideSpecialHint2", m_GameMain);
			}
			
			if(!m_Panel.SpecialHint(hintTwo)) {
				PushLayer("Shop");
				AppUtils.Upload101WithEntrance("word_shop_enter", string.Empty, "4");
			} else {
				AppUtils.Upload101WithTab("word_hint_use", string.Empty, mCurrentLevelId);
			}
			break;
		case "shuffle":
			if (!CanPlay()) {
				return;
			}
			m_Keyboard.Shuffle();
			AppUtils.Upload101WithTab("word_shuffle_use", string.Empty, mCurrentLevelId);
			break;
		case "pause":
			PushLayer("Settings");
			break;
		case "extra_words":
			PushLayer("ExtraWords");
			Message m1 = Message.Obtain(MsgCode.MSG_SET_EXTRA_WORDS, 0, 0, mSelectedExtraWords);
			m_GameMain.DispatchMessage("ExtraWords", m1);
			break;
		case "coin_add":
			PushLayer("Shop");
			AppUtils.Upload101WithEntrance("word_shop_enter", string.Empty, "3");
			break;
		case "golden_finger":
			// Clears the resume data, marks one more level as finished, sets coins to 25000, moves
			// to the next level and unlocks the super hint. UpdateCoins then shows the new coin
			// value.
			m_GameData.SetString("last_level_selected_words", string.Empty);
			m_GameData.SetString("last_level_hint_position", string.Empty);
			m_GameData.SetInt("level_finish", LevelManager.sLevelFinished + 1);
			m_GameData.SetInt("coins", 25000);
			m_GameMain.PlayNextLevel();
			SceneUtil.FindChild(this.gameObject, "super_hint").SetActive(true);
			m_GameData.SetBool("super_prop_unlock", true);
			UpdateCoins();
			if(mCurrentLevelId == KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL){
				m_GameData.SetBool("guide_daily_challenge", true);
			}
			break;
		// Unity names instantiated copies with "(Clone)"; ShowValratorChest attaches this click
		// handler to the chest.
		case "ValratorChest(Clone)":
			ValratorChestController controller = mValratorChest.GetComponent<ValratorChestController>();
			AppUtils.Upload101("word_hintbox_click", string.Empty, "1", mCurrentLevelId, true);
			ShowValratorChestDialog(AdManager.VIDEO_ENTRANCE_CROSSWORD_VALRATOR_CHEST, controller, GetCurrentLevelId());
			break;
		case "gift_entrance(Clone)":
			GiftUtil.getInstance().ShowPromotionalGiftDialog();
			break;
		case "menu":
			m_MenuRedDot.SetActive(false);
			Message m2 = null;
			// If step 1 of the daily-challenge guide is open, it is closed, and a message is sent
			// to continue the guide inside the Menu layer after that layer is pushed.
			if(GuideDailyChallenge1 != null){
				GuideDailyChallenge1.Dismiss();
				GuideDailyChallenge1 = null;
				m2 = Message.Obtain(MsgCode.MSG_DAILY_CHALLENGE_GUIDE_SHOW, 0, 0, null);
			}
			AppUtils.Upload101("word_menu", string.Empty, string.Empty, 0, true);
			
			PushLayer("Menu");
			if(m2 != null){
				m_GameMain.DispatchMessage("Menu", m2);
			}
			break;
		// The cancel and confirm buttons belong to the hint mask shown by ShowHintMask. Confirm
		// also ends the special-hint guide.
		case "btn_cancel":
			m_Panel.OnCancelHint();
			break;
		case "btn_confirm":
			if(m_GuideSpecialHintDialog != null){
				m_GuideSpecialHintDialog.Dismiss();
				m_GuideSpecialHintDialog = null;
			}
			m_Panel.OnConfirmHint();
			break;
		}
	}

	public void SpecialHintCanClick() {
		canSpecialHintClick = true;
	}

	public void ShowHintMask() {
		// While the special-hint guide is active, the cancel button is hidden, so the player can
		// only confirm.
		SceneUtil.FindChild(this.gameObject, "btn_cancel").SetActive(m_GuideSpecialHintDialog == null);
		m_HintMask.SetActive(true);
	}

	public void HideHintMask() {
		m_HintMask.SetActive(false);
	}

	/// <summary>
	/// Moves the guide to step 3, but only while the guide is still active.
	/// </summary>
	public void ShowGuideSpecialHintDialog3() {
		if (m_GuideSpecialHintDialog != null) {
			m_GuideSpecialHintDialog.Dismiss();
			m_GuideSpecialHintDialog = GeneralDialog.ShowGeneralDialog("GuideSpecialHint3", m_GameMain);
		}
	}

	public override bool HandleMessage (Message msg)
	{
		switch (msg.what) {
		case MsgCode.MSG_START_CROSSWORD:
			mCurrentLevelId = msg.arg1;
			StartCrossword ();
			break;
		// The keyboard is marked not ready during the replay. Hints are restored before words, and
		// the game is then marked ready.
		case MsgCode.MSG_RESUME_CROSSWORD:
			m_Keyboard.isGameReady = false;
			SetHintWords(true);
			SetSelectedWords();
			OnGameReady();
			break;
		// Returning false tells the caller this layer did not handle the message.
		default:
			return false;
		}
		return true;
	}
	
	private void StartCrossword () {
		AdManager.ShowFullScreenAd(AdManager.AD_LEVEL_START_FULL_SCREEN);
		
		// Level ids start at 1, so level 1 is element 0 of the config list.
		Level level = LevelManager.mAllLevelConfigs [mCurrentLevelId - 1];

		SceneUtil.FindChild(this.gameObject, "special_hint").SetActive(mCurrentLevelId >= KeyDef.GD_SPECIAL_PROP_MIN_LEVEL);
		GiftUtil.getInstance().CheckGrowthGift(mCurrentLevelId - 1);

		m_GameData.SetInt ("playing_level_id", mCurrentLevelId);
		m_Score = m_GameData.GetInt ("current_score");
		UpdateScore ();

		SetPuzzle(level.config, false);
		SceneUtil.SetTitle (this.gameObject, "LEVEL " + mCurrentLevelId);
		
		isComboState = false;
		m_ComboCount = 0;
		SceneUtil.FindChild (this.gameObject, "combo_rect").SetActive (false);

		// Every guide is scheduled after one second, and each checks its own level and flag, so
		// most of them show nothing.
		float showDelay = 1;
		Invoke ("ShowGuideNewPlayer", showDelay);
		Invoke ("ShowGuideProps", showDelay);
		Invoke ("ShowGuideSpecialWord", showDelay);
		Invoke ("ShowGuideDailyChallengeUnlock", showDelay);
		Invoke ("ShowGuideSuperPropUnlock", showDelay);
		Invoke ("ShowGuideSpecialPropUnlock1", showDelay);
		Invoke ("ShowGuideThemeUnlock", showDelay);
	}

	private void UpdateScore() {
		m_GameData.SetInt ("current_score", m_Score);
		SceneUtil.SetText (scoreText, "" + m_Score);
	}
	
	public override void OnBackPressed() {
		PushLayer("Settings");
	}
	
	/// <summary>
	/// Returns false and changes nothing for a zero amount, a total above GD_MAX_COINS, or a total
	/// below zero. For example, with 10 coins, adding -20 is refused. Otherwise it updates the
	/// cache, the saved coins, the text and the price colours of the three hint buttons.
	/// </summary>
	public bool AddCoin(int add, bool playSound) {
		if (add == 0) {
			return false;
		}
		if (add > KeyDef.GD_MAX_COINS || (mCoins + add > KeyDef.GD_MAX_COINS)) {
			return false;
		}
		if (mCoins + add < 0) {
			return false;
		}
		if (playSound) {
			GameMain.PlaySound("get_coin");
		}
		mCoins += add;
		m_GameData.AddInt("coins", add);
		m_CoinText.text = mCoins + string.Empty;
		PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_Hint, 1);
		PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SuperHint, 2);
		PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SpecialHint, 3);
		UIAnimationManager.StartAnimation("shake", m_CoinText.transform);
		return true;
	}
	
	public bool AddCoin(int add) {
		return AddCoin(add, true);
	}
	
	/// <summary>
	/// Re-reads the coins from storage after something outside this class has changed them, and
	/// redraws only when the value differs.
	/// </summary>
	private void UpdateCoins() {
		int coins = m_GameData.GetInt("coins");
		if (coins != mCoins) {
			m_CoinText.text = string.Empty + coins;
			mCoins = coins;
			PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_Hint, 1);
			PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SuperHint, 2);
			PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SpecialHint, 3);
		}
	}
	
	/// <summary>
	/// skuIndex -1 closes the promotional gift dialog, 8 to 10 close the growth gift dialog, and 11
	/// rechecks the sub-hint state. Coins are refreshed only when userBuy is true.
	/// </summary>
	private void OnPurchaseUpdate(bool removeAd, int addCoin, int skuIndex, bool userBuy) {
		if (userBuy) {
			UpdateCoins();
		}
		if (skuIndex == -1) {
			GiftEntranceController controller = m_GiftEntrance.GetComponent<GiftEntranceController>();
			if(controller != null){
				controller.HidePromotionalGiftDialog();
			}
		}
		if(10 >= skuIndex && skuIndex >= 8){
			GiftEntranceController controller = m_GiftEntrance.GetComponent<GiftEntranceController>();
			if(controller != null){
				controller.HideGrowthGiftDialog();
			}
		}
		if(skuIndex == 11) {
			PropUtil.getInstance().CheckSubHintState();
		}
	}
	
	private void OnADUpdate(int rewardVideoState, int bannerState, int bannerSize) {
		// Only finished reward videos matter, and the entrance that started the video decides the
		// reward.
		if (rewardVideoState == AdManager.REWARD_VIDEO_STATE_FINISH) {
			switch (AdManager.videoEntrance) {
			case AdManager.VIDEO_ENTRANCE_SHOP:
				UpdateCoins();
				break;
			case AdManager.VIDEO_ENTRANCE_CROSSWORD_VALRATOR_CHEST:
				// The chest video grants a free hint and stops the
				// chest appearing again on this level.
				m_Panel.Hint(true);
				m_GameData.SetBoolInArray("level_valrator_chest_shown", mCurrentLevelId, true);
				break;
			}
		}
	}
	
	void OnThemeChanged(int themeId) {
		ThemeManager.OnChangeTheme(themeId, this.gameObject);
	}

	void OnDestroy() {
		BillingManager.RemovePurchaseUpdateListener(OnPurchaseUpdate);
		AdManager.RemoveADUpdateListener(OnADUpdate);
		ThemeManager.RemoveThemeChangeListeners(OnThemeChanged);
	}
	
	/// <summary>
	/// Shows the guide only on its level and only if it has not been seen. If the guide layer is
	/// already attached, it is pushed again instead of being created anew. The next two guides
	/// follow the same pattern.
	/// </summary>
	private void ShowGuideNewPlayer() {
		if (mCurrentLevelId == PlayerGuide.GUIDE_NEW_PLAYER_LEVEL && !PlayerGuide.HasNewPlayerGuideShown()) {
			string dialogName = "GuideNewPlayer";
			if (!m_GameMain.IsLayerAttached(dialogName)) {
				PlayerGuide.ShowGuideDialog(dialogName, m_GameMain);
			} else {
				m_GameMain.PushLayer(dialogName);
			}
		}
	}
	
	private void ShowGuideProps() {
		if (mCurrentLevelId == PlayerGuide.GUIDE_PROPS_LEVEL && !PlayerGuide.HasPropsGuideShown()) {
			string dialogName = "GuideProps";
			if (!m_GameMain.IsLayerAttached(dialogName)) {
				Dialog dialog = PlayerGuide.ShowGuideDialog(dialogName, m_GameMain);
				if (dialog != null) {
					dialog.listener = delegate(Dialog dialog2, GameObject gameObject) {
						switch (gameObject.name) {
						case "btn_positive":
							m_GameData.SetBool("guide_props", true);
							dialog2.Dismiss();
							break;
						}
					};
				}
			} else {
				m_GameMain.PushLayer(dialogName);
			}
		}
	}
	
	private void ShowGuideSpecialWord() {
		if (mCurrentLevelId == PlayerGuide.GUIDE_SPECIAL_WORD_LEVEL && !PlayerGuide.HasSpecialWordGuideShown()) {
			string dialogName = "GuideSpecialWord";
			if (!m_GameMain.IsLayerAttached(dialogName)) {
				Dialog dialog = PlayerGuide.ShowGuideDialog(dialogName, m_GameMain);
				if (dialog != null) {
					dialog.listener = delegate(Dialog dialog2, GameObject gameObject) {
						switch (gameObject.name) {
						case "btn_positive":
							m_GameData.SetBool("guide_special_word", true);
							dialog2.Dismiss();
							break;
						}
					};
					// Frames the special word's cells with a mask.
					SetGuideSpecialWordLayout(dialog);
				}
			} else {
				m_GameMain.PushLayer(dialogName);
			}
		}
	}
	
	/// <summary>
	/// Runs two seconds after the first extra word. Confirming sets mExtraWordGuideShown, so later
	/// extra words use the FirstShowUp animation.
	/// </summary>
	private void ShowGuideExtraWords() {
		if (!PlayerGuide.HasExtraWordsGuideShown()) {
			Dialog dialog = PlayerGuide.ShowGuideDialog("GuideExtraWords", m_GameMain);
			if (dialog != null) {
				dialog.listener = delegate(Dialog dialog2, GameObject gameObject) {
					switch (gameObject.name) {
					case "btn_positive":
						m_GameData.SetBool("guide_extra_words", true);
						mExtraWordGuideShown = true;
						dialog2.Dismiss();
						break;
					}
				};
				RectTransform rectTransform = SceneUtil.FindChildRectTransform(transform, "extra_content");
				dialog.AddMaskAround(rectTransform, Vector2.zero);
			}
		}
	}

	private void ShowGuideDailyChallengeUnlock() {
		// The check uses the level before this one. For example, with a minimum of 10, the guide
		// can first show when level 11 starts. The flag is saved as soon as the guide is shown.
		if(!hasGuideDailyChallenge() && mCurrentLevelId - 1 >= KeyDef.GD_DAILY_CHALLENGE_MIN_LEVEL) {
			Dialog dialog = GeneralDialog.ShowGeneralDialog("GuideDailyChallengeUnlock", m_GameMain);
			dialog.listener = OnGuideDailyChallenge;
			m_GameData.SetBool("guide_daily_challenge", true);
		}
	}

	public bool hasGuideDailyChallenge(){
		return m_GameData.GetBool("guide_daily_challenge", false);
	}

	/// <summary>
	/// Confirming opens step 1 of the guide, which is kept in GuideDailyChallenge1 until the menu
	/// button closes it.
	/// </summary>
	private void OnGuideDailyChallenge(Dialog dialog, GameObject go) {
		switch (go.name) {
		case "btn_positive":
			dialog.Dismiss();
			GuideDailyChallenge1 = GeneralDialog.ShowGeneralDialog("GuideDailyChallenge1", m_GameMain);
			break;
		}
	}

	private void ShowGuideThemeUnlock() {
		
		// The two theme checks are independent, so both dialogs can open in the same call once the
		// level has passed both thresholds. TagData carries the theme id to OnGuideThemeUnlock.
		if(!m_GameData.GetBool("guide_theme_unlock_1") && mCurrentLevelId >= KeyDef.GD_THEME_MIN_LEVEL_1) {
			Dialog dialog = GeneralDialog.ShowGeneralDialog("GuideThemeUnlock", m_GameMain);
			dialog.gameObject.GetComponent<TagData>().data = 1;
			SceneUtil.SetImage(SceneUtil.FindChild(dialog.gameObject, "theme"), 
								ResourceManager.LoadSprite("UIRes/Theme/s" + 1, true));
			dialog.listener = OnGuideThemeUnlock;
			m_GameData.SetBool("guide_theme_unlock_1", true);
			m_GameData.SetBool("guide_theme_unlock_red_dot", true);
			m_MenuRedDot.SetActive(true);
		}
		if(!m_GameData.GetBool("guide_theme_unlock_2") && mCurrentLevelId >= KeyDef.GD_THEME_MIN_LEVEL_2) {
			Dialog dialog = GeneralDialog.ShowGeneralDialog("GuideThemeUnlock", m_GameMain);
			dialog.gameObject.GetComponent<TagData>().data = 2;
			SceneUtil.SetImage(SceneUtil.FindChild(dialog.gameObject, "theme"), 
								ResourceManager.LoadSprite("UIRes/Theme/s" + 2, true));
			dialog.listener = OnGuideThemeUnlock;
			m_GameData.SetBool("guide_theme_unlock_2", true);
			m_GameData.SetBool("guide_theme_unlock_red_dot", true);
			m_MenuRedDot.SetActive(true);
		}
		
	}

	private void OnGuideThemeUnlock(Dialog dialog, GameObject go) {
		switch (go.name) {
		case "btn_positive":
			dialog.Dismiss();
			// Only one theme may be selected, so any selected one is reset to owned before the
			// chosen theme is marked.
			for(int k = 0; k < ThemeManager.mAllThemeItems.Count; k++) {
				if(m_GameData.GetIntInArray("gd_theme_state", k) == ThemeItem.STATE_SELECTED) {
					m_GameData.SetIntInArray("gd_theme_state", k, ThemeItem.STATE_OWN);
				}
			}
			// The theme id comes from the dialog's TagData, set in ShowGuideThemeUnlock.
			int id = dialog.gameObject.GetComponent<TagData>().data;
			m_GameData.SetInt("selected_theme_id", id);
			m_GameData.SetIntInArray("gd_theme_state", id, ThemeItem.STATE_SELECTED);
			ThemeManager.ChangeTheme(id);
			break;
		}
	}

	public void ShowMotivateWord(int type) {
		MotivateWordUtil.ShowMotivateWordForCombo (this.gameObject, m_ComboWord, type);
	}

	/// <summary>
	/// Shown once, after "super_prop_unlock" has been set; "super_prop_unlock_2" records that it
	/// was shown.
	/// </summary>
	private void ShowGuideSuperPropUnlock() {
		if(m_GameData.GetBool("super_prop_unlock") && !m_GameData.GetBool("super_prop_unlock_2")){
			Dialog dialog = GeneralDialog.ShowGeneralDialog("GuideSuperPropUnlock1", m_GameMain);
			dialog.listener = (Dialog dialog2, GameObject gameObject) => {
				switch (gameObject.name) {
				case "btn_positive":
				case "btn_close":
					dialog2.Dismiss();
					break;
				}
			};
			m_GameData.SetBool("super_prop_unlock_2", true);
		}
	}

	private void ShowGuideSpecialPropUnlock1() {
		if(mCurrentLevelId >= KeyDef.GD_SPECIAL_PROP_MIN_LEVEL && !m_GameData.GetBool("guide_special_prop")){
			// A non-null m_GuideSpecialHintDialog marks the special-hint guide as in progress for
			// OnClick, ShowHintMask and ShowGuideSpecialHintDialog3. The btn_confirm click clears
			// it.
			m_GuideSpecialHintDialog = GeneralDialog.ShowGeneralDialog("GuideSpecialHint1", m_GameMain);
			m_GameData.SetBool("guide_special_prop", true);
		}
	}

	/// <summary>
	/// Refreshes the coins and the free-hint counts, and restarts the chest animation if a chest
	/// exists.
	/// </summary>
	public override void OnTranslucentShow() {
		UpdateCoins();
		PropUtil.AddSubsFreeHintCount(m_SuperHint, 0, true);
		PropUtil.AddSubsFreeHintCount(m_SpecialHint, 0, false);
		if (mValratorChest != null) {
			ValratorChestController valratorChestController = mValratorChest.GetComponent<ValratorChestController>();
			valratorChestController.playAnim();
		}
		// Coins redeemed in the support dialog are handed over once its dialogs have closed.
		SupportMain.CheckRedeem(m_GameMain, OnRedeem);
	}

	/// <summary>
	/// At most five coins fly; the rest are added at once. For example, 12 adds 7 straight away and
	/// flies 5 coins worth 1 each, for a total of 12. A value of 3 flies 3 coins and adds nothing
	/// directly.
	/// </summary>
	public void OnRedeem(string type, int value) {
		switch (type) {
		case "coin":
			int coinFlyCount = value;
			if (value > 5) {
				AddCoin(value - 5);
				coinFlyCount = 5;
			}
			CoinUtil.PlayValratorCoinAnim(this.gameObject, m_CoinIcon, m_ValratorCoin, coinFlyCount, OnValratorCoinReach, ValratorCoinController.VALRATOR_COIN_LAYER_CROSSWORDMAIN);
			break;
		}
	}

	public override void OnShow() {
		GameMain.PlayBgm("game_bgm");
		int coins = m_GameData.GetInt("coins");
		if (coins != mCoins) {
			m_CoinText.text = string.Empty + coins;
			mCoins = coins;
		}
		
		PropUtil.AddSubsFreeHintCount(m_SuperHint, 0, true);
		PropUtil.AddSubsFreeHintCount(m_SpecialHint, 0, false);
		
		AdManager.ShowBanner();
		// The chest timer starts one second after the layer is shown.
		Invoke("StartValratorChestTimer", 1);
		PropUtil.getInstance().RegisterHintTimer(m_Hint);
		PropUtil.getInstance().StartCheckPromotionalHint();
		PropUtil.getInstance().SetHintPriceCoinTextColor(coins, m_Hint, 1);
		PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SuperHint, 2);
		PropUtil.getInstance().SetHintPriceCoinTextColor(mCoins, m_SpecialHint, 3);
		
		// The loop sets the red dot for each theme, so it ends on for any newly unlocked theme and
		// otherwise off.
		for(int i=0;i<ThemeManager.mAllThemeItems.Count;i++){
			if(m_GameData.GetIntInArray("gd_theme_state", i) == ThemeItem.STATE_NEW_UNLOCK){
				m_MenuRedDot.SetActive(true);
				break;
			}else{
				m_MenuRedDot.SetActive(false);
			}
		}
		// A pending theme-unlock notice keeps the red dot on even when no theme is newly unlocked.
		if(m_GameData.GetBool("guide_theme_unlock_red_dot")){
			m_MenuRedDot.SetActive(true);
		}
		
		// The super hint button follows the saved unlock flag.
		SceneUtil.FindChild(this.gameObject, "super_hint").SetActive(m_GameData.GetBool("super_prop_unlock"));

		m_GiftEntrance.GetComponent<GiftEntranceController>().OnShow();
	}

	public override void OnHide() {
		DestroyValratorChest();
		// -1 marks that no level is being played.
		m_GameData.SetInt("playing_level_id", -1);
	}

	/// <summary>
	/// The top, left and bottom masks use the word's first cell and the right mask uses its last
	/// cell, each with 20 units of padding. Nothing is masked if the panel cannot find the cells.
	/// </summary>
	private void SetGuideSpecialWordLayout(Dialog dialog) {
		Vector2 padding = new Vector2(20, 20);
		string word = m_Panel.GetSpecialWord();
		List<LetterCell> cells = new List<LetterCell>();
		if (m_Panel.GetWordCells(word, cells)) {
			RectTransform rectTransformHead = cells[0].transform as RectTransform;
			RectTransform rectTransformTail = cells[cells.Count - 1].transform as RectTransform;
			dialog.AddMask(rectTransformHead, padding, MaskType.Top);
			dialog.AddMask(rectTransformHead, padding, MaskType.Left);
			dialog.AddMask(rectTransformTail, padding, MaskType.Right);
			dialog.AddMask(rectTransformHead, padding, MaskType.Bottom);
		}
	}
	/// <summary>
	/// Chests appear only from level VALRATOR_CHEST_START_LEVEL and at most once per level, since a
	/// finished reward video records the level as shown.
	/// </summary>
	void ShowValratorChest(int levelId) {
		if (levelId < VALRATOR_CHEST_START_LEVEL) {
			return;
		}
		
		bool alreadyShown = m_GameData.GetBoolInArray("level_valrator_chest_shown", levelId);
		if (alreadyShown) {
			return;
		}
		
		// An existing chest is reused. Clicks on it arrive in OnClick under the name
		// "ValratorChest(Clone)".
		if (mValratorChest == null) {
			mValratorChest = Instantiate(m_ValratorChestPrefab, this.gameObject.transform);
			SceneUtil.AttachNguiButton (mValratorChest, OnClick, false);
		}
		
		// Records that a chest has appeared, so later timers wait
		// VALRATOR_CHEST_SHOW_DURATION_NORMAL instead of the first, shorter duration.
		m_GameData.SetBool("level_valrator_chest_show_first", true);
		ValratorChestController valratorChestController = mValratorChest.GetComponent<ValratorChestController>();
		valratorChestController.m_GameMain = m_GameMain;
		valratorChestController.m_CrosswordMain = this;
		AppUtils.Upload101("word_hintbox_show", string.Empty, "1", mCurrentLevelId, true);
	}

	/// <summary>
	/// Watching starts the video, and when WatchVideo returns true the chest's animation is
	/// finished. Closing the dialog restarts the chest animation. The reward itself is granted in
	/// OnADUpdate.
	/// </summary>
	private void ShowValratorChestDialog(int entrance, ValratorChestController controller, int currentLevelId) {
		controller.stopAnim();
		GeneralDialog dialog = GeneralDialog.ShowGeneralDialog("ValratorChestDialog", m_GameMain);
		dialog.listener = (Dialog dialog2, GameObject go) => {
			switch (go.name) {
			case "btn_positive":
				AppUtils.Upload101("word_hintbox_watch", string.Empty, "1", currentLevelId, true);
				dialog.Dismiss();
				if(m_GameMain.m_AdManager.WatchVideo(entrance, currentLevelId, controller)) {
					controller.OnAnimFinish();
				}
				break;
			case "btn_close":
				dialog.Dismiss();
				controller.playAnim();
				break;
			}
		};
	}
	
	/// <summary>
	/// Hands the chest to its controller's OnAnimFinish and drops the reference, so the next
	/// ShowValratorChest creates a new chest.
	/// </summary>
	private void DestroyValratorChest() {
		if (mValratorChest == null) {
			return;
		}
		ValratorChestController valratorChestController = mValratorChest.GetComponent<ValratorChestController>();
		valratorChestController.OnAnimFinish();
		mValratorChest = null;
	}

	void StartValratorChestTimer() {
		// Unity cannot start a coroutine on an inactive GameObject, so the timer starts only while
		// the layer is active. It waits 29 seconds before the first chest ever shown and 59
		// seconds after that.
		if (this.gameObject.activeInHierarchy) {
			float waitTime = m_GameData.GetBool("level_valrator_chest_show_first") ? VALRATOR_CHEST_SHOW_DURATION_NORMAL : VALRATOR_CHEST_SHOW_DURATION_FIRST;
			mValratorChestCoroutine = WaitAndShowValratorChest(waitTime);
			StartCoroutine(mValratorChestCoroutine);
		}
	}
	
	IEnumerator WaitAndShowValratorChest(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		// The level id is read after the wait, so the check uses whichever level is current when
		// the timer ends.
		ShowValratorChest(mCurrentLevelId);
	}
	
	/// <summary>
	/// Lifts five UI elements above the banner from fixed base offsets. For example, a banner
	/// height of 100 puts the keyboard at y 507 and the current word at y -86.
	/// </summary>
	public override bool OnBannerChange(int bannerHeight) {
		RectTransform extraWords = SceneUtil.FindChildRectTransform(transform, "extra_words");
		RectTransform giftEntrance = m_GiftEntrance.transform as RectTransform;
		RectTransform menu = SceneUtil.FindChildRectTransform(transform, "menu");
		RectTransform keyboard = SceneUtil.FindChildRectTransform(transform, "Keyboard");
		RectTransform currentWord = SceneUtil.FindChildRectTransform(transform, "CurrentWord");
		extraWords.anchoredPosition = new Vector2(extraWords.anchoredPosition.x, 138 + bannerHeight);
		giftEntrance.anchoredPosition = new Vector2(giftEntrance.anchoredPosition.x, 30 + bannerHeight);
		menu.anchoredPosition = new Vector2(menu.anchoredPosition.x, bannerHeight);
		keyboard.anchoredPosition = new Vector2(keyboard.anchoredPosition.x, 407 + bannerHeight);
		currentWord.anchoredPosition = new Vector2(currentWord.anchoredPosition.x, -186 + bannerHeight);
		return true;
	}
	
	public int GetCurrentLevelId() {
		return mCurrentLevelId;
	}
	
	#region HandleStoreResult
	/// <summary>
	/// A "fail" result is ignored. Otherwise the "updateversion" of the "367" entry is compared
	/// with the stored version, which defaults to 0. For example, stored 2 and received 3 turns the
	/// red dot on. The new version and the full theme data are then saved either way.
	/// </summary>
	public void HandleStoreResult (string jsonStr) {
		Message message = Message.Obtain(jsonStr);
		switch (message.what) {
		// update  theme_data
		case MsgCode.RESULT_REQUEST_INNER_STORE_BG:
			if (message.extra == "fail") {
				return;
			} else {
				JSONObject themeObject = JSON.Parse (message.extra).AsObject;
				JSONObject theme367 = themeObject["367"].AsObject;
				int themeVersion = theme367["updateversion"].AsInt;
				int localThemeCurrentVersion = GameData.GetInstance().GetInt("theme_current_version",0);
				if(themeVersion > localThemeCurrentVersion) {
					GameData.GetInstance().SetBool("guide_theme_unlock_red_dot", true);
					m_MenuRedDot.SetActive(true);
				}
				GameData.GetInstance().SetInt("theme_current_version", themeVersion);
				GameData.GetInstance().SetString("theme_data", themeObject.ToString());
			}
			break;
		}
	}
	#endregion
}
