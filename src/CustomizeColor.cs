using UnityEngine;
/// <summary>
/// 粒子条颜色
/// </summary>
[System.Serializable]
public class CustomizeBetweenColor
{
    /// <summary>
    /// 最小颜色
    /// </summary>
    public Color minColor;
    /// <summary>
    /// 最大颜色
    /// </summary>
    public Color maxColor;
}

/// <summary>
/// 自定义渐变范围
/// </summary>
[System.Serializable]
public class CustomizeBetweenGradient
{
    /// <summary>
    /// 最小渐变
    /// </summary>
    public Gradient minColor;
    /// <summary>
    /// 最大渐变
    /// </summary>
    public Gradient maxColor;
}
/// <summary>
/// 自定义渐变
/// </summary>
[System.Serializable]
public class CustomizeGradient
{
    /// <summary>
    /// Each class wraps a single value, which keeps the fields grouped in the Inspector.
    /// </summary>
    public Gradient color;
}
/// <summary>
/// 自定义颜色
/// </summary>
[System.Serializable]
public class CustomizeColor
{
    /// <summary>
    /// 颜色
    /// </summary>
    public Color color;
}

/// <summary>
/// Only the field matching type is read by UpdateColor; the other fields are ignored.
/// </summary>
[System.Serializable]
public class CustomizeColorArray
{ 
    /// <summary>
    /// 颜色类型
    /// </summary>
    public CustomizeColorType type;
    //粒子颜色
    public CustomizeBetweenColor color;
    /// <summary>
    /// 随机渐变
    /// </summary>
    public CustomizeBetweenGradient gradient;
    /// <summary>
    /// 正常渐变
    /// </summary>
    public CustomizeGradient normalGradient;
    /// <summary>
    /// 正常颜色
    /// </summary>
    public CustomizeColor normalColor;
}
/// <summary>
/// 自定义颜色脚本
/// </summary>
public class CustomizeColorBehaviour : MonoBehaviour
{
    /// <summary>
    /// Hidden from the default Inspector, so the list is expected to be filled by other code.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// 颜色集合
    /// </summary>
    public System.Collections.Generic.List<CustomizeColorArray> colorList;
}
