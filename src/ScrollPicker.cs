/*
 * A horizontal carousel built on ScrollRect that keeps one child centred in the viewport. Each
 * frame, Update marks the child closest to the viewport centre as focused and fires onItemFocused
 * when the focus changes. When a target is set, Update also moves horizontalNormalizedPosition
 * toward targetPosition by a fixed step. Targets come from the previous and next buttons, from
 * OnContentChange and from OnEndDrag, which picks a neighbour from the fling velocity. SetTitle
 * writes an "n/count" label and hides the arrow at either end. childrenContainers is the shared
 * list whose indices every method uses, so it must match content's child order; Start and
 * OnContentChange rebuild it for that reason.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Com.FQ.AdSdk;

public class ScrollPicker : ScrollRect
{
    public int m_It;

    /// <summary>
    /// Set by AddAllChildren so that the first and last items can sit in the viewport centre; a
    /// viewport of 800 and items of 200 give 400 - 100 = 300 on each side.
    /// </summary>
    private float paddingLeft;
    private float paddingRight;

    private enum ContainerType
    {
        Start,
        Middle,
        End
    }

    /// <summary>
    /// Measured in content pixels per frame; Update divides it by the content width, so content
    /// 1600 wide moves 0.05 of the normalized range per frame.
    /// </summary>
    const float scrollingToItemSpeed = 80;

    /// <summary>
    /// Indices here are the indices passed to ScrollToItem, FocusIndex and onItemFocused.
    /// AddAllChildren appends to the list, while Start and OnContentChange rebuild it from content.
    /// </summary>
    private List<GameObject> childrenContainers = new List<GameObject>();
    private int mFocusedIndex = 0;
    /// <summary>
    /// True while Update is animating toward targetPosition. It is cleared on arrival, and
    /// OnBeginDrag clears it so that a user drag is not fought.
    /// </summary>
    private bool scrollingToItem = false;
    private bool dragging = false;
    /// <summary>
    /// The focused index when a drag began; OnEndDrag uses it to limit a fling to one step from
    /// there.
    /// </summary>
    private int mDragStartIndex;
    /// <summary>
    /// The normalized scroll position that Update moves toward, as produced by
    /// CalcNormalizedPosition.
    /// </summary>
    private float targetPosition;

    public int focusedIndex
    {
        get
        {
            return mFocusedIndex;
        }
    }

    /// <summary>
    /// The buttons are looked up by child name here, which replaces any value assigned to
    /// m_PreButton or m_NextButton in the inspector.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        childrenContainers.Clear();
        for (int i = 0; i < content.transform.childCount; i++)
        {
            childrenContainers.Add(content.transform.GetChild(i).gameObject);
        }

        m_PreButton = SceneUtil.FindChild(gameObject, "gift_button_left");
        m_PreButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clamped at 0, so pressing previous on the first item only re-centres that item.
            int index = Mathf.Max(mFocusedIndex - 1, 0);
            ScrollToItem(index);
        });

        m_NextButton = SceneUtil.FindChild(gameObject, "gift_button_right");
        m_NextButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clamped to the last item; with no children this is -1 and there is nothing to
            // scroll to.
            int index = Mathf.Min(mFocusedIndex + 1, childrenContainers.Count - 1);
            if (index >= 0)
            {
                ScrollToItem(index);
            }
        });
        SetTitle(mFocusedIndex);
    }

    /// <summary>
    /// Call this after content's children change. The focus is recomputed from the current layout
    /// before scrolling, so the carousel settles on whichever child is now nearest the centre. With
    /// no children, the focus and the title stay as they were.
    /// </summary>
    public void OnContentChange()
    {
        childrenContainers.Clear();
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (content.transform.GetChild(i).gameObject != null)
            {
                childrenContainers.Add(content.transform.GetChild(i).gameObject);
            }
        }

        if (content.transform.childCount != 0)
        {
            UpdateFocusedItem();
            ScrollToItem(mFocusedIndex);
            SetTitle(mFocusedIndex);
        }
    }

    /// <summary>
    /// Focus detection runs every frame, not only while animating, so onItemFocused also fires live
    /// during a manual drag.
    /// </summary>
    private void Update()
    {
        UpdateFocusedItem();
        if (scrollingToItem)
        {
            float posInEachEpisode = scrollingToItemSpeed / content.rect.width;

            // Min and Max clamp each step at the target, so the position never overshoots;
            // Approximately then ends the animation.
            if (horizontalNormalizedPosition < targetPosition)
            {
                horizontalNormalizedPosition = Mathf.Min(horizontalNormalizedPosition + posInEachEpisode, targetPosition);
                if (Mathf.Approximately(horizontalNormalizedPosition, targetPosition))
                {
                    scrollingToItem = false;
                }
            }
            else
            {
                horizontalNormalizedPosition = Mathf.Max(horizontalNormalizedPosition - posInEachEpisode, targetPosition);
                if (Mathf.Approximately(horizontalNormalizedPosition, targetPosition))
                {
                    scrollingToItem = false;
                }
            }
        }
    }

    /// <summary>
    /// A linear scan for the smallest distance. Because the comparison is strict, a tie keeps the
    /// lower index. Null entries are skipped, and the callback fires only when the winner differs
    /// from the current focus.
    /// </summary>
    private void UpdateFocusedItem()
    {
        int nearestIndex = -1;
        float minimalDist = float.PositiveInfinity;
        for (int i = 0; i < childrenContainers.Count; ++i)
        {
            if (childrenContainers[i] == null)
            {
                continue;
            }
            var dist = DistFromChildToCenterOfViewPort(i);
            if (dist < minimalDist)
            {

                nearestIndex = i;
                minimalDist = dist;
            }
        }
        if (nearestIndex != -1 && nearestIndex != focusedIndex)
        {
            mFocusedIndex = nearestIndex;
            OnItemFocused(nearestIndex);
        }
    }

    /// <summary>
    /// The title and arrows update at once to the target index, before the animation arrives. No
    /// animation starts if the position already matches.
    /// </summary>
    public void ScrollToItem(int index)
    {
        SetTitle(index);
        targetPosition = CalcNormalizedPosition(index);
        if (!Mathf.Approximately(targetPosition, horizontalNormalizedPosition))
        {
            scrollingToItem = true;
        }
    }

    /// <summary>
    /// Every item is laid out with the width of the first new child. For a viewport of 800, items
    /// of 200 and 3 children, the padding is 300 and the content is 600 + 600 = 1200 wide. The item
    /// centres sit at 400, 600 and 800.
    /// </summary>
    public void AddAllChildren(List<GameObject> children)
    {
        childrenContainers.AddRange(children);

        // resize content
        if (children.Count > 0)
        {
            float itemWidth = children[0].GetComponent<RectTransform>().rect.width;
            paddingLeft = paddingRight = viewport.rect.width * 0.5f - itemWidth * 0.5f;
            float contentWidth = itemWidth * children.Count + paddingLeft + paddingRight;
            this.content.offsetMax = new Vector2(contentWidth, content.offsetMax.y);

            // position children
            float curLeft = paddingLeft;
            foreach (var child in childrenContainers)
            {
                RectTransform childRT = child.GetComponent<RectTransform>();
                // Both anchors are pinned at the child's centre as a fraction of the content
                // width; with the figures above, the first child gets (300 + 100) / 1200 ≈ 0.333.
                // The offsets of plus and minus half the size then keep the child's own size.
                childRT.anchorMax = childRT.anchorMin = new Vector2((curLeft + childRT.rect.width * 0.5f) / content.rect.width, 0.5f);
                childRT.offsetMin = new Vector2(-childRT.rect.width * 0.5f, -childRT.rect.height * 0.5f);
                childRT.offsetMax = new Vector2(childRT.rect.width * 0.5f, childRT.rect.height * 0.5f);

                curLeft += childRT.rect.width;
            }
        }
    }

    /// <summary>
    /// DetachChildren unparents the items without destroying them, so the caller still owns those
    /// objects.
    /// </summary>
    public void RemoveAllChildren()
    {
        childrenContainers.Clear();
        content.DetachChildren();
    }

    public System.Action<int> onItemFocused
    {
        get;
        set;
    }

    /// <summary>
    /// Jumps to the item at once, without animation. It does not fire onItemFocused or update the
    /// title.
    /// </summary>
    public void FocusIndex(int index)
    {
        this.targetPosition = this.horizontalNormalizedPosition = CalcNormalizedPosition(index);
        mFocusedIndex = index;
    }

    /// <summary>
    /// The List indexer throws ArgumentOutOfRangeException for an index outside the list.
    /// </summary>
    public GameObject GetItem(int index)
    {
        return childrenContainers[index];
    }

    /// <summary>
    /// Converts the index to a normalized scroll position.
    /// </summary>
    /// <returns>The normalized position of the item.</returns>
    /// <param name="index">Index.</param>
    private float CalcNormalizedPosition(int index)
    {
        // The child's local x is converted into a distance from the content's left edge. Half the
        // viewport is then subtracted to get the scroll offset that centres the child, and the
        // result is divided by the scrollable range. With content 1200 and viewport 800, centres
        // at 400, 600 and 800 map to 0, 0.5 and 1.
        float viewportWidth = viewport.rect.width;
        float contentWidth = content.rect.width;
        float positionInContent = childrenContainers[index].transform.localPosition.x -
            (this.content.rect.center.x - contentWidth * 0.5f);
        float inViewport = positionInContent - viewportWidth * 0.5f;
        float normalizedPosition = inViewport / (contentWidth - viewportWidth);
        return normalizedPosition;
    }

    private float DistFromChildToCenterOfViewPort(int index)
    {
        float viewportCenterX = viewport.rect.center.x;
        GameObject childObj = childrenContainers[index];

        if (childObj == null)
            Debug.Log("DistFromChildToCenterOfViewPort, child is null, index = " + index);
        // The child's world position is brought into the viewport's local space, so the distance
        // is measured in viewport units whatever the current scroll.
        Vector3 panelCenterPos = viewport.InverseTransformPoint(childObj.transform.position);
        return Mathf.Abs(viewportCenterX - panelCenterPos.x);
    }

    private void OnItemFocused(int index)
    {
        if (onItemFocused != null)
        {
            onItemFocused(index);
        }
    }

    /// <summary>
    /// Stopping the animation here hands control to ScrollRect's own drag handling.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        this.dragging = true;
        this.scrollingToItem = false;
        this.mDragStartIndex = mFocusedIndex;

        base.OnBeginDrag(eventData);
    }

    /// <summary>
    /// On release, snaps by fling direction: a velocity above 1 px/s moves one item that way when
    /// that item is near enough the centre and no further than one item from where the drag
    /// began, otherwise it stays.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        // The base call runs first, and velocity is read afterwards by GetNextIndex.
        base.OnEndDrag(eventData);

        this.dragging = false;

        // Example: the drag starts at 2 and the focus is still 2. A velocity of -300 gives next =
        // 3, one step from the start. With the current item 150 from the centre and the next one
        // 50, 5 < 150, so the focus moves to 3.
        int nextFocusedIndex = GetNextIndex();

        int finalFocusedIndex;

        // The fling steps at most one item from where the drag began, so a drag that already
        // moved the focus on keeps it.
        if (nextFocusedIndex == mFocusedIndex || Mathf.Abs(nextFocusedIndex - mDragStartIndex) > 1)
        {
            finalFocusedIndex = mFocusedIndex;
        }
        else
        {
            float distToCurFocus = DistFromChildToCenterOfViewPort(mFocusedIndex);
            float distToNextFocus = DistFromChildToCenterOfViewPort(nextFocusedIndex);

            // The fling moves on only when the next item is within ten times the current one's
            // distance from the centre.
            if ( distToNextFocus * 0.1f < distToCurFocus)
            {
                finalFocusedIndex = nextFocusedIndex;
            }
            else
            {
                finalFocusedIndex = mFocusedIndex;
            }
        }

        ScrollToItem(finalFocusedIndex);
    }

    /// <summary>
    /// Positive x velocity means the content is moving right, which reveals the previous item;
    /// negative velocity means the next item. A result outside content's child count falls back to
    /// the current index.
    /// </summary>
    private int GetNextIndex()
    {
        int nextFocusedIndex;
        if (Mathf.Abs(this.velocity.x) <= 1f)
        {
            nextFocusedIndex = mFocusedIndex;
        }
        else if(velocity.x > 0)
        {
            nextFocusedIndex = mFocusedIndex - 1;
        }
        else
        {
            nextFocusedIndex = mFocusedIndex + 1;
        }

        return nextFocusedIndex >= 0 && nextFocusedIndex < content.transform.childCount ? nextFocusedIndex : mFocusedIndex;
    }

    /// <summary>
    /// Index 0 of 3 children shows "1/3" and hides the left arrow, and index 2 hides the right one.
    /// The count comes from content's child count, not from childrenContainers. Unity's object
    /// truth test skips a button that is unassigned or destroyed.
    /// </summary>
    private void SetTitle(int index)
    {
        SceneUtil.SetText(SceneUtil.FindChild(gameObject, "gift_content_title"), (index + 1) + "/" + this.content.transform.childCount);
        if ( m_PreButton )
            m_PreButton.SetActive(index != 0);
        if ( m_NextButton )
            m_NextButton.SetActive(index != this.content.transform.childCount - 1);
    }

    public GameObject m_PreButton;
    public GameObject m_NextButton;
    public GameObject m_Title;
}
