using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Helpers for finding objects in a layer's tree and binding its widgets.
/// </summary>
public class SceneUtil {
	/// <summary>
	/// parent itself when it has that name (PropUtil.SetHintPriceText hands the price text itself
	/// on), else the first descendant named name, depth first, inactive ones included; null when
	/// there is none.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string name) {
		if (parent == null) {
			return null;
		}
		if (parent.name == name) {
			return parent;
		}
		Transform child = FindDescendant(parent.transform, name);
		return child == null ? null : child.gameObject;
	}

	private static Transform FindDescendant(Transform parent, string name) {
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			if (child.name == name) {
				return child;
			}
			Transform found = FindDescendant(child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static RectTransform FindChildRectTransform(Transform parent, string name) {
		if (parent == null) {
			return null;
		}
		GameObject child = FindChild(parent.gameObject, name);
		return child == null ? null : child.transform as RectTransform;
	}

	/// <summary>
	/// Sets the Text on go, or else the first Text under it.
	/// </summary>
	public static void SetText(GameObject go, string text) {
		if (go == null) {
			return;
		}
		Text label = go.GetComponent<Text>();
		if (label == null) {
			label = go.GetComponentInChildren<Text>(true);
		}
		if (label != null) {
			label.text = text;
		}
	}

	public static void SetImage(GameObject go, Sprite sprite) {
		if (go == null) {
			return;
		}
		Image image = go.GetComponent<Image>();
		if (image != null) {
			image.sprite = sprite;
		}
	}

	/// <summary>
	/// Colours the Text on go, or else its Image.
	/// </summary>
	public static void SetColor(GameObject go, Color color) {
		if (go == null) {
			return;
		}
		Text label = go.GetComponent<Text>();
		if (label != null) {
			label.color = color;
			return;
		}
		Image image = go.GetComponent<Image>();
		if (image != null) {
			image.color = color;
		}
	}

	/// <summary>
	/// Sets the text of the layer's child "title".
	/// </summary>
	public static void SetTitle(GameObject layer, string title) {
		SetText(FindChild(layer, "title"), title);
	}

	/// <summary>
	/// The TagData.data of go; 0 without one.
	/// </summary>
	public static int GetTagData(GameObject go) {
		if (go == null) {
			return 0;
		}
		TagData tag = go.GetComponent<TagData>();
		return tag == null ? 0 : tag.data;
	}

	/// <summary>
	/// A click on go's Button (added when go has none) calls onClick(go). The bool is unused.
	/// </summary>
	public static void AttachNguiButton(GameObject go, OnClickDelegate onClick, bool flag) {
		if (go == null || onClick == null) {
			return;
		}
		Button button = go.GetComponent<Button>();
		if (button == null) {
			button = go.AddComponent<Button>();
		}
		if (button.onClick == null) {
			button.onClick = new UnityEvent();
		}
		button.onClick.AddListener(delegate {
			onClick(go);
		});
	}

	/// <summary>
	/// AttachNguiButton for every Button under root, root and inactive ones included.
	/// </summary>
	public static void AttachNguiButtonsInViewTree(Transform root, OnClickDelegate onClick, bool flag) {
		if (root == null) {
			return;
		}
		foreach (Button button in root.GetComponentsInChildren<Button>(true)) {
			AttachNguiButton(button.gameObject, onClick, flag);
		}
	}

	/// <summary>
	/// Destroys the direct children of parent tagged tag (at the end of the frame).
	/// </summary>
	public static void DestroyChildrenByTag(GameObject parent, string tag) {
		if (parent == null) {
			return;
		}
		Transform transform = parent.transform;
		for (int i = transform.childCount - 1; i >= 0; i--) {
			GameObject child = transform.GetChild(i).gameObject;
			if (child.CompareTag(tag)) {
				Object.Destroy(child);
			}
		}
	}
}
