/*
 * Lets the player enter a redeem code, sends it to the host app for checking and turns a
 * successful answer into pending coins. Support checks the length, shows a request dialog and
 * sends the code. OnRedeemCodeChecked parses the host's reply, and GrantRedeem adds coins to the
 * static sAddCoin. CheckRedeem, called separately with a callback, later shows the reward dialog
 * and hands the amount over.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportMain : Dialog {
    private const string RESULT_INVALID = "INVALID_CODE";
    private const string RESULT_EXPIRED = "EXPIRED";
    private const string RESULT_NO_REMAIN = "NO_REMAIN";
    private const string RESULT_REACH_LIMIT = "LIMIT_REACH";

    private const string MSG_WRONG_CODE = "Code is wrong, please try again.";
    private const string MSG_CODE_EXPIRED = "Code is expired.";
    private const string MSG_CODE_USED = "Code has been used.";
    private const string MSG_NO_CONNECTION = "Connection fail, please try again later.";

    public const string REDEEM_TYPE_COIN = "coin";
    private static readonly char[] REDEEM_INFO_SEPARATOR = new char[]{'/'};

    /// <summary>
    /// Pending coins from accepted codes, kept static so they outlive this dialog until CheckRedeem
    /// pays them out.
    /// </summary>
    public static int sAddCoin {
        get; set;
    }

    public InputField m_InputCode;
    public Text m_MsgText;
    private Dialog mRequestDialog;

    private string mCode;

    void Start() {
        m_MsgText.text = string.Empty;
    }

    public override void OnClick(GameObject go) {
        if (!CanClick()) return;
        switch (go.name) {
            case "ok":
                Support();
                break;
            case "close":
                Dismiss();
                break;
        }
    }

    private void Support() {
        mCode = m_InputCode.text;
        // Empty codes and codes longer than 30 characters are rejected locally without contacting
        // the host.
        if (string.IsNullOrEmpty(mCode) || mCode.Length > 30) {
            m_MsgText.text = MSG_WRONG_CODE;
        } else {
            mRequestDialog = GeneralDialog.ShowGeneralDialog("RequestDialog", m_GameMain);
            //向Andrid请求兑换验证
            AppUtils.SendHostMessage(MsgCode.MSG_CHECK_REDEEM_CODE, 0, 0, mCode);
        }
    }

    //Andrid兑换验证结果
    private void OnRedeemCodeChecked(string msgString) {
        // The host sends the result as a serialised message; only the check result is handled.
        Message msg = Message.Obtain(msgString);
        switch (msg.what) {
            case MsgCode.MSG_RESULT_CHECK_REDEEM_CODE:
                bool success = msg.arg1 != 0;
                if (success) {
                    // The extra text holds type and value separated by slashes, with empty pieces
                    // dropped: coin/100 gives type coin and value 100, and a missing or unparsable
                    // value stays 0.
                    string[] tempInfo = msg.extra.Split(REDEEM_INFO_SEPARATOR, System.StringSplitOptions.RemoveEmptyEntries);
                    if (tempInfo.Length > 0) {
                        string type = tempInfo[0];
                        int value = 0;
                        if (tempInfo.Length > 1) {
                            int.TryParse(tempInfo[1], out value);
                        }
                        GrantRedeem(type, value);
                    }
                    m_MsgText.text = string.Empty;
                } else {
                    // Only on failure is the request dialog closed here, and the result text is
                    // mapped to a message.
                    m_MsgText.text = GetErrorMessage(msg.extra);
                    if (mRequestDialog != null) {
                        Debug.Log("mRequestDialog.Dismiss();");
                        mRequestDialog.Dismiss();
                        mRequestDialog = null;
                    }
                }
            break;
            default:
                break;
        }

    }

    private string GetErrorMessage(string result) {
        switch (result) {
            case RESULT_INVALID:
                return MSG_WRONG_CODE;
            case RESULT_EXPIRED:
                return MSG_CODE_EXPIRED;
            case RESULT_NO_REMAIN:
            case RESULT_REACH_LIMIT:
                return MSG_CODE_USED;
            default:
                // Any unrecognised result, including a null one, is shown as a connection failure.
                return MSG_NO_CONNECTION;
        }
    }

    private void GrantRedeem(string type, int value) {
        Debug.Log("GrantRedeem: type=" + type + " value=" + value);
        switch (type) {
            case REDEEM_TYPE_COIN:
                // Only the coin type adds anything; other types are still logged.
                sAddCoin += value;
                break;
            default:
                break;
        }

        // Every grant, even one of an unknown type, is reported with the code and ends by
        // dismissing dialogs.
        AppUtils.Upload101 ("word_compensation", string.Empty, string.Empty, mCode, true);
        m_GameMain.DismissDialogs();
    }

    public static void CheckRedeem(GameMain gameMain, OnRedeem onRedeem) {
        if (sAddCoin > 0) {
            // The amount is captured before the dialog opens, because sAddCoin is cleared on the
            // click before the callback runs.
            int coin = sAddCoin;
            GeneralDialog.ShowGeneralDialog("RedeemCoinDialog", gameMain, delegate(Dialog dialog2, GameObject go) {
                sAddCoin = 0;
                dialog2.Dismiss();
                onRedeem.Invoke(REDEEM_TYPE_COIN, coin);
            });
        }
    }
}
