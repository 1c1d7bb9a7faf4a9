/*
 * Holds state for a component that also runs in the editor because of ExecuteInEditMode: a
 * dictionary asset, letters, words and a JSON string kept by Unity serialization, and a special
 * word's row, column and direction.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LevelEditor : MonoBehaviour
{
    public TextAsset m_DictionaryText;
    private int mDictionarySize = 0;

    [SerializeField]
    public string mLetters = null;

    [SerializeField]
    public string mAllWords = null;

    [SerializeField]
    public string mJsonString = null;

    private CrosswordMain mCrosswordMain = null;

    private string mSpecialWord;

    private List<LetterCell> mSpecialWordCells = new List<LetterCell>();

    private JSONNode mJson = null;

    [SerializeField]
    public bool mSpecialWordHorizontal = false;

    [SerializeField]
    public int mSpecialWordRow = 0;

    [SerializeField]
    public int mSpecialWordCol = 0;
}
