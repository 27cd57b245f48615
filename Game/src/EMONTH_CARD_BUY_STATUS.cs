/// <summary>
/// A month card's Buy_status: never bought, bought.
/// </summary>
public enum EMONTH_CARD_BUY_STATUS
{
    NO_BUY = 0,
    BUYED = 1,
}
