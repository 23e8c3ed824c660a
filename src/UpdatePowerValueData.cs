/// <summary>
/// Carries current and maximum power, plus the last refill time and the refill interval.
/// </summary>
public struct UpdatePowerValueData
{
    public int current_power;
    public int max_power;
    public long power_up_last_time;
    public long power_up_interval;

    /// <summary>
    /// inter arrives as an int and widens to the long field.
    /// </summary>
    public UpdatePowerValueData(int cur, int max, long last, int inter)
    {
        current_power = cur;
        max_power = max;
        power_up_interval = inter;
        power_up_last_time = last;
    }
}
