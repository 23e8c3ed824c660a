/// <summary>
/// Carries a bubble's visibility, plus the cash amount and next difference, both kept as strings.
/// </summary>
public struct RefreshWithdrawBubbleData
{
    public bool visible;
    public string cash_num;
    public string next_cash_diff;

    public RefreshWithdrawBubbleData(bool flag,string cashNum,string next)
    {
        visible = flag;
        cash_num = cashNum;
        next_cash_diff = next;
    }
}
