/// <summary>
/// String keys for wall events: defenders, repair, protection, refuge soldiers and friend defense.
/// </summary>
public class WallEventType
{
    public const string GET_WALL_DEFEND_LIST_SUCC = "Get_Wall_Defend_List_Succ";
    public const string SET_WALL_DEFEND_SOLDIER_SUCC = "Set_Wall_Defend_Soldier_Succ";
    public const string WALL_SPEED_REPAIR_SUCC = "Wall_Speed_Repari_Succ";
    public const string UPDATE_WALL_REPAIR_DATA = "Update_Wall_Repair_Data";
    public const string WALL_START_PROTECT_SUCC = "Wall_Start_Protect_Succ";
    public const string GET_WALL_FRIEND_DEFEND_LIST_SUCC = "Get_Wall_Friend_Defend_List_Succ";
    public const string SET_WALL_FRIEND_DEFEND_SUCC = "Set_Wall_Friend_Defend_Succ";
    public const string WALL_REFUGE_SOLIDER_INFO_SUCC = "Wall_Refuge_Solider_Info_Succ";
    public const string SET_REFUGE_SOLIDER_SUCC = "Set_Refuge_Solider_Succ";
    public const string UPDATE_WALL_REFUGE_TIME = "Update_Wall_Refue_Time";
    public const string CHECK_WALL_FRIEND_DESC = "Check_Wall_Friend_Desc";
    public const string SET_WALL_FRIEND_DEFEND = "Set_Wall_Friend_Defend";
    public const string UPDATE_WALL_SOLDIER_FLAG = "UPDATE_WALL_SOLDIER_FLAG";
    public const string RETURN_DEFEND_ARMY_SUCCESS = "ReturnDefendArmySuccess";
}
