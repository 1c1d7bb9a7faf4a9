using UnityEngine;

/// <summary>
/// Two-state toggle with children "on" and "off". Settings passes its close flags, so
/// Switch(true) shows the "off" child.
/// </summary>
public class SimpleSwitch : MonoBehaviour {
	public void Switch(bool on) {
		GameObject onChild = SceneUtil.FindChild(gameObject, "on");
		GameObject offChild = SceneUtil.FindChild(gameObject, "off");
		if (onChild != null) {
			onChild.SetActive(!on);
		}
		if (offChild != null) {
			offChild.SetActive(on);
		}
	}
}
