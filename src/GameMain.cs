using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's one object: it makes the managers, keeps the layer stack, plays the sounds and
/// starts the levels.
/// Layers are children of this object named after their prefab and stay attached when closed
/// (inactive). The stack's top layer is the last child. A full layer (not a Dialog) hides the
/// layers under it; a Dialog leaves them visible.
/// </summary>
public class GameMain : MonoBehaviour {
	/// <summary>
	/// Seconds after a push until the layer gets OnEnterAnimationEnd.
	/// </summary>
	public const float ENTER_ANIMATION_TIME = 0.3f;
	/// <summary>
	/// Seconds the start-game ad may take to load before it is given up.
	/// </summary>
	public const float START_AD_WAIT_TIME = 5f;
	private const string SIGN_IN_SHOW_DAYHASH = "sign_in_show_dayhash";

	public static AudioSource m_BgmAudioSource;
	public static AudioSource m_SoundAudioSource;

	public AdManager m_AdManager;

	private List<LayerMain> mLayers = new List<LayerMain>();
	private int mBannerHeight;
	private bool mStartDialogsClosed;

	void Awake() {
		GameData data = GameData.GetInstance();
		GameDataUpdater.CheckGameDataVersionUpdate();
		LevelManager.LoadLevelFinished();
		// SettingsMain stores its "close" flags under these keys.
		SettingsMain.closeSound = data.GetBool(KeyDef.GD_SOUND_CLOSE);
		SettingsMain.closeMusic = data.GetBool(KeyDef.GD_MUSIC_CLOSE);

		m_BgmAudioSource = gameObject.AddComponent<AudioSource>();
		m_BgmAudioSource.loop = true;
		m_SoundAudioSource = gameObject.AddComponent<AudioSource>();

		// Known before AdManager's first ad requests, which BillingManager.Start would set too late.
		BillingManager.m_RemovedAd = data.GetBool(KeyDef.GD_REMOVE_ADS);
		BillingManager billingManager = new GameObject("BillingManager").AddComponent<BillingManager>();
		billingManager.m_GameMain = this;
		m_AdManager = new GameObject("AdManager").AddComponent<AdManager>();
		m_AdManager.m_GameMain = this;
		new GameObject("ThemeManager").AddComponent<ThemeManager>().m_GameMain = this;
		PropUtil.getInstance();
		GiftUtil.getInstance().m_GameMain = this;
		PromotionalGift.getInstance().m_GameMain = this;

		AdManager.AddADUpdateListener(OnADUpdate);
		PromotionalGift.AddPromotionalGiftListener(OnPromotionalGiftUpdate);
	}

	void Start() {
		PushLayer(LayerDef.LAYER_HOME);
		BillingManager.CheckSubsReward(this);
		PromotionalGift.CheckGiftConfig(this);
		Dialog signIn = null;
		GameData data = GameData.GetInstance();
		// Once a day: closing the dialog without the reward also counts as shown.
		if (!HasSignedInToday() && data.GetInt(SIGN_IN_SHOW_DAYHASH) != PropUtil.GetTodayHash()) {
			data.SetInt(SIGN_IN_SHOW_DAYHASH, PropUtil.GetTodayHash());
			signIn = SignInDialog.ShowSigninRewardDialog(this, OnStartDialogClosed);
		}
		if (signIn == null) {
			OnStartDialogClosed();
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			LayerMain top = GetTopLayer();
			if (top != null) {
				top.OnBackPressed();
			}
		}
	}

	void OnDestroy() {
		AdManager.RemoveADUpdateListener(OnADUpdate);
		PromotionalGift.RemovePromotionalGiftListener(OnPromotionalGiftUpdate);
	}

	/// <summary>
	/// The gift becoming ready (-1) after the start dialogs closed opens its dialog then.
	/// </summary>
	private void OnPromotionalGiftUpdate(int timeState) {
		if (timeState == PromotionalGift.TIME_NULL && mStartDialogsClosed) {
			PromotionalGift.getInstance().ActiveShowPromotionalGiftDialogFirstOpen();
		}
	}

	private bool HasSignedInToday() {
		System.DateTime now = System.DateTime.Now;
		// The "yyyy-MM-dd" layout SignInDialog stores.
		string today = string.Format("{0:D}-{1:D2}-{2:D2}", now.Year, now.Month, now.Day);
		return GameData.GetInstance().GetString(KeyDef.GD_LAST_SIGN_IN_REWARD_TIME) == today;
	}

	/// <summary>
	/// After the daily sign-in (or at once without it): the subscription offer once a day, or else
	/// the start-game ad; then the promotional gift.
	/// </summary>
	private void OnStartDialogClosed() {
		GameData data = GameData.GetInstance();
		int today = PropUtil.GetTodayHash();
		if (AppUtils.isSubsShowUpOnStart() && !BillingManager.IsInSubsciption()
				&& data.GetInt(KeyDef.GD_LAST_SUBS_SHOW_DAYHASH) != today) {
			data.SetInt(KeyDef.GD_LAST_SUBS_SHOW_DAYHASH, today);
			// Closing it from this entrance shows the start-game ad.
			PushLayer(LayerDef.DIALOG_SUBSCRIPTION,
				Message.Obtain(MsgCode.MSG_TO_SUBSCRIPTION_ENTRANCE, SubscriptionMain.MAIN_ENTRANCE, 0, null));
		} else {
			ShowStartGameFullScreen();
		}
		mStartDialogsClosed = true;
		PromotionalGift.getInstance().ActiveShowPromotionalGiftDialogFirstOpen();
	}

	/// <summary>
	/// Shows the start-game ad once it has loaded, waiting up to START_AD_WAIT_TIME for it.
	/// AdManager applies its level and paid-user gates.
	/// </summary>
	public void ShowStartGameFullScreen() {
		StartCoroutine(WaitAndShowStartGameFullScreen());
	}

	private IEnumerator WaitAndShowStartGameFullScreen() {
		float endTime = Time.time + START_AD_WAIT_TIME;
		while (!AdManager.isStartGameFullScreenReady && Time.time < endTime) {
			yield return null;
		}
		if (AdManager.isStartGameFullScreenReady) {
			AdManager.isStartGameFullScreenReady = false;
			AdManager.ShowFullScreenAd(AdManager.AD_START_GAME_FULL_SCREEN);
		}
	}

	/// <summary>
	/// Banner events give the layers the banner's height, 0 when it closes; video events are not
	/// for them.
	/// </summary>
	private void OnADUpdate(int rewardVideoState, int bannerState, int bannerSize) {
		if (bannerState == AdManager.BANNER_STATE_CLOSE) {
			SetBannerHeight(0);
		} else if (bannerState == AdManager.BANNER_STATE_SHOW && bannerSize >= 0) {
			SetBannerHeight(bannerSize);
		}
	}

	private void SetBannerHeight(int height) {
		mBannerHeight = height;
		foreach (LayerMain layer in GetAttachedLayers()) {
			layer.OnBannerChange(height);
		}
	}

	#region sound
	/// <summary>
	/// Loops the music Sound/name unless music is off; the playing one goes on undisturbed.
	/// </summary>
	public static void PlayBgm(string name) {
		if (m_BgmAudioSource == null || SettingsMain.closeMusic) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
		if (clip == null) {
			return;
		}
		if (m_BgmAudioSource.clip == clip && m_BgmAudioSource.isPlaying) {
			return;
		}
		m_BgmAudioSource.clip = clip;
		m_BgmAudioSource.loop = true;
		m_BgmAudioSource.Play();
	}

	/// <summary>
	/// Plays the effect Sound/name once unless sound is off.
	/// </summary>
	public static void PlaySound(string name) {
		if (m_SoundAudioSource == null || SettingsMain.closeSound) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
		if (clip != null) {
			m_SoundAudioSource.PlayOneShot(clip);
		}
	}
	#endregion

	#region levels
	/// <summary>
	/// Records levelId as finished (never lowering the count), unlocks the next one and starts the
	/// rate-guide clock once the rate-guide level is reached.
	/// </summary>
	public void OnCompleteLevel(int levelId) {
		GameData data = GameData.GetInstance();
		int finished = Mathf.Max(data.GetInt(KeyDef.GD_LEVEL_FINISH), levelId);
		data.SetInt(KeyDef.GD_LEVEL_FINISH, finished);
		LevelManager.sLevelFinished = finished;
		data.SetInt(KeyDef.GD_UNLOCKED_LEVEL_ID, levelId + 1);
		if (levelId >= PlayerGuide.GUIDE_RATE && data.GetLong(KeyDef.GD_GUIDE_RATE_START_TIME) == 0) {
			data.SetLong(KeyDef.GD_GUIDE_RATE_START_TIME, TimeUtil.GetCurrentTimeStamp());
		}
	}

	/// <summary>
	/// Goes back to Home and opens the level after the finished ones on the Crossword layer; the
	/// level the Crossword layer still holds goes on where it was left.
	/// </summary>
	public void PlayNextLevel() {
		LevelManager.LoadLevelFinished();
		int next = LevelManager.sLevelFinished + 1;
		if (next > LevelManager.mAllLevelConfigs.Count) {
			GeneralDialog.ShowGeneralDialog("ComingSoonDialog", this, delegate(Dialog dialog, GameObject go) {
				dialog.Dismiss();
			});
			return;
		}
		LayerMain attached = FindAttachedLayer(LayerDef.LAYER_CROSSWORD);
		CrosswordMain crossword = attached as CrosswordMain;
		bool resume = crossword != null && crossword.GetCurrentLevelId() == next;
		PopToLayer(LayerDef.LAYER_HOME);
		PushLayer(LayerDef.LAYER_CROSSWORD, Message.Obtain(
			resume ? MsgCode.MSG_RESUME_CROSSWORD : MsgCode.MSG_START_CROSSWORD, next, 0, null));
	}
	#endregion

	#region layers
	public LayerMain GetTopLayer() {
		Prune();
		return mLayers.Count > 0 ? mLayers[mLayers.Count - 1] : null;
	}

	/// <summary>
	/// The layer directly under the top one; null when there is none.
	/// </summary>
	public LayerMain GetUnderLayer() {
		Prune();
		return mLayers.Count > 1 ? mLayers[mLayers.Count - 2] : null;
	}

	public bool IsLayerAttached(string layerName) {
		return FindAttachedLayer(layerName) != null;
	}

	/// <summary>
	/// Shows the layer of that name on top, loading it from ResourceDef.LAYER_DIR when none is
	/// attached, then hands it msg.
	/// </summary>
	public void PushLayer(string layerName, Message msg = null) {
		LayerMain layer = FindAttachedLayer(layerName);
		if (layer == null) {
			GameObject prefab = ResourceManager.LoadPrefab(ResourceDef.LAYER_DIR + layerName, false);
			if (prefab == null) {
				Debug.LogError("Layer not found: " + layerName);
				return;
			}
			layer = AttachLayer(prefab, layerName);
			if (layer == null) {
				return;
			}
		}
		layer.m_GameMain = this;
		ShowOnTop(layer);
		if (msg != null) {
			layer.HandleMessage(msg);
		}
	}

	/// <summary>
	/// Shows an instance of prefab on top (the attached one of that name if there is one) and
	/// returns its layer; null when the prefab has no LayerMain. Start runs on a later frame.
	/// </summary>
	public LayerMain AddLayer(GameObject prefab) {
		if (prefab == null) {
			return null;
		}
		LayerMain layer = FindAttachedLayer(prefab.name);
		if (layer == null) {
			layer = AttachLayer(prefab, prefab.name);
			if (layer == null) {
				return null;
			}
		}
		layer.m_GameMain = this;
		ShowOnTop(layer);
		return layer;
	}

	/// <summary>
	/// Closes the top layer; closing the last one quits the game.
	/// </summary>
	public void PopLayer() {
		LayerMain top = GetTopLayer();
		if (top != null) {
			PopLayer(top);
		}
	}

	/// <summary>
	/// Closes layer wherever it is in the stack; nothing happens when it is not open. Closing the
	/// last layer quits the game instead, through the quit ad when one can be shown.
	/// </summary>
	public void PopLayer(LayerMain layer) {
		Prune();
		int index = mLayers.IndexOf(layer);
		if (index < 0) {
			return;
		}
		if (mLayers.Count == 1) {
			QuitGame();
			return;
		}
		LayerMain oldTop = GetTopLayer();
		mLayers.RemoveAt(index);
		CloseLayer(layer);
		UpdateLayers(null, oldTop);
	}

	/// <summary>
	/// Closes the layers above the one of that name; pushes it when it is not open.
	/// </summary>
	public void PopToLayer(string layerName) {
		Prune();
		int index = mLayers.FindLastIndex(delegate(LayerMain layer) {
			return layer.name == layerName;
		});
		if (index < 0) {
			PushLayer(layerName);
			return;
		}
		if (index == mLayers.Count - 1) {
			return;
		}
		LayerMain oldTop = GetTopLayer();
		List<LayerMain> closed = mLayers.GetRange(index + 1, mLayers.Count - index - 1);
		mLayers.RemoveRange(index + 1, closed.Count);
		for (int i = closed.Count - 1; i >= 0; i--) {
			CloseLayer(closed[i]);
		}
		UpdateLayers(null, oldTop);
	}

	/// <summary>
	/// Closes every open dialog.
	/// </summary>
	public void DismissDialogs() {
		Prune();
		LayerMain oldTop = GetTopLayer();
		List<LayerMain> closed = mLayers.FindAll(delegate(LayerMain layer) {
			return layer is Dialog;
		});
		if (closed.Count == 0) {
			return;
		}
		mLayers.RemoveAll(delegate(LayerMain layer) {
			return layer is Dialog;
		});
		for (int i = closed.Count - 1; i >= 0; i--) {
			CloseLayer(closed[i]);
		}
		UpdateLayers(null, oldTop);
	}

	/// <summary>
	/// Hands msg to the attached layer of that name.
	/// </summary>
	public void DispatchMessage(string layerName, Message msg) {
		LayerMain layer = FindAttachedLayer(layerName);
		if (layer != null && msg != null) {
			layer.HandleMessage(msg);
		}
	}

	private LayerMain FindAttachedLayer(string layerName) {
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child.name == layerName) {
				LayerMain layer = child.GetComponent<LayerMain>();
				if (layer != null) {
					return layer;
				}
			}
		}
		return null;
	}

	private List<LayerMain> GetAttachedLayers() {
		List<LayerMain> layers = new List<LayerMain>();
		for (int i = 0; i < transform.childCount; i++) {
			LayerMain layer = transform.GetChild(i).GetComponent<LayerMain>();
			if (layer != null) {
				layers.Add(layer);
			}
		}
		return layers;
	}

	private LayerMain AttachLayer(GameObject prefab, string layerName) {
		GameObject go = Instantiate(prefab, transform);
		go.name = layerName;
		LayerMain layer = go.GetComponent<LayerMain>();
		if (layer == null) {
			Debug.LogError("No LayerMain on " + layerName);
			Destroy(go);
			return null;
		}
		layer.m_GameMain = this;
		if (mBannerHeight > 0) {
			layer.OnBannerChange(mBannerHeight);
		}
		return layer;
	}

	private void ShowOnTop(LayerMain layer) {
		LayerMain oldTop = GetTopLayer();
		mLayers.Remove(layer);
		mLayers.Add(layer);
		UpdateLayers(layer, oldTop);
	}

	private void CloseLayer(LayerMain layer) {
		if (layer.gameObject.activeSelf) {
			layer.OnHide();
			layer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the top layer and the layers under it down to the first full layer, and hides the
	/// rest. The pushed layer and each layer coming out from under a full layer get OnShow; a top
	/// layer that stayed visible while the one above it closed gets OnTranslucentShow. The hooks
	/// run once every object is in place.
	/// </summary>
	private void UpdateLayers(LayerMain pushed, LayerMain oldTop) {
		Prune();
		int firstShown = mLayers.Count - 1;
		while (firstShown > 0 && mLayers[firstShown] is Dialog) {
			firstShown--;
		}
		List<LayerMain> hidden = new List<LayerMain>();
		List<LayerMain> shown = new List<LayerMain>();
		for (int i = 0; i < mLayers.Count; i++) {
			LayerMain layer = mLayers[i];
			bool active = layer.gameObject.activeSelf;
			if (i < firstShown) {
				if (active) {
					hidden.Add(layer);
				}
			} else if (!active || layer == pushed) {
				shown.Add(layer);
			}
			layer.transform.SetAsLastSibling();
		}
		LayerMain top = mLayers.Count > 0 ? mLayers[mLayers.Count - 1] : null;
		bool translucent = top != null && top != pushed && top != oldTop && top.gameObject.activeSelf;
		for (int i = hidden.Count - 1; i >= 0; i--) {
			CloseLayer(hidden[i]);
		}
		foreach (LayerMain layer in shown) {
			layer.gameObject.SetActive(true);
		}
		foreach (LayerMain layer in shown) {
			layer.OnShow();
		}
		if (translucent) {
			top.OnTranslucentShow();
		}
		if (pushed != null) {
			StartCoroutine(EnterAnimationEnd(pushed));
		}
	}

	private IEnumerator EnterAnimationEnd(LayerMain layer) {
		yield return new WaitForSeconds(ENTER_ANIMATION_TIME);
		if (layer != null && layer.gameObject.activeInHierarchy) {
			layer.OnEnterAnimationEnd();
		}
	}

	/// <summary>
	/// Forgets layers destroyed behind the stack's back.
	/// </summary>
	private void Prune() {
		mLayers.RemoveAll(delegate(LayerMain layer) {
			return layer == null;
		});
	}

	private void QuitGame() {
		if (AdManager.canShowQuitGameFullScreen()) {
			// AdManager quits when the quit ad closes.
			AdManager.ShowFullScreenAd(AdManager.AD_QUIT_GAME_FULL_SCREEN);
		} else {
			Application.Quit();
		}
	}
	#endregion
}
