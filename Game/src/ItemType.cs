/// <summary>
/// Reward types of a "type,id,num" reward string; a potion is an item.
/// </summary>
public enum ItemType
{
    Potion = 7,
}
