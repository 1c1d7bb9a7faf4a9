/*
 * Styles one day cell of the sign-in calendar. A state sets the completed check, and the
 * background sprite comes from being today or from the cell's tag index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInDayItem : MonoBehaviour {
	public const int SIGN_IN_STATE_TOKEN = 0 ;
	public const int SIGN_IN_STATE_TODAY = 1 ;
	public const int SIGN_IN_STATE_UNTOKEN = 2 ;

	public Image m_Bg;

	public GameObject m_Complete;

	public Sprite m_SpriteNormal;

	public Sprite m_SpriteToday;

	public Sprite m_SpriteSpecial;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetDayItemState(int state){
		// Only the claimed state shows the completed mark.
		m_Complete.SetActive (state == SIGN_IN_STATE_TOKEN) ;
		ChangeBgSprite (state == SIGN_IN_STATE_TODAY);
	}

	void ChangeBgSprite(bool today){
		bool isSpecial = false;
		int index = SceneUtil.GetTagData (gameObject);
		// Indexes 2 and 6 get the special sprite, matching the days on which SignInDialog opens a
		// chest. Today's sprite takes precedence over it.
		isSpecial |= (index == 2);
		isSpecial |= (index == 6);
		if (today) {
			m_Bg.sprite = m_SpriteToday;
		} else {
			m_Bg.sprite = isSpecial ? m_SpriteSpecial : m_SpriteNormal;
		}
	}
}
