/// <summary>
/// A speed-up chosen in the fast popups: the item, how many, and whether to buy them.
/// </summary>
public struct SFastClearCD
{
    public int itemID;

    public int number;

    public int buyFlag;
}
