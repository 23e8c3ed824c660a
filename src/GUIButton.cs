/*
 * Extends the UI button with an optional click sound and a cooldown that drops repeat clicks. Both
 * OnClick overloads share one stored callback and the _isCDing flag, and FixedUpdate counts the
 * 0.5-second window down and clears the flag. Add wires either a UIEventListener or the button's
 * own onClick to OnClick, and the matching Remove unhooks it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 组件扩展之Button
/// </summary>
[AddComponentMenu("UI/GUIButton", 30)]
public class GUIButton : Button
{
    [SerializeField] public    bool                          _isPlaySound;
    [SerializeField] public    bool                          _enableClickCD      = true;
    private                    UIEventListener.VoidDelegate  callback;
    private                    float                         _clickInterval      = 0.5f;
    private                    bool                          _isCDing;

    private void FixedUpdate()
    {
        // With _enableClickCD off, CDState stays false, so this timer never runs and every click
        // goes through even though _isCDing gets set.
        if (CDState)
        {
            _clickInterval -= Time.fixedDeltaTime;
            if (_clickInterval <= 0)
            {
                _clickInterval = 0.5f;
                _isCDing       = false;
            }
        }
    }

    private bool CDState => _enableClickCD && _isCDing;
    
    public void OnClick(GameObject obj)
    {
        if (CDState)
            return;
        
        _isCDing = true;
        if (_isPlaySound)
        {
            AudiosManager.Instance.PlayOneShot(AudioId.Button_Click);
        }
        
        callback?.Invoke(obj);
    }

    public void Add(UIEventListener listener,UIEventListener.VoidDelegate onClick)
    {
        listener.onClick += OnClick;
        // Each Add overwrites the single callback, so only the last registered handler runs.
        callback         =  onClick;
    }

    public void Add(UIEventListener.VoidDelegate onClick)
    {
        callback = onClick;
        base.onClick.AddListener(OnClick); 
    }

    public void OnClick()
    {
        if (CDState)
            return;
        _isCDing = true;
        if (_isPlaySound)
        {
            AudiosManager.Instance.PlayOneShot(AudioId.Button_Click);
        }
        callback?.Invoke(this.gameObject);
    }

    public void Remove(UIEventListener listener)
    {
        listener.onClick -= OnClick;
    }
    
    public void Remove()
    {
        onClick.RemoveListener(OnClick);
        callback = null;
    }
}
