/// <summary>
/// What a chat message shows: an item.
/// </summary>
public class EShowType
{
    public const int ITEM = 1;
}
