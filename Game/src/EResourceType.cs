/// <summary>
/// Reward types (CommonRewardValue.bid) that fly to a counter on the screen.
/// </summary>
public enum EResourceType
{
    GEM = 1,
    COIN = 2,
    EXP = 3,
    ITEM = 7,
    STRENGTH = 8,
    HERO = 23,
    FOODSTUFF_ID = 27,
    WOOD_ID = 28,
    IRON_ID = 29,
    MITHRIL_ID = 30,
}
