/// <summary>
/// Wraps a single integer type code, passed in through its constructor.
/// </summary>
public struct MysteriousClickDoneData
{
    public int type;

    public MysteriousClickDoneData(int type)
    {
        this.type = type;
    }
}
