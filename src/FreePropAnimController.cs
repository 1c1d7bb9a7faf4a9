/*
 * Plays a delayed two-stage "turns free" animation on a prop. It shows the turn-to-free art with
 * "word1" after 0.5 s, then the bling art with "word" 2 s later. m_IsFree is checked by both
 * delayed steps, so Dismiss cancels any stage still pending. Dismiss also restores the item art
 * and fires onDismiss once.
 */
using System;
using UnityEngine;

public class FreePropAnimController : MonoBehaviour {
	public Animator m_Animator;

	public GameObject m_FreeBling;

	public GameObject m_TurnToFree;

	public GameObject m_TextBg;

	public GameObject m_ItemTp;

	public bool m_IsFree;

    public Action onDismiss { get; set; }

	public void PlayTurnToFreeAnim() {
		Debug.Log("PlayTurnToFreeAnim");
		m_IsFree = true;
		Invoke("DoPlayTurnToFreeAnim", 0.5f);
	}
	
	void DoPlayTurnToFreeAnim() {
		// Returns early if Dismiss has run since the Invoke was scheduled.
		if (!m_IsFree) {
			return;
		}
		m_ItemTp.SetActive(false);
		m_FreeBling.SetActive(false);
		m_TurnToFree.SetActive(true);
        m_TextBg.SetActive(true);
		m_Animator.Play("word1");

		Invoke("PlayFreeBlingAnim", 2.0f);
	}
	
	private void PlayFreeBlingAnim() {
		if (!m_IsFree) {
			return;
		}
		Debug.Log("PlayFreeBlingAnim");
		m_ItemTp.SetActive(false);
		m_FreeBling.SetActive(true);
		m_TurnToFree.SetActive(false);
        m_TextBg.SetActive(true);
        m_Animator.Play("word");
	}
	
	public void Dismiss() {
		m_IsFree = false;
		m_ItemTp.SetActive(true);
		m_FreeBling.SetActive(false);
		m_TurnToFree.SetActive(false);
        m_TextBg.SetActive(false);
		if (onDismiss != null) {
			onDismiss();
			// Cleared after the call, so each callback runs at most once.
			onDismiss = null;
		}
	}
}
