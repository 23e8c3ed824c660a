/*
 * Recycles a small fixed pool of item views along a ScrollRect so that a list of any length can
 * scroll while only the pool exists. InitData caches the scroll axis and viewport size and must
 * run before InitInfiniteSlider. InitInfiniteSlider lays the pooled views end to end, sizes the
 * content for them and, when the data outnumber the pool, subscribes OnValueChanged. On each
 * scroll callback, a view that has left one end of the viewport moves to the other end and is
 * rebound to the next data index, while the content grows one slot at a time toward its full
 * length. SetOriPosByIndex jumps to an index at once, and SlideByIndex starts an eased move that
 * SlideFixedUpdate drives each physics step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIInfiniteSlider : MonoBehaviour
{
    public enum SlideToState
    {
        Nono,
        ShortSlide,
        LongSlide
    }

    /// <summary>
    /// Pooled item views kept in on-screen order: element 0 shows m_minIndex and the last element
    /// shows m_maxIndex, so every recycle rotates this list as well as moving a view.
    /// </summary>
    private List<IInfiniteSliderItem> m_items = new List<IInfiniteSliderItem>();
    public List<IInfiniteSliderItem> Items
    {
        get { return m_items; }
    }

    [Tooltip("第一条预留的距离")]
    public float RemainOffset;
    [Tooltip("每一条之间的距离")]
    public float EachOffset;

    /// <summary>
    /// Cached from Scroller.vertical by InitData; when false, every layout formula below takes its
    /// horizontal branch.
    /// </summary>
    private bool m_isVerticle;

    private float m_itemHeight;
    public float ItemHeight
    {
        get
        {
            return m_itemHeight;
        }
        set
        {
            m_itemHeight = value;
        }
    }
    private float m_itemWidth;
    public float ItemWidth
    {
        get
        {
            return m_itemWidth;
        }
        set
        {
            m_itemWidth = value;
        }
    }
    public InfiniteSliderEnum Type;

    private float m_viewHeight;
    private float m_viewWidth;
    public RectTransform ViewRect;
    public RectTransform ContentRect;
    public ScrollRect Scroller;
    /// <summary>
    /// Must run before InitInfiniteSlider and GetCount, which read the axis and viewport size
    /// cached here; it also resets the recycle threshold to the first slot.
    /// </summary>
    public void InitData()
    {
        m_isVerticle = Scroller.vertical;
        m_viewHeight = ViewRect.rect.height;
        m_viewWidth = ViewRect.rect.width;
        m_lastChangeContentPos = RemainOffset;
    }
    /// <summary>
    /// Data indices bound to the first and last pooled views; they always move together, so
    /// m_maxIndex - m_minIndex stays Items.Count - 1.
    /// </summary>
    private int m_minIndex;
    private int m_maxIndex;

    /// <summary>
    /// Content offset at which the first pooled view begins, compared with ContentRect's position
    /// to decide when to recycle; it moves by one slot (item size plus EachOffset) per recycle, and
    /// in horizontal mode its sign is flipped so it decreases as the list advances.
    /// </summary>
    private float m_lastChangeContentPos;

    /// <summary>
    /// Length the content would have with every data entry laid out; the content only grows toward
    /// it as scrolling proceeds.
    /// </summary>
    private float m_maxContentSize;
    private int m_dataMaxCount;
    
    /// <summary>
    /// Items must already be filled and ItemHeight or ItemWidth set; the content is first sized for
    /// the pool only, so with RemainOffset 10, item height 100, EachOffset 5 and 3 items it is 10 +
    /// 300 + 10 = 320 tall, and view i is centred at y = -50 - 10 - 105i, giving -60, -165 and
    /// -270.
    /// </summary>
    public void InitInfiniteSlider(int dataMaxCount)
    {
        if (Scroller == null)
        {
            return;
        }
        
        m_dataMaxCount = dataMaxCount;
        
        if (m_isVerticle)
        {
            ContentRect.sizeDelta = new Vector2(ViewRect.rect.width, RemainOffset + m_itemHeight * m_items.Count + (m_items.Count - 1) * EachOffset);

        }
        else
        {
            ContentRect.sizeDelta = new Vector2(RemainOffset + m_itemWidth * m_items.Count + (m_items.Count - 1) * EachOffset, ViewRect.rect.height);

        }

        for (var i = 0; i < m_items.Count; i++)
        {
            m_items[i].GetSelfRect().localPosition = m_isVerticle
                ? new Vector3(m_viewWidth / 2, -m_itemHeight / 2 - RemainOffset - i * m_itemHeight - i * EachOffset, 0)
                : new Vector3(m_itemWidth / 2 + RemainOffset + i * m_itemWidth + i * EachOffset, -m_viewHeight / 2, 0);
            m_items[i].Init(i);
        }
        m_minIndex = 0;
        m_maxIndex = m_items.Count - 1;
        // Full length for all data: with the same numbers and 20 entries it is 10 + 2000 + 95 =
        // 2105.
        m_maxContentSize = m_isVerticle ? RemainOffset + dataMaxCount * m_itemHeight + (dataMaxCount - 1) * EachOffset : RemainOffset + dataMaxCount * m_itemWidth + (dataMaxCount - 1) * EachOffset;
        // When the pool already covers every entry, no listener is added and the views never
        // recycle.
        if (m_dataMaxCount > m_items.Count)
        {
            Scroller.onValueChanged.AddListener(OnValueChanged);
        }
    }

    /// <summary>
    /// Recycles at most one view per call; positive y velocity means the content is moving up to
    /// reveal later rows, and the forward branch fires once the content has passed
    /// m_lastChangeContentPos by more than an item height, so the first view lies wholly above the
    /// viewport.
    /// </summary>
    public void OnValueChanged(Vector2 data)
    {
        if (m_isVerticle)
        {
            if (Scroller.velocity.y > 0 && ContentRect.localPosition.y - m_lastChangeContentPos > m_itemHeight &&
             m_maxIndex < m_dataMaxCount - 1)
            {
                // Growth stops at m_maxContentSize, and scrolling back never shrinks the content.
                if (ContentRect.sizeDelta.y < m_maxContentSize)
                {
                    ContentRect.sizeDelta = new Vector2(ViewRect.rect.width,
                        ContentRect.sizeDelta.y + m_itemHeight + EachOffset);
                }

                m_minIndex++;
                m_maxIndex++;
                m_items[0].GetSelfRect().localPosition = m_items[m_items.Count - 1].GetSelfRect().localPosition + 
                                                         new Vector3(0, -m_itemHeight - EachOffset, 0);
                m_items[0].Init(m_maxIndex);
                // The two reversals rotate the first view to the end: [A,B,C] becomes [C,B,A],
                // then reversing all but the last gives [B,C,A].
                m_items.Reverse();
                m_items.Reverse(0, m_items.Count - 1);
                m_lastChangeContentPos += m_itemHeight + EachOffset;
            }
            else if (Scroller.velocity.y < 0 && m_lastChangeContentPos + m_items.Count * m_itemHeight + (m_items.Count - 1) * EachOffset -
                     (ContentRect.localPosition.y + m_viewHeight) > m_itemHeight &&
                     m_minIndex > 0)
            {
                // Backward branch: the pool's far edge is m_lastChangeContentPos plus the span of
                // every view, and once that edge lies more than an item height below the viewport
                // bottom and earlier data remain, the last view moves above the first and is bound
                // to the new m_minIndex.
                m_minIndex--;
                m_maxIndex--;
                m_items[m_items.Count - 1].GetSelfRect().localPosition = m_items[0].GetSelfRect().localPosition +
                                                                         new Vector3(0, m_itemHeight + EachOffset, 0);
                m_items[m_items.Count - 1].Init(m_minIndex);
                // The rotation goes the other way here: [A,B,C] becomes [C,B,A], then reversing
                // from index 1 gives [C,A,B].
                m_items.Reverse();
                m_items.Reverse(1, m_items.Count - 1);
                m_lastChangeContentPos -= m_itemHeight + EachOffset;
            }
        }
        else
        {
            // Horizontal mirror of the branches above: the content's x falls as later columns come
            // into view, so the forward branch needs negative velocity and the threshold is
            // decreased instead of increased.
            if (Scroller.velocity.x < 0 && m_lastChangeContentPos - ContentRect.localPosition.x > m_itemWidth &&
                m_maxIndex < m_dataMaxCount - 1)
            {
                if (ContentRect.sizeDelta.x < m_maxContentSize)
                {
                    ContentRect.sizeDelta = new Vector2(ContentRect.sizeDelta.x + m_itemWidth + EachOffset, ContentRect.sizeDelta.y);
                }

                m_minIndex++;
                m_maxIndex++;
                m_items[0].GetSelfRect().localPosition = m_items[m_items.Count - 1].GetSelfRect().localPosition +
                                                         new Vector3(m_itemWidth + EachOffset, 0, 0);
                m_items[0].Init(m_maxIndex);
                m_items.Reverse();
                m_items.Reverse(0, m_items.Count - 1);
                m_lastChangeContentPos -= m_itemWidth + EachOffset;
            }
            else if (Scroller.velocity.x > 0 && ContentRect.localPosition.x - m_viewWidth -
                     (m_lastChangeContentPos - m_items.Count * m_itemWidth - (m_items.Count - 1) * EachOffset) > m_itemWidth &&
                     m_minIndex > 0)
            {
                // Backward recycle on the horizontal axis, with the pool's near edge derived from
                // m_lastChangeContentPos minus the pool span.
                m_minIndex--;
                m_maxIndex--;
                m_items[m_items.Count - 1].GetSelfRect().localPosition = m_items[0].GetSelfRect().localPosition +
                                                                         new Vector3(-m_itemWidth - EachOffset, 0, 0);
                m_items[m_items.Count - 1].Init(m_minIndex);
                m_items.Reverse();
                m_items.Reverse(1, m_items.Count - 1);
                m_lastChangeContentPos += m_itemWidth + EachOffset;
            }
        }
    }

    /// <summary>
    /// Suggested pool size that covers the viewport plus spares: with a 500-tall view, items 100
    /// tall and EachOffset 5, ceil(500 / 105) = 5, plus 2 gives 7; the horizontal axis adds only 1.
    /// InitData must run first so the viewport size is cached.
    /// </summary>
    public int GetCount(Rect itemRect)
    {
        if (m_isVerticle)
        {
            return Mathf.CeilToInt(m_viewHeight / (itemRect.height + EachOffset)) + 2;
        }

        return Mathf.CeilToInt(m_viewWidth / (itemRect.width + EachOffset)) + 1;
    }

    /// <summary>
    /// Removes every onValueChanged listener on Scroller, not only OnValueChanged, then lets each
    /// view clean up and empties the pool, so items must be added again before the next
    /// InitInfiniteSlider.
    /// </summary>
    public void OnQuit()
    {
        if (Scroller == null)
        {
            return;
        }
        Scroller.onValueChanged.RemoveAllListeners();
        for (var i = 0; i < m_items.Count; i++)
        {
            m_items[i].OnQuit();
        }
        m_items.Clear();
    }

    /// <summary>
    /// Jumps without animation so that entry index sits at the start of the viewport, clamping
    /// index into 0..dataMaxCount-1 and rebinding every view; sizes come from the first view's
    /// rect, not from ItemHeight or ItemWidth.
    /// </summary>
    public void SetOriPosByIndex(int index)
    {
        if (Scroller == null || ContentRect == null || Items == null ||Items.Count <= 0|| ViewRect == null)
        {
            Debug.LogError("请设置好前置");
            return;
        }

        if (index <= 0)
        {
            index = 0;
        }

        if (index >= m_dataMaxCount)
        {
            index = m_dataMaxCount - 1;
        }

        var isVer = Scroller.vertical;
        var item = Items[0].GetSelfRect();
        // Whole items that fit in the viewport, rounded down; when fewer than this follow index,
        // the list cannot scroll far enough to put index at the start, so the view is pinned to
        // the end.
        var visibleRows = isVer ? (int) (ViewRect.rect.height / item.rect.height) : (int)(ViewRect.rect.width / item.rect.width);
        if (m_dataMaxCount - 1 - index < visibleRows)
        {
            // The pool is bound to the last Items.Count entries; with the numbers above (2105 in
            // total, 3 views of 100 with gaps of 5) the threshold becomes 2105 - 310 = 1795, which
            // is where entry 17 begins.
            m_lastChangeContentPos = m_maxContentSize - (isVer ? Items.Count * item.rect.height + EachOffset * (Items.Count - 1) :
                                         Items.Count * item.rect.width + EachOffset * (Items.Count - 1));
            m_minIndex = m_dataMaxCount - 1 - Items.Count + 1;
            m_maxIndex = m_dataMaxCount - 1;
            ContentRect.sizeDelta = isVer
                ? new Vector2(ContentRect.sizeDelta.x, m_maxContentSize)
                : new Vector2(m_maxContentSize, ContentRect.sizeDelta.y);
            // Scrolled fully to the end, so the last entry meets the far edge of the viewport.
            ContentRect.localPosition = isVer
                ? new Vector3(0, m_maxContentSize - ViewRect.rect.height, 0)
                : new Vector3(m_maxContentSize - ViewRect.rect.width, 0, 0);
            for (int i = 0; i < Items.Count; i++)
            {
                var selfRect = Items[i].GetSelfRect();
                // Views are laid out backwards from the end of the content, and the last one ends
                // exactly at m_maxContentSize.
                selfRect.localPosition = (!isVer)
                    ? new Vector3(m_maxContentSize - (Items.Count - 1 - i) * EachOffset - (Items.Count - i - 1) * item.rect.width - item.rect.width / 2,
                        -m_viewHeight / 2, 0)
                    : new Vector3(ContentRect.rect.width / 2,
                        -(m_maxContentSize - (Items.Count - 1 - i) * EachOffset - (Items.Count - i - 1) * item.rect.height - item.rect.height / 2),
                        0);
                Items[i].Init(m_maxIndex - (m_items.Count - 1) + i);
            }
        }
        else if (index >= m_dataMaxCount - 1 - Items.Count + 1)
        {
            // Index falls among the last Items.Count entries, but enough entries follow to fill
            // the view; the pool is still bound to the final entries, while the content is
            // scrolled so that index sits at the start.
            m_lastChangeContentPos = m_maxContentSize - (isVer ? Items.Count * item.rect.height + EachOffset * (Items.Count - 1) :
                                         Items.Count * item.rect.width + EachOffset * (Items.Count - 1));
            m_minIndex = m_dataMaxCount - 1 - Items.Count + 1;
            m_maxIndex = m_dataMaxCount - 1;
            ContentRect.sizeDelta = isVer
                ? new Vector2(ContentRect.sizeDelta.x, m_maxContentSize)
                : new Vector2(m_maxContentSize, ContentRect.sizeDelta.y);
            ContentRect.localPosition = (!isVer)
                ? new Vector3(RemainOffset + index * EachOffset + index * item.rect.width, 0, 0)
                : new Vector3(0, RemainOffset + index * EachOffset + index * item.rect.height, 0);
            for (int i = 0; i < Items.Count; i++)
            {
                var selfRect = Items[i].GetSelfRect();
                selfRect.localPosition = (!isVer)
                    ? new Vector3(m_maxContentSize - (Items.Count - 1 - i) * EachOffset - (Items.Count - i - 1) * item.rect.width - item.rect.width / 2,
                        -m_viewHeight / 2, 0)
                    : new Vector3(ContentRect.rect.width / 2,
                        -(m_maxContentSize - (Items.Count - 1 - i) * EachOffset - (Items.Count - i - 1) * item.rect.height - item.rect.height / 2),
                        0);
                Items[i].Init(m_maxIndex - (m_items.Count - 1) + i);
            }
        }
        else
        {
            // General case, where the pool starts at index: with RemainOffset 10, EachOffset 5,
            // items 100 and index 4, the threshold is 10 + 20 + 400 = 430.
            m_lastChangeContentPos = RemainOffset + index * EachOffset + (isVer ? index * item.rect.height : item.rect.width * index);
            m_minIndex = index;
            m_maxIndex = index + Items.Count - 1;
            int i = m_maxIndex + 1;
            // The content ends after the pool's last view: for index 4 and 3 views, i is 7 and the
            // height is 10 + 30 + 700 = 740, and it grows from there as OnValueChanged recycles.
            ContentRect.sizeDelta = isVer
                ? new Vector2(ContentRect.sizeDelta.x,
                    RemainOffset + (i - 1) * EachOffset + i * item.rect.height)
                : new Vector2(RemainOffset + (i - 1) * EachOffset + i * item.rect.width,
                    ContentRect.sizeDelta.y);
            ContentRect.localPosition = (!isVer)
                ? new Vector3(RemainOffset + index * EachOffset + index * item.rect.width, 0, 0)
                : new Vector3( 0, RemainOffset + index * EachOffset + index * item.rect.height, 0);
            int j = index + 1;
            for (int k = 0; k < Items.Count; k++)
            {
                var selfRect = Items[k].GetSelfRect();
                // Uses the same spacing as InitInfiniteSlider: for index 4, the first view's
                // centre is -(10 + 20 + 500 - 50) = -480, matching slot 4 there.
                selfRect.localPosition = (!isVer)
                    ? new Vector3(RemainOffset + (j + k - 1) * EachOffset + (j + k) * item.rect.width - item.rect.width / 2, -m_viewHeight / 2,
                        0)
                    : new Vector3(ContentRect.rect.width / 2, -(RemainOffset + (j + k - 1) * EachOffset + (j + k) * item.rect.height  - item.rect.height / 2),
                        0);
                Items[k].Init(index + k);
            }  
        }
    }

    /// <summary>
    /// Starts an eased scroll that brings entry index toward the middle of the viewport, shifted by
    /// offset item lengths; speedRate adds a percentage to the base speed, and endAction runs once
    /// the move ends. Only the target and speed are set here, while SlideFixedUpdate does the
    /// moving.
    /// </summary>
    public void SlideByIndex(int index, int speedRate = 0, float offset = 0,Action endAction = null)
    {
        if (Scroller == null || ContentRect == null || Items == null ||Items.Count <= 0|| ViewRect == null)
        {
            Debug.LogError("请设置好前置");
            return;
        }

        m_slideEndAction = endAction;
        var item = Items[0].GetSelfRect();
        var diffSize = Scroller.vertical ? ViewRect.rect.height : ViewRect.rect.width;
        m_slideOriPosValue = Scroller.vertical ? ContentRect.localPosition.y : ContentRect
            .localPosition.x;
        // Target content offset is the entry's start minus half the viewport plus half an item:
        // vertically, with RemainOffset 10, EachOffset 5, items 100, a 500 view and index 10, it
        // is 10 + 45 + 1000 - 250 + 50 = 855.
        var tarPos = RemainOffset + (index == 0 ? 0  :  index - 1) * EachOffset + (Scroller.vertical ? index * item.rect.height - ViewRect.rect.height / 2 +
                                                                                 item.rect.height / 2 - offset * item.rect.height: (index + 1)*item.rect.width - ViewRect.rect.width / 2 +
                                                                                 item.rect.width / 2 + offset * item.rect.width);
        var maxSize = RemainOffset + (m_dataMaxCount - 1) * EachOffset + m_dataMaxCount * (Scroller.vertical ? item.rect.height : item.rect.width);
        // When the entry's centre already lies in the first half of the viewport and Utils.IsZero
        // judges the content to be at its start, no move is made and endAction runs at once.
        if (RemainOffset + (index == 0 ? 0 : index * EachOffset) + (Scroller.vertical ? index * item.rect.height + item.rect.height / 2: item.rect.width * index + item.rect.width /2) < (diffSize / 2) && Utils.IsZero(m_slideOriPosValue))
        {
            m_slideEndAction?.Invoke();
            m_slideEndAction = null;
            return;
        }
        // Clamped so the content never scrolls past its full length minus one viewport.
        if (tarPos >= maxSize - (Scroller.vertical ? ViewRect.rect.height : ViewRect.rect.width))
        {
            tarPos = maxSize - (Scroller.vertical ? ViewRect.rect.height : ViewRect.rect.width);
        }
        m_slideTargetPos = Scroller.vertical ? new Vector3(0, tarPos, 0) : new Vector3(tarPos, 0, 0);
        
        
        // speedRate is a percentage bonus, so 50 gives 5 + 2.5 = 7.5.
        m_changeSpeed = BASE_SPEED + BASE_SPEED * speedRate / 100;
        // One of the four constant velocities is picked from the sign of the remaining distance
        // and reapplied every step, so OnValueChanged, which chooses its recycle branch by
        // velocity sign, keeps rebinding views during the scripted move.
        m_curScrollerVelocity = Scroller.vertical ?
            m_slideTargetPos.y - ContentRect.localPosition.y >= 0 ? DOWN_DIR_VELOCITY : UP_DIR_VELOCITY :
            m_slideTargetPos.x - ContentRect.localPosition.x >= 0 ? RIGHT_DIR_VELOCITY : LEFT_DIR_VELOCITY;
        m_slideSwitch = true;
    }


    /// <summary>
    /// Content position on the scroll axis when the slide began.
    /// </summary>
    private float m_slideOriPosValue;
    private Vector3 m_slideTargetPos;

    private readonly Vector2 UP_DIR_VELOCITY = new Vector2(0, -10);
    private readonly Vector2 DOWN_DIR_VELOCITY = new Vector2(0, 10);
    private readonly Vector2 LEFT_DIR_VELOCITY = new Vector2(10, 0);
    private readonly Vector2 RIGHT_DIR_VELOCITY = new Vector2(-10, 0);
    private const float BASE_SPEED = 5f;

    private float m_changeSpeed;
    private bool m_slideSwitch;
    private Vector2 m_curScrollerVelocity;

    private Action m_slideEndAction;

    public void FixedUpdate()
    {
        SlideFixedUpdate();
    }

    /// <summary>
    /// Each physics step closes a fixed fraction of the remaining gap, which is 10 percent with
    /// fixedDeltaTime 0.02 and speed 5; because Lerp never lands exactly, the content snaps once
    /// the squared distance is 5 or less, velocity is zeroed and endAction runs once.
    /// </summary>
    private void SlideFixedUpdate()
    {
        if (m_slideSwitch)
        {
            Scroller.velocity = m_curScrollerVelocity;
            ContentRect.localPosition = Vector3.Lerp(ContentRect.localPosition, m_slideTargetPos,
                Time.fixedDeltaTime * m_changeSpeed);
            if (Mathf.Abs((m_slideTargetPos - ContentRect.localPosition).sqrMagnitude) <= 5)
            {
                ContentRect.localPosition = m_slideTargetPos;
                Scroller.velocity = Vector2.zero;
                m_slideEndAction?.Invoke();
                m_slideEndAction = null;
                m_slideSwitch = false;
            }
        }
    }
}
