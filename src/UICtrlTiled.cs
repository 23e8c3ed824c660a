/*
 * Controls one tile of a puzzle grid: it places itself from a row and column, shows a character,
 * and switches background sprite, text color and selection effect to match a TiledState.
 * InitTiledData sets identity and layout once and then calls UpdateTiledData. UpdateTiledData can
 * be called again to change the text and state, and it reapplies visuals only when the state
 * actually changes. Taps in active states are forwarded to LevelManager with the tile's Guid and
 * kind. Animation helpers may create UIManager timers, and these are kept so that OnDestroy can
 * stop them.
 */
using System;
using System.Collections.Generic;
using FoodQuiz.Avatar;
using MALMaterialTweener;
using Core;
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UICtrlTiled : UICtrlBase<UIViewTiled>
{
    private List<Timer> m_TimerList = new List<Timer>();
    private int m_Guid;
    private TiledState m_State;
    private bool IsAnswerTiled;
    /// <summary>
    /// Answer tiles are larger and more widely spaced than board tiles: each step is 130+15=145
    /// units, against 105+5=110.
    /// </summary>
    private int TiledWidth
    {
        get
        {
            if(IsAnswerTiled == false)
            {
                return 105;
            }
            return 130;
        }
    }
    private int TiledGap
    {
        get
        {
            if (IsAnswerTiled == false)
            {
                return 5;
            }
            return 15;
        }
    }
    private Color m_Default_Text_Color = Color.black;
    private Color m_Wright_Text_Color = Color.white;
    private Color m_Wrong_Text_Color = Color.black;

    /// <summary>
    /// Color.black marks the value as unset. The first read replaces it with the brown default, so
    /// black can never be returned from here.
    /// </summary>
    private Color DefaultTextColor
    {
        get 
        {
            if(m_Default_Text_Color == Color.black)
            {
                m_Default_Text_Color = new Color(110f/255f, 41f/255f, 0, 1f);
            }
            return m_Default_Text_Color;
        }
    }

    private Color WrongTextColor
    {
        get
        {
            if(m_Wrong_Text_Color == Color.black)
            {
                m_Wrong_Text_Color = new Color(201f / 255f, 34f / 255f, 1f / 255f, 1f);
                
            }
            return m_Wrong_Text_Color;
        }
    }

    /// <summary>
    /// Sprites are read from View.TiledStateSprites by index: 0 for the default look, 1 for
    /// Completed, 2 for Right and Wrong. An index past the end of the array gives null, not an
    /// exception.
    /// </summary>
    private Sprite m_Default_BG
    {
        get
        {
            if(View.TiledStateSprites.Length == 0)
            {
                return null;
            }
            return View.TiledStateSprites[0];
        }
    }

    private Sprite m_Wright_BG
    {
        get
        {
            if (View.TiledStateSprites.Length <= 1)
            {
                return null;
            }
            return View.TiledStateSprites[1];
        }
    }

    private Sprite m_Wrong_BG
    {
        get
        {
            if (View.TiledStateSprites.Length <= 2)
            {
                return null;
            }
            return View.TiledStateSprites[2];
        }
    }

    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Refresh();
    }

    public override void RegisterEvents()
    {
        AddUIEvent(View.Click_Button, OnClickTiled);
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.Click_Button, OnClickTiled);
    }

    private void OnClickTiled(GameObject obj)
    {
        // Taps on fixed characters (Normal) and completed tiles are ignored; only other states are
        // reported to LevelManager.
        if(m_State == TiledState.Completed || m_State == TiledState.Normal)
        {
            return;
        }
        Singleton<LevelManager>.Instance.OnClickTiled(m_Guid, IsAnswerTiled);
    }

    public override void Refresh()
    {
        Show();
        View.MainRoot_Trans.offsetMax = Vector2.zero;
    }

    public virtual void InitTiledData(TiledDataModel data)
    {
        m_Guid = data.Guid;
        IsAnswerTiled = data.IsAnswerTiled;
        // The grid is offset 15 units right and down, and y grows downward as negative values. A
        // board tile at column 2, row 1 lands at (110*2+15, -110*1-15) = (235, -125).
        View.SelfRectTransform.anchoredPosition = new Vector2((TiledWidth + TiledGap) * data.Col + 15, -(TiledWidth + TiledGap) * data.Row - 15);
        View.SelfRectTransform.sizeDelta = new Vector2(TiledWidth, TiledWidth);
        UpdateTiledData(data);
    }

    public void UpdateTiledData(TiledDataModel data)
    {
        View.Content_Text.text = data.ContentValue;
        // The text changes on every call, but sprite, color and visibility are reapplied only when
        // the state differs from the stored one.
        if (m_State != data.State)
        {
            m_State = data.State;
            UpdateTiledState();
        }
    }

    private void UpdateTiledState()
    {
        switch (m_State)
        {
            // Right and Wrong share the same sprite and red text color.
            case TiledState.Right:
            case TiledState.Wrong:
                View.TiledBG_Image.sprite = m_Wrong_BG;
                View.Content_Text.color = WrongTextColor;

                break;
            case TiledState.Completed:
                View.TiledBG_Image.sprite = m_Wright_BG;
                View.Content_Text.color = m_Wright_Text_Color;

                break;
            // The hiding states only change visibility. The sprite and color from the previous
            // state stay as they were.
            case TiledState.AnswerHiding:
                Hide();
                break;
            case TiledState.AnswerShowing:
                Show();
                break;
            default:
                View.TiledBG_Image.sprite = m_Default_BG;
                View.Content_Text.color = DefaultTextColor;
                break;
        }

        // This runs for every state, so any state other than Selected turns the effect off.
        View.SelectedEffect.SetActive(m_State == TiledState.Selected);
    }

    public void PlayCollectBagAnimation(Action callback)
    {
        View.RootAnimation.Play("Anim_UICtrlTiled_Scale");
        // The callback fires 0.1 seconds after the scale animation starts, not when it ends. The
        // timer is tied to the view object and recorded so that OnDestroy can stop it.
        Timer timer = UIManager.Instance.CreateTimer(new TimerData
        {
            type = TimerType.enOnce,
            interval = 0.1f,
            body = () =>
            {
                callback?.Invoke();
            },
            objthis = View.gameObject
        });
        m_TimerList.Add(timer);
    }

    public void PlayContentWrongAnimation(Action callback = null)
    {
        if (View.RootAnimation.isPlaying)
        {
            // Rewinding a clip that is already playing lets Play start the wrong animation again
            // from its beginning.
            View.RootAnimation.Rewind();
        }

        View.RootAnimation.Play("Anim_UICtrlTiled_Wrong");

        AudiosManager.Instance.PlayOneShot(AudioId.Game_Answer_Wrong);
        // The callback runs once the animation has started, not when it ends.
        callback?.Invoke();
    }

    public void PlayCompleteAnimation()
    {
        View.RootAnimation.Play("Anim_UICtrlTiled_Scale");
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        // Resets identity and state, then stops any pending timers before unregistering and
        // destroying the view.
        m_Guid = -1;
        m_State = TiledState.None;
        foreach (var item in m_TimerList)
        {
            item.Stop();
        }
        m_TimerList.Clear();
        UnRegisterEvents();
        base.Destroy(true);
    }

    public override void OnViewNotify(int state)
    {
    }
}
