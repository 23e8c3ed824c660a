/*
 * Drives a horizontal tab bar of buttons with a sliding cursor under them. InitCrowdedBtn must run
 * first: it splits the given width into slots, sizes every listener, places the cursor on
 * DefaultIndex and routes each listener's click to OnClick. A click, or SetCurrentState from
 * outside, resizes the buttons, plays the close and open animations of the old and new tab, and
 * sets a cursor target. While the state is ChangingCursor, FixedUpdate then eases the cursor
 * toward that target. SetCursorPosByFloat places the cursor directly instead, and OnQuit stops
 * movement and detaches the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUITabTriggerRoot : MonoBehaviour
{
    [Tooltip("所有元素(须手动挂载GUITabListener),必填")]
    public List<GUITabListener> Listeners;

    [Tooltip("横向排版组件，游标定位用")]
    public HorizontalLayoutGroup LayOutGroup;

    [Tooltip("游标父物体，游标定位用")]
    public RectTransform Cursor_rect;

    [Tooltip("自己的recttrans，游标定位用")]
    public RectTransform Self;
    [Tooltip("所有按钮的动画")]
    public List<Animation> BtnAnis;
    [Tooltip("所有的按钮状态")]
    public List<TriggerBtnState> BtnStates;
    [Tooltip("游标的动画")]
    public Animation CursorAni;
    [Tooltip("游标动画重制Rect")]
    public RectTransform RealCursorRect;
    /// <summary>
    /// Width of the selected tab in slots; a normal tab is one slot wide.
    /// </summary>
    [Tooltip("选中时，缩放值为多少倍")]
    public float Scale = 1.4f;
    [Tooltip("初始选中Index")]
    public int DefaultIndex = 2;
    const string BTN_OPEN_ANI_CLIP_NAME = "ui_anim_tab_bth_open";
    const string BTN_CLOSE_ANI_CLIP_NAME = "ui_anim_tab_bth_close";
    const string CURSOR_TO_RIGHT_CLIP_NAME = "ui_anim_tab_cursor_toright";
    const string CURSOR_TO_LEFT_CLIP_NAME = "ui_anim_tab_cursor_toleft";
    /// <summary>
    /// ScrollerSpeed scales the cursor lerp in FixedUpdate; BtnMoveSpeed is passed to each
    /// listener's UpdateSize.
    /// </summary>
    float ScrollerSpeed = 7;
    float BtnMoveSpeed = 8;
    private Vector3 m_currentPos = Vector3.zero;
    private Vector3 m_targetPos = Vector3.zero;
    private TabTriggerState m_mainState;
    /// <summary>
    /// Squared-distance threshold at which FixedUpdate snaps the cursor to its target; 0.1 means
    /// within about 0.32 units.
    /// </summary>
    private float m_offset = 0.1f;
    private float m_widthNormalized = 0f;
    private float m_cursorFatherWidth = 0f;
    private Vector2 m_normalBtnSize = Vector2.zero;
    private Vector2 m_selectBtnSize = Vector2.zero;

    /// <summary>
    /// The selected tab; m_oriIndex keeps the previous one, and together they decide which buttons
    /// animate.
    /// </summary>
    private int m_curIndex;
    private int m_oriIndex;
    const float CURSOR_Y = -6f;
    const float BTN_HEIGHT = 174f;

    /// <summary>
    /// Cursor position of the selected tab, the base that SetCursorPosByFloat offsets from.
    /// </summary>
    Vector3 m_tempCursorPos;

    Action<int> m_setPageAction;

    public Action<int> GetSetStateAction
    { get { return SetCurrentState;} }

    public Action<float,float> GetSetCursorPosByF
    {
        get { return SetCursorPosByFloat; }
    }


    public void InitCrowdedBtn(float width, Action<int> SetPageAction = null)
    {
        m_setPageAction = SetPageAction;
        // The bar holds four normal slots plus one selected slot of Scale units, so with Scale 1.4
        // and width 540 each slot is 540 / 5.4 = 100 and the selected tab is 140 wide.
        var tempScale = 4 + Scale;
        m_cursorFatherWidth = width;
        m_widthNormalized = width / tempScale;
        m_normalBtnSize = new Vector2(m_widthNormalized, BTN_HEIGHT);
        m_selectBtnSize = new Vector2(m_widthNormalized * Scale, BTN_HEIGHT);
        Cursor_rect.sizeDelta = m_selectBtnSize;
        m_tempCursorPos = GetCursorPosByIndex(DefaultIndex);
        SetCursorPos(m_tempCursorPos);
        SetBtnSelectState(DefaultIndex);
        m_curIndex = m_oriIndex = DefaultIndex;
        for (int i = 0; i < Listeners.Count; i++)
        {
            Listeners[i]._onClick = OnClick;
            // Index is the list position, which OnClick and SetCurrentState match against.
            Listeners[i].Index = i;
            if (DefaultIndex == i)
            {
                Listeners[i].Init(m_selectBtnSize);
                m_currentPos = Listeners[i].transform.localPosition;
                m_targetPos = m_currentPos;
            }
            else
            {
                Listeners[i].Init(m_normalBtnSize);
            }
        }
        // Waitting keeps FixedUpdate idle until a tab is chosen.
        ChangeState(TabTriggerState.Waitting);
    }

    private void OnClick(GUITabListener listener)
    {
        for (int i = 0; i < Listeners.Count; i++)
        {
            if (listener.Index == i)
            {
                Listeners[i].UpdateSize(m_selectBtnSize, BtnMoveSpeed);
                // A click on the tab that is already selected leaves both indexes equal, so no
                // button animation plays, but the page callback and the cursor move still run.
                m_oriIndex = m_curIndex;
                m_curIndex = i;
                if(m_oriIndex != m_curIndex)
                {
                    PlayBtnAni(m_oriIndex, false);
                    PlayBtnAni(m_curIndex,true);
                }
                m_setPageAction?.Invoke(i);
                m_targetPos = GetCursorPosByIndex(i);
                m_tempCursorPos = m_targetPos;
                ChangeState(TabTriggerState.ChangingCursor);
            }
            else
            {
                Listeners[i].UpdateSize(m_normalBtnSize, BtnMoveSpeed);
            }
        }
    }

    /// <summary>
    /// Same steps as OnClick except that the page callback is not invoked, so calling this from
    /// that callback does not call it again.
    /// </summary>
    public void SetCurrentState(int index )
    {
        for (int i = 0; i < Listeners.Count; i++)
        {
            if (Listeners[i].Index == index )
            {
                Listeners[i].UpdateSize(m_selectBtnSize, BtnMoveSpeed);
                m_oriIndex = m_curIndex;
                m_curIndex = i;
                if (m_oriIndex != m_curIndex)
                {
                    PlayBtnAni(m_oriIndex, false);
                    PlayBtnAni(m_curIndex, true);
                }
                m_targetPos = GetCursorPosByIndex(i);
                m_tempCursorPos = m_targetPos;
                ChangeState(TabTriggerState.ChangingCursor);
            }
            else
            {
                Listeners[i].UpdateSize(m_normalBtnSize, BtnMoveSpeed);
            }
        }
    }

    /// <summary>
    /// Every 0.25 of difference between now and target moves the cursor one slot from the selected
    /// tab's position: now 0.5, target 0.25 and slot 100 put it 100 units right. Waitting stops
    /// FixedUpdate from pulling the cursor back, and the result becomes the new target.
    /// </summary>
    public void SetCursorPosByFloat(float now, float target)
    {
        ChangeState(TabTriggerState.Waitting);
        Cursor_rect.localPosition = m_targetPos;
        var diff = now - target;
        Cursor_rect.localPosition = new Vector3(m_tempCursorPos.x + diff/0.25f*m_widthNormalized, m_tempCursorPos.y, m_tempCursorPos.z);
        m_targetPos = Cursor_rect.localPosition;
    }

    public void SetCursorPos(Vector3 pos)
    {
        Cursor_rect.localPosition = pos;
    }
    /// <summary>
    ///     按索引获取位置
    /// </summary>
    public Vector3 GetCursorPosByIndex(int index)
    {
        // Centre of the selected slot when every slot before it has normal width: left edge
        // -width/2, plus index slots, plus half the selected width. With width 540, slot 100 and
        // Scale 1.4, index 2 gives -270 + 200 + 70 = 0 and index 0 gives -200.
        return new Vector3(-m_cursorFatherWidth / 2 + index * m_widthNormalized + m_widthNormalized * Scale / 2, CURSOR_Y, 0);
    }

    void FixedUpdate()
    {
        if (m_mainState == TabTriggerState.Stop) return;
        switch (m_mainState)
        {
            case TabTriggerState.Waitting:
                break;
            case TabTriggerState.ChangingCursor:
                // Each step covers a fixed share of the remaining distance. With a 0.02 s fixed
                // step and speed 7 that share is 14 %, so the cursor slows as it nears the target.
                Cursor_rect.localPosition = Vector3.Lerp(Cursor_rect.localPosition, m_targetPos, Time.fixedDeltaTime * ScrollerSpeed);
                if (Vector3.SqrMagnitude(Cursor_rect.localPosition - m_targetPos) <= m_offset)
                {
                    // Snapping ends the ever-shrinking tail that lerping leaves and returns to
                    // idle.
                    Cursor_rect.localPosition = m_targetPos;
                    ChangeState(TabTriggerState.Waitting);
                }
                break;
        }
    }

    private void ChangeState(TabTriggerState state)
    {
        m_mainState = state;
    }


    public void OnQuit()
    {
        // Stop makes FixedUpdate return at once, so the cursor freezes where it is.
        ChangeState(TabTriggerState.Stop);
        m_setPageAction = null;
        for (int i = 0; i < Listeners.Count; i++)
        {
            Listeners[i]._onClick = null; 
        }
    }

    public void PlayCursorAni(bool isRight)
    {
        if (CursorAni == null) return;
        if (CursorAni.isPlaying)
        {
            CursorAni.Stop();
            // The inner rect is reset so the new clip starts from the rest position instead of
            // mid-motion.
            RealCursorRect.anchoredPosition = Vector2.zero;
        }
        CursorAni.Play(isRight? CURSOR_TO_RIGHT_CLIP_NAME : CURSOR_TO_LEFT_CLIP_NAME);
    }

    public void PlayBtnAni(int index,bool isOpen)
    {
        // Does nothing unless BtnAnis has at least five entries and index lies from 0 to 5.
        if (BtnAnis == null || BtnAnis.Count < 5 || index < 0 || index > 5) return;
        if (BtnAnis[index].isPlaying)
        {
            BtnAnis[index].Stop();
        }
        BtnAnis[index].Play(isOpen ? BTN_OPEN_ANI_CLIP_NAME : BTN_CLOSE_ANI_CLIP_NAME);
    }

    private void SetBtnSelectState(int index)
    {
        // Shows the select object only for index and the normal object for every other entry,
        // under the same guard as PlayBtnAni.
        if (BtnStates == null || BtnStates.Count < 5 || index < 0 || index >5) return;
        for (int i = 0; i < BtnStates.Count; i++)
        {
            BtnStates[i].NormalState.SetActive(i != index ? true : false);
            BtnStates[i].SelectState.SetActive(i == index ? true : false);
        }
    }


    /// <summary>
    /// Two objects per button: one is shown when the tab is normal, the other when it is selected.
    /// </summary>
    [Serializable]
    public class TriggerBtnState
    {
        public GameObject NormalState;
        public GameObject SelectState;
    }

    /// <summary>
    /// Stop disables FixedUpdate, Waitting leaves it idle, and ChangingCursor eases the cursor
    /// toward m_targetPos.
    /// </summary>
    public enum TabTriggerState
    {
        Stop,
        Waitting,
        ChangingCursor
    }

}
