/*
 * Drives a radial filled Image as a progress ring, with a head marker rotated to sit at the fill
 * edge. ProgressShow checks the Image and stores a settings struct. It then either jumps straight
 * to the target or sets the start value and enters a running state. While running, FixedUpdate
 * moves the value each physics step, linearly or by easing, fires threshold callbacks, and stops
 * and runs the end callback near the target. SetAmont maps a 0..1 progress value onto the
 * configured fill span and places the head.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 圆形进度条
/// </summary>
[RequireComponent(typeof(Image))]
public class GUICircleProgress : MonoBehaviour
{
    /// <summary>
    /// CircleProgressState
    /// </summary>
    public enum CircleProgressState
    {
        /// <summary>
        /// stop
        /// </summary>
        stop,
        /// <summary>
        /// Changing
        /// </summary>
        Changing,
        /// <summary>
        /// DoSthChanging
        /// </summary>
        DoSthChanging
    }

    /// <summary>
    /// GUICircleProgressStruct
    /// </summary>
    public struct GUICircleProgressStruct
    {
        public float OriValue;
        public float TarValue;
        public bool HasProgress;
        public bool LinearChange;
        public float LinearTotalTime;
        public Action EndAction;
        /// <summary>
        /// Maps progress thresholds, on the same 0..1 scale as TarValue, to one-shot actions; each
        /// action fires once and its entry is then set to null.
        /// </summary>
        public Dictionary<float, Action> ProgressDoing;

        public GUICircleProgressStruct(float oriValue, float tarValue, bool hasProgress, bool linearChange, float linearTotalTime, Action endAction, Dictionary<float, Action> progressDoing)
        {
            OriValue = oriValue;
            TarValue = tarValue;
            HasProgress = hasProgress;
            LinearChange = linearChange;
            LinearTotalTime = linearTotalTime;
            EndAction = endAction;
            ProgressDoing = progressDoing;
        }

        public GUICircleProgressStruct(float TarValue) : this(0, TarValue, false, false, 0, null, null)
        {
        }

        public GUICircleProgressStruct(float TarValue, bool HasProgress) : this(0, TarValue, HasProgress, false, 0, null, null)
        {
        }

        /// <summary>
        /// Passing an end action turns HasProgress on, so the ring animates up from 0 instead of
        /// jumping.
        /// </summary>
        public GUICircleProgressStruct(float TarValue,  Action endAction) : this(0, TarValue,  true, false, 0, endAction, null)
        {
        }

        public GUICircleProgressStruct(float OriValue, float TarValue, Dictionary<float, Action> ProgressDoing) : this(OriValue, TarValue, true, false, 0, null, ProgressDoing)
        {
        }

        /// <summary>
        /// HasProgress is forced true here; when linearChange is true, LinearTotalTime must be
        /// nonzero because FixedUpdate divides by it.
        /// </summary>
        public GUICircleProgressStruct(float TarValue, bool linearChange, float linearTotalTime) : this(0, TarValue, true, linearChange, linearTotalTime, null, null)
        {
        }
    }

    /// <summary>
    /// 头部的RectTransform
    /// </summary>
    [Tooltip("头部的RectTransform")]
    public RectTransform Head_rect;

    /// <summary>
    /// 非线性变化时,变化速率
    /// </summary>
    [Tooltip("非线性变化时,变化速率")]
    [Range(1,20)]
    public float ChangeSpeed = 5;
    
    /// <summary>
    /// 起点时的FillAmont值
    /// </summary>
    [Tooltip("起点时的FillAmont值")]
    public float Origin_FillAmont;
    
    /// <summary>
    /// 起点时,头部贴合度完美适配时,头部的Z轴旋转值
    /// </summary>
    [Tooltip("起点时,头部贴合度完美适配时,头部的Z轴旋转值")]
    public float Origin_Head_ZRotateValue;
    
    /// <summary>
    /// 终点时的FillAmont值
    /// </summary>
    [Tooltip("终点时的FillAmont值")]
    public float Destination_FillAmont;
    
    /// <summary>
    /// 终点时,头部贴合度完美适配时,头部的Z轴旋转值
    /// </summary>
    [Tooltip("终点时,头部贴合度完美适配时,头部的Z轴旋转值")]
    public float Destination_Head_ZRotateValue;
    
    private CircleProgressState      m_mainState;
    private GUICircleProgressStruct  m_data;
    private Image                    m_mainImage;
    private float                    m_fillSpan;
    private bool                     m_clockWise = true;
    
    public void ProgressShow(GUICircleProgressStruct data)
    {
        if (m_mainImage == null)
        {
            m_mainImage = gameObject.GetComponent<Image>();
        }
        // Only a Filled, Radial360 Image is accepted; otherwise the method logs and returns
        // without touching any state.
        if (m_mainImage == null || m_mainImage.type != Image.Type.Filled || m_mainImage.fillMethod != Image.FillMethod.Radial360)
        {
            Debug.LogError("请保持有且有Filled类型且Fillmethod是360度的Image");
            return;
        }
        // Progress values are fractions of this span, with fill = percent * m_fillSpan; for Origin
        // 0.1 and Destination 0.9 the span is 0.8, so 50% gives a fill of 0.4.
        m_fillSpan = Destination_FillAmont - Origin_FillAmont;
        // Read on every call; when the Image fills counter-clockwise, SetAmont mirrors the head
        // with a 180 degree Y rotation.
        m_clockWise = m_mainImage.fillClockwise;
        m_data = data;
        if (!m_data.HasProgress)
        {
            SetAmont(m_data.TarValue);
        }
        else
        {
            SetAmont(m_data.OriValue);
           
            if (m_data.ProgressDoing != null)
            {
                ChangeState(CircleProgressState.DoSthChanging);
            }
            else
            {
                ChangeState(CircleProgressState.Changing);
            }
        }
    }
    void FixedUpdate()
    {
        if (m_mainState == CircleProgressState.stop)
        {
            return;
        }
        float percent = 0;
        if (m_data.LinearChange)
        {
            // Linear step is (TarValue - OriValue) / LinearTotalTime per second times the step
            // length; going 0 to 1 over 2 s with a 0.02 s step adds 0.01 per tick. Current
            // progress is recovered by dividing the fill back by the span.
            percent = (m_data.TarValue - m_data.OriValue) / m_data.LinearTotalTime * Time.fixedDeltaTime;
            float count = m_mainImage.fillAmount / m_fillSpan;
            SetAmont(percent + count);
        }
        else
        {
            float count = m_mainImage.fillAmount / m_fillSpan;
            // Easing moves a fraction (step * ChangeSpeed) of the remaining distance each tick, so
            // it slows near the target and depends on the 0.01 tolerance below to finish.
            count = Mathf.Lerp(count, m_data.TarValue, Time.fixedDeltaTime * ChangeSpeed);
            SetAmont(count);
        }
        

        if (m_mainState == CircleProgressState.DoSthChanging)
        {
            // The break lets at most one threshold fire per tick, and exits right after the
            // dictionary is written, before the enumerator advances again; thresholds already
            // passed fire on later ticks.
            foreach (KeyValuePair<float, Action> item in m_data.ProgressDoing)
            {
                if (m_mainImage.fillAmount/ m_fillSpan >= item.Key && item.Value != null)
                {
                    item.Value();
                    m_data.ProgressDoing[item.Key] = null;
                    break;
                }
            }
        }
        // Within 0.01 of the target, the value snaps to TarValue, the end action runs once and the
        // state returns to stop.
        if (Mathf.Abs(m_mainImage.fillAmount / m_fillSpan - m_data.TarValue) <= 0.01f)
        {
            SetAmont(m_data.TarValue);
            if (m_data.EndAction != null)
            {
                m_data.EndAction();
            }
            ChangeState(CircleProgressState.stop);
        }
    }

    private void SetAmont(float percent)
    {
        float fill = percent * m_fillSpan;
        // Four bands: a fill of zero hides the head; up to Origin_FillAmont pins the head at the
        // start angle; at or past Destination_FillAmont shows a full ring and hides the head; in
        // between, the head angle is interpolated.
        if (fill == 0)
        {
            m_mainImage.fillAmount = 0;
            Head_rect.gameObject.SetActive(false);
        }
        else if (fill <= Origin_FillAmont)
        {
            m_mainImage.fillAmount  = fill;
            Head_rect.eulerAngles   = m_clockWise? new Vector3(0, 0, Origin_Head_ZRotateValue) : new Vector3(0, 180, Origin_Head_ZRotateValue);
            if (!Head_rect.gameObject.activeSelf)
            {
                Head_rect.gameObject.SetActive(true);
            }

        }
        else if (fill >= Destination_FillAmont)
        {
            m_mainImage.fillAmount = 1;
            Head_rect.gameObject.SetActive(false);
        }
        else
        {
            m_mainImage.fillAmount = fill;
            // The angle is interpolated by percent, not by fill, so with a start of 0 and an end
            // of -300 degrees, a percent of 0.5 gives -150.
            float differenceValue = Destination_Head_ZRotateValue - Origin_Head_ZRotateValue;
            Head_rect.eulerAngles  = m_clockWise ? new Vector3(0, 0, Origin_Head_ZRotateValue + differenceValue * percent) : new Vector3(0, 180, Origin_Head_ZRotateValue + differenceValue * percent);
            if (!Head_rect.gameObject.activeSelf)
            {
                Head_rect.gameObject.SetActive(true);
            }
        }
    }
    private void ChangeState(CircleProgressState state)
    {
        m_mainState = state;
    }
}
