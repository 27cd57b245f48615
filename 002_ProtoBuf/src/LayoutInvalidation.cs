/// <summary>
/// What UIListLayout.InvalidAnimateNow rebuilds: Data rebuilds the list from its data, animating
/// every renderer from the first.
/// </summary>
public class LayoutInvalidation
{
    public const int Data = 1;
}
