using UnityEngine;

/// <summary>
/// 竞技界面消息
/// </summary>
public class ArenaEventType {
	/// <summary>
	/// 刷新竞技系统界面消息 无参数
	/// </summary>
	public const string OPEN_ARENA_VIEW = "Open_arena_view";
	/// <summary>
	/// 购买挑战次数成功 无参数
	/// </summary>
	public const string BUY_DEKARON_SUCCESS = "Buy_dekaron_success";
	/// <summary>
	/// 刷新排行榜界面消息 无参数
	/// </summary>
	public const string OPEN_RANKING_VIEW = "Open_ranking_view";
	/// <summary>
	/// 刷新排名奖励界面信息 无参数
	/// </summary>
	public const string OPEN_REWARD_VIEW = "Open_reward_view";
	/// <summary>
	/// 刷新七日排名奖励界面信息 无参数
	/// </summary>
	public const string OPEN_WEEK_REWARD_VIEW = "Open_week_reward_view";
	/// <summary>
	/// 七日排名奖励界面奖品刷新 无参数
	/// </summary>
	public const string UPDATE_WEEK_REWARD_ITEM = "Update_week_reward_item";
	/// <summary>
	/// 竞技系统界面战功增加界面 无参数
	/// </summary>
	public const string UPDATE_DEKARON_TIME = "Update_dekaron_time";
	/// <summary>
	/// 打开竞技点界面 无参数
	/// </summary>
	public const string OPEN_ARENA_POINT_VIEW = "open_arean_point_view";
	/// <summary>
	/// 领取竞技点 无参数
	/// </summary>
	public const string RECEIVE_ARENA_POINT = "receive_arena_point";
	/// <summary>
	/// 打开竞技商店界面 无参数
	/// </summary>
	public const string OPEN_ARENA_SHOP_VIEW = "open_arean_shop_view";
	/// <summary>
	/// 购买竞技商店道具 无参数
	/// </summary>
	public const string BUY_ARENA_SHOP_EQUIP_SUCCESS ="buy_arean_shop_equip_success";

	/// <summary>
	/// 今日战斗次数
	/// </summary>
	public const string FIGHT_COUNT = "fight_count";

	/// <summary>
	/// 竞技排行榜返回结果
	/// </summary>
	public const string GET_PLAYER_INFO_SUCCEED = "GET_PLAYER_INFO_SUCCEED";
	
	/// <summary>
	/// 竞技玩家详细消息返回
	/// </summary>
	public const string GET_PLAYER_DETAIL_SUCCEED = "GET_PLAYER_DETAIL_SUCCEED";
}
