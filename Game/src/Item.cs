/// <summary>
/// Commands of the item module (Protocol.ITEM) sent by GeneralsModel.
/// </summary>
public class Item
{
    public const int CHANGE_UP_ITEM = 11;
    public const int CHANGE_DOWN_ITEM = 12;
    public const int AUTO_ITEM = 14;
    public const int GENERALS_STRENGTH_ONEKEY_ITEM_UP = 20;
}
