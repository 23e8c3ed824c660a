/// <summary>
/// Wraps one integer user level, set by its constructor.
/// </summary>
public struct UserLevelData
{
    public int level;

    public UserLevelData(int level)
    {
        this.level = level;
    }
};
