/*
 * Runs a three-page guide dialog: Awake finds the page1 to page3 children, and OnClick maps button
 * names either to page switches or to closing. Each ShowPage method activates exactly one page and
 * hides the other two.
 */
using UnityEngine;

/// <summary>
/// 新手引导第1页系统提示
/// </summary>
public class GuideNewPlayer : Dialog {

    private GameObject mPage1;
	private GameObject mPage2;
	private GameObject mPage3;

    public override void Awake() {
        base.Awake();
		mPage1 = SceneUtil.FindChild(gameObject, "page1");
		mPage2 = SceneUtil.FindChild(gameObject, "page2");
		mPage3 = SceneUtil.FindChild(gameObject, "page3");
    }

    public override void OnClick(GameObject go) {
        switch (go.name) {
			case "btn_close":
				Dismiss ();
				break;
			// Only this button saves the guide_new_player flag, which
			// PlayerGuide.HasNewPlayerGuideShown reads; closing with btn_close leaves it unset.
			case "btn_gotit":
	            GameData gd = GameData.GetInstance ();
	            gd.SetBool ("guide_new_player", true);
	            Dismiss ();
				break;
			case "next_page_1":
			case "btn_next_1":
				ShowPage2 ();
				break;
			case "next_page_2":
				ShowPage3 ();
				break;
			case "prev_page_1":
				ShowPage1 ();
				break;
			case "btn_next_2":
				ShowPage3 ();
				break;
			case "prev_page_2":
				ShowPage2 ();
				break;
        }
    }

	private void ShowPage1() {
		mPage1.SetActive (true);
		mPage2.SetActive (false);
		mPage3.SetActive (false);
	}

	private void ShowPage2() {
		mPage1.SetActive (false);
		mPage2.SetActive (true);
		mPage3.SetActive (false);
	}

	private void ShowPage3() {
		mPage1.SetActive (false);
		mPage2.SetActive (false);
		mPage3.SetActive (true);
	}
}
