using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A layer that leaves the layers under it visible. Its button clicks go to listener, if one is
/// set, while the dialog is the top layer.
/// </summary>
public class Dialog : LayerMain {
	/// <summary>
	/// Far enough to reach past any screen edge from a target on screen.
	/// </summary>
	private const float MASK_EXTENT = 4000f;
	private static readonly Color MASK_COLOR = new Color(0f, 0f, 0f, 0.6f);

	public OnDialogClickDelegate listener;
	/// <summary>
	/// A dialog that is not modal (a guide pointing at the buttons of the layer under it) lets
	/// that layer take clicks too; see LayerMain.CanClick.
	/// </summary>
	public bool m_Modal = true;

	public override void OnClick(GameObject go) {
		if (listener != null && CanClick()) {
			listener(this, go);
		}
	}

	/// <summary>
	/// Closes the dialog; nothing happens when it is already closed.
	/// </summary>
	public void Dismiss() {
		PopLayer();
	}

	/// <summary>
	/// Dims the part of the screen on one side of target, padding away from it. Top and Bottom span
	/// the whole width; Left and Right only the height of the padded target, so the four sides
	/// leave one hole.
	/// </summary>
	public void AddMask(RectTransform target, Vector2 padding, MaskType side) {
		if (target == null) {
			return;
		}
		Vector3 local = transform.InverseTransformPoint(target.position);
		Rect rect = target.rect;
		float centerX = local.x + rect.center.x;
		float centerY = local.y + rect.center.y;
		float halfWidth = rect.width / 2 + padding.x;
		float halfHeight = rect.height / 2 + padding.y;
		Vector2 position;
		Vector2 size;
		switch (side) {
		case MaskType.Top:
			position = new Vector2(centerX, centerY + halfHeight + MASK_EXTENT / 2);
			size = new Vector2(MASK_EXTENT * 2, MASK_EXTENT);
			break;
		case MaskType.Bottom:
			position = new Vector2(centerX, centerY - halfHeight - MASK_EXTENT / 2);
			size = new Vector2(MASK_EXTENT * 2, MASK_EXTENT);
			break;
		case MaskType.Left:
			position = new Vector2(centerX - halfWidth - MASK_EXTENT / 2, centerY);
			size = new Vector2(MASK_EXTENT, halfHeight * 2);
			break;
		default:
			position = new Vector2(centerX + halfWidth + MASK_EXTENT / 2, centerY);
			size = new Vector2(MASK_EXTENT, halfHeight * 2);
			break;
		}
		string maskName = "mask_" + side.ToString().ToLower();
		GameObject old = SceneUtil.FindChild(gameObject, maskName);
		if (old != null) {
			Destroy(old);
		}
		GameObject mask = new GameObject(maskName);
		mask.transform.SetParent(transform, false);
		// Behind the dialog's own content.
		mask.transform.SetAsFirstSibling();
		RectTransform maskTransform = (RectTransform)mask.transform;
		maskTransform.anchoredPosition = position;
		maskTransform.sizeDelta = size;
		mask.AddComponent<Image>().color = MASK_COLOR;
	}

	/// <summary>
	/// Dims everything but target and its padding.
	/// </summary>
	public void AddMaskAround(RectTransform target, Vector2 padding) {
		AddMask(target, padding, MaskType.Top);
		AddMask(target, padding, MaskType.Left);
		AddMask(target, padding, MaskType.Right);
		AddMask(target, padding, MaskType.Bottom);
	}
}
