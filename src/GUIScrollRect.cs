/*
 * A ScrollRect that, when nested inside another GUIScrollRect, hands drags on the other axis to
 * that ancestor. OnBeginDrag picks the axis from the first movement, and OnDrag, OnEndDrag and
 * OnScroll then either handle the gesture themselves or forward it, so one gesture moves only one
 * list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIScrollRect : ScrollRect
{

    //横向竖向
    
    private GUIScrollRect m_parent;
    private Direction m_direction;
    private Direction m_beginDragDirection;
    protected override void Awake()
    {
        base.Awake();
        Transform parent = transform.parent;
        if (parent)
        {
            // Searches from the parent transform so this component does not find itself.
            m_parent = parent.GetComponentInParent<GUIScrollRect>();
        }
        // Horizontal wins when both axes are enabled.
        m_direction = horizontal ? Direction.Horizontal : Direction.Vertical;
        // Until a drag picks an axis, the wheel scrolls this list, not its parent.
        m_beginDragDirection = m_direction;
    }

    public void SetParentGUISrollRect(GUIScrollRect father)
    {
        m_parent = father;
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        EventDispatcher.Notify("BeginDrag");
        if (null != m_parent)
        {
              // The larger component of the first delta decides the axis, and a tie counts as
              // vertical; without a parent the axis is never re-chosen, so every event stays here.
              m_beginDragDirection = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y) ? Direction.Horizontal : Direction.Vertical;
              if (m_beginDragDirection != m_direction)
              {
                  ExecuteEvents.Execute(m_parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
                  return;
              }
        }
       
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (m_parent && (m_beginDragDirection != m_direction))
        {
            ExecuteEvents.Execute(m_parent.gameObject, eventData, ExecuteEvents.dragHandler);
            return;
        }

        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (m_parent && (m_beginDragDirection != m_direction))
        {
            ExecuteEvents.Execute(m_parent.gameObject, eventData, ExecuteEvents.endDragHandler);
            return;
        }

        base.OnEndDrag(eventData);
    }
    
    public override void OnScroll(PointerEventData data)
    {
        // The wheel follows the axis chosen by the last drag.
        if (m_parent && (m_beginDragDirection != m_direction))
        {
            ExecuteEvents.Execute(m_parent.gameObject, data, ExecuteEvents.scrollHandler);
            return;
        }

        base.OnScroll(data);
    }
    public enum Direction
    {
        Horizontal,
        Vertical
    }
}
