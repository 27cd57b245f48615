/*
 * Collects general-purpose string keys as constants. They start with bare action words ("Change",
 * "Update", "Click") and continue with item, equipment, fast-popup and family-help keys. Every
 * value in the class is distinct. Some match keys in other classes character for character, so
 * equal constants from different classes stand for the same key.
 */
using System.Runtime.CompilerServices;

public class GlobalEventType
{
	public const string CHANGE = "Change";

	public const string COMPLETE = "Complete";

	public const string UPDATE = "Update";

	public const string CLICK = "Click";

	public const string SELECT = "Select";

	public const string DELETE = "Delete";

	public const string FOCUS = "Focus";

	public const string PAUSE = "Pause";

	/// <summary>
	/// Equal to CityEventType.UPDATE_RESOURCE.
	/// </summary>
	public const string UPDATE_RESOURCE = "UpdateResource";

	public const string UPDATE_EQUIP = "UpdateEquip";

	public const string PUSH_EQUIP = "PushEquip";

	public const string PUSH_EQUIP_BUFF = "PushEquipBuff";

	public const string PUSH_WARCITY_BUFF = "PushWarCityBuff";

	public const string REWARD_EQUIP = "RewardEquip";

	/// <summary>
	/// Equal to GeneralsEventType.SELL_ITEM. "SellItemSuccess" below is a separate key.
	/// </summary>
	public const string SELL_ITEM = "SellItem";

	public const string BUY_ITEM = "BuyItem";

	public const string TIME_OUT = "TimeOut";

	public const string USE_ITEM = "UseItem";

	public const string SHOW_ITEM = "ShowItem";

	public const string GET_ITEM = "GetItem";

	public const string TURN_DOWN_ITEM = "TurnDownItem";

	public const string SELL_ITEM_SUCCESS = "SellItemSuccess";

	public const string GET_ITEM_SUCCESS = "GetItemSuccess";

	public const string CLICK_OPEN_VIEW_TIP = "ClickOpenViewTip";

	public const string OPEN_TREASURY = "OpenTreasury";

	public const string CHANGE_HELPER_SETTING = "ChangeHelperSetting";

	public const string CHANGE_TASK_SETTING = "ChangeTaskSetting";

	public const string HIDE_TASK_TIP = "HideTaskTip";

	public const string FAST_CLEAR_CD = "FastClearCD";

	public const string UPDATE_FAST_POPUP = "UpdateFastPopup";

	public const string CLOSE_FAST_POPUP = "CloseFastPopup";

	public const string OPEN_FAST_ITEM_POPUP = "OpenFastItemPopup";

	public const string GET_FAMILY_HELP_PUSH_SUCCEED = "GET_FAMILY_HELP_PUSH_SUCCEED";

	public const string UPDATE_UPGRADE_QUEUE = "UPDATE_UPGRADE_QUEUE";

	public const string LEVEL_UP = "LEVEL_UP";

	public const string GET_FAMILY_NEED_HELP_PUSH_SUCCEED = "GET_FAMILY_NEED_HELP_PUSH_SUCCEED";

	public const string REFRESH_CITY_FAMILY_HELP_BUTTON = "REFRESH_CITY_FAMILY_HELP_BUTTON";

	public const string UPDATE_USER_OVER_POWER = "UpdateUserOverPower";

	/// <summary>
	/// The value repeats the name's SUCCEEED spelling exactly.
	/// </summary>
	public const string JOIN_OR_REMOVE_BLACK_MEMBER_LIST_SUCCEEED = "JOIN_OR_REMOVE_BLACK_MEMBER_LIST_SUCCEEED";

	public const string GET_A_FAMILY_CHEST = "GET_A_FAMILY_CHEST";

	public const string GET_FIRST_JOIN_FAMILY_REWARD = "GET_FIRST_JOIN_FAMILY_REWARD";

	public const string UPDATE_TABVIEW_DATA = "UPDATE_TABVIEW_DATA";

	public const string SHOW_HERO_RECRUIT = "ShowHeroRecruit";

	public const string HIDE_HERO_RECRUIT = "HideHeroRecruit";

	public const string ON_UPDATE_TAB_ITEM_RENDERER = "ON_UPDATE_TAB_ITEM_RENDERER";

	/// <summary>
	/// Its value is distinct from FamilyEventType.LEAVE_FAMILY_BY_MYSELF.
	/// </summary>
	public const string LEAVE_FAMILY = "LEAVE_FAMILY";
}
