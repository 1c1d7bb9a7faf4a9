/*
 * Holds the current hint prices and drives the countdown text on every registered hint button.
 * After each promotional gift update, StartCheckPromotionalHint reads the hint activity JSON that
 * PromotionalGift cached. Inside that window, the activity price and a minute-by-minute days and
 * hours countdown apply; otherwise the default price returns, and a locally stored one-hour
 * discount, if still running, sets half price with a seconds countdown. Each of the two countdown
 * coroutines is guarded against running twice by a public flag and restores the default price when
 * it ends. Text, price and timer visibility changes are pushed to every button in the static
 * registered list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.EventSystems;

public class PropUtil : MonoBehaviour
{	

    /// <summary>
    /// Buttons stay here until UnregisterHintTimer removes them, and every update walks the whole
    /// list.
    /// </summary>
    private static List<GameObject> mHintTimerList = new List<GameObject>();

    private static PropUtil sInstance;


    private DateTime mHintStartTime;

    private DateTime mHintEndTime;

    private int mHintActivityPrice;

    public const int HINT_COST = 100;

    public const int DISCOUNT_HINT_COST = 50;

	public int m_HintCost;

    public int SUPER_HINT_COST = 560;

    public int DISCOUNT_SUPER_HINT_COST = 280;

	public int m_SuperHintCost;

    public int SPECIAL_HINT_COST = 200;

    /// <summary>
    /// Seconds left of the one-hour discount, counted down by ChangeDiscountTimeText.
    /// </summary>
    private float mDiscountTime = PropUtil.DISCOUNT_TIME;

    /// <summary>
    /// One hour in seconds; it also serves as the seconds-per-hour factor when elapsed time is
    /// computed.
    /// </summary>
    private const int DISCOUNT_TIME = 3600;

    private bool mHasDiscount;

    public bool ChangeDiscountTimeTextRunning;

    public bool CheckHintHalfPriceRunning;

	public string promotionalTimeInfo;

	public string discountTimeInfo;

    public static PropUtil getInstance()
    {
        if (PropUtil.sInstance == null)
        {
            GameObject g = new GameObject("PropUtil");
            g.AddComponent<PropUtil>();
        }
        return PropUtil.sInstance;
    }

    private void Awake()
    {
        if (PropUtil.sInstance == null)
        {
            PropUtil.sInstance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {		
		PromotionalGift.AddPromotionalGiftListener (OnPromotionalGiftUpdate);
        m_SuperHintCost = SUPER_HINT_COST;
    }

	/// <summary>
	/// Every time state, including TIME_NULL after each config parse, triggers a full recheck of
	/// the hint price.
	/// </summary>
	private void OnPromotionalGiftUpdate(int timeState){
			StartCheckPromotionalHint();
	}

	private void OnDestroy(){
		PromotionalGift.RemovePromotionalGiftListener (OnPromotionalGiftUpdate);
	}

    /// <summary>
    /// A newly registered button gets the running countdown text at once, with the discount text
    /// preferred over the activity text; its price text is set only by the next price update.
    /// </summary>
    public void RegisterHintTimer(GameObject hint)
    {
        mHintTimerList.Add(hint);
        if (ChangeDiscountTimeTextRunning)
            SetHintTimerText(discountTimeInfo);
        else if (CheckHintHalfPriceRunning)
            SetHintTimerText(promotionalTimeInfo);
    }

    public void UnregisterHintTimer(GameObject hint)
    {
        mHintTimerList.Remove(hint);
    }

    public void SetHintTimerActive(bool active)
    {
        foreach (GameObject hintTimer in mHintTimerList)
        {
            GameObject gameObject = SceneUtil.FindChild(hintTimer, "timer");
            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }
    }

    public void SetHintPriceText(string textInfo)
    {
        int coins = GameData.GetInstance().GetInt("coins");
        foreach (GameObject hint in mHintTimerList)
        {
            GameObject child = SceneUtil.FindChild(hint, "hint_price_text");
            if (child != null)
            {
                SceneUtil.SetText(child, textInfo);
            }
            // Called even when the price child is missing, because the colour method returns early
            // on null.
            SetHintPriceCoinTextColor(coins, child, 1);
        }
    }


    public void SetHintTimerText(string textInfo)
    {

        foreach (GameObject hint in mHintTimerList)
        {
            GameObject child = SceneUtil.FindChild(hint, "hint_timer_text");
            if (child != null)
            {
                SceneUtil.SetText(child, textInfo);
            }
        }
    }

    /// <summary>
    /// The remote activity takes precedence over the local discount, which is checked only when no
    /// hint config is cached or its window has closed. int.Parse and DateTime.Parse throw on
    /// malformed fields.
    /// </summary>
    public void StartCheckPromotionalHint()
    {
		bool isInValid = false;
		m_HintCost = PropUtil.HINT_COST;
			GameData gameDataInstance = GameData.GetInstance ();
			string hintConfig = gameDataInstance.GetString ("hint_activity_config_cache", string.Empty);
			if (hintConfig != string.Empty) {
				JSONNode config = JSON.Parse (hintConfig);
				mHintStartTime = DateTime.Parse ((string)config ["start_time"]);
				mHintEndTime = DateTime.Parse ((string)config ["end_time"]);
				mHintActivityPrice = int.Parse ((string)config ["price"]);
				isInValid = true;
			}

		if (isInValid) {
			DateTime now = DateTime.Now;
			if (now.CompareTo (mHintStartTime) >= 0 && now.CompareTo (mHintEndTime) <= 0) {
				SetHintTimerActive (true);
				m_HintCost = mHintActivityPrice;
				SetHintPriceText ("" + mHintActivityPrice);
                    // The running flag keeps a later update from starting a second ticker.
                    if (!CheckHintHalfPriceRunning)
                    {
                        CheckHintHalfPriceRunning = true;
                        StartCoroutine(CheckHintHalfPrice());
                    }
			} else {
				OnRemoteHintFinish ();
			}
		} else {
			StartCheckHasDiscount ();
		}
    }

	private void OnRemoteHintFinish(){		
		m_HintCost = PropUtil.HINT_COST;
        SetHintTimerActive(false);
        SetHintPriceText(""+PropUtil.HINT_COST);
        StartCheckHasDiscount();
	}

	public void StartCheckHasDiscount()
	{
        GameData gameDataInstance = GameData.GetInstance();
        CheckSubHintState();
        mHasDiscount = GameData.GetInstance().GetBool("has_discount", false);
		if (mHasDiscount)
		{
            // The stored time is used as the moment the discount began, and elapsed seconds are
            // computed from it. A time stored 20 minutes ago gives 1200, so 2400 seconds remain;
            // one stored an hour or more ago clears the flag.
            TimeSpan ts = DateTime.Now - DateTime.Parse(GameData.GetInstance().GetString("discount_end_time"));
            float leaveTime = ts.Days * 24 * DISCOUNT_TIME + ts.Hours * DISCOUNT_TIME + ts.Minutes * 60 + ts.Seconds;
            if (leaveTime >= PropUtil.DISCOUNT_TIME)
            {
                mHasDiscount = false;
                GameData.GetInstance().SetBool("has_discount", false);
            }
            else
            {
                SetHintTimerActive(true);
                m_HintCost = PropUtil.DISCOUNT_HINT_COST;
                SetHintPriceText("" + PropUtil.DISCOUNT_HINT_COST);

                mDiscountTime = PropUtil.DISCOUNT_TIME - leaveTime;
                mHasDiscount = true;
                if (!ChangeDiscountTimeTextRunning)
                {
                    ChangeDiscountTimeTextRunning = true;
                    StartCoroutine(ChangeDiscountTimeText());
                }

            }

		}
	}

    /// <summary>
    /// This only lowers the super hint cost; Start is where the full cost is set.
    /// </summary>
    public void CheckSubHintState()
    {
        if (BillingManager.IsInSubsciption())
        {
            m_SuperHintCost = DISCOUNT_SUPER_HINT_COST;
        }
    }

	/// <summary>
	/// Checks once a minute; when the end time is reached it restores the default price, hides the
	/// timers and clears its flag so a later update can start it again.
	/// </summary>
	private IEnumerator CheckHintHalfPrice(){
		while(true){
			DateTime now = DateTime.Now;
			TimeSpan currentTime = mHintEndTime - now;
			if (currentTime <= TimeSpan.Zero ) {
				OnRemoteHintFinish ();
                    CheckHintHalfPriceRunning = false;
				break;
			}
			string timeInfo = (currentTime.Days + "D " + currentTime.Hours + "H");
			promotionalTimeInfo = timeInfo;
			SetHintTimerText (timeInfo);
			yield return new WaitForSeconds (60.0f);
		}
	}

    private IEnumerator ChangeDiscountTimeText()
    {
        // mDiscountTime starts from whole seconds, so stepping by one lands exactly on zero. From
        // 125 the next tick shows "02M 04S", and the tick after "00M 00S" restores the default
        // price and clears the stored flag.
        while (mDiscountTime >= 0.0f)
        {
            if (mDiscountTime == 0.0f)
            {
                SetHintTimerActive(false);
				m_HintCost = PropUtil.HINT_COST;
                SetHintPriceText(PropUtil.HINT_COST + "");
                GameData.GetInstance().SetBool("has_discount", false);
                    ChangeDiscountTimeTextRunning = false;
                break;
            }
            mDiscountTime--;
            string timeInfo = string.Format("{0:D2}M {1:D2}S ", (int)mDiscountTime / 60, (int)mDiscountTime % 60);
			discountTimeInfo = timeInfo;
            SetHintTimerText(timeInfo);
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// type picks the price to compare: 1 the current hint cost, 2 the super hint cost (0 falls
    /// back to 560 and the shown number is rewritten), 3 the special hint cost. With 80 coins
    /// against a cost of 100 the text turns red; otherwise it is white.
    /// </summary>
    public void SetHintPriceCoinTextColor(int coins, GameObject hint, int type)
    {
		if (hint == null) {
			return;
		}
        UnityEngine.UI.Text text = SceneUtil.FindChild(hint, "hint_price_text").GetComponent<UnityEngine.UI.Text>();
        if (text != null)
        {
			int cost = m_HintCost;
			switch (type) {
			case 1:
				cost = m_HintCost;
				break;
			case 2:
				cost = m_SuperHintCost;
				if (cost == 0) {
					cost = SUPER_HINT_COST;
				}		
				text.text = string.Empty + cost;
				break;
			case 3:
				cost = SPECIAL_HINT_COST;
				break;
			}
           
            string hexColor = (coins < cost) ? "#ff1a1a" : "#ffffff";            
            text.color = ColorUtil.HexToColor(hexColor);
        }
    }



    /// <summary>
    /// Adds the subs free hint count.
    /// </summary>
    /// <param name="hint">Hint gameObject.</param>
    /// <param name="addCount">The number of free hint times.</param>
    /// <param name="isSuperHint">true,SuperHint,false,SpecialHint</param>
    public static void AddSubsFreeHintCount(GameObject hint, int addCount, bool isSuperHint)
    {
        // The count is capped at KeyDef.GD_FREE_HINT_COUNT_MAX before it is shown and saved, and
        // the badge is hidden when the count is zero.
        GameData instance = GameData.GetInstance();
        string keyName = isSuperHint ? "free_super_hint_count" : "free_special_hint_count";
        int number = instance.GetInt(keyName);
        number += addCount;
        if(number >= KeyDef.GD_FREE_HINT_COUNT_MAX)
            number = KeyDef.GD_FREE_HINT_COUNT_MAX;
        if (hint != null)
        {
            SceneUtil.FindChild(hint, "free_hint_bg").SetActive(number != 0);
            SceneUtil.FindChild(hint, "free_hint_count").GetComponent<UnityEngine.UI.Text>().text = "" + number;
        }
        instance.SetInt(keyName, number);
    }

	/// <summary>
	/// Depends only on the local date, so it gives the same value all day and changes at local
	/// midnight.
	/// </summary>
	public static int GetTodayHash () {
		DateTime day = DateTime.Today;
		return ChallengeCalendar.DayHash(day.Year, day.Month, day.Day);
	}

}
