/// <summary>
/// Where the entry animation of UIListLayout.InvalidAnimateNow starts: Order animates every
/// renderer in order, from the first.
/// </summary>
public enum IAWItemIndex
{
    Order = 1
}
