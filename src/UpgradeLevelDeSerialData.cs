/// <summary>
/// Describes a level after an upgrade: its number, the idiom content and answer, and two upcoming
/// rewards. Each reward is given as a level, a reward type and a skin level.
/// </summary>
public struct UpgradeLevelDeSerialData
{
    public int current_level;
    public string current_idiom_content;
    public string current_idiom_answer;
    public int future_first_reward_level;
    public int future_first_reward_type;
    public int future_first_reward_skin_level;
    public int future_second_reward_level;
    public int future_second_reward_type;
    public int future_second_reward_skin_level;

    /// <summary>
    /// Arguments map in order: curLevel, content and answer first, then the first reward's level,
    /// type and skin level, then the same three for the second.
    /// </summary>
    public UpgradeLevelDeSerialData(int curLevel, string content, string answer, int firLevle, int firstTYpe, int firstSkinLevel, int secondLevel, int secondType, int secondskinLevel)
    {
        current_level = curLevel;
        current_idiom_content = content;
        current_idiom_answer = answer;
        future_first_reward_level = firLevle;
        future_first_reward_type = firstTYpe;
        future_first_reward_skin_level = firstSkinLevel;
        future_second_reward_level = secondLevel;
        future_second_reward_type = secondType;
        future_second_reward_skin_level = secondskinLevel;
    }
}
