using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导镂空点击事件图片
/// </summary>
public class GUIGuideImage : Image, ICanvasRaycastFilter
{
    // 可点击的UI位置
    private RectTransform m_ClickPosition;

    /// <summary>
    /// 设置可点击的UI位置
    /// </summary>
    /// <param name="position"></param>
    public void SetRaycastPosition(RectTransform position)
    {
        m_ClickPosition = position;
        m_ConvertPoint = false;
    }
    
    // 坐标转换标记
    private bool m_ConvertPoint;
    
    // 转换后的屏幕点击位置
    private Vector3 ClickScreen;

    // 右偏差
    private float m_Distance_X;
    
    // 下偏差
    private float m_Distance_Y;

    /// <summary>
    /// Blocks raycasts everywhere except a box around the target, so clicks inside the hole pass
    /// through.
    /// </summary>
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (null != m_ClickPosition)
        {
            // The screen point is computed once per target, so if the target moves or the camera
            // changes later, the hole stays where it was.
            if (!m_ConvertPoint)
            {
                m_ConvertPoint = true;
                
                // A screen-space overlay canvas has no event camera; its world positions are
                // screen points.
                ClickScreen = eventCamera != null ? eventCamera.WorldToScreenPoint(m_ClickPosition.position) : m_ClickPosition.position;
                
                var rect       = m_ClickPosition.rect;
                // rect.x and rect.y are the rect's corner offsets, so the half-size depends on the
                // pivot. With the default centre pivot, each half-extent is 0.6 times half the
                // width or height.
                m_Distance_X = -rect.x * 0.6f;
                m_Distance_Y  = -rect.y * 0.6f;
            }

            return !(sp.x >= (ClickScreen.x - m_Distance_X) && sp.x <= (ClickScreen.x + m_Distance_X) && sp.y >= (ClickScreen.y - m_Distance_Y) && sp.y <= (ClickScreen.y + m_Distance_Y));
        }
		
        return true;
    }
}
