/*
 * Routes one pointer drag to one of two ScrollRects, deciding the axis once at drag start and
 * sending every later drag and end event to the same rect. OnBeginDrag stores the axis in
 * draggingDirection along with the starting position. OnDrag uses both to flatten the other axis,
 * and OnEndDrag resets the axis to NULL, so the three calls must arrive in that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 将一次拖动锁定到水平或垂直方向，并转发给对应的滚动视图
/// </summary>
public class DragEventSyn : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler {
    public ScrollRect mHorizontalScrollRect;
    public ScrollRect mVerticalScrollRect;
    private Vector2 startingValue;
    private ORIENTATION draggingDirection = ORIENTATION.NULL;

    public void OnEndDrag(PointerEventData eventData) {
        if (draggingDirection == ORIENTATION.HORIZONTAL) {
            mHorizontalScrollRect.OnEndDrag(eventData);
        } else {
            mVerticalScrollRect.OnEndDrag(eventData);
        }
        draggingDirection = ORIENTATION.NULL;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // The axis with more travel since the press wins; a tie, such as 5 and 5 pixels, counts as
        // vertical.
        float deltaX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
        float deltaY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
        if (deltaX > deltaY) {
            draggingDirection = ORIENTATION.HORIZONTAL;
        } else {
            draggingDirection = ORIENTATION.VERTICAL;
        }

        if (draggingDirection == ORIENTATION.HORIZONTAL) {
            mHorizontalScrollRect.horizontal = true;
            mHorizontalScrollRect.OnBeginDrag(eventData);
        } else {
            // Turning horizontal scrolling off keeps the horizontal rect from moving during a
            // vertical drag; it stays off until the next horizontal drag begins.
            mHorizontalScrollRect.horizontal = false;
            mVerticalScrollRect.OnBeginDrag(eventData);
        }
        startingValue = eventData.position;
    }

    public void OnDrag(PointerEventData eventData) {
        Vector2 delta = eventData.delta;
        Vector2 position = eventData.position;
        if (draggingDirection == ORIENTATION.HORIZONTAL) {
            // Zeroing the cross-axis delta and pinning the position to its start value keep the
            // receiving rect from drifting sideways.
            delta.y = 0f;
            position.y = startingValue.y;
        } else {
            delta.x = 0f;
            position.x = startingValue.x;
        }
        eventData.delta = delta;
        eventData.position = position;

        if (draggingDirection == ORIENTATION.HORIZONTAL) {
            mHorizontalScrollRect.OnDrag(eventData);
        } else {
            mVerticalScrollRect.OnDrag(eventData);
        }
    }

    private enum ORIENTATION {
        HORIZONTAL,
        VERTICAL,
        NULL
    }
}
