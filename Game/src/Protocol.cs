/// <summary>
/// Socket module numbers (dest) and the commands of the user, resources, map and member modules.
/// </summary>
public class Protocol
{
    /// <summary>
    /// Module numbers, sent as dest, run up to MEMBER_MODULE_ID.
    /// </summary>
    public const int USER_MODULE_ID = 1;
    public const int HERO = 2;
    public const int ITEM = 5;
    public const int RESOURCES_MODULE_ID = 9;
    public const int MAP_MODULE_ID = 10;
    public const int FORMATION = 20;
    public const int STONEFU = 24;
    public const int BIG_MAP_MODULE_ID = 60;
    public const int MEMBER_MODULE_ID = 100;
    /// <summary>
    /// Command numbers restart inside each module, so the same value recurs: 5 is ITEM, SET_PUSH
    /// and COLLECT_RESOURCE, and 1 is USER_MODULE_ID, USER_BUILDING and GET_SAFE_STRENGTH.
    /// </summary>
    public const int SET_NAME = 3;
    public const int SET_PUSH = 5;
    public const int SET_PUSH_STATUS = 6;
    /// <summary>
    /// These nine commands are numbered 1 to 9 in order.
    /// </summary>
    public const int USER_BUILDING = 1;
    public const int UPGRADE_BUILDING = 2;
    public const int ADDBUILDQUEUE = 3;
    public const int COLD_QUEUE_SPEEDUP = 4;
    public const int COLLECT_RESOURCE = 5;
    public const int FREE_ACTIONS = 6;
    public const int GET_OFFICE_PAID_GOLD = 7;
    public const int REPAIR = 8;
    public const int UPGRADE_QUEUE_LIST = 9;
    public const int GET_SAFE_STRENGTH = 1;
    public const int REFRESHRESOURCE = 19;
    public const int PUSHDURABILITY = 136;
}
