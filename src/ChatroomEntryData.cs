/// <summary>
/// The host's chat room entry message; the game reads none of its fields.
/// </summary>
public struct ChatroomEntryData
{
}
