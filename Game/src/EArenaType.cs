/// <summary>
/// The barracks kinds; the value is the "type" sent with their requests and the page of the
/// Training window.
/// </summary>
public enum EArenaType
{
    City = 1,
    Hospital = 2,
}
