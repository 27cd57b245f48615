/// <summary>
/// Pairs a TempleEventLogValue with an integer index in a list.
/// </summary>
public class TempleEventLogData
{
    public TempleEventLogValue value;
    public int index;
}
