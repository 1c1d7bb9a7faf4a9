/*
 * Static theme services on a MonoBehaviour that survives scene loads. Theme items load lazily from
 * a sheet on first access to mAllThemeItems. Listeners added through AddThemeChangeListeners are
 * called in order by ChangeTheme. Theme background sprites come from built-in resources for low
 * ids and from an asset bundle file in the app's files directory for the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;
using Com.FQ.AdSdk;

public class ThemeManager : MonoBehaviour
{
    public const string MODULE_ID = "367";
    public const string ALL_ITEMS_ID = "104253";
    public const string HOT_ITEMS_ID = "104249";
    public const string NEW_ITEMS_ID = "104251";

    public GameMain m_GameMain;

    /// <summary>
    /// Ids 0 to 8 are built-in; id 8 loads "UIRes/Theme/b8", while id 9 reads the bundle file
    /// "theme/9".
    /// </summary>
    public const int LOCAL_THEME_COUNT = 9;

    /// <summary>
    /// Theme states as stored in "gd_theme_state"; the values are ThemeItem's STATE_ codes.
    /// </summary>
    public enum ThemeState
    {
        UNLOCK = ThemeItem.STATE_OWN,
        UNLOCK_FOR_SUBSCRIPTION = ThemeItem.STATE_LOCK,
        CURRENT = ThemeItem.STATE_SELECTED,
        SELECTABLE = ThemeItem.STATE_NEW_UNLOCK
    }
    
    public delegate void OnThemeChange(int themeId);

    /// <summary>
    /// Static, so registrations outlive any one scene until they are removed.
    /// </summary>
    private static List<OnThemeChange> mThemeChangeListeners = new List<OnThemeChange>();
    

    /// <summary>
    /// The first access loads the sheet; setting mThemeItems back to null forces a reload on the
    /// next access.
    /// </summary>
    public static List<ThemeItem> mAllThemeItems
    {
        get
        {
            if (mThemeItems == null)
            {
                mThemeItems = LoadItems("ThemeItems_Sheet1");
            }

            return mThemeItems;
        }
    }
    public static List<ThemeItem> mThemeItems;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public static void AddThemeChangeListeners(OnThemeChange deleg)
    {
        mThemeChangeListeners.Add(deleg);
    }

    public static void RemoveThemeChangeListeners(OnThemeChange deleg)
    {
        mThemeChangeListeners.Remove(deleg);
    }

    /// <summary>
    /// Listeners run in registration order. A listener that adds or removes a listener during the
    /// loop changes the list under the foreach, which throws InvalidOperationException.
    /// </summary>
    public static void ChangeTheme(int themeId)
    {
        foreach (OnThemeChange listener in mThemeChangeListeners)
        {
            listener(themeId);
        }
    }

    /// <summary>
    /// Sets a UI image named "theme_bg"; OnChangeThemeSprite below does the same for a
    /// SpriteRenderer.
    /// </summary>
    public static void OnChangeTheme(int themeId, GameObject go)
    {
        Sprite sprite;
        if ( themeId < LOCAL_THEME_COUNT)
        {
            sprite = ResourceManager.LoadSprite("UIRes/Theme/b" + themeId, true);
        }
        else
        {
            sprite = LoadThemeSprite(themeId);
        }
        
        SceneUtil.SetImage(SceneUtil.FindChild(go, "theme_bg"), sprite);
    }

    public static void OnChangeThemeSprite(int themeId, GameObject go)
    {
        Sprite sprite;
        // Built-in art below LOCAL_THEME_COUNT, as in OnChangeTheme; higher ids from bundles.
        if (themeId < LOCAL_THEME_COUNT)
        {
            sprite = ResourceManager.LoadSprite("UIRes/Theme/b" + themeId, true);
        }
        else
        {
            sprite = LoadThemeSprite(themeId);
        }

        SceneUtil.FindChild(go, "theme_bg").GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// The bundle file must exist at the theme path. Unload(false) frees the bundle but keeps the
    /// loaded assets, so the returned sprite stays usable.
    /// </summary>
    public static Sprite LoadThemeSprite(int themeId)
    {
        String bundlePath = GetFilesPersistentPath(themeId);
        AssetBundle theme = AssetBundle.LoadFromFile(bundlePath);
        Sprite sprite = theme.LoadAsset<Sprite>("b" + themeId);
        theme.Unload(false);
        return sprite;
    }

    /// <summary>
    /// On Android this takes the path of the activity's getFilesDir through JNI; other platforms
    /// use Application.persistentDataPath.
    /// </summary>
    private static string persistentDataPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                return currentActivity.Call<AndroidJavaObject>("getFilesDir").Call<string>("getPath");
            }

            return Application.persistentDataPath;
        }
    }

    private static String GetFilesPersistentPath(int id)
    {
        // For id 12 this combines the base path with "theme/12".
        return Path.Combine(persistentDataPath, "theme/" + id);
    }

    /// <summary>
    /// Builds one ThemeItem per sheet row, reading id, coin, unlock_level and type.
    /// </summary>
    private static List<ThemeItem> LoadItems(string sheet)
    {
        List<ThemeItem> itemList = new List<ThemeItem>();

        JSONArray config = ResourceManager.LoadSheet(sheet);

        for (int i = 0; i < config.Count; i++)
        {
            ThemeItem item = new ThemeItem();
            item.id = config[i]["id"].AsInt;
            item.coin = config[i]["coin"].AsInt;
            item.unlockLevel = config[i]["unlock_level"].AsInt;
            item.type = config[i]["type"].AsInt;

            itemList.Add(item);

        }

        return itemList;
    }
}

/// <summary>
/// Empty class with no members.
/// </summary>
public class ThemePathUtils
{
}
