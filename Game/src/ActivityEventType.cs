using UnityEngine;

/// <summary>
/// 活动界面消息
/// </summary>
public class ActivityEventType 
{
	/// <summary>
	/// 每日签到界面回调
	/// </summary>
	public const string DAY_SIGN_CALLBACK = "DaySignCallback";
	
	/// <summary>
	/// 获取签到奖励
	/// </summary>
	public const string GET_DAY_SIGN_AWARD = "GetDaySignAward";
	
	/// <summary>
	///累积充值界面回调
	/// </summary>
	public const string CUMULATIVE_PAY_CALLBACK = "CumulativePayCallBack";
	
	/// <summary>
	/// 获得充值奖励回调
	/// </summary>
	public const string GET_CUMULATIVE_PAY_AWARD_CALLBACK = "GetCumulativePayAwardCallBack";
	
	/// <summary>
	/// 获取充值奖
	/// </summary>
	public const string GET_CUMULATIVE_PAY_AWARD = "GetCumulativePayAward";
	
	
	/// <summary>
	/// 获得消费奖励回调
	/// </summary>
	public const string GET_CUMULATIVE_COST_AWARD_CALLBACK = "GetCumulativeCostAwardCallBack";
	
	/// <summary>
	/// 获取消费奖
	/// </summary>
	public const string GET_CUMULATIVE_COST_AWARD = "GetCumulativeCostAward";
	
	/// <summary>
	/// 打开许愿池
	/// </summary>
	public const string OPEN_WISHING_WELL = "OpenWishingWell";
	
	/// <summary>
	/// 刷新许愿池
	/// </summary>
	public const string GET_WISHING_WELL_AWARD = "GetWishingWellAward";

	/// <summary>
	/// 打开每天玩法
	/// </summary>
	public const string OPEN_EVERY_DAY = "OpenEveryDayView";

	/// <summary>
	/// 打开登入界面
	/// </summary>
	public const string OPEN_DAY_FIRST = "OpenDayFirst";

	/// <summary>
	/// 获取每日登入
	/// </summary>
	public const string GET_DAY_FIRST = "GetDayFirst";

	/// <summary>
	/// 限时充值界面打开
	/// </summary>
	public const string CONTINUE_PAY = "ContinuePay";

	/// <summary>
	/// 限时充值奖励领取成功
	/// </summary>
	public const string GET_CONTINUE_PAY_REWARD = "GetContinuePayReward";

	/// <summary>
	/// 打开首充界面
	/// </summary>
	public const string OPEN_FIRST = "OpenFirst";

	/// <summary>
	/// 获取首充
	/// </summary>
	public const string GET_FIRST = "GetFirst";
	
	/// <summary>
	/// 获取特惠兑换界面信息
	/// </summary>
	public const string GET_BOUND_SALE_VIEW = "Get_bound_sale_view";
	
	/// <summary>
	/// 购买特惠兑换物成功
	/// </summary>
	public const string BUY_BOUND_SALE_EQUIP_SUCCESS = "Buy_bound_sale_equip_success";
	
	/// <summary>
	/// 获取超值礼包界面信息
	/// </summary>
	public const string GET_LV_PACKAGE_VIEW = "Get_lv_package_view";

	/// <summary>
	/// 领取好礼大放送的T2或T3成功
	/// </summary>
	public const string RECEIVED_AWARDS_SUCCESS = "Received_award_success";
	
	/// <summary>
	/// 获取特别兑换界面信息
	/// </summary>
	public const string GET_SPECIAL_EXCHANGE_VIEW = "Get_special_exchange_view"; 
	
	/// <summary>
	/// 特别兑换成功
	/// </summary>
	public const string SPECIAL_EXCHANGE_SUCCESS = "Special_exchange_success";	
	
	/// <summary>
	/// 点击开启开服6日礼界面
	/// </summary>
	public const string OPEN_SLOT = "OpenSlot";

	/// <summary>
	/// 开服6日礼是否开始
	/// </summary>
	public const string START_SLOT = "StartSlot";
	
	/// <summary>
	/// 点击打开月卡界面
	/// </summary>
	public const string OPEN_MONTH_CARD = "OpenMonthCard";
	
	/// <summary>
	/// 点击领取月卡奖励
	/// </summary>
	public const string GET_MONTH_CARD_AWARD = "GetMonthCardAward";

	/// <summary>
	/// 点击领取Tab日奖励
	/// </summary>
	public const string GET_ALL = "GetAll";

	/// <summary>
	/// 成功获取反馈数据
	/// </summary>
	public const string DAY_PAY_BACK = "DayPayBack";

	/// <summary>
	/// 点击打开罗马周界面
	/// </summary>
	public const string OPEN_SEVEN = "OpenSeven";

	/// <summary>
	/// 点击领取罗马周奖励 
	/// </summary>
	public const string GET_SEVEN = "GetSeven";

	/// <summary>
	/// 点击领取万众吃鸡奖励
	/// </summary>
	public const string GET_EAT_CHICKEN = "GetEatChicken";

	/// <summary>
	/// 领取万众吃鸡成功
	/// </summary>
	public const string GET_EAT_CHICKEN_SUCCESS = "GetEatChickenSuccess";

	/// <summary>
	/// 点击领取每日排行奖励
	/// </summary>
	public const string GET_RANKING = "GetRanking"; 

	/// <summary>
	/// 点击领取武将升级排行奖励
	/// </summary>
	public const string GET_UP_GENERAL = "GetUpGeneral";

	/// <summary>
	/// 每日首次活跃度统计
	/// </summary>
	public const string UPDATE_ACTIVE_NUMBER = "UpdateActiveNumber";

	/// <summary>
	/// 刷新每日活动界面
	/// </summary>
	public const string OPEN_PER_DAY_PAY = "OpenPerDayPay";

	/// <summary>
	/// 点击领取每日活动界面
	/// </summary>
	public const string GET_PER_DAY_PAY_REWARD = "GetPerDayPayReward";

	/// <summary>
	/// 打开特价活动界面
	/// </summary>
	public const string OPEN_SPECIAL_ACTIVITY = "OpenSpecialActivity";

	/// <summary>
	/// 获取活动在线领奖消息返回
	/// </summary>
	public const string GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED = "GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED";
	
	/// <summary>
	/// 领取活动在线奖励成功
	/// </summary>
	public const string GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED = "GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED";
	
	/// <summary>
	/// 获取活动登录列表反馈消息
	/// </summary>
	public const string GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED = "GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED";
	
	/// <summary>
	/// 领取活动登录成功
	/// </summary>
	public const string GET_ACTIVITY_GET_LOGIN_AWARD_SUCCEED = "GET_ACTIVITY_GET_LOGIN_AWARD_SUCCEED";

	/// <summary>
	/// 打开普通活动
	/// </summary>
	public const string OPEN_NORMAL_ACTIVITY_VIEW = "OpenNormalActivityView";

	/// <summary>
	/// 打开高级活动
	/// </summary>
	public const string OPEN_EXPERT_ACTIVITY_VIEW = "OpenExpertActivityView";
	
	/// <summary>
	/// 购买特价活动成功
	/// </summary>
	public const string BUY_SPECIAL_ACTIVITY_SUCCESS = "BuySpecialActivitySuccess";
	
	/// <summary>
	/// 重新打开登录界面
	/// </summary>
	public const string RESET_LOGIN_REWARD_BUTTON = "RESET_LOGIN_REWARD_BUTTON";

	/// <summary>
	/// 打开其他产品界面
	/// </summary>
	public const string OPEN_OTHER_SPECIAL_ACTIVITY = "OpenOtherSpecialActivity";

	/// <summary>
	/// 关闭循环活动窗口一个界面刷新
	/// </summary>
	public const string RESET_CIRCULAR_LOGIN_BUTTON = "RESET_CIRCULAR_LOGIN_BUTTON";
	
	/// <summary>
	/// 打开循环活动窗口
	/// </summary>
	public const string OPEN_CIRCULAR_LOGIN_SUCCEED = "OPEN_CIRCULAR_LOGIN_SUCCEED";
	
	/// <summary>
	/// 领取循环活动成功
	/// </summary>
	public const string GET_CIRCULAR_LOGIN_SUCCEED = "GET_CIRCULAR_LOGIN_SUCCEED";

	#region 三件宝的功能
	/// <summary>
	/// Maps activity ids 51, 52 and 53 to their open-view event names; any other id returns "",
	/// which callers must treat as no event.
	/// </summary>
	public static string OpenThreeActivityView (int id)
	{
		switch (id) 
		{
			// Ids 51 to 53 must match GetThreeActivityView and the activity ids the server sends.
			case 51:
			return OPEN_THREE_ACTIVITY_ONE;
			
			case 52:
			return OPEN_THREE_ACTIVITY_TWO;
			
			case 53:
			return OPEN_THREE_ACTIVITY_THREE;

		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Gets the three activity view.
	/// </summary>
	/// <returns>The three activity view.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetThreeActivityView(int id)
	{
		// Same id mapping as OpenThreeActivityView but returns the reward-claim event names;
		// unknown ids give "".
		switch (id) 
		{
			case 51:
				return GET_THREE_ACTIVITY_ONE;
				
			case 52:
				return GET_THREE_ACTIVITY_TWO;
				
			case 53:
				return GET_THREE_ACTIVITY_THREE;
			
			default:
				return string.Empty;
		}
	}
	/// <summary>
	/// 刷新三件宝界面
	/// </summary>
	private const string OPEN_THREE_ACTIVITY_ONE = "OpenThreeActivityOne";
	
	/// <summary>
	/// 刷新宴会界面
	/// </summary>
	private const string OPEN_THREE_ACTIVITY_TWO = "OpenThreeActivityTwo";
	
	/// <summary>
	/// 刷新变身界面界面
	/// </summary>
	private const string OPEN_THREE_ACTIVITY_THREE = "OpenThreeActivityThree";
	
	/// <summary>
	/// 领取签到 
	/// </summary>
	private const string GET_THREE_ACTIVITY_ONE = "GetThreeActivityOne";
	
	/// <summary>
	/// 领取宴会成功
	/// </summary>
	private const string GET_THREE_ACTIVITY_TWO = "GetThreeActivityTwo";
	
	/// <summary>
	/// 领取变身成功
	/// </summary>
	private const string GET_THREE_ACTIVITY_THREE = "GetThreeActivityThree";	
	#endregion
}
