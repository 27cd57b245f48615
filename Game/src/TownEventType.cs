/// <summary>
/// Holds the single town event key.
/// </summary>
public class TownEventType
{
    public const string GET_INFO = "Get_Info";
}
