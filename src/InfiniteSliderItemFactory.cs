/// <summary>
/// 无限滚动条元素工厂
/// </summary>
public class InfiniteSliderItemFactory
{
    /// <summary>
    /// The type argument is unused; only the slider's data is initialised.
    /// </summary>
    public static void Create(InfiniteSliderEnum type, GUIInfiniteSlider slider)
    {
        slider.InitData();
    }
}
