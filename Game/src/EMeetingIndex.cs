/// <summary>
/// Pages of the Meeting window.
/// </summary>
public enum EMeetingIndex
{
    POSITION = 4,
}
