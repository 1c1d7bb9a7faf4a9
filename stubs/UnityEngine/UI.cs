// Stand-in for Unity's UnityEngine.UI (Text, Image, Button, InputField, ScrollRect, LayoutRebuilder) and UnityEngine.Events.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> mCalls = new List<UnityAction>();

		public void AddListener(UnityAction call) { mCalls.Add(call); }

		public void Invoke() {
			foreach (UnityAction call in mCalls.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : MonoBehaviour {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_FillAmount = 1;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Button : MonoBehaviour {
		[SerializeField] UnityEvent m_OnClick = new UnityEvent();

		public UnityEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class InputField : MonoBehaviour {
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	// horizontalNormalizedPosition maps the content's left edge over (content width - viewport width):
	// 0 = content's left edge at the viewport's left edge, 1 = right edges together. Drags move the content.
	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		Vector2 mVelocity;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public Vector2 velocity { get { return mVelocity; } set { mVelocity = value; } }

		RectTransform View { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public float horizontalNormalizedPosition {
			get {
				float range = m_Content.rect.width - View.rect.width;
				if (range <= 0) {
					return 0;
				}
				return (View.rect.x - (m_Content.anchoredPosition.x + m_Content.rect.x)) / range;
			}
			set {
				float range = m_Content.rect.width - View.rect.width;
				float left = View.rect.x - value * range;
				m_Content.anchoredPosition = new Vector2(left - m_Content.rect.x, m_Content.anchoredPosition.y);
			}
		}

		protected virtual void Start() { }

		public virtual void OnBeginDrag(PointerEventData eventData) { mVelocity = Vector2.zero; }

		public virtual void OnDrag(PointerEventData eventData) {
			if (m_Content == null) {
				return;
			}
			Vector2 delta = eventData.delta;
			if (!m_Horizontal) {
				delta.x = 0;
			}
			if (!m_Vertical) {
				delta.y = 0;
			}
			m_Content.anchoredPosition += delta;
			mVelocity = delta / (Time.deltaTime > 0 ? Time.deltaTime : 1f / 30f);
		}

		/// <summary>
		/// Drags move the content directly and nothing acts after release: no inertia, no elastic
		/// clamp and no scrolling from the stored velocity. Unity's ScrollRect keeps the content
		/// sliding by its velocity and springs it back inside the viewport.
		/// </summary>
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	/// <summary>
	/// Unity's rebuild lays out the groups and size fitters under the root at once; here every rect
	/// keeps the size last set on it.
	/// </summary>
	public class LayoutRebuilder {
		// No layout system: nothing to rebuild.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
