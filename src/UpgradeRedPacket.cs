/// <summary>
/// Two payloads: a red-packet prop count with a crossword bubble type, and a cash red packet's
/// enabled flag with a float total.
/// </summary>
public struct LevelRedPacketData
{
    public int red_packet_prop_count;
    public int cross_word_bubble_type;
    /// <summary>
    /// red goes to red_packet_prop_count and cross to cross_word_bubble_type.
    /// </summary>
    public LevelRedPacketData(int red,int cross)
    {
        red_packet_prop_count = red;
        cross_word_bubble_type = cross;
    }
}

public struct CashRedPacketData
{
    public bool enabled;
    public float total;

    public CashRedPacketData(bool enabled,float total)
    {
        this.enabled = enabled;
        this.total = total;
    }
}
