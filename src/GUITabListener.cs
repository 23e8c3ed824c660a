/*
 * Tab button that reports clicks through _onClick and animates its LayoutElement preferred size
 * toward the target set by UpdateSize, while Init applies a size at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class GUITabListener : EventTrigger
{
    public VoidDelegate _onClick;
    public int Index;

    private Vector2 m_currentSize;
    private Vector2 m_targetSize;
    private float m_speed;

    private LayoutElement m_layoutElement;
    public LayoutElement GetLayoutElement
    {
        get
        {
            if (m_layoutElement == null)
            {
                m_layoutElement = GetComponent<LayoutElement>();
            }

            return m_layoutElement;
        }
    }
    
    public delegate void VoidDelegate(GUITabListener obj); 
    public override void OnPointerClick(PointerEventData eventData)
    {
        if(_onClick!=null)
            _onClick(this);
    }

    private void FixedUpdate()
    {
        // Eases a share of the gap each step (4 * 0.02 = 8 percent with the default speed) and
        // snaps to the target once the squared distance is 0.02 or less.
        if (m_currentSize != m_targetSize)
        {
            m_currentSize = Vector2.Lerp(m_currentSize, m_targetSize, Time.fixedDeltaTime * m_speed);
            if (Mathf.Abs((m_currentSize - m_targetSize).sqrMagnitude) <= 0.02f)
            {
                m_currentSize = m_targetSize;
            }

            GetLayoutElement.preferredHeight = m_currentSize.y;
            GetLayoutElement.preferredWidth = m_currentSize.x;
        }
    }

    /// <summary>
    /// Without an earlier Init the current size starts at zero, so the first change grows from
    /// zero.
    /// </summary>
    public void UpdateSize(Vector2 size,float speed = 4)
    {
        m_targetSize = size;
        m_speed = speed;
    }

    public void Init(Vector2 size)
    {
        GetLayoutElement.preferredWidth = size.x;
        GetLayoutElement.preferredHeight = size.y;
        m_targetSize = m_currentSize = size;
    }
}
