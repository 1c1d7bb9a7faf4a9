using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar drawn by an Image's fill amount; progress is a percentage from 0 to 100.
/// </summary>
public class MaskProgressBar : MonoBehaviour {
	public int m_Progress;
	/// <summary>
	/// The filled image; when unset, the Image on this object or else the first one below it.
	/// </summary>
	public Image m_Mask;

	public void SetProgress(int progress) {
		m_Progress = Mathf.Clamp(progress, 0, 100);
		if (m_Mask == null) {
			m_Mask = GetComponent<Image>();
		}
		if (m_Mask == null) {
			m_Mask = GetComponentInChildren<Image>(true);
		}
		if (m_Mask != null) {
			m_Mask.fillAmount = m_Progress / 100f;
		}
	}
}
