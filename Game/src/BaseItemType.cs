/// <summary>
/// Reward types (CommonRewardValue.bid); hero pieces are items, found by id.
/// </summary>
public enum BaseItemType
{
    HeroPiece = 7,
}
