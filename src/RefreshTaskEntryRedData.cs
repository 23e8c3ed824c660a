/// <summary>
/// Carries one flag saying whether the task entry shows a red dot.
/// </summary>
public struct RefreshTaskEntryRedData
{
    public bool show_red_dot;
    public RefreshTaskEntryRedData(bool flag)
    {
        show_red_dot = flag;
    }
}
