using UnityEngine;

/// <summary>
/// Event names for battle flow. Several values are short generic words such as "Start", "Close" and
/// "Error", so they must not clash with names in other event tables on a shared dispatcher.
/// </summary>
public class BattleEventType {
	#region 战斗消息
	/// <summary>
	/// 战斗结果 body = battle_pb.BattlePku
	/// </summary>
	public const string RESULT = "Result";
	/// <summary>
	/// 战斗开始
	/// </summary>
	public const string START = "Start";
	/// <summary>
	/// 战斗完成
	/// </summary>
	public const string FINSH = "Finish";
	/// <summary>
	/// 战斗加载完成
	/// </summary>
	public const string LOADED = "Loaded";
	/// <summary>
	/// 战斗错误，
	/// </summary>
	public const string ERROR = "Error";
	
	/// <summary>
	/// 战斗关闭
	/// </summary>
	public const string CLOSE = "Close";
	
	/// <summary>
	/// 组队战斗完成的消息
	/// </summary>
	public const string TEAM_FINSH = "TeamFinish";
	
	/// <summary>
	/// 战斗演播完成后弹出胜利失败框
	/// </summary>
	public const string SHOW_WIN = "ShowWin";
	/// <summary>
	/// 战斗对方还未准备好
	/// </summary>
	public const string SHOW_TALKER = "ShowTalker";
	/// <summary>
	/// 组队信息浮动
	/// </summary>
	public const string SHOW_TEAM = "ShowTeam";
	#endregion
}
