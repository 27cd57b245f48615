using UnityEngine;

/// <summary>
/// 成就界面消息
/// </summary>
public class AtvDegreeEventType {
	/// <summary>
	/// 打开每日活跃度界面 无参数
	/// </summary>
	public const string OPEN_ATV_DEGREE_VIEW = "OPEN_ATV_DEGREE_VIEW";
	
	/// <summary>
	/// 领取活动积分奖 无参数
	/// </summary>
	public const string GET_REWARD = "GET_REWARD";

	/// <summary>
	/// 每日活跃度奖励刷新提示
	/// </summary>
	public const string CHECK_RED_POINT = "CHECK_RED_POINT";
}
