/// <summary>
/// Commands of the arena module (ProtocolType.ARENA).
/// </summary>
public enum ArenaType
{
    OPEN_ARENA_VIEW = 1,
    ARENA_UPDATE_OPPONENT = 2,
    OPEN_RANKINGLIST_VIEW = 3,
    OPEN_WEEKREWARDLIST_VIEW = 4,
    RECEIVE_WEEK_REWARD = 5,
    ARENA_FIGHT = 6,
    BUY_DEKARON = 7,
    OPEN_ARENA_SHOP = 8,
    ARENA_SHOP_BUY_EQUIP = 9,
    OPEN_ARENA_INTERGAL = 10,
    ARENA_POINT_TAKEN = 11,
    OPEN_PLAYER_INFO = 12,
}
