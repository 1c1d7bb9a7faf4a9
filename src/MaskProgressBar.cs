using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar drawn by an Image's fill amount; progress is a percentage from 0 to 100.
/// </summary>
public class MaskProgressBar : MonoBehaviour {
	public int m_Progress;

	public void SetProgress(int progress) {
		m_Progress = Mathf.Clamp(progress, 0, 100);
		GetComponent<Image>().fillAmount = m_Progress / 100f;
	}
}
