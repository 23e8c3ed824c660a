/// <summary>
/// The host's switch for the game's sound effects.
/// </summary>
public struct SoundEnable
{
    public bool enable;
}
