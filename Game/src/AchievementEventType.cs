using UnityEngine;

/// <summary>
/// 成就界面消息
/// </summary>
public class AchievementEventType {
	/// <summary>
	/// 成就界面数据刷新 参数: 要刷新的成就类型 int
	/// </summary>
	public const string GET_ACHIEVEMENT_VIEW_INFO = "Get_achievement_view_info";
	/// <summary>
	/// 领取奖励成功 无参数
	/// </summary>
	public const string RECEIVE_REWARD_SUCCESS = "Receive_reward_success";
	/// <summary>
	/// 成就升星 
	/// </summary>
	public const string STAR_EFFECT = "Star_Effect";
}
