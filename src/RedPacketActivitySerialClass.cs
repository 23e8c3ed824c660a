/// <summary>
/// Holds four integer settings for red-packet popups, filled by its constructor.
/// </summary>
public class RedPacketActivitySerialClass
{
    public int full_click_num;  //点击全部次数后弹出领取红包框
    public int show_popup_round_min;  //答题时触发弹框次数最少轮
    public int show_popup_round_max;  //答题时触发弹框次数最多轮
    public int popup_daily_limit;  //每天触发弹框次数上限
    
    /// <summary>
    /// full is stored as full_click_num and MaxShow as popup_daily_limit.
    /// </summary>
    public RedPacketActivitySerialClass(int full,int min,int max,int MaxShow)
    {
        full_click_num = full;
        show_popup_round_min = min;
        show_popup_round_max = max;
        popup_daily_limit = MaxShow;
    }
}
