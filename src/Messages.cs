/// <summary>
/// Message codes used by the ExtraWords dialog.
/// </summary>
public class Messages {
	public const int MSG_UPDATE_EXTRAWORDS = MsgCode.MSG_SET_EXTRA_WORDS;
}
