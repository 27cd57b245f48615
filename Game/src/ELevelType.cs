/// <summary>
/// Whose level opens a page: the player's or the town's; the first part of an open_point.
/// </summary>
public enum ELevelType
{
    User = 1,
    Town = 2,
}
