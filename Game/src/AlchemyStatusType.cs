/// <summary>
/// The quality filter of the alchemy list.
/// </summary>
public enum AlchemyStatusType
{
    All = 0,
    OrdinaryQuality = 1,
    IntermediateQuality = 2,
    TopQuality = 3,
}
