/// <summary>
/// What a chat message shows: a map position or a treasure map.
/// </summary>
public enum ChatItemType
{
    POSITION = 2,
    TREASUREMAP = 3,
}
