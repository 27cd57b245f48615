/// <summary>
/// Kinds of ItemDescPopup.
/// </summary>
public class ItemDescType
{
    public const int Normal = 1;
}
