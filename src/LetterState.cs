/// <summary>
/// State of one board cell. The values index CrosswordPanel's per-state counts, so they must stay
/// 0, 1 and 2.
/// </summary>
public enum LetterState {
	Hidden = 0,
	Visible = 1,
	Hint = 2,
}
