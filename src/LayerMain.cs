using UnityEngine;

/// <summary>
/// Base of every screen and dialog that GameMain stacks. GameMain calls the On* hooks: OnShow when
/// the layer comes on top by a push or is uncovered by a full layer closing, OnTranslucentShow when
/// a dialog above it closes, OnHide when a full layer covers it or it is popped.
/// </summary>
public class LayerMain : MonoBehaviour {
	public GameMain m_GameMain;

	/// <summary>
	/// Every Button under the layer, inactive ones included, reports to OnClick. Overrides call
	/// base.Awake() first.
	/// </summary>
	public virtual void Awake() {
		SceneUtil.AttachNguiButtonsInViewTree(transform, OnClick, false);
	}

	public virtual void OnShow() {
	}

	public virtual void OnHide() {
	}

	/// <summary>
	/// By default the layer's "coin_text" shows the stored coins again, as a dialog above may have
	/// paid or spent some.
	/// </summary>
	public virtual void OnTranslucentShow() {
		CoinUtil.UpdateCoins(gameObject);
	}

	/// <summary>
	/// Called a moment after the layer was pushed, once its enter animation would have ended.
	/// </summary>
	public virtual void OnEnterAnimationEnd() {
	}

	/// <summary>
	/// The back key; by default it closes this layer (on the last layer that quits the game).
	/// </summary>
	public virtual void OnBackPressed() {
		PopLayer();
	}

	/// <summary>
	/// A plain layer closes with its "close" button.
	/// </summary>
	public virtual void OnClick(GameObject go) {
		if (go.name == "close" && CanClick()) {
			PopLayer();
		}
	}

	/// <summary>
	/// Returns true when the message was handled.
	/// </summary>
	public virtual bool HandleMessage(Message msg) {
		return false;
	}

	/// <summary>
	/// The bottom banner's height in UI units, 0 when it is closed.
	/// </summary>
	public virtual bool OnBannerChange(int bannerHeight) {
		return false;
	}

	/// <summary>
	/// Only the top layer takes clicks, and the layer right under a dialog that is not modal.
	/// </summary>
	public bool CanClick() {
		if (m_GameMain == null) {
			return false;
		}
		LayerMain top = m_GameMain.GetTopLayer();
		Dialog dialog = top as Dialog;
		return top == this || (dialog != null && !dialog.m_Modal && m_GameMain.GetUnderLayer() == this);
	}

	public void PushLayer(string layerName) {
		m_GameMain.PushLayer(layerName);
	}

	/// <summary>
	/// Closes this layer, wherever it is in the stack.
	/// </summary>
	public void PopLayer() {
		if (m_GameMain != null) {
			m_GameMain.PopLayer(this);
		}
	}

	public void PopToLayer(string layerName) {
		m_GameMain.PopToLayer(layerName);
	}
}
