/// <summary>
/// Where the game is; the host is told on each change between home and a level.
/// </summary>
public enum ENState
{
    HOME,
    IN_GAME,
    GAME_COMPLETE,
}

/// <summary>
/// Session ids, in this order: requests carry them as ints.
/// </summary>
public enum SessionRoute
{
    TEST,
    REPOS,
    LUCKSTAR,
    RequestLifePos,
    RequestCoinPos,
    RequestCashPos,
    RequestSavingPotPos,
}

/// <summary>
/// The host's collect animation types 1, 2 and 3.
/// </summary>
public enum ShowAnimType
{
    RED_PACKET = 1,
    INGOT = 2,
    CASH = 3,
}

public enum TopInfomationTypeEnum
{
    Home,
    Game,
    Complete,
}

public enum ResourceType
{
    Prefab,
    Icon,
    Audio,
    Table,
    SpriteAtlas,
}

/// <summary>
/// BOUNCE is REBOUND under the name the home screen uses.
/// </summary>
public enum BalloonMoveType
{
    REBOUND,
    LINE,
    BOUNCE = REBOUND,
}

public enum TiledState
{
    None = 0,
    Default,
    Normal,
    Empty,
    Selected,
    Right,
    Wrong,
    Completed,
    AnswerShowing,
    AnswerHiding,
}

public enum NewGuideSteps
{
    None = 0,
    First_Play,
    Second_Answer,
    Started,
    Finished,
}

public enum SkinType
{
    OfficialPosition = 1,
    Tree = 2,
    House = 3,
    Mount = 4,
    RedPacket = 5,
}

/// <summary>
/// color is between under the name Utils uses.
/// </summary>
public enum CustomizeColorType
{
    between,
    color = between,
    gradient,
    normalGradient,
    normalColor,
}

public enum InfiniteSliderEnum
{
}

public enum UIPopDefinitionEnum
{
    UNDEFINED,
}
