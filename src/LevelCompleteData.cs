/// <summary>
/// Counts a level's inserts, removes, correct and incorrect answers, and completion time.
/// </summary>
public struct LevelCompleteData
{
    public int current_level;
    public int insert_count;
    public int remove_count;
    public int correct_count;
    public int incorrect_count;
    public int completion_time;

    /// <summary>
    /// Zeroes all five counters; current_level is left unchanged.
    /// </summary>
    public void ResetData()
    {
        insert_count = 0;
        remove_count =0;
        correct_count = 0;
        incorrect_count = 0;
        completion_time = 0;
    }
}
