/*
 * Talks to the treasure-map team service through SocketManager: the constructor binds each request
 * command on DEST to a reply type and handler, and binds server pushes on PUSH to their own
 * handlers. Public methods build an ASObject keyed by the string constants below and send it.
 * Reply handlers check ActionResult, store the result in RoomData or MapData, and raise a string
 * event for observers. RoomData is shared state. GetTeamInfo, KickOrClose, ChangePosition,
 * InvideFamily, InvideWorld and Battle read its team_key, so one of OpenMap, JoinFriendMap or
 * JoinChatMap must have succeeded first.
 */
using UnityEngine;
using System;

public class TreasureMapModel : Model
{
	/// <summary>
	/// Message numbers on the PUSH destination, which the server sends unasked. Each one is bound
	/// to a push handler in the constructor.
	/// </summary>
	private const int PUSH = 100;
	private const int TEAM_JOIN = 126;
	private const int LEADER_EXIT = 127;
	private const int INVIDE_FRIEND = 128;
	private const int BATTLE = 129;
	private const int REFUSE_INVIDE = 130;
	private const int TEAM_LEFT = 132;
    /// <summary>
    /// DEST is the destination for every request/reply pair, and each CMD_* value is a command
    /// under it.
    /// </summary>
    private const int DEST = 32;
    private const int CMD_OPEN_VIEW = 1;
	private const int CMD_TEAM_INFO = 2;
	private const int CMD_FRIEND_JOIN = 3;
	private const int CMD_CHAT_JOIN = 4;
	private const int CMD_CLOSE = 5;
	private const int CMD_CHANGE = 6;
	private const int CMD_INVIDE_FAMILY = 8;
	private const int CMD_INVIDE_WORLD = 9;
	private const int CMD_BATTLE = 11;
	private const int CMD_OPEN_TREA_MAP = 13;
	private const int CMD_REFUSE_INVIDE = 14;
	private const int CMD_DELETE_MAP = 15;

	
    /// <summary>
    /// Field names of the outgoing ASObject requests. They must match the keys the server reads, so
    /// keep the strings exactly as they are.
    /// </summary>
    private const string HOARD_ID = "hoard_id";
	private const string TEAM_KEY = "team_key";
    private const string DB_ID = "db_id";

    private const string INVIDE_ID = "invite_id";
    private const string KICK_UID = "kick_uid";
    private const string CHANGE_USERID = "chage_userid";
    private const string POS = "pos";
    
    #region 协议

    private SocketManager mSocketManager;
    /// <summary>
    /// Replaced on each successful open, join, team-info or position-change reply. A failed reply
    /// leaves the previous team in place.
    /// </summary>
    public TreasureMapRoomDataValue RoomData;			//寻宝队伍数据
    public TreasureMapDataValue[] MapData;				//寻宝地图列表数据

    public TreasureMapModel()
    {
        mSocketManager = SocketManager.GetInstance();

        //打开寻宝界面
        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_VIEW, typeof(TreasureMapRoomValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_VIEW, OpenOpenMapCallback);

		//队伍数据
		mSocketManager.RegisterProtocol(DEST, CMD_TEAM_INFO, typeof(TreasureMapRoomValue));
		mSocketManager.RegisterCallback(DEST, CMD_TEAM_INFO, GetTeamInfoCallback);

		//邀请好友进入
		mSocketManager.RegisterProtocol(DEST, CMD_FRIEND_JOIN, typeof(TreasureMapRoomValue));
		mSocketManager.RegisterCallback(DEST, CMD_FRIEND_JOIN, JoinFriendMapCallback);

		//寻宝聊天
		mSocketManager.RegisterProtocol(DEST, CMD_CHAT_JOIN, typeof(TreasureMapRoomValue));
		mSocketManager.RegisterCallback(DEST, CMD_CHAT_JOIN, JoinChatMapCallback);

		//离开队伍or踢人
		mSocketManager.RegisterProtocol(DEST, CMD_CLOSE, typeof(ActionResult));
		mSocketManager.RegisterCallback(DEST, CMD_CLOSE, KickOrCloseCallback);

		//队伍换位置
	    mSocketManager.RegisterProtocol(DEST, CMD_CHANGE, typeof(TreasureMapRoomValue));
		mSocketManager.RegisterCallback(DEST, CMD_CHANGE, ChangePositionCallback);

		//家族邀请
		mSocketManager.RegisterProtocol(DEST, CMD_INVIDE_FAMILY, typeof(ActionResult));
		mSocketManager.RegisterCallback(DEST, CMD_INVIDE_FAMILY, InvideCallback);

		//界面邀请
		mSocketManager.RegisterProtocol(DEST, CMD_INVIDE_WORLD, typeof(ActionResult));
		mSocketManager.RegisterCallback(DEST, CMD_INVIDE_WORLD, InvideCallback);

		//战斗通知
		mSocketManager.RegisterProtocol(DEST, CMD_BATTLE, typeof(TreasureMapBattleValue));
		mSocketManager.RegisterCallback(DEST, CMD_BATTLE, BattleCallback);

		//寻宝地图数据
		mSocketManager.RegisterProtocol(DEST, CMD_OPEN_TREA_MAP, typeof(TreasureMapOpenValue));
		mSocketManager.RegisterCallback(DEST, CMD_OPEN_TREA_MAP, OpenViewCallback);

		//拒绝入队
		mSocketManager.RegisterProtocol(DEST, CMD_REFUSE_INVIDE, typeof(ActionResult));
		// A null callback is passed, so the reply to RefuseJoin is dispatched to no handler in
		// this class.
		mSocketManager.RegisterCallback(DEST, CMD_REFUSE_INVIDE, null);

		//删除地图
		mSocketManager.RegisterProtocol(DEST, CMD_DELETE_MAP, typeof(ActionResult));
		mSocketManager.RegisterCallback(DEST, CMD_DELETE_MAP, DeleteMapCallback);

		//入队推送
		mSocketManager.RegisterProtocol(PUSH, TEAM_JOIN, typeof(PushResourceValue));
		mSocketManager.RegisterCallback(PUSH, TEAM_JOIN, PushTeamChangeCallback, false);

		//解散推送
		mSocketManager.RegisterProtocol(PUSH, LEADER_EXIT, typeof(PushResourceValue));
		mSocketManager.RegisterCallback(PUSH, LEADER_EXIT, PushMemberCloseCallback, false);

		//收到邀请
		mSocketManager.RegisterProtocol(PUSH, INVIDE_FRIEND, typeof(PushResourceValue));
		mSocketManager.RegisterCallback(PUSH, INVIDE_FRIEND, PushInvideCallback, false);

		//战斗推送
		mSocketManager.RegisterProtocol(PUSH, BATTLE, typeof(TreasureMapBattleValue));
		mSocketManager.RegisterCallback(PUSH, BATTLE, PushBattleCallback, false);

		//拒绝入队
		mSocketManager.RegisterProtocol(PUSH, REFUSE_INVIDE, typeof(PushResourceValue));
		mSocketManager.RegisterCallback(PUSH, REFUSE_INVIDE, PushRefuseCallback, false);

		//离队推送（点击离队，踢人）
		mSocketManager.RegisterProtocol(PUSH, TEAM_LEFT, typeof(PushResourceValue));
		mSocketManager.RegisterCallback(PUSH, TEAM_LEFT, PushTeamLeftCallback, false);

    }

	//入队推送
	private void PushTeamChangeCallback(ASObject response, ASObject request)
	{
		// A join push carries no team data that is used here. Instead, the whole team is fetched
		// again, and that fetch depends on RoomData already holding the team key.
		GetTeamInfo ();
        NotifyAnObserver("JoinMap", null);
	}

	//团队解散推送
	private void PushMemberCloseCallback(ASObject response, ASObject request)
	{
		PushResourceValue value = response["data"] as PushResourceValue;
        // The team-closed event passes only the push's value field, not the whole push object.
        NotifyAnObserver("Close", value.value);
	}

	//收到好友邀请推送
	private void PushInvideCallback(ASObject response, ASObject request)
	{
		PushResourceValue value = response["data"] as PushResourceValue;
		// The type field is expected to hold at least two parts separated by '|'. The first two
		// parts, together with the value field, make up the invite passed to observers.
		string[] array = value.type.Split ('|');
		NotifyAnObserver("ReceiveInvide", new TreasureMapPushFriendValue(array[0],array[1],value.value));
	}

	//战斗推送
	private void PushBattleCallback(ASObject response, ASObject request)
	{
		TreasureMapBattleValue data = response ["data"] as TreasureMapBattleValue;
		// Unlike BattleCallback, the pushed battle result is stored and shown without an
		// ActionResult check.
		ModelManager.GetModel<BattleModel > ().battleResult = data.data;
		BattleController.ShowRoomReport (data.data.battle_key);
	}

	//拒绝入队
	private void PushRefuseCallback(ASObject response, ASObject request)
	{
		NotifyAnObserver("RefuseInvide", null);
	}
	
	//离队推送（点击离队，踢人）
	private void PushTeamLeftCallback(ASObject response, ASObject request)
	{
		PushResourceValue value = response["data"] as PushResourceValue;
		// The whole PushResourceValue goes to observers here, unlike the close push, which sends
		// only its value.
		NotifyAnObserver("TeamBreak", value);
	}
    //打开地图
    public void OpenMap(int hoard_id,int db_id)
    {
        ASObject aso = new ASObject();
        aso[HOARD_ID] = hoard_id;
        aso[DB_ID] = db_id;
        // The reply is handled by OpenOpenMapCallback, which sets RoomData and raises "OpenMap".
        mSocketManager.PushMessage(DEST, CMD_OPEN_VIEW, aso);
    }
    private void OpenOpenMapCallback(ASObject response, ASObject request)
    {
        TreasureMapRoomValue value = response["data"] as TreasureMapRoomValue;
		// RoomData and the event change only when the reply succeeds, so observers never receive a
		// failed room.
		if (ActionResult.Check (value.actionResult)) {
			RoomData = value.data;
			NotifyAnObserver ("OpenMap", value.data);
		}
    }

    //查看队伍基本信息
	public void GetTeamInfo()
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = RoomData.teamInfo.team_key;
		mSocketManager.PushMessage(DEST, CMD_TEAM_INFO, aso);
	}
	private void GetTeamInfoCallback(ASObject response, ASObject request)
	{
		TreasureMapRoomValue value = response["data"] as TreasureMapRoomValue;
		if (ActionResult.Check (value.actionResult)) {
			RoomData = value.data;
			NotifyAnObserver ("GetTeamInfo", value.data);
		}
	}
		
	//邀请好友加入寻宝地图
	public void JoinFriendMap(string team_key)
    {
        ASObject aso = new ASObject();
		aso[TEAM_KEY] = team_key;
		mSocketManager.PushMessage(DEST,CMD_FRIEND_JOIN, aso);
    }
	private void JoinFriendMapCallback(ASObject response, ASObject request)
	{

		TreasureMapRoomValue value = response["data"] as TreasureMapRoomValue;
		if (ActionResult.Check (value.actionResult)) {
			RoomData = value.data;
			NotifyAnObserver ("JoinFriendMap", value.data);
		}
	}
		
	//通过聊天邀请加入寻宝地图
	public void JoinChatMap(string team_key)
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = team_key;
		mSocketManager.PushMessage(DEST,CMD_CHAT_JOIN, aso);
	}

	private void JoinChatMapCallback(ASObject response, ASObject request)
	{
		TreasureMapRoomValue value = response["data"] as TreasureMapRoomValue;
		if (ActionResult.Check (value.actionResult)) {
			RoomData = value.data;
			NotifyAnObserver ("JoinChatMap", value.data);
		}
	}

	//离开队伍or踢人(无数据则为离开队伍)
	public void KickOrClose(int userId = 0)
	{
		ASObject aso = new ASObject();
		aso [TEAM_KEY] = RoomData.teamInfo.team_key;
		// The flag is kept for KickOrCloseCallback, because the reply does not say which action it
		// answers. The default userId of 0 means leaving the team. A second call made before the
		// reply arrives overwrites the flag.
		mIsKick = userId != 0;
		aso[KICK_UID] = userId;
		mSocketManager.PushMessage(DEST,CMD_CLOSE, aso);
	}
	private bool mIsKick;
	private void KickOrCloseCallback(ASObject response, ASObject request)
	{
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			if (mIsKick) {
				// After a kick the member list is stale, so it is fetched again, which ends in a
				// "GetTeamInfo" event. Leaving the team raises "CloseToStart" instead.
				GetTeamInfo ();
			} else {
				NotifyAnObserver ("CloseToStart", null);
			}
		}
	}

	//队伍换位置
	public void ChangePosition(int userId, int pos)
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = RoomData.teamInfo.team_key;
		aso[CHANGE_USERID] = userId;
		aso[POS] = pos;
		mSocketManager.PushMessage(DEST,CMD_CHANGE, aso);
	}
	private void ChangePositionCallback(ASObject response, ASObject request)
	{
		TreasureMapRoomValue value = response["data"] as TreasureMapRoomValue;
		if (ActionResult.Check (value.actionResult)) {
			RoomData = value.data;
			// The "GetTeamInfo" event name is reused here, so the observers that redraw the team
			// also handle position swaps.
			NotifyAnObserver ("GetTeamInfo", value.data);
		}
	}

	//家族邀请
	public void InvideFamily()
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = RoomData.teamInfo.team_key;
		mSocketManager.PushMessage(DEST,CMD_INVIDE_FAMILY, aso);
	}
	//界面邀请
	public void InvideWorld()
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = RoomData.teamInfo.team_key;
		mSocketManager.PushMessage(DEST,CMD_INVIDE_WORLD, aso);
	}
	/// <summary>
	/// Both the family invite and the world invite replies come here and raise the same "Invide"
	/// event.
	/// </summary>
	private void InvideCallback(ASObject response, ASObject request)
	{
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			NotifyAnObserver ("Invide", null);
		}
	}

	//打开寻宝界面，查看当前地图的队伍
	public void OpenView()
	{
		// No payload is sent. The reply fills MapData through OpenViewCallback.
		mSocketManager.PushMessage(DEST,CMD_OPEN_TREA_MAP, null);
	}
	private void OpenViewCallback(ASObject response, ASObject request)
	{
		TreasureMapOpenValue value = response ["data"] as TreasureMapOpenValue;
		if (ActionResult.Check (value.actionResult)) {
			MapData = value.data;
			NotifyAnObserver ("OpenView", value.data);
		}
	}

	//开始战斗
	public void Battle()
	{
		ASObject aso = new ASObject();
		aso[TEAM_KEY] = RoomData.teamInfo.team_key;
		mSocketManager.PushMessage(DEST,CMD_BATTLE, aso);
	}
	private void BattleCallback(ASObject response, ASObject request)
	{
		TreasureMapBattleValue data = response ["data"] as TreasureMapBattleValue;
		if (ActionResult.Check (data.actionResult)) {
			ModelManager.GetModel<BattleModel > ().battleResult = data.data;
			// The result is stored on BattleModel before the report opens, so the report can read
			// it.
			BattleController.ShowRoomReport (data.data.battle_key);
		}
	}

	//拒绝入队
	public void RefuseJoin(string team_key)
	{
		ASObject aso = new ASObject();
		aso [TEAM_KEY] = team_key;
		mSocketManager.PushMessage (DEST, CMD_REFUSE_INVIDE, aso);
	}

	//删除地图
	public void DeleteMap(int hoard_id,int db_id)
	{
        ASObject aso = new ASObject();
        aso[HOARD_ID] = hoard_id;
        aso[DB_ID] = db_id;
		mSocketManager.PushMessage (DEST, CMD_DELETE_MAP,aso);
	}
	private void DeleteMapCallback(ASObject response, ASObject request)
	{
		ActionResult data = response ["data"] as ActionResult;
		if (ActionResult.Check (data)) {
			// After a deletion the map list is requested again, which replaces MapData and raises
			// "OpenView".
			OpenView ();
		}
	}

    #endregion
}
