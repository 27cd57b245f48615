/// <summary>
/// What UIListLayout.InvalidAnimateNow rebuilds: Data rebuilds the list from its data, animating
/// every renderer from the first (as IAWItemIndex.Order does).
/// </summary>
public class LayoutInvalidation
{
    public const int Data = (int)IAWItemIndex.Order;
}
