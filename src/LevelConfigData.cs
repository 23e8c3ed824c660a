public partial class LevelConfigData : IDataBase {
    /// <summary>
    /// These have public setters, unlike the protected setters of the other table rows.
    /// </summary>
    public int Level { get; set; }
    public string QuestionContent { get; set; }
    public string AnswerContent { get; set; }
}
