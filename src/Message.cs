using SimpleJSON;

/// <summary>
/// A message between layers or from the native host, in the style of an Android Handler message.
/// The host's arrive as JSON: {"what":..,"arg1":..,"arg2":..,"extra":".."}.
/// </summary>
public class Message {
	public const int MSG_PURCHASE_UPDATE = MsgCode.MSG_IAP_NOTIFY_PURCHASE_TO_UNITY;
	public const int MSG_QUERY_PURCHASED = MsgCode.MSG_IAP_START_QUERY;
	public const int MSG_PURCHASE = MsgCode.MSG_GP_START_PURCHASE;
	public const int MSG_REDIRECT_TO_MARKET = MsgCode.MSG_BROWSE_MARKET_VIA_UNITY;
	public const int MSG_REDIRECT_TO_MAIL = MsgCode.MSG_SEND_FEEDBACK_TEXT_VIA_UNITY;
	public const int MSG_CROSSWORD_NEXT_NEXT = MsgCode.MSG_COMPLETE_CROSSWORD;

	public int what;
	public int arg1;
	public int arg2;
	/// <summary>
	/// Payload of local messages.
	/// </summary>
	public object obj;
	/// <summary>
	/// Payload of host messages; null when the host sent none.
	/// </summary>
	public string extra;

	public static Message Obtain(int what, int arg1, int arg2, object obj) {
		Message msg = new Message();
		msg.what = what;
		msg.arg1 = arg1;
		msg.arg2 = arg2;
		msg.obj = obj;
		return msg;
	}

	/// <summary>
	/// Reads a host message; empty text gives a message with what 0.
	/// </summary>
	public static Message Obtain(string json) {
		Message msg = new Message();
		JSONNode node = JSON.Parse(json);
		if (node != null) {
			msg.what = node["what"].AsInt;
			msg.arg1 = node["arg1"].AsInt;
			msg.arg2 = node["arg2"].AsInt;
			msg.extra = (string)node["extra"];
		}
		return msg;
	}
}
