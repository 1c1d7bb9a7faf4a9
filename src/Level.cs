/// <summary>
/// One row of the level sheet.
/// </summary>
public class Level {
	/// <summary>
	/// Chapter reward, paid when progress reaches 100.
	/// </summary>
	public int coin;
	/// <summary>
	/// The level's JSON text: letters, map rows joined by '|' with '#' for an empty square, and the
	/// optional bonus and special.
	/// </summary>
	public string config;
	/// <summary>
	/// Chapter progress after this level, 0 to 100.
	/// </summary>
	public int progress;
}
