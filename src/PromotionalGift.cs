/*
 * Downloads, verifies and serves a time-limited promotional gift. A config string given to
 * OnGetPromotionalGiftConfig, either replayed from the cache by GetConfig or passed in by a
 * caller, is saved and parsed into the static one-element arrays and the start and end times.
 * While the offer window is current, the gift's asset bundle is then MD5-checked on a worker
 * thread. Missing or mismatched files are downloaded by a coroutine and rechecked in rounds until
 * they match or the retry limit is hit, and only then does IsReady turn true and a minute ticker
 * start. Worker-thread results return through MainThreadHandler before Unity objects are touched,
 * and registered listeners receive a time state after each parse, on readiness and every minute.
 */
using System;
using System.IO;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class PromotionalGift : MonoBehaviour{
	private const bool PROMOTIONAL_LOG_OPEN = false;

	public const string CONFIG_NAME = "gift_activity";

	public const string DIR_NAME = "PromotionalGift";

	/// <summary>
	/// Lowest stored "unlocked_level_id" at which ActiveShowPromotionalGiftDialogFirstOpen may pop
	/// the dialog.
	/// </summary>
	public const int SHOW_PROMOTIONAL_DIALOG_FIRST_OPEN_LEVEL_MIN = 8;	

	/// <summary>
	/// Caps failed download rounds over the object's lifetime; tryGetConfigCount is reset only in
	/// Awake.
	/// </summary>
	private const int GET_CONFIG_COUNT_LIMIT = 5;

	/// <summary>
	/// The TIME_ values are what listeners receive: TIME_NULL after a parse or on readiness, then
	/// TIME_UP or TIME_DOING from the minute ticker.
	/// </summary>
	public const int TIME_NULL = -1;

	public const int TIME_UP = 0;

	public const int TIME_DOING = 1;

    /// <summary>
    /// Parallel arrays filled by ParseConfigJSON with one element each; index i of file names, URLs
    /// and MD5s must describe the same file for the check and download loops.
    /// </summary>
    public static string[] m_FileNames;

	public static string[] m_Urls;

	public static string[] m_Md5;

	public static string[] m_SkuId;

    public static string[] m_Remove;

    public static string[] m_CoinAdd;

    public static string[] m_GiftId;    

    /// <summary>
    /// Last parsed config, read again by the Load* methods for the prefab names.
    /// </summary>
    private static JSONNode configJson;

	private static PromotionalGift sInstance;

    private string persistentDataPath;

	private int tryGetConfigCount;

	/// <summary>
	/// Both stay DateTime.MinValue until a config is parsed, so IsInValidTime is false before then
	/// because now is later than the end bound.
	/// </summary>
	public static DateTime m_StartTime { get; private set; }

	public static DateTime m_EndTime { get; private set; }

	/// <summary>
	/// Inclusive at both ends and based on local time: with a start of 10:00 and an end of 18:00 it
	/// is true at exactly 18:00 and false a tick later.
	/// </summary>
	public static bool IsInValidTime{
		get {
			DateTime now = DateTime.Now;
			return (now.CompareTo (PromotionalGift.m_StartTime) >= 0) && (now.CompareTo (PromotionalGift.m_EndTime) <= 0);
		}
	}

	/// <summary>
	/// Walked with foreach in three places, so a listener must not add or remove listeners while it
	/// is being called, or the enumeration throws.
	/// </summary>
	private static List<OnPromotionalGiftUpdateMethod> mPromotionalGiftUpdateListeners = new List<OnPromotionalGiftUpdateMethod>();

	public  delegate void OnPromotionalGiftUpdateMethod(int timeState);

    public static void CheckGiftConfig(GameMain gameMain)
    {
		MainThreadHandler mainThreadHandler = MainThreadHandler.Instance;
        PromotionalGift.getInstance().GetConfig(PromotionalGift.CONFIG_NAME, gameMain);
    }

	/// <summary>
	/// Set once all files match their MD5; after that GetConfig returns early, so later configs are
	/// not requested for the rest of the run.
	/// </summary>
	private static bool m_IsReady = false;

	/// <summary>
	/// Lets the first-open dialog appear at most once per run; Awake clears it.
	/// </summary>
	private static bool isActiveShownPromotionalGift = false;

	public GameMain m_GameMain;

	/// <summary>
	/// Keeps the first instance as a scene-persistent singleton and removes only the component from
	/// any later one. It also resolves the storage root (the Android files directory through JNI,
	/// otherwise Unity's persistent data path) and creates the gift folder under it.
	/// </summary>
	private void Awake(){
		if (PromotionalGift.sInstance == null) {
			PromotionalGift.sInstance = this;
			DontDestroyOnLoad (this);
			tryGetConfigCount = 0;

			if (persistentDataPath == null)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    persistentDataPath = jo.Call<AndroidJavaObject>("getFilesDir").Call<string>("getPath");
                }
                else
                {
                    persistentDataPath = Application.persistentDataPath;
                }
            }

			string dirPath = Path.Combine (persistentDataPath, DIR_NAME);
			if (!Directory.Exists (dirPath)) {
				Directory.CreateDirectory (dirPath);
				Log ("PromotionalGift : create dir = " + dirPath);
			}

			isActiveShownPromotionalGift = false;
		} else {
			Destroy (this);
		}
	}

	public static bool IsReady(){
		return PromotionalGift.m_IsReady;
	}

	public static bool CanShow(){
		if (!IsReady ()) {
			return false;
		} else {
			bool canShow = !IsBuyed ();
			canShow = canShow && IsInValidTime;
			return canShow;
		}
	}

	/// <summary>
	/// Compares the stored last-purchased gift name with the current gift id, so a config carrying
	/// a new gift id makes the offer buyable again; a null parsed id counts as not bought.
	/// </summary>
	public static bool IsBuyed(){
        if (PromotionalGift.m_GiftId [0] == null)
            return false;

        GameData instance = GameData.GetInstance ();
        string tempName = instance.GetString("last_promotional_gift_last_buy_name", string.Empty);
        Log(string.Concat("PromotionalGift : IsBuyed -> lastBuyGiftName = " ,tempName));
        Log(string.Concat("PromotionalGift : IsBuyed -> m_GiftId[0] = ",PromotionalGift.m_GiftId[0]));
        Log(string.Concat("PromotionalGift : IsBuyed -> lastBuyGiftName == m_GiftId[0] , is",tempName == PromotionalGift.m_GiftId[0]));

        return tempName == PromotionalGift.m_GiftId [0];
	}

	/// <summary>
	/// AddComponent runs Awake at once on the new object, so sInstance is already set when it is
	/// returned.
	/// </summary>
	public static PromotionalGift getInstance(){
		if (PromotionalGift.sInstance == null) {
			GameObject g = new GameObject (DIR_NAME);
			g.AddComponent<PromotionalGift> ();
		}
		return PromotionalGift.sInstance;
	}

	private string GetConfigPersistentPath(string configName){
		string dirPath = Path.Combine (persistentDataPath, DIR_NAME);
		return CombineInside (dirPath, configName);
	}

	private string GetFilesPersistentPath(string configName, string fileName){
		string dirPath = GetConfigPersistentPath (configName);
		return CombineInside (dirPath, fileName);
	}

	/// <summary>
	/// Resolves both paths and requires the combined one to start with the folder plus a separator.
	/// For a folder /a/PromotionalGift, the name "../x" resolves to /a/x and throws, and the added
	/// separator stops a sibling such as /a/PromotionalGiftX from passing. The unresolved combined
	/// path is returned.
	/// </summary>
	private static string CombineInside(string dirPath, string name){
		string basePath = Path.GetFullPath (dirPath).TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath (Path.Combine (dirPath, name));
		if (!fullPath.StartsWith (basePath, StringComparison.Ordinal)) {
			throw new ArgumentException ("Path is outside of " + dirPath + ": " + name);
		}
		return Path.Combine (dirPath, name);
	}

	/// <summary>
	/// Always opens the bundle named by the first file name under the CONFIG_NAME folder, where the
	/// download rounds write. Unloading with false releases the bundle but keeps the returned
	/// prefab usable.
	/// </summary>
	private GameObject LoadGameObject(string assetName){
		AssetBundle asset = AssetBundle.LoadFromFile (GetFilesPersistentPath (  PromotionalGift.CONFIG_NAME, PromotionalGift.m_FileNames[0]));
		GameObject prefab = asset.LoadAsset<GameObject>(assetName);
		asset.Unload (false);
		return prefab;
	}

	public GameObject LoadPromotionalGiftEntrancePrefab(){
		GameObject prefab = LoadGameObject(configJson ["AssetBundle"].AsObject ["gift_entrance"].AsObject["prefab_name"]);
		refreshEntranceTimeLeft (prefab);
        return prefab;
    }

	public GameObject LoadPromotionalGiftDialogPrefab(){
		GameObject prefab = LoadGameObject(configJson ["AssetBundle"].AsObject ["gift_dialog"].AsObject["prefab_name"]);
		refreshDialogTimeLeft (prefab);
		return prefab;
    }

    public GameObject LoadPromotionalGiftShopItemPrefab(){
		GameObject prefab = LoadGameObject(configJson ["AssetBundle"].AsObject ["gift_shop_item"].AsObject["prefab_name"]);
		if (prefab != null)	 {
			refreshShopItemTimeLeft (prefab);
		}

        return prefab;
    }

	/// <summary>
	/// With 2 days 5 hours left the text is "2D 5H"; once the end time has passed it is cleared.
	/// </summary>
	private void refreshEntranceTimeLeft(GameObject prefab){
		TimeSpan currentTime = PromotionalGift.m_EndTime - DateTime.Now;
		string timeInfo = string.Empty;
		if (currentTime >= TimeSpan.Zero) {
			timeInfo += currentTime.Days + "D" + " " + currentTime.Hours + "H";
		}

        SceneUtil.SetText(SceneUtil.FindChild (prefab, "time_text"), timeInfo);
	}

	/// <summary>
	/// With more than a day left it shows days and hours, e.g. "OFFER ENDS IN: 2D, 5H"; under a day
	/// it switches to hours and minutes, e.g. "3H, 20M", and turns the timer white.
	/// </summary>
	private void refreshDialogTimeLeft(GameObject prefab){
		if (prefab == null) {
			return;
		}
		TimeSpan currentTime = PromotionalGift.m_EndTime - DateTime.Now;
		string timeInfo = "OFFER ENDS IN: " ;
		if (currentTime.Days > 0) {
			timeInfo += currentTime.Days + "D" + ", " + currentTime.Hours + "H";
		} else {
			timeInfo += currentTime.Hours + "H" + ", " + currentTime.Minutes + "M";
			SceneUtil.SetColor (SceneUtil.FindChild (prefab, "timer"), Color.white);
		}
        SceneUtil.SetText(SceneUtil.FindChild (prefab, "timer"), timeInfo);
	}

	/// <summary>
	/// Same format and colour switch as the dialog timer, written to the lv1_time_text child.
	/// </summary>
	private void refreshShopItemTimeLeft(GameObject prefab){
		TimeSpan currentTime = PromotionalGift.m_EndTime - DateTime.Now;
		string timeInfo = "OFFER ENDS IN: " ;
		if (currentTime.Days > 0) {
			timeInfo += currentTime.Days + "D" + ", " + currentTime.Hours + "H";
		} else {
			timeInfo += currentTime.Hours + "H" + ", " + currentTime.Minutes + "M";
			SceneUtil.SetColor (SceneUtil.FindChild (prefab, "lv1_time_text"), Color.white);
		}
        SceneUtil.SetText(SceneUtil.FindChild (prefab, "lv1_time_text"), timeInfo);
	}

	/// <summary>
	/// Otherwise the remote request is started and any cached config is processed at once through
	/// the same handler, so assets can be verified without waiting for a reply.
	/// </summary>
	public void GetConfig(string configName, GameMain gameMain){
        if (PromotionalGift.m_IsReady)
            return;

        Log("PromotionalGift：开始请求配置");

        this.m_GameMain = gameMain;
		AppUtils.GetPromotionalGiftConfig (configName);	

		GetCacheConfig ();
	}

	/// <summary>
	/// Expects "name,json": the text before the first comma names the config folder and file, and
	/// the rest is the JSON. A string without a comma makes Substring throw. The whole string is
	/// cached first so the next start can replay it.
	/// </summary>
	public void OnGetPromotionalGiftConfig(string config){

        Log("PromotionalGift : OnGetPromotionalGiftConfig, config = " + config);
        if (config != null)
        {
			GameData instance = GameData.GetInstance ();
			instance.SetString ("promotiuonal_gift_confid_cache", config);

			int pos = config.IndexOf (',');
			string fileName = config.Substring (0, pos);
			string configContent = config.Substring (pos + 1);

			string filePath = GetFilesPersistentPath (fileName, fileName);
			// A plain file sitting at the folder path is deleted so the folder can be created
			// there.
			if (File.Exists (GetConfigPersistentPath (fileName))) {
				File.Delete (GetConfigPersistentPath (fileName));
			}
			if (!Directory.Exists (GetConfigPersistentPath (fileName))) {
				Directory.CreateDirectory (GetConfigPersistentPath (fileName));
			}

			// The config is written on a worker thread while parsing goes on at once, so the file
			// may not exist yet when the next steps run.
			ThreadPool.QueueUserWorkItem(delegate(object state) {
				File.WriteAllText (filePath, configContent);
			});
			ParseConfigJSON (configContent);

			// Assets are checked only while the offer window is current; outside it, this call
			// does not lead to readiness.
			if (IsInValidTime) {
				// The built paths are discarded; the calls matter only because CombineInside
				// throws if a listed file name would land outside either folder.
				foreach (string assetFileName in PromotionalGift.m_FileNames) {
					GetFilesPersistentPath (fileName, assetFileName);
					GetFilesPersistentPath (PromotionalGift.CONFIG_NAME, assetFileName);
				}
				// This first check looks in the folder named by the config prefix. Every download
				// and recheck after it uses CONFIG_NAME, which is also where LoadGameObject reads.
				CheckAssetsAsync (fileName, PromotionalGift.m_FileNames, PromotionalGift.m_Md5, new Action<int[]> (this.OnAssetsChecked));                
			}
        }
    }

	/// <summary>
	/// Hashes each file on the thread pool and collects the index of every file that is missing or
	/// whose MD5 differs, e.g. [0] for a one-file gift with a stale bundle. The list reaches
	/// onFinish on the main thread, since the callbacks go on to start coroutines.
	/// </summary>
	public void CheckAssetsAsync(string configName, string[] fileNames, string[] md5, Action<int[]> onFinish)
	{
		PromotionalGift.Log (string.Concat ("PromotionalGift：CheckAssetsAsync, configName = " , configName));
		ThreadPool.QueueUserWorkItem ((object state) => {
			List<int> list = new List<int> ();
			for (int i = 0; i < fileNames.Length; i++) {
				string filePath = this.GetFilesPersistentPath (configName, fileNames [i]);
				bool exists = File.Exists (filePath);
				string realMd5 = string.Empty;
				if (exists) {
					realMd5 = FileUtils.GetFileMD5 (filePath);
				}
				PromotionalGift.Log("PromotionalGift：CheckAssetsAsync, filePath = " + filePath + "\nexists = " + exists + "\nrealMd5 = " + realMd5 + "\nmd5 = " + md5[i] + " md5Match=" + (realMd5 == md5[i])) ;
				if (!exists || realMd5 != md5 [i]) {
					list.Add (i);
				}
			}
			int[] completes = list.ToArray ();
			MainThreadHandler.Instance.Enqueue (delegate {
				onFinish (completes);
			});
		});
	}

	private void OnAssetsChecked(int[] incompletes)
	{
		this.OnAssetsDownloadFinish (incompletes);
	}

	/// <summary>
	/// At most GET_CONFIG_COUNT_LIMIT (5) download rounds run. The first empty array
	/// marks the gift ready, tells listeners -1, and starts the minute ticker.
	/// </summary>
	private void OnAssetsDownloadFinish(int[] incompletes){
		// Because of the short-circuit, the counter rises only on a failed check. If a bundle
		// keeps failing, checks return [0] and rounds run at counts 1 to 5, and the sixth failure
		// reaches the log branch.
		if (incompletes.Length > 0 && ++tryGetConfigCount <= GET_CONFIG_COUNT_LIMIT ) {
			// Each round's files are hashed again before the gift counts as ready.
			DownloadFilesAsync (PromotionalGift.CONFIG_NAME, PromotionalGift.m_FileNames, PromotionalGift.m_Urls, delegate {
				CheckAssetsAsync (PromotionalGift.CONFIG_NAME, PromotionalGift.m_FileNames, PromotionalGift.m_Md5, new Action<int[]> (this.OnAssetsDownloadFinish));
			});
		} else {
			if (incompletes.Length > 0) {
				PromotionalGift.Log (string.Concat ("PromotionalGift: failed to download all files, incompletes.Length=", incompletes.Length));
			} else if (!PromotionalGift.m_IsReady) {
				PromotionalGift.m_IsReady = true;
				foreach (OnPromotionalGiftUpdateMethod deleg in mPromotionalGiftUpdateListeners)
				{
					deleg.Invoke (TIME_NULL);
				}
				StartCoroutine (FlushTimeText());
			}
		}
	}

	public void DownloadFilesAsync(string configName, string[] fileNames, string[] urls, Action<int[]> onFinish)
	{
		PromotionalGift.Log (string.Concat ("PromotionalGift：DownloadFilesAsync, configName = ", configName));
		base.StartCoroutine (this.DownloadFilesImpl (configName, fileNames, urls, onFinish));
	}

	/// <summary>
	/// Downloads one URL at a time. A failed download records its index and counts at once, while a
	/// successful one counts only after its bytes are written and the count is bumped on the main
	/// thread. onFinish fires when the count equals the number of file names. For one file, success
	/// gives [] after the write and an error gives [0].
	/// </summary>
	private IEnumerator DownloadFilesImpl(string configName, string[] fileNames, string[] urls, Action<int[]> onFinish)
	{
		int counter = 0;
		List<int> rets = new List<int> ();
		for (int i = 0; i < urls.Length; i++) {
			WWW www = new WWW (urls [i]);
			Log( string.Concat( "PromotionalGift：开始下载AssetBundle资源， urls= " , urls [i] ));
			yield return www;
			byte[] data = www.bytes;
			if (string.IsNullOrEmpty (www.error)) {
				Log (string.Concat ("PromotionalGift：AssetBundle资源下载完成， urls= " , urls [i]));
				// The success path hands on the failures recorded before this file, captured at
				// this point.
				int[] filesArray = rets.ToArray ();
				int filesCount = fileNames.Length;
				this.WriteFileAsync (this.GetFilesPersistentPath (configName, fileNames [i]), data, delegate() {
					MainThreadHandler.Instance.Enqueue (delegate {
						counter++;
						PromotionalGift.Log (string.Concat ("PromotionalGift：counter = ", counter, ", files count = ", filesCount));
						if (counter == filesCount) {
							onFinish (filesArray);
						}
					});
				});
			} else {				
				Log ("PromotionalGift：下载AssetBundle资源出错, error: " + www.error);
				rets.Add (i);
				counter++;
				PromotionalGift.Log (string.Concat ("PromotionalGift：counter = ", counter, ", files count = ", fileNames.Length));
				if (counter == fileNames.Length) {
					onFinish (rets.ToArray ());
				}
			}
			www.Dispose ();
		}
	}

	/// <summary>
	/// onFinish runs on the worker thread, which is why DownloadFilesImpl moves its counting back
	/// through MainThreadHandler.
	/// </summary>
	private void WriteFileAsync(string filePath, byte[] data, Action onFinish)
	{
		ThreadPool.QueueUserWorkItem (delegate(object state) {
			File.WriteAllBytes (filePath, data);
			PromotionalGift.Log ("PromotionalGift：finish write file");
			onFinish ();
		});
	}

	/// <summary>
	/// Shows the dialog only when the gift is ready, at level 8 or above and not already bought,
	/// and then only once per run; the result tells whether it was shown.
	/// </summary>
	public bool ActiveShowPromotionalGiftDialogFirstOpen(){		
		if (!IsReady ()) {
			return false;
		}
		GameData gameDataInstance = GameData.GetInstance ();
		int unlockedLevelId = gameDataInstance.GetInt ("unlocked_level_id");
		if (unlockedLevelId < SHOW_PROMOTIONAL_DIALOG_FIRST_OPEN_LEVEL_MIN)
			return false;
		if (IsBuyed ())
			return false;
		if (!isActiveShownPromotionalGift) {
			isActiveShownPromotionalGift = true;
			GiftUtil.getInstance ().ShowPromotionalGiftDialog ();
			return true;
		}
		return false;
	}

    /// <summary>
    /// DateTime.Parse throws on a bad start_time or end_time after the first arrays are already
    /// replaced; a null parse result changes nothing.
    /// </summary>
    private void ParseConfigJSON(string configContent)
    {
        configJson = JSON.Parse(configContent);
        if (configJson != null)
        {
            JSONObject assetBundle = configJson["AssetBundle"].AsObject;
			m_FileNames = new string[] {(string)assetBundle ["file_name"] };
			m_GiftId = new string[] { (string)assetBundle["gift_id"] };
			m_Urls = new string[] { (string)assetBundle["url"] };
			m_Md5 = new string[] { (string)assetBundle["md5"] };

            m_StartTime = DateTime.Parse((string)assetBundle["start_time"]);
			m_EndTime = DateTime.Parse((string)assetBundle["end_time"]);

            m_SkuId = new string[] { (string)assetBundle["sku_id"] };
            m_CoinAdd = new string[] { (string)assetBundle["add_coin"] };
            m_Remove = new string[] { (string)assetBundle["remove_ad"] };

			// The Hint section is stored as JSON text under the key PropUtil reads when a listener
			// call makes it recheck the hint price.
			string hintJson = configJson["Hint"].ToString();
            GameData gameDataInstance = GameData.GetInstance();
            gameDataInstance.SetString("hint_activity_config_cache", hintJson);

			foreach (OnPromotionalGiftUpdateMethod deleg in mPromotionalGiftUpdateListeners)
			{
				deleg.Invoke (TIME_NULL);
			}

            Log("===============PromotionalGift 配置信息 Start=================");
            Log(string.Concat("PromotionalGift: m_FileNames = " , m_FileNames [0]));            
            Log("PromotionalGift: m_GiftId = " + m_GiftId [0]);
            Log("PromotionalGift: m_Urls = " + m_Urls [0]);
            Log("PromotionalGift: m_Md5 = " + m_Md5 [0]);
            Log("PromotionalGift: m_StartTime = " + m_StartTime);
			Log("PromotionalGift: m_EndTime = " + m_EndTime);
			Log("PromotionalGift: m_SkuId = " + m_SkuId [0]);
            Log("PromotionalGift: m_CoinAdd = " + m_CoinAdd [0]);
            Log("PromotionalGift: m_Remove = " + m_Remove [0]);

            Log("PromotionalGift: hintJson = " + hintJson);
            Log("===============PromotionalGift 配置信息 End===================");

        }
    }

    private void GetCacheConfig()
	{
		GameData gameDataInstance = GameData.GetInstance ();
		string configCache = gameDataInstance.GetString ("promotiuonal_gift_confid_cache", string.Empty);
		// The key must match the one OnGetPromotionalGiftConfig writes, spelling included.
		if (configCache != string.Empty) {
			OnGetPromotionalGiftConfig (configCache);
		}
	}

	public static void AddPromotionalGiftListener(OnPromotionalGiftUpdateMethod deleg)
	{
		PromotionalGift.mPromotionalGiftUpdateListeners.Add (deleg);
	}

	public static void RemovePromotionalGiftListener(OnPromotionalGiftUpdateMethod deleg)
	{
		PromotionalGift.mPromotionalGiftUpdateListeners.Remove (deleg);
	}

	/// <summary>
	/// Every 60 seconds it tells listeners TIME_UP once the end time is reached or passed, and
	/// TIME_DOING otherwise; it stops if the ready flag is cleared.
	/// </summary>
	private IEnumerator FlushTimeText(){
		while(true){
			if (!IsReady())
				break;
			
			DateTime now = DateTime.Now;
			TimeSpan currentTime = PromotionalGift.m_EndTime - now;		
			foreach (OnPromotionalGiftUpdateMethod deleg in mPromotionalGiftUpdateListeners)
			{
				deleg.Invoke ((currentTime <= TimeSpan.Zero) ? 0 : 1);
			}
			yield return new WaitForSeconds (60);
		}
	}

	private static void Log(string msg){
	}
}
