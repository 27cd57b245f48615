/// <summary>
/// Socket module numbers (dest) of the arena and of player information.
/// </summary>
public enum ProtocolType
{
    ARENA = 28,
    INFORMATION = 36,
}
