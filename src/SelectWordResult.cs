/// <summary>
/// Result codes of CrosswordPanel.SelectWord, passed as plain ints to
/// CrosswordMain.OnSelectWordResult and on to Keyboard.OnSelectWordResult.
/// </summary>
public class SelectWordResult {
	public const int OK = 0;
	public const int INVALID_WORD = 1;
	public const int WORD_EXIST = 2;
}
