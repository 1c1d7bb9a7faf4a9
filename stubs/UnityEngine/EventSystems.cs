// Stand-in for Unity's UnityEngine.EventSystems: the pointer event data and the handler interfaces Player calls.
namespace UnityEngine.EventSystems {
	/// <summary>
	/// Built with no arguments here, while Unity's constructor takes the EventSystem that sends the
	/// event.
	/// </summary>
	public class PointerEventData {
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerEnterHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IBeginDragHandler {
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler {
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler {
		void OnEndDrag(PointerEventData eventData);
	}
}
