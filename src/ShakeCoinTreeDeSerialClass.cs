/// <summary>
/// Four small payload classes: remaining times with a countdown in seconds, a single coin value, a
/// collect animation's type, value and gap, and one visibility flag. Each constructor only copies
/// its arguments into public fields.
/// </summary>
public class ShakeCoinTreeDeSerialClass
{
    public int last_times;
    public int count_down_second;

    public ShakeCoinTreeDeSerialClass(int re,int dt)
    {
        last_times = re;
        count_down_second = dt;
    }
}
public class RefreshCoinDeSerialClass
{
    public int value;
    public RefreshCoinDeSerialClass(int c)
    {
        value = c;
    }
}
public class ShowCollectAnimData
{
    public int type;
    public float value;
    public float gap;
    /// <summary>
    /// The third argument, add, is stored as gap.
    /// </summary>
    public ShowCollectAnimData(int ty,float v,float add)
    {
        value = v;
        type = ty;
        gap = add;
    }
}


public class RefreshBubbleDeSerialClass
{
    public bool visible;
    public RefreshBubbleDeSerialClass(bool l)
    {
        visible = l;
    }
}
