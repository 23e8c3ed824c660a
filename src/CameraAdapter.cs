/*
 * Widens an orthographic map camera's view on narrow screens so at least 10.8 world units of width
 * stay visible, and stores how much the half-height grew in OffsetY.
 */
using UnityEngine;

// 游戏画面适配
public class CameraAdapter : MonoBehaviour
{
    private const float BaseWidth = 10.8f; //画面省略时显示的宽度
    private const float BaseHeight = 19.2f; //上面宽度对应的高度
    [HideInInspector]
    public float OffsetY;

    public Camera MapCamera;

    void Awake()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float size = MapCamera.orthographicSize;
        float oriSize = size;
        float screenAspect = screenWidth * 1.0f / screenHeight;
        // Visible width is 2 × size × aspect; on screens already wide enough nothing changes and
        // OffsetY stays 0.
        if (size * 2 * screenAspect < BaseWidth)
        {
            // For example, a 1080x2400 screen has an aspect of 0.45, so size = 10.8 / 0.9 = 12.
            size = BaseWidth / (2 * screenAspect);
            if (float.IsNaN(size))
            {
                size = 10;
                Debug.LogError("CameraAdapter orthographicSize is NaN");
            }
            MapCamera.orthographicSize = size;
            OffsetY = size - oriSize;
        }
    }
}
