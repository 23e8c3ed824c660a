/// <summary>
/// Carries one float ingot amount, set through its single-argument constructor.
/// </summary>
public struct IngostValData
{
    public float ingots_value;
    public IngostValData(float val)
    {
        ingots_value = val;
    }
}
