/*
 * Drives a floating balloon widget inside its root panel in one of two modes, chosen by the static
 * UIData.MoveType. REBOUND starts at a random point and direction and bounces off the panel edges.
 * LINE travels from OriRoot toward TargetRoot with a small vertical sine wobble, waits one second,
 * then restarts from OriRoot. Open must compute the borders before Refresh, because REBOUND
 * placement reads them. After that, the "OnRefreshBubbleObj" event shows or hides the balloon from
 * HomeManager's bubble data, and Tick advances whichever motion is active while m_IsMove is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ui.framework;
/*
 * 气球  [动态界面， 不存栈，每次单独打开和关闭]
 */
public class UICtrlBalloon : UICtrlBase<UIViewBalloon>
{

    // Ball Move
    private Vector2 m_BorderMinPos;
    public Vector2 m_BorderMaxPos;
    private Vector2 m_Direct;
    private float m_Speed = 200;
    /// <summary>
    /// Static, so the move mode is shared by every instance and read again on each Tick,
    /// ShowBalloon and HideBalloon call.
    /// </summary>
    public static UIBalloon UIData = new UIBalloon();
    private bool m_IsChangeDirect;
    private enum WallSide
    {
        Left,
        Right,
        Top,
        Bottom
    }
    private WallSide m_CurSide;
    private bool m_IsMove;
    private const float RANDOM_POS_OFF = 3f;
    private const float RANDOM_DIRECT_MIN = -1;
    private const float RANDOM_DIRECT_MAX = 1;
    public Vector2 m_OriDict = new Vector2(1, 1);
    /// <summary>
    /// Wall normals pointing back into the panel, indexed by (int)WallSide, so this order must
    /// match the enum order Left, Right, Top, Bottom.
    /// </summary>
    private Vector2[] m_NormalDirect = new Vector2[]
    {
        new Vector2(1,0),
        new Vector2(-1,0),
        new Vector2(0,-1),
        new Vector2(0, 1)
    };

    private bool m_isWaitNextMove;
    private float m_waitNextMoveTimer;
    private const float WAIT_NEXT_MOVE_TIME = 1f;
    private Vector3 m_lineMoveNormalized = Vector3.one;
    /// <summary>
    /// World-space units per second of fixedDeltaTime; with a fixedDeltaTime of 0.02 each Tick
    /// moves 0.012 units along the line.
    /// </summary>
    private float LINE_MOVE_SPEED = 0.6f;
    private const float TARGET_OFF_VALUE = 0.3f;

    public override void Open(UIDataBase data)
    {
        InitBorderSize();
        RegisterEvents();
        Show();
        Refresh();
    }

    private void InitBorderSize()
    {
        // Half the free space on each axis. For example, a 1080x1920 root with a 200x200 balloon
        // gives borders of (-440,-860) to (440,860).
        float wid = (View.MainRoot_Trans.rect.width - View.BalloonSize.sizeDelta.x) / 2;
        float height = (View.MainRoot_Trans.rect.height - View.BalloonSize.sizeDelta.y) / 2;
        m_BorderMinPos = new Vector2(-wid, -height);
        m_BorderMaxPos = new Vector2(wid, height);
    }

    public override void RegisterEvents()
    {
        AddUIEvent(View.BalloonRect.gameObject, OnBalloonClick, "onClick");

        AddEvent("OnRefreshBubbleObj", OnRefreshBubbleObj);
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.BalloonRect.gameObject, OnBalloonClick, "onClick");

        RemoveEvent("OnRefreshBubbleObj", OnRefreshBubbleObj);
    }

    /// <summary>
    /// Shows the balloon only when bubble data exists and is marked visible; a null BubbleData
    /// hides it.
    /// </summary>
    private void OnRefreshBubbleObj()
    {
        //  数据以及开关控制
        if (HomeManager.Instance.BubbleData != null && HomeManager.Instance.BubbleData.visible)
        {
            ShowBalloon();
        }
        else
        {
            HideBalloon();
        }
    }

    private void OnBalloonClick(GameObject obj)
    {
        AndroidManager.OnClickBubble();
    }

    public override void OnViewNotify(int state)
    {

    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void Refresh()
    {
        OnRefreshBubbleObj();
    }

    /// <summary>
    /// In LINE mode the wait state and wobble timer are cleared, so the next ShowBalloon starts the
    /// wobble at phase zero with no pending pause.
    /// </summary>
    public void HideBalloon()
    {
        m_IsMove = false;
        View.BalloonRect.gameObject.SetActive(false);
        if(UIData.MoveType == BalloonMoveType.LINE)
        {
            m_waitNextMoveTimer = 0f;
            m_isWaitNextMove = false;
            m_Timer = 0f;
        }
    }

    public void ShowBalloon()
    {
        m_IsMove             = true;
        View.BalloonRect.gameObject.SetActive(true);
        if (UIData.MoveType == BalloonMoveType.REBOUND)
        {
            RandomPosAndDirect();
        }
        else if(UIData.MoveType == BalloonMoveType.LINE)
        {
            SetBalloonOriPos();
            m_isWaitNextMove = false;
            m_waitNextMoveTimer = 0f;

            // Direction is recomputed on every show from the two roots' world positions, so moving
            // either root between shows changes the path.
            m_lineMoveNormalized = (View.TargetRoot.position - View.OriRoot.position).normalized;
        }
    }

    private void SetBalloonOriPos()
    {
        View.BalloonRect.position = View.OriRoot.transform.position;
    }

    public override void Tick()
    {
        if(UIData.MoveType == BalloonMoveType.REBOUND)
        {
            ReboundMove();
        }
        else if(UIData.MoveType == BalloonMoveType.LINE)
        {
            LineMove();
        }
    }

    private void LineMove()
    {
        if (m_IsMove)
        {
            // On arrival, movement stops and the one-second wait begins; the wait block below then
            // counts on the following Ticks.
            if (IsArrivedTarget())
            {
                m_IsMove = false;
                m_isWaitNextMove = true;
                m_waitNextMoveTimer = 0f;
                return;
            }

            var rect = View.BalloonRect;
            // Each Tick adds a fixed step along the line plus GetYOff's wobble; both are scaled by
            // fixedDeltaTime, not by frame time.
            rect.position += m_lineMoveNormalized * Time.fixedDeltaTime * LINE_MOVE_SPEED + new Vector3(0,GetYOff(),0);
        }

        if (m_isWaitNextMove)
        {
            m_waitNextMoveTimer += Time.fixedDeltaTime;
            if(m_waitNextMoveTimer >= WAIT_NEXT_MOVE_TIME)
            {
                m_isWaitNextMove = false;
                m_waitNextMoveTimer = 0f;
                m_IsMove = true;

                // After the pause the balloon snaps back to the origin and travels the same line
                // again.
                SetBalloonOriPos();
            }
        }
    }

    /// <summary>
    /// Arrival compares x only: the balloon has arrived once its x is at or past the target's x,
    /// whatever its y.
    /// </summary>
    private bool IsArrivedTarget()
    {
        if(View.TargetRoot.position.x <= View.BalloonRect.position.x)
        {
            return true;
        }
        return false;
    }

    private float m_Timer;
    private const float Y_OFF = 0.002f;
    /// <summary>
    /// Returns sin(accumulated time) times 0.002, so the y offset per Tick swings between -0.002
    /// and 0.002 and the balloon drifts up and down slowly.
    /// </summary>
    private float GetYOff()
    {
        m_Timer += Time.fixedDeltaTime;
        return Mathf.Sin(m_Timer) * Y_OFF;
    }

    private void ReboundMove()
    {
        if (!m_IsMove)
        {
            return;
        }
        // Inside the borders the balloon moves m_Speed (200) units per second along m_Direct in
        // anchored space.
        if (IsInside())
        {
            View.BalloonRect.anchoredPosition += m_Direct * Time.deltaTime * m_Speed;
        }
        else
        {
            if (!m_IsChangeDirect)
            {
                // Example: moving (0.6,0.8) past the top, the normal is (0,-1) and Reflect gives
                // (0.6,-0.8); ResetPos then pulls it 0.1 back inside so the next Tick counts as
                // inside.
                Vector2 normalVec = GetNormalDirectVec();
                m_Direct = Vector2.Reflect(m_Direct, normalVec);
                ResetPos();
            }

        }
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlBalloon>();
        base.Destroy(true);
    }

    private bool IsInside()
    {
        if (IsLeftInside() &&
            IsRightInside() &&
            IsBottomInside() &&
            IsTopInside())
        {
            return true;
        }
        return false;
    }

    private float m_ResetOff = 0.1f;
    private void ResetPos()
    {
        // Only the side stored by GetNormalDirectVec is corrected, so one axis is clamped per
        // bounce.
        if (m_CurSide == WallSide.Left)
        {
            View.BalloonRect.anchoredPosition = new Vector2(m_BorderMinPos.x + m_ResetOff, View.BalloonRect.anchoredPosition.y);
        }
        else if (m_CurSide == WallSide.Right)
        {
            View.BalloonRect.anchoredPosition = new Vector2(m_BorderMaxPos.x - m_ResetOff, View.BalloonRect.anchoredPosition.y);
        }
        if (m_CurSide == WallSide.Bottom)
        {
            View.BalloonRect.anchoredPosition = new Vector2(View.BalloonRect.anchoredPosition.x, m_BorderMinPos.y + m_ResetOff);
        }
        else if (m_CurSide == WallSide.Top)
        {
            View.BalloonRect.anchoredPosition = new Vector2(View.BalloonRect.anchoredPosition.x, m_BorderMaxPos.y - m_ResetOff);
        }
    }

    private Vector2 GetNormalDirectVec()
    {
        // Walls are tested left, right, bottom, top. In a corner only the first failing wall is
        // reflected, and the other is handled on a later out-of-bounds Tick. The Vector2.one
        // fallback is reached only if the balloon is inside on every side.
        if (!IsLeftInside())
        {
            m_CurSide = WallSide.Left;
            return m_NormalDirect[(int)WallSide.Left];
        }
        else if (!IsRightInside())
        {
            m_CurSide = WallSide.Right;
            return m_NormalDirect[(int)WallSide.Right];
        }
        else if (!IsBottomInside())
        {
            m_CurSide = WallSide.Bottom;
            return m_NormalDirect[(int)WallSide.Bottom];
        }
        else if (!IsTopInside())
        {
            m_CurSide = WallSide.Top;
            return m_NormalDirect[(int)WallSide.Top];
        }

        return Vector2.one;
    }

    private bool IsLeftInside()
    {
        return View.BalloonRect.anchoredPosition.x >= m_BorderMinPos.x;
    }
    private bool IsRightInside()
    {
        return View.BalloonRect.anchoredPosition.x <= m_BorderMaxPos.x;
    }
    private bool IsBottomInside()
    {
        return View.BalloonRect.anchoredPosition.y >= m_BorderMinPos.y;
    }
    private bool IsTopInside()
    {
        return View.BalloonRect.anchoredPosition.y <= m_BorderMaxPos.y;
    }

    private void RandomPosAndDirect()
    {
        RandomPos();
        RandomDirect();
    }
    private void RandomPos()
    {
        // The 3-unit inset keeps the start strictly inside the borders, so the first REBOUND Tick
        // moves instead of bouncing.
        float xPos = UnityEngine.Random.Range(m_BorderMinPos.x + RANDOM_POS_OFF, m_BorderMaxPos.x - RANDOM_POS_OFF);
        float yPos = UnityEngine.Random.Range(m_BorderMinPos.y + RANDOM_POS_OFF, m_BorderMaxPos.y - RANDOM_POS_OFF);
        View.BalloonRect.anchoredPosition = new Vector2(xPos, yPos);
    }
    private void RandomDirect()
    {
        float xDirect = GetRandomDirect();
        float yDirect = GetRandomDirect();
        m_Direct = new Vector2(xDirect, yDirect).normalized;
    }
    private float GetRandomDirect()
    {
        float value;
        // Zero is rejected so that neither axis of the direction is zero and normalizing never
        // sees a zero vector; for example, (0.5,-0.5) becomes about (0.707,-0.707).
        do
        {
            value = UnityEngine.Random.Range(RANDOM_DIRECT_MIN, RANDOM_DIRECT_MAX);
        }
        while (value == 0);
        return value;
    }
}
