/// <summary>
/// The "type" of an item bought from a speed-up: 2 is a production speed-up.
/// </summary>
public enum EMessageBoxType
{
    BUY_PRODUCT_SPEED = 2,
}
