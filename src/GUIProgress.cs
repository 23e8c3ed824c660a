/*
 * Drives a fill bar with a head marker, animated in physics steps. SliderShow shows a 0..1
 * progress value either at once or over time, by linear steps or by easing. UpdateDisplay turns
 * that value into a fill between MinWidth and MaxWidth and places the head along
 * Head_Oripos..Head_Tarpos. AccumulateSliderShow runs a separate eased animation on a GUIImage
 * fill with a midway callback, and Stop halts both animations without running any callback.
 */
using System;
using Core;
using UnityEngine;
using UnityEngine.UI;

public class GUIProgress : MonoBehaviour
{
    public int SmoothSliderSpeed = 5;
    [Range(20,300)]
    [Tooltip("在线性模式下，该速度的单位是每秒更新百分之几")]
    public int LinearSliderSpeed = 100;
    private float Offset = 0.005f;
    
    private Image m_slider;
    private GUIImage m_guiSlider;
    public Transform m_head;
    [Tooltip("带上slider头部的前提下，不违和最大的FillAmount值")]
    public float MaxWidth;
    [Tooltip("带上slider头部的前提下，不违和最小的FillAmount值")]
    public float MinWidth;
    [Tooltip("头部最小值时的位置")]
    public float Head_Oripos;
    [Tooltip("头部最大值时的位置")]
    public float Head_Tarpos;
    [Tooltip("头部Y坐标")]
    public float Head_Ypos;
    
    private Action m_endAction;
    private bool m_isLinear;
    /// <summary>
    /// The main and accumulate animations run independently of each other in the same step.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_ifShouldChangeSlide)
        {
            if (m_isLinear)
            {
                // Speed is percent per second: speed 100 fills the range in one second whatever
                // the physics rate.
                m_curX += LinearSliderSpeed / 100f * Time.fixedDeltaTime;
            } else
            {
                // Eases a fixed share of the gap each step (0.02 * 5 = 10 percent at a 0.02 step),
                // so it depends on the Offset tolerance to finish.
                m_curX = Mathf.Lerp(m_curX, m_tarX, Time.fixedDeltaTime * SmoothSliderSpeed);
            }
            
            // Only approach from below is checked, so a target under the current value passes at
            // once and snaps; completion reports the final value through the refresh callback,
            // runs the end action, clears both, and returns so the accumulate animation skips this
            // step.
            if (m_tarX - m_curX <= Offset)
            {
                m_curX = m_tarX;
                UpdateDisplay(m_curX);
                if (m_endAction != null)
                    m_endAction();
                m_refreshCallBack = null;
                m_endAction = null;
                m_ifShouldChangeSlide = false;
                return;
            }
            else
            {
                UpdateDisplay(m_curX);
            }
        }

        if (m_isAccSwitch)
        {
            // Eases at a fixed rate of 8, a 16 percent share of the gap per 0.02 step.
            m_curAccX = Mathf.Lerp(m_curAccX, m_tarAccX, Time.fixedDeltaTime * 8);
            // The midway callback fires once, when the fill comes within Offset of doSthAmount; a
            // doSthAmount of zero disables it, and m_doSthSwitch latches it until the next
            // AccumulateSliderShow.
            if (!m_doSthSwitch && !Utility.IsZero(m_doSthAccX) && (m_doSthAccX - m_curAccX <= Offset))
            {
                m_accDoSthAction?.Invoke();
                m_accDoSthAction = null;
                m_doSthSwitch = true;
            }
            if (m_tarAccX - m_curAccX <= Offset)
            {
                m_accEndAction?.Invoke();
                m_accEndAction = null;
                m_isAccSwitch = false;
            }
            UpdateAccSlider(m_curAccX);
        }
    }
    private float m_curX;
    private float m_tarX;
    private bool m_ifShouldChangeSlide;
    private Action<float> m_refreshCallBack;
    /// <summary>
    /// x is the 0..1 progress: with ifSmooth the animation starts from ori, not from the current
    /// display, and action runs on arrival, otherwise the value is shown at once and action is not
    /// run; refreshCallBack receives each displayed value.
    /// </summary>
    public void SliderShow(float x,bool ifSmooth = true, Action action = null,float ori = 0,Action<float> refreshCallBack = null, bool isLinear = false)
    {
        m_isLinear = isLinear;
        m_refreshCallBack = refreshCallBack;
        m_trueFillAmount = 0;
        if (m_slider == null)
        {
            m_slider = GetComponent<Image>();
        }

        if (ifSmooth)
        {
            
            m_tarX = x;
            m_endAction = action;
            m_curX = ori;
            m_ifShouldChangeSlide = true;
            return;
        }
        UpdateDisplay(x);
        m_ifShouldChangeSlide = false;
    }
    private float m_trueFillAmount;
    /// <summary>
    /// Maps progress onto the usable fill range: with MinWidth 0.1 and MaxWidth 0.9, x 0.5 gives
    /// 0.1 + 0.8 * 0.5 = 0.5, and the head sits halfway between Head_Oripos and Head_Tarpos.
    /// </summary>
    private void UpdateDisplay(float x)
    {
        m_trueFillAmount = MinWidth + (MaxWidth - MinWidth) * x;
        m_refreshCallBack?.Invoke(x);
        m_slider.fillAmount = m_trueFillAmount;
        // Zero progress hides the head and empties the bar completely instead of leaving a
        // MinWidth stub.
        if (Utility.IsZero(x))
        {
            m_head.gameObject.SetActive(false);
            m_slider.fillAmount = 0;
            return;
        }

        if (m_slider.fillAmount <= 0 && m_head.gameObject.activeSelf)
        {
            m_head.gameObject.SetActive(false);
        }

        if (m_slider.fillAmount > 0 && m_head.gameObject.activeSelf == false)
        {
            m_head.gameObject.SetActive(true);
        }

        // A fill at or below MinWidth is clamped up to it with the head at its start, and a fill
        // at or above MaxWidth is clamped with the head at its end.
        if (m_slider.fillAmount <= MinWidth && !Utility.IsZero(m_slider.fillAmount))
        {
            m_slider.fillAmount = MinWidth;
            m_head.localPosition = new Vector3(Head_Oripos,Head_Ypos,0);
        }
        else if (m_slider.fillAmount >= MaxWidth )
        {
            m_slider.fillAmount = MaxWidth;
            m_head.localPosition = new Vector3(Head_Tarpos,Head_Ypos,0);
        }
        else
        {
            m_head.localPosition = new Vector3(Head_Oripos + (Head_Tarpos - Head_Oripos)*x,Head_Ypos,0);
        }
    }

    public void Stop()
    {
        m_ifShouldChangeSlide = false;
        m_isAccSwitch = false;
    }
    

    private bool m_isAccSwitch;
    private bool m_doSthSwitch;
    /// <summary>
    /// Starts from the GUIImage's current fill and eases toward targetAmount; doSth runs when
    /// doSthAmount is reached and endDoSth when the target is reached.
    /// </summary>
    public void AccumulateSliderShow(float targetAmount,float doSthAmount, Action doSth,Action endDoSth)
    {
        if (m_guiSlider == null)
        {
            m_guiSlider = GetComponent<GUIImage>();
        }

        m_doSthSwitch = false;
        m_tarAccX = targetAmount;
        m_curAccX = m_guiSlider.fillAmount;
        m_accDoSthAction = doSth;
        m_accEndAction = endDoSth;
        m_doSthAccX = doSthAmount;
        m_isAccSwitch = true;
    }

    private float m_curAccX;
    private float m_tarAccX;
    private float m_doSthAccX;
    private Action m_accDoSthAction;
    private Action m_accEndAction;
    private void UpdateAccSlider(float amount)
    {
        m_guiSlider.fillAmount = amount;
    }
}
