/// <summary>
/// Which top bar button to raise, and whether the highlight shows.
/// </summary>
public struct ShowHighLightMaskData
{
    public int high_light;
    public bool visible;
}
