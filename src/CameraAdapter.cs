using UnityEngine;

// 游戏画面适配
public class CameraAdapter : MonoBehaviour
{
    private const float BaseWidth = 10.8f; //画面省略时显示的宽度
    private const float BaseHeight = 19.2f; //上面宽度对应的高度
    [HideInInspector]
    public float OffsetY;

    public Camera MapCamera;

    /// <summary>
    /// Widens the orthographic view so that at least BaseWidth world units always fit across the
    /// screen; it never shrinks the view.
    /// </summary>
    void Awake()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float s = MapCamera.orthographicSize;
        float offsetS = s;
        float screenAspect = screenWidth * 1.0f / screenHeight;
        if (s * 2 * screenAspect < BaseWidth)
        {
            // For example, a 1080x2400 screen has an aspect of 0.45, so s = 10.8 / 0.9 = 12.
            s = BaseWidth / (2 * screenAspect);
            if (float.IsNaN(s))
            {
                s = 10;
                Debug.LogError("CameraAdapter orthographicSize is NaN");
            }
            MapCamera.orthographicSize = s;
            // OffsetY holds how much the half-height grew; it stays 0 when no adjustment is
            // needed.
            OffsetY = s - offsetS;
        }
    }
}
