namespace Idiom
{
    /// <summary>
    /// What a tile on the board is: a grid cell with its character, a blank grid cell, an answer
    /// tile, or one of the board's props.
    /// </summary>
    public enum TiledType
    {
        Question,
        EmptyQuestion,
        Answer,
        CashBalloon,
        Mysterious,
    }
}
