/*
 * Turns the score from a finished level into piggy-bank coins with a timed count-down.
 * HandleMessage takes the score and level id from MSG_PIGGY_BANK_START_EXCHANGE_COIN, shows the
 * current bank and starts StartChangePointsToCoins. That coroutine converts the points, animates
 * the bar, saves piggy_bank_coin capped at the maximum and closes the dialog. Closing pushes
 * PiggyBankComplete one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 扑满存入金币界面
/// </summary>
public class PiggyBankDialogMain : Dialog
{
    public MaskProgressBar m_ProgressBar;
    private Text m_ScoreText;
    private Text m_CoinText;
    private Text m_PopupCoinText;
    private int m_ScorePoints;
    private int m_CoinNum;
    private int m_TotalCoins;
    private int mCurrentLevelId;
    public override void Awake() {
        base.Awake();
        m_ScoreText = SceneUtil.FindChild(gameObject, "score_text").GetComponent<Text>();
        m_CoinText = SceneUtil.FindChild(gameObject, "coin_text").GetComponent<Text>();
        m_PopupCoinText = SceneUtil.FindChild(gameObject, "popup_coin_text").GetComponent<Text>();
    }

    public override void OnShow() {

    }

    public override bool HandleMessage(Message msg) {
        switch (msg.what) {
            case MsgCode.MSG_PIGGY_BANK_START_EXCHANGE_COIN:
                // The message carries the level score in arg1 and the level id in arg2.
                m_ScorePoints = msg.arg1;
                mCurrentLevelId = msg.arg2;
                m_CoinNum = 0;
                UpdateScoreText();
                UpdateCoinText();
                
                m_TotalCoins = GameData.GetInstance().GetInt("piggy_bank_coin", 0);
                m_PopupCoinText.text = "" + m_TotalCoins;
                m_ProgressBar.SetProgress(m_TotalCoins * 100 / KeyDef.GD_PIGGY_BANK_MAX_COINS);
                StartCoroutine(StartChangePointsToCoins());
                
            break;
            default:
                break;
        }
        // Returns true for every message, including codes it does not act on.
        return true;
    }

    private IEnumerator StartChangePointsToCoins() {
        yield return new WaitForSeconds(1.5f);

        GameData gd = GameData.GetInstance ();
        // The number of earlier payouts picks the exchange rate; three or more payouts keep the
        // third rate.
        int level = gd.GetInt ("piggy_bank_get_reward_count");

        int rate;
        switch (level) {
            case 0:
                rate = KeyDef.GD_POINTS_EQUAL_COIN_1;
                break;
            case 1:
                rate = KeyDef.GD_POINTS_EQUAL_COIN_2;
                break;
            case 2:
                rate = KeyDef.GD_POINTS_EQUAL_COIN_3;
                break;
            default:
                rate = KeyDef.GD_POINTS_EQUAL_COIN_3;
                break;
        }

        // Each full rate of points buys one coin and is counted down one point per 0.05s; a score
        // of 25 at a rate of 10 yields 2 coins, and the 5 points left drain without a coin.
        while (m_ScorePoints >= rate) {
            int scoreTemp = m_ScorePoints - rate;
            while (m_ScorePoints > scoreTemp) {
                m_ScorePoints -= 1;
                UpdateScoreText();
                yield return new WaitForSeconds(0.05f);
            }
            m_CoinNum += 1;
            UpdateCoinText();
            m_ScorePoints = scoreTemp;
        }

        while (m_ScorePoints > 0) {
            m_ScorePoints -= 1;
            UpdateScoreText();
            yield return new WaitForSeconds(0.05f);
        }

        int progress = m_ProgressBar.m_Progress;
        // Progress rises one percent per step up to the new total, capped at 100.
        int toProgress = (m_TotalCoins + m_CoinNum) * 100 / KeyDef.GD_PIGGY_BANK_MAX_COINS;
        if (toProgress > 100) {
            toProgress = 100;
        }
        while (progress < toProgress) {
            progress++;
            m_ProgressBar.SetProgress(progress);
            yield return new WaitForSeconds(0.05f);
        }

        int totalCoins = m_TotalCoins + m_CoinNum;
        // Coins beyond the maximum are dropped rather than saved.
        if (totalCoins > KeyDef.GD_PIGGY_BANK_MAX_COINS) {
            totalCoins = KeyDef.GD_PIGGY_BANK_MAX_COINS;
        }
        GameData.GetInstance().SetInt("piggy_bank_coin", totalCoins);
        m_PopupCoinText.text = "" + totalCoins;
        yield return new WaitForSeconds(1f);
        Close();
    }

    private void UpdateScoreText() {
		m_ScoreText.text = "" + m_ScorePoints;
	}

	private void UpdateCoinText() {
		m_CoinText.text = "" + m_CoinNum;
	}

    /// <summary>
    /// Left empty, so the back key does nothing here while the exchange runs.
    /// </summary>
    public override void OnBackPressed() {
    }

    private void Close() {
        Dismiss();
        Invoke("CompleteByInvoke", 1f);
    }

    private void CompleteByInvoke() {
        PushLayer("PiggyBankComplete");
    }
}
