/// <summary>
/// Pairs a fight result with an index the sweep renderer branches on.
/// </summary>
public class FightMapResultData
{
    public FightMapResultValue value;
    public int index;
}
