/// <summary>
/// Reads the saved data version from the GameData singleton and, when it is below
/// KeyDef.GD_CURRENT_VERSION, writes that current version back; equal or newer versions are left
/// unchanged.
/// </summary>
public class GameDataUpdater
{
    private static int mRows;
    private static int mCols;
    private static int mScore;

    public static void CheckGameDataVersionUpdate()
    {
        GameData gameData = GameData.GetInstance();
        int version = gameData.GetInt(KeyDef.GD_VERSION);

        if (version >= KeyDef.GD_CURRENT_VERSION)
        {
            return;
        }

        gameData.SetInt(KeyDef.GD_VERSION, KeyDef.GD_CURRENT_VERSION);
    }
}
