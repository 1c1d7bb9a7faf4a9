/*
 * Dialog listing the bonus words found so far. OnShow hides every slot under m_Words, then an
 * MSG_UPDATE_EXTRAWORDS message fills the first slots with the words and hides the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtraWordsMain : Dialog {
	public Transform m_Words;

	public override void OnClick (GameObject go)
	{
		if  (!CanClick())return;
		switch (go.name) {
		case "close":
			m_GameMain.PopLayer ();
			break;
		}
	}

	public override void OnShow ()
	{
		for  (int i = 0; i < m_Words.childCount; i++) {
			Transform child = m_Words.GetChild (i);
			child.gameObject.SetActive(false);
		}
	}

	public override bool HandleMessage (Message msg)
	{
		switch (msg.what) {
		case Messages.MSG_UPDATE_EXTRAWORDS:
			List<String> extraWords = msg.obj as List<String>;
			// Runs over the longer of the two lists; words beyond the slot count are not shown.
			// Each word is written in uppercase into both Text1 and Text2.
			for (int i = 0; i < extraWords.Count || i < m_Words.childCount; i ++) {
				if (i < extraWords.Count && i < m_Words.childCount) {
					Transform child = m_Words.GetChild(i);
					child.gameObject.SetActive(true);
					SceneUtil.SetText(SceneUtil.FindChild(child.gameObject, "Text1"), extraWords[i].ToUpper());
					SceneUtil.SetText(SceneUtil.FindChild(child.gameObject, "Text2"), extraWords[i].ToUpper());	
				}else if (i < m_Words.childCount){
					Transform child = m_Words.GetChild(i);
					child.gameObject.SetActive(false);
				}
			}
			break;
		// Messages other than MSG_UPDATE_EXTRAWORDS are not handled here and return false.
		default: return false;
		}
		return true;
	}
}
