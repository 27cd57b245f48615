/// <summary>
/// Pairs a MapViderValue with an index whose parity stripes report rows.
/// </summary>
public class MapViderData
{
    public MapViderValue value;
    public int index;
}
