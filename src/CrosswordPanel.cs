/*
 * Builds and runs a crossword board from level JSON. SetPuzzle parses the '|'-separated map into
 * LetterCell objects and WordItem records. Layout then sizes the grid to this RectTransform and
 * starts a flood-fill coroutine that places cells one by one and tells CrosswordMain when the
 * board is ready. SelectWord checks a guessed word against bonus words and grid words and reveals
 * the letters it matches; Hint, SuperHint, SuperHint2 and SpecialHint move hidden letters into the
 * Hint state. mLetterCount keeps a tally per letter state that decides completion, and found words
 * and hinted positions are appended to GameData strings.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CrosswordPanel : MonoBehaviour
{
	/// <summary>
	/// Row and column steps per direction index: 0 moves right, 1 up, 2 left and 3 down. HORIZONTAL
	/// and VERTICAL pick 0 and 3, so words read left to right or top to bottom.
	/// </summary>
	public static readonly int[] DR = { 0, -1, 0, 1 };
	public static readonly int[] DC = { 1, 0, -1, 0 };
    public static readonly char[] WORD_SEPARATOR = { '|' };
	/// <summary>
	/// Marks an empty square in a map row; any other character becomes a letter cell.
	/// </summary>
	public const char SPACE = '#';
    private const float PADDING_FACTOR = 0f; // 内边距百分比
    private const float GAP_FACTOR = 0.05f; // 单元间空隙百分比
    public const string WORD_CONNECTOR = "|";
    private const int HORIZONTAL = 0;
    private const int VERTICAL = 3;
    public CrosswordMain m_CrosswordMain;

	/// <summary>
	/// When set, SetPuzzle registers only horizontal words, so vertical runs of letters are not
	/// words.
	/// </summary>
	public bool m_UncrossMode;
	public GameObject m_LetterCellPrefab;
	public Sprite m_LetterBg1;
	public GameObject m_HintAnimPrefab;

	private bool mEditorMode;
	private bool mStarted;
	private int mLetterTotalCount;
	/// <summary>
	/// One tally per LetterState value, indexed by its integer value. The tallies sum to
	/// mLetterTotalCount, and the puzzle is complete when the Visible tally reaches that total.
	/// </summary>
	private int[] mLetterCount = new int[3];
	private int mRows;
	private int mCols;
	private float mCellSize;
	private float mCellsLeft;
	private float mCellsTop;
	private float mCellsGap;
	private string mSpecialWord;
	private string[] mExtraWords;
	private List<LetterCell> mCells;
	/// <summary>
	/// Grid lookup by [row, col]. It is null where the map has a space, so loops over it skip
	/// nulls.
	/// </summary>
	private LetterCell[,] mCellMap;

    public string letters { get; set; }
    public int score { get; set; }

	void Awake() {
    }

    void Start()
    {
    }

	/// <summary>
	/// SetPuzzle calls this first. It destroys cells tagged DynamicAttach from a previous level and
	/// clears the word tables, score and counters so a new map can be loaded.
	/// </summary>
	void Reset() {
        setPuzzleNum = 0;
        SceneUtil.DestroyChildrenByTag(gameObject, "DynamicAttach");
        mCells = new List<LetterCell>();
		mCellMap = null;
		mExtraWords = null;
		mSpecialWord = null;
        mWords = new List<WordItem>();
        mWordMap = new Dictionary<string, WordItem>();
        score = 0;
        maxLetterWordCount = 0;
        correctWordSuccessive = 0;
        firstSelectWord = true;
        isSpecialWord = false;
	}

	void Layout() {
        RectTransform background = GetComponent<RectTransform>();
        float screenWidth = background.rect.width;
        float screenHeight = background.rect.height;

        if (mRows <= 0 || mCols <= 0) {
			return;
		}

        // Base sizes come from tables indexed by row count. For 5 rows that is cell 156 and gap
        // 12; with 5 columns the grid is 156*5 + 12*4 = 828 wide, so in a 700-wide panel the scale
        // is about 0.845.
        float cellSize = CELL_SIZE[mRows];
        float gapSize = GAP_SIZE[mRows];
        float horizontalScale = screenWidth / (cellSize * mCols + gapSize * (mCols - 1));
        float verticalScale = screenHeight / (cellSize * mRows + gapSize * (mRows - 1));
        // The scale is capped at 1, so a small grid is never enlarged, only shrunk to fit both
        // axes.
        float scale = Mathf.Min(1f, Mathf.Min(horizontalScale, verticalScale));
        cellSize *= scale;
        gapSize *= scale;

        // The grid is centred on the panel's origin: the left edge sits at minus half the width
        // and the top edge at plus half the height.
        float cellsLeft = (cellSize * mCols + gapSize * (mCols - 1)) * -0.5f;
        float cellsTop = (cellSize * mRows + gapSize * (mRows - 1)) * 0.5f;
        mCellSize = cellSize;
        mCellsLeft = cellsLeft;
        mCellsTop = cellsTop;
        mCellsGap = gapSize;
        // Starts the reveal from the cell nearest the top-left corner.
        LetterCell startCell = GetStartCell();
        StartCoroutine(FindNextCell(startCell.row, startCell.col));
    }

    /// <summary>
    /// Picks the cell with the smallest row + col. On a tie the earlier cell in mCells wins, since
    /// only a strictly smaller order replaces the pick.
    /// </summary>
    private LetterCell GetStartCell() {
        int startIndex = 0;
        for (int i = 1; i < mCells.Count; i++) {
            if (GetCellOrder(mCells[i]) < GetCellOrder(mCells[startIndex])) {
                startIndex = i;
            }
        }
        return mCells[startIndex];
    }

    /// <summary>
    /// Same search, limited to cells not yet active; it restarts the fill for letters the first
    /// fill never reached. If every cell is active it returns mCells[0], and the fill from there
    /// stops at once.
    /// </summary>
    private LetterCell GetStartCellForSpecial() {
        int startIndex = 0;
        bool isFirst = true;
        for (int i = 0; i < mCells.Count; i++) {
            if (!mCells[i].gameObject.activeSelf) {
                if (isFirst) {
                    startIndex = i;
                    isFirst = false;
                } else if (GetCellOrder(mCells[i]) < GetCellOrder(mCells[startIndex])) {
                    startIndex = i;
                }
            }
        }
        return mCells[startIndex];
    }

    /// <summary>
    /// Counts cells placed by the flood fill. Reset clears it, and when it equals mCells.Count the
    /// board is declared ready.
    /// </summary>
    int setPuzzleNum = 0;
    /// <summary>
    /// Flood fill that places cells outward from (tRow, tCol), one step per 0.1 s, by starting a
    /// new coroutine for each of the four neighbours. A branch ends when it leaves the grid,
    /// reaches a square with no cell, or meets a cell that is already active, so each cell is
    /// placed once. Leaving the grid while a special word is set restarts the fill from the nearest
    /// unplaced cell.
    /// </summary>
    private IEnumerator FindNextCell(int tRow, int tCol) {
        if (tRow < 0 || tRow >= mRows || tCol >= mCols || tCol < 0) {
            if (mSpecialWord != null) {
                LetterCell startCell = GetStartCellForSpecial();
                StartCoroutine(FindNextCell(startCell.row, startCell.col));
            }
            yield break;
        }
        for (int i = 0; i < mCells.Count; i++) {
            if (mCells[i].row == tRow && mCells[i].col == tCol) {
                if (mCells[i].gameObject.activeSelf) {
                    yield break;
                }
                SetCellPosition(mCells[i], mCells[i].row, mCells[i].col);
                setPuzzleNum++;
                // Checked before the delay so readiness fires as soon as the last cell appears;
                // CrosswordMain then sets the found words and hints and starts the game.
                if (setPuzzleNum == mCells.Count) {
                    m_CrosswordMain.SetSelectedWords();
                    m_CrosswordMain.SetHintWords(false);
                    m_CrosswordMain.OnGameReady();
                    yield break;
                }
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(FindNextCell(mCells[i].row - 1, mCells[i].col));
                StartCoroutine(FindNextCell(mCells[i].row + 1, mCells[i].col));
                StartCoroutine(FindNextCell(mCells[i].row, mCells[i].col - 1));
                StartCoroutine(FindNextCell(mCells[i].row, mCells[i].col + 1));
            }
        }
    }

    /// <summary>
    /// Distance in steps from the top-left corner; for example (2, 3) gives 5.
    /// </summary>
    private int GetCellOrder(LetterCell cell) {
        return cell.row + cell.col;
    }

    public void reLayout() {
        Layout();
        // Placed cells stop the flood fill, so they take the new sizes here.
        foreach (LetterCell cell in mCells) {
            if (cell.gameObject.activeSelf) {
                SetCellPosition(cell, cell.row, cell.col);
            }
        }
    }

	public void SetCellPosition(LetterCell cell, int row, int col) {
		// Cell centres: column c sits at left + size*(c + 0.5) + gap*c. With left -414, size 156
		// and gap 12, column 1 lands at -414 + 234 + 12 = -168. Rows go downward from the top in
		// the same way.
		float posX = mCellsLeft + mCellSize * (col + 0.5f) + mCellsGap * col;
		float posY = mCellsTop - mCellSize * (row + 0.5f) - mCellsGap * row;
		cell.SetPositionAndSize(posX, posY, mCellSize, mCellSize);
        // Activating the cell is what marks it as placed for the flood fill and for
        // GetStartCellForSpecial.
        cell.gameObject.SetActive(true);
	}

    /// <summary>
    /// Rebuilds the board from level JSON with the keys letters, special, bonus and map. Map rows
    /// are joined by '|', each row gives one character per column, and mCols is taken from the
    /// first row.
    /// </summary>
    public void SetPuzzle(JSONNode json, bool editorMode, Sprite[] mLetterImages, bool showSpecialWordCoin) {
        Reset();
        mEditorMode = editorMode;
        letters = LevelManager.RearrangeLetters(json["letters"]);
        mSpecialWord = json["special"];
		string bonus = json["bonus"];
		if (bonus != null && bonus.Length > 0) {
			mExtraWords = bonus.Split(WORD_SEPARATOR);
		}
        string[] map = ((string)json["map"]).Split(WORD_SEPARATOR);
		mRows = map.Length;
		if (mRows <= 0) {
			return;
		}
		mCols = map[0].Length;
		mCellMap = new LetterCell[mRows, mCols];
		mLetterCount[0] = mLetterCount[1] = mLetterCount[2] = mLetterTotalCount = 0;
		Transform parent = transform;
		for (int row = 0; row < mRows; row++) {
			for (int col = 0; col < mCols; col++) {
				char c = map[row][col];
                if (c != SPACE) {
					GameObject prefab = Instantiate(m_LetterCellPrefab, parent);
                    // Wires the cell's buttons to OnClick, which handles the special-hint pick.
                    SceneUtil.AttachNguiButtonsInViewTree(prefab.transform, new OnClickDelegate(OnClick), false);
                    LetterCell cell = prefab.GetComponent<LetterCell>();
					cell.mLetterImages = mLetterImages;
					mCells.Add(cell);
					mCellMap[row, col] = cell;
					cell.letter = c;
					// Editor mode shows every letter; in play, letters start Hidden, and each
					// letter is counted under its state.
					cell.letterState = mEditorMode ? LetterState.Visible : LetterState.Hidden;
					mLetterCount[(int) cell.letterState]++;
					mLetterTotalCount++;
					cell.row = row;
					cell.col = col;
					
					// FindWord registers a word only if this cell starts it, so each word is
					// recorded once.
					FindWord(map, row, col, HORIZONTAL);
					if (!m_UncrossMode) {
						FindWord(map, row, col, VERTICAL);
					}
				} else if (mEditorMode) {
                    GameObject prefab = Instantiate(m_LetterCellPrefab, parent);
                    LetterCell cell = prefab.GetComponent<LetterCell>();
                    mCells.Add(cell);
                    cell.letter = ' ';
                    cell.row = row;
                    cell.col = col;
                }
			}
		}
        // Marks every cell of the special word with a coin when the caller asks and the word is in
        // the grid.
        if (showSpecialWordCoin && mSpecialWord != null) {
            List<LetterCell> outCells = new List<LetterCell>();
            if (GetWordCells(mSpecialWord, outCells)) {
                foreach (LetterCell outCell in outCells) {
                    outCell.coin = true;
                }
            }
        }
		// Layout also starts the reveal, so cells appear after this method returns.
		Layout();
	}

    #region analysis hint
    private LetterCell m_SelectedLetter;

    /// <summary>
    /// Handles a tap on a cell's bg_special button during a special hint. It clears earlier
    /// selections and selects the tapped cell, which OnConfirmHint then reveals.
    /// </summary>
    public void OnClick(GameObject go) {
        switch (go.name) {
            case "bg_special":
                if (!m_CrosswordMain.CheckCanSpecialHintClick()) {
                    return;
                }
                m_CrosswordMain.ShowGuideSpecialHintDialog3();
                foreach (LetterCell item in mCellMap) {
                    if (item != null) {
                        if (item.Selected) {
                            item.Selected = false;
                        }
                    }
                }
                m_SelectedLetter = go.GetComponentInParent<LetterCell>();
                m_SelectedLetter.Selected = true;
                break;
        }
    }

    /// <summary>
    /// Reveals the chosen cell and clears the highlights left by SpecialHint; it does nothing if no
    /// cell was picked.
    /// </summary>
    public void OnConfirmHint() {
        if (m_SelectedLetter != null) {
            foreach (LetterCell item in mCellMap) {
                if (item != null) {
                    if (item.Highlight) {
                        item.Highlight = false;
                        item.Selected = false;
                    }
                }
            }
            HintWord(m_SelectedLetter);
            m_CrosswordMain.HideHintMask();
            m_SelectedLetter = null;
        }
    }

    /// <summary>
    /// Leaves the special-hint pick without revealing anything, clearing the highlights and the
    /// mask.
    /// </summary>
    public void OnCancelHint() {
        foreach (LetterCell item in mCellMap) {
            if (item != null) {
                if (item.Highlight) {
                    item.Highlight = false;
                    item.Selected = false;
                }
            }
        }
        m_CrosswordMain.HideHintMask();
        m_SelectedLetter = null;

    }
    #endregion

    /// <summary>
    /// Reads the word starting at (row, col) in direction dir. It returns empty if the previous
    /// square in that direction holds a letter, so only word starts produce words. Example: in row
    /// "CAT#" read horizontally, column 0 gives "CAT" and column 1 gives empty. With HORIZONTAL and
    /// VERTICAL the steps never decrease row or column, so the loop checks only the upper bounds.
    /// </summary>
    private static string FindWord(string[] map, int mRows, int mCols, int row, int col, int dir) {
        int preRow = row - DR[dir];
		int preCol = col - DC[dir];
        if (preRow >= 0 && preCol >= 0 && map[preRow][preCol] != SPACE) {
			return string.Empty;
		}
		string word = string.Empty;
        int r = row;
        int c = col;
        while (r < mRows && c < mCols) {
			char ch = map[r][c];
            if (ch == SPACE) {
				break;
			}
			word += ch;
            r += DR[dir];
            c += DC[dir];
		}
        return word;
    }

	/// <summary>
	/// Registers a word of two or more letters. Words are keyed by their text, so a word that
	/// appears twice in the grid throws. Adds its score from CrosswordMain.SCORE by length and
	/// tracks the longest and shortest lengths; a minimum of 0 means none is set yet.
	/// </summary>
	private void FindWord(string[] map, int row, int col, int dir) {
        string word = FindWord(map, mRows, mCols, row, col, dir);
        if (word.Length > 1) {
            WordItem wordItem = null;
            mWordMap.TryGetValue(word, out wordItem);
            if (wordItem != null) {
                throw new System.Exception("Duplicate word: " + word);
            }
            wordItem = new WordItem();
            wordItem.mWord = word;
            wordItem.mDirection = dir;
            wordItem.mRow = row;
            wordItem.mCol = col;
            wordItem.mLength = word.Length;
            mWords.Add(wordItem);
            mWordMap.Add(word, wordItem);
            score += CrosswordMain.SCORE[word.Length];
            if (wordItem.mLength > maxLetterWordCount) {
                maxLetterWordCount = wordItem.mLength;
            }
            if (wordItem.mLength < minLetterWordCount || minLetterWordCount == 0) {
                minLetterWordCount = wordItem.mLength;
            }
        }
	}

	public string GetSpecialWord() {
		return mSpecialWord;
	}

	/// <summary>
	/// Checks a guessed word. Bonus words are matched first, so a word listed as bonus counts as
	/// bonus even if it is also in the grid. An unknown word resets the combo streak. A word
	/// already found reports WORD_EXIST and, for player input, plays ShowExist on its cells. A new
	/// word is marked selected at once, before its reveal runs.
	/// </summary>
	public void SelectWord(string word, bool isUserInput) {
		if (word.Length <= 1) { // a word length must be greater than 1
			m_CrosswordMain.OnSelectWordResult(SelectWordResult.INVALID_WORD);
			return;
		}
		if (mExtraWords != null) {
			for (int i = 0; i < mExtraWords.Length; i++) {
				if (word == mExtraWords[i]) {
					m_CrosswordMain.OnSelectWordResult(SelectWordResult.OK);
					m_CrosswordMain.OnExtraWord(word);
					return;
				}
			}
		}
		
        WordItem wordItem = null;
        mWordMap.TryGetValue(word, out wordItem);
        if (wordItem == null) {
            correctWordSuccessive = 0;
            m_CrosswordMain.OnComboFail();
            m_CrosswordMain.OnSelectWordResult(SelectWordResult.INVALID_WORD);
		} else if (wordItem.mSelected) {
            int row = wordItem.mRow;
            int col = wordItem.mCol;
            for (int i = 0; i < wordItem.mLength; i++) {
                LetterCell cell = mCellMap[row, col];
                if (isUserInput) {
                    cell.ShowExist();
                }
                row += DR[wordItem.mDirection];
                col += DC[wordItem.mDirection];
            }
            m_CrosswordMain.OnSelectWordResult(SelectWordResult.WORD_EXIST);
		} else {
            wordItem.mSelected = true;
            StartCoroutine(StartShowCorrectWords(wordItem, word, isUserInput));
        }
        firstSelectWord = false;
    }

    /// <summary>
    /// Reveals a newly found word letter by letter, 0.1 s apart for player input and all at once
    /// otherwise. Each cell's count moves from its old state to Visible.
    /// </summary>
    private IEnumerator StartShowCorrectWords(WordItem wordItem, string word, bool isUserInput) {
        m_CrosswordMain.OnSelectWordResult(SelectWordResult.OK);
        if (isUserInput) {
            m_CrosswordMain.CheckIsCombo(word.Length);
        }
        int row = wordItem.mRow;
        int col = wordItem.mCol;
        // Hold the world position and coin flag of each letter for OnSpecialWord; the arrays have
        // 50 slots, so a word must have at most 50 letters.
        Vector3[] position = new Vector3[50];
        bool[] hasCoin = new bool[50];
        for (int i = 0; i < wordItem.mLength; i++) {
            LetterCell cell = mCellMap[row, col];
            position[i] = cell.transform.position;
            hasCoin[i] = cell.coin;
            if (cell.letterState != LetterState.Visible) {
                mLetterCount[(int)cell.letterState]--;
                mLetterCount[(int)LetterState.Visible]++;
            }
            cell.letterState = LetterState.Visible;
            row += DR[wordItem.mDirection];
            col += DC[wordItem.mDirection];

            if (isUserInput) {
                yield return new WaitForSeconds(0.1f);
            }
        }
        // The special word goes to OnSpecialWord with a flag saying whether every letter is now
        // visible. Completion for it is not raised by the check below.
        if (word == mSpecialWord && isUserInput) {
            m_CrosswordMain.OnSpecialWord(word, position, hasCoin, mLetterCount[(int)LetterState.Visible] == mLetterTotalCount);
            isSpecialWord = true;
        }
        GameData gd = GameData.GetInstance();
        string selectedWords = gd.GetString("last_level_selected_words");
        // Appends the word to a '|'-joined list kept in GameData, for example "CAT" and then
        // "CAT|ACT".
        if (selectedWords == string.Empty) {
            selectedWords = word;
        } else {
            selectedWords = selectedWords + "|" + word;
        }
        gd.SetString("last_level_selected_words", selectedWords);
        if (mLetterCount[(int)LetterState.Visible] == mLetterTotalCount && word != mSpecialWord) {
            OnPuzzleCompleted();
        }
    }

    private void OnPuzzleCompleted() {
        m_CrosswordMain.OnPuzzleCompleted();

	}

	/// <summary>
	/// Reveals one hidden letter as a hint. It returns true without charging when nothing is
	/// hidden, and false when the coin charge fails; a video hint is not charged.
	/// </summary>
	public bool Hint(bool videoHint) {
		if (mLetterCount[(int) LetterState.Hidden] <= 0) {
			return true;
		}
        if (!videoHint && !m_CrosswordMain.AddCoin(-PropUtil.getInstance().m_HintCost, true)) {
            return false;
        }
        GameMain.PlaySound("hint_success");
        // Search order: round 0 covers non-special words and round 1 the special word only. Within
        // a round the letter position j is the outer loop, so first letters of words come before
        // later ones, and words are scanned from a random start. The first hidden cell found is
        // hinted and the search stops. Since j runs from 0 to 7, only letters in the first eight
        // places are searched.
        int startIndex = Random.Range(0, mWords.Count);
		bool hinted = false;
		for (int round = 0; round < 2; round++) {
			for (int j = 0; j < 8 && !hinted; j ++) {
				for (int i = 0; i < mWords.Count && !hinted; i++) {
					int index = (i + startIndex) % mWords.Count;
                    WordItem wordItem = mWords[index];
                    if (wordItem.mSelected) {
                        continue;
                    }
                    if (round == 0 && wordItem.mWord == mSpecialWord) {
                        continue;
                    } else if (round == 1 && wordItem.mWord != mSpecialWord) {
                        continue;
                    }
                    if (j >= wordItem.mLength) {
                        continue;
                    }
                    int row = wordItem.mRow + DR[wordItem.mDirection] * j;
                    int col = wordItem.mCol + DC[wordItem.mDirection] * j;
                    LetterCell cell = mCellMap[row, col];
                    // Skips cells already in Hint or Visible, including letters shared with words
                    // already found.
                    if (cell.letterState != LetterState.Hidden) {
                        continue;
                    }

                    GameObject prefab = Instantiate(m_HintAnimPrefab, transform);
                    // The hint animation is placed at the cell's anchored position and destroyed
                    // after 2.5 s.
                    prefab.transform.localPosition = (((RectTransform)cell.transform).anchoredPosition);
                    HintWord(cell);
                    StartCoroutine(DestroyHintPrefab(prefab));
                    hinted = true;
                }
            }
		}
        return true;
	}

    /// <summary>
    /// Moves a cell to Hint and updates the tallies as if it was Hidden, without checking its
    /// current state. A cell with a coin plays the coin animation. Appends " row col" to
    /// last_level_hint_position, for example " 2 3" for row 2, column 3.
    /// </summary>
    public void HintWord(LetterCell cell){
            if (cell.coin) {
                m_CrosswordMain.PlayValratorCoinAnim(cell.transform.position);
            }
            cell.letterState = LetterState.Hint;
            mLetterCount[(int)LetterState.Hidden]--;
            mLetterCount[(int)LetterState.Hint]++;
            //记录每关引导提示位置
            GameData gd = GameData.GetInstance();
            string hintJsonData = gd.GetString("last_level_hint_position");
            hintJsonData += " " + cell.row + " " + cell.col;
            gd.SetString("last_level_hint_position", hintJsonData);
    }
	
	/// <summary>
	/// For each unfound non-special word that does not cross a cell hinted in this call, hints the
	/// first Hidden cell not already among the cells of earlier processed words. hintCells holds
	/// the cells hinted here, and hintCellsIndex holds every cell of the words processed so far. No
	/// coins are charged here.
	/// </summary>
	public bool SuperHint() {
		if (mLetterCount[(int)LetterState.Hidden] <= 0) {
			return true;
		}
        GameMain.PlaySound("hint_success");
        List<LetterCell> hintCells = new List<LetterCell>();
        List<LetterCell> hintCellsIndex = new List<LetterCell>();
        for (int i = 0; i < mWords.Count; i++){
            WordItem wordItem = mWords[i];
            if (wordItem.mSelected || wordItem.mWord == mSpecialWord) {
                continue;
            }
            bool canCrossed = false;
            for (int j = 0; j < wordItem.mLength; j++) {
                // HORIZONTAL steps across columns, and any other direction steps down rows.
                int row = wordItem.mRow + (wordItem.mDirection == HORIZONTAL ? 0 : j);
                int col = wordItem.mCol + (wordItem.mDirection == HORIZONTAL ? j : 0);
                LetterCell cell = mCellMap[row, col];
                if (HasHint(hintCells, cell)) {
                    canCrossed = true;
                    break;
                }
            }
            if (!canCrossed) {
                bool isSearch = false;
                for (int j = 0; j < wordItem.mLength; j++) {
                    int row = wordItem.mRow + (wordItem.mDirection == HORIZONTAL ? 0 : j);
                    int col = wordItem.mCol + (wordItem.mDirection == HORIZONTAL ? j : 0);
                    LetterCell cell = mCellMap[row, col];
                    if (!HasHint(hintCellsIndex, cell) && !isSearch && cell.letterState == LetterState.Hidden) {
                        HintWord(cell);
                        hintCells.Add(cell);
                        isSearch = true;
                    }
                    hintCellsIndex.Add(cell);
                }
            }
    }

    return true;
}

    /// <summary>
    /// Hints one random Hidden cell in each unfound word. A stored free count is used first;
    /// otherwise coins are charged, and the method returns false if that fails. A cell shared by
    /// two words becomes Hint for the first, so the second word picks among its remaining hidden
    /// cells.
    /// </summary>
    public bool SuperHint2() {
        if (mLetterCount[(int)LetterState.Hidden] <= 0) {
            return true;
        }
        GameData gd = GameData.GetInstance();
        int freeNum = gd.GetInt("free_super_hint_count", 0);
        if (freeNum > 0){
            freeNum--;
            gd.SetInt("free_super_hint_count", freeNum);
            // update free hint label
            PropUtil.AddSubsFreeHintCount(m_CrosswordMain.m_SuperHint, 0, true);
        }else if (!m_CrosswordMain.AddCoin(-PropUtil.getInstance().m_SuperHintCost, true)) {
            return false;
        }
        AppUtils.Upload101WithTab("word_aprops_use", string.Empty, LevelManager.sLevelFinished);
        GameMain.PlaySound("hint_success");
        for (int i = 0; i < mWords.Count; i++) {
            WordItem wordItem = mWords[i];
            if (wordItem.mSelected) {
                continue;
            }
            List<LetterCell> hintLetterCellsIndex = new List<LetterCell>();
            for (int j = 0; j < wordItem.mLength; j++) {
                int row = wordItem.mRow + (wordItem.mDirection == HORIZONTAL ? 0 : j);
                int col = wordItem.mCol + (wordItem.mDirection == HORIZONTAL ? j : 0);
                LetterCell cell = mCellMap[row, col];
                if (cell.letterState == LetterState.Hidden) {
                    hintLetterCellsIndex.Add(cell);
                }
            }
            if (hintLetterCellsIndex.Count == 0)
                continue;

            int index = GetRandomIndex(hintLetterCellsIndex.Count);
            HintWord(hintLetterCellsIndex[index]);
        }
        return true;
    }

    private int GetRandomIndex(int length)
    {
        return UnityEngine.Random.Range(0, length);
    }

    /// <summary>
    /// Matches cells by grid position, not by object reference.
    /// </summary>
    public bool HasHint(List<LetterCell> hintCells, LetterCell cell){
        foreach(LetterCell hintcell in hintCells){
            if(cell.row==hintcell.row && cell.col==hintcell.col)  {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Starts the pick-a-letter hint: highlights every Hidden cell and shows the mask so the player
	/// can tap one (OnClick) and confirm it (OnConfirmHint). isFree skips both the stored free
	/// count and the coin charge.
	/// </summary>
	public bool SpecialHint(bool isFree) {
		if (mLetterCount[(int)LetterState.Hidden] <= 0) {
			return true;
		}
        if (!isFree) {
            GameData gd = GameData.GetInstance();
            int freeNum = gd.GetInt("free_special_hint_count", 0);
            if (freeNum > 0) {
                freeNum--;
                gd.SetInt("free_special_hint_count", freeNum);
                // update free hint label
                PropUtil.AddSubsFreeHintCount(m_CrosswordMain.m_SpecialHint, 0, false);
            } else if (!m_CrosswordMain.AddCoin(-PropUtil.getInstance().SPECIAL_HINT_COST, true)) {
                return false;
            }
        }
        AppUtils.Upload101WithTab("word_bprops_use", string.Empty, LevelManager.sLevelFinished);
        GameMain.PlaySound("hint_success");
        foreach (LetterCell item in mCellMap) {
            if (item != null) {
                if (item.letterState == LetterState.Hidden) {
                    item.Highlight = true;
                }
            }
        }
        m_CrosswordMain.ShowHintMask();
        return true;
    }

    /// <summary>
    /// Restores a hint from saved state. With isResume the cell must already be Hint, and the
    /// tallies stay as they are. Without it, a Hidden cell moves to Hint and the tallies are
    /// updated. Cells in any other state are left alone.
    /// </summary>
    public void ResumeHint(int row, int col, bool isResume) {
        LetterCell cell = mCellMap[row, col];
        if (cell.letterState == (isResume ? LetterState.Hint : LetterState.Hidden)) {
            cell.letterState = LetterState.Hint;
            if (!isResume) {
                mLetterCount[(int)LetterState.Hidden]--;
                mLetterCount[(int)LetterState.Hint]++;
            }
        }
    }

    private IEnumerator DestroyHintPrefab(GameObject go)
    {
        yield return new WaitForSeconds(2.5f);
        Destroy(go);
    }

	/// <summary>
	/// Fills outCells with the cells of a grid word in reading order. It returns false and leaves
	/// outCells unchanged when the word is null or not in the grid.
	/// </summary>
	public bool GetWordCells(string word, List<LetterCell> outCells) {
        if (mWords == null || word == null) {
            return false;
		}
        WordItem wordItem = null;
        mWordMap.TryGetValue(word, out wordItem);
        if (wordItem == null) {
			return false;
		}
		outCells.Clear();
        int row = wordItem.mRow;
        int col = wordItem.mCol;
        for (int i = 0; i < word.Length; i++) {
            outCells.Add(mCellMap[row, col]);
            row += DR[wordItem.mDirection];
            col += DC[wordItem.mDirection];
        }
		return true;
	}

    /// <summary>
    /// Lists every word of two or more letters in a level JSON without building cells. Both
    /// directions are always read whatever m_UncrossMode is, and repeated words are kept.
    /// </summary>
    public static List<string> FindWordsInMap(string jsonString) {
        List<string> result = new List<string>();
        JSONNode json = JSON.Parse(jsonString);
        string[] map = ((string)json["map"]).Split(WORD_SEPARATOR);
        int mRows = map.Length;
        if (mRows <= 0) {
            return result;
        }
        int mCols = map[0].Length;
        for (int i = 0; i < mRows; i++) {
            for (int j = 0; j < mCols; j++) {
                char c = map[i][j];
                if (c != SPACE) {
                    string word1 = FindWord(map, mRows, mCols, i, j, HORIZONTAL);
                    string word2 = FindWord(map, mRows, mCols, i, j, VERTICAL);
                    if (word1.Length > 1) {
                        result.Add(word1);
                    }
                    if (word2.Length > 1) {
                        result.Add(word2);
                    }
                }
            }
        }
        return result;
	}
    #region new
    /// <summary>
    /// One grid word: its start cell, its direction as an index into DR/DC, its length, and whether
    /// the player has found it.
    /// </summary>
    private class WordItem {
        public string mWord;
        public int mDirection;
        public int mRow;
        public int mCol;
        public int mLength;
        public bool mSelected;
    }

    private List<WordItem> mWords;
    private Dictionary<string, WordItem> mWordMap;
    private int maxLetterWordCount = 0;
    private int minLetterWordCount = 0;
    private int correctWordSuccessive = 0;
    
	/// <summary>
	/// Base cell sizes indexed by row count; the table has 16 entries, so indexes run from 0 to 15.
	/// Layout scales them down to fit the panel.
	/// </summary>
	private static readonly float[] CELL_SIZE = {
		0,
		1, 2,
		198, 180, 156, 132, 114, 102, 90, 81, 72, 72, 72, 72,
		15,
    };
	private static readonly float[] GAP_SIZE = {
        0,
		1, 2,
		12, 12, 12, 6, 6, 5, 5, 4, 4, 4, 4, 4,
        15,
    };
    private bool firstSelectWord = true;
    private bool isSpecialWord = false;
    #endregion
}
