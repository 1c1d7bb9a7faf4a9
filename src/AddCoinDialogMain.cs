/*
 * A dialog that animates five coins flying to the coin icon, adding one to the coin text as each
 * arrives and dismissing itself after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddCoinDialogMain : Dialog
{
    public GameObject m_CoinIcon;
    public GameObject m_ValratorCoinPrefab;

    public Text m_CoinText;

    public override void OnShow()
    {
        // Takes 5 off first, so the five later +1 calls offset it and the count rises step by
        // step.
        CoinUtil.AddCoin(-5, m_CoinText);

        CoinUtil.PlayValratorCoinAnim(gameObject, m_CoinIcon, m_ValratorCoinPrefab, 5, OnValratorCoinReach, 0);
    }

    public override bool HandleMessage(Message msg)
    {
        return true;
    }

    private void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin)
    {
        CoinUtil.AddCoin(1, false, m_CoinText);

        if (lastCoin)
        {
            Dismiss();
        }
    }
}
