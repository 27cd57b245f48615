/*
 * Collects the family string keys as constants, grouped loosely by feature: membership and
 * applications, tech and store, boss, Tianxia, city war, temple, circle, banquet and tasks. Every
 * value in the class is distinct, so no two names here stand for the same key. The earlier keys
 * use lower camel case, and the later ones use upper snake case. Because comparison covers the
 * whole string, keys that share a prefix never match one another.
 */
using System.Runtime.CompilerServices;

public class FamilyEventType
{
	public const string GET_FAMILY_LIST = "getFamilyList";

	public const string GET_FAMILY_MORE = "getFamilyMore";

	public const string CHANGE_FAMILY_SELECTED = "changeFamilySelected";

	public const string JOIN_FAMILY = "joinFamily";

	public const string CANCEL_JOIN_FAMILY = "cancelJoinFamily";

	public const string CHANGE_SELECTED_FAMILY_STATE = "changeSelectedFamilyState";

	public const string CREATE_FAMILY_SUCCEED = "createFamilySucceed";

	public const string FIND_FAMILY_SUCCEED = "findFamilySucceed";

	public const string GET_SELF_FAMILY = "getSelfFamily";

	public const string GET_ALL_APPLY = "getAllApply";

	public const string GET_ALL_HISTORY = "getAllHistory";

	public const string CHANGE_RED = "changeRed";

	public const string GET_ALL_TECH = "getAllTech";

	public const string TECH_LEVEL_UP = "techLevelUp";

	public const string GET_ALL_STORE = "getAllStore";

	/// <summary>
	/// The boss keys from here to REFRESH_BOSS_DATA are lower camel case.
	/// GET_FAMILY_BOSS_INFO_SUCCEED and GET_SET_UP_FAMILY_BOSS_SUCCEED further down are separate
	/// upper-case strings, not aliases of these.
	/// </summary>
	public const string OPEN_BOSS = "openBoss";

	public const string CALL_BOSS = "callBoss";

	public const string SHOW_BOSS_HURT = "showBossHurt";

	public const string OPEN_BOSS_RANK = "openBossRank";

	public const string SHOW_BOSS_END = "showBossEnd";

	public const string BUY_BOSS_LIVE = "buyBossLive";

	public const string CANCEL_BOSS_AUTO = "cancelBossAuto";

	public const string REFRESH_BOSS_DATA = "refreshBossData";

	/// <summary>
	/// Several keys start with "openTianxia". "openTianxia" on its own still does not equal
	/// "openTianxiaAward" or the other longer keys.
	/// </summary>
	public const string OPEN_TIANXIA = "openTianxia";

	public const string OPEN_TIANXIAAGAINST = "openTianxiaAgainst";

	public const string OPEN_TIANXIAREDY = "openTianxiaRedy";

	public const string OPEN_TIANXIAJOINER = "openTianxiaJoiner";

	public const string OPEN_TIANXIAAWARD = "openTianxiaAward";

	public const string CANCEL_TIANXIAJOIN = "cancelTianxiaJoin";

	public const string OPEN_CITYWAR = "openCityWar";

	public const string OPEN_CITYWARALL = "openCityWarAll";

	public const string OPEN_CITYREDY = "openCityRedy";

	public const string OPEN_CITYREPORT = "openCityReport";

	public const string OPEN_CITYKILLBANG = "openCityKillBang";

	public const string OPEN_CITYBUILDBANG = "openCityBuildBang";

	public const string OPEN_CITYAWARD = "openCityAward";

	public const string CHANGE_CITYATK = "changeCityAtk";

	public const string GET_CITYREDPOINT = "getCityRedPoint";

	public const string OPEN_TEMPLE = "openTemple";

	public const string OPEN_TEMPLERANK = "openTempleRank";

	public const string OPEN_TEMPLEWAR = "openTempleWar";

	public const string OPEN_CIRCLE = "openCircle";

	public const string CIRCLE_CALL = "circleCall";

	public const string OPEN_BANQUET = "openBanquet";

	/// <summary>
	/// "openTask" differs only in case from GuideEventType.OPEN_TASK ("OpenTask"). Case-sensitive
	/// equality keeps the two keys apart.
	/// </summary>
	public const string OPEN_TASK = "openTask";

	public const string REFRESH_TASKLIST = "refreshTaskList";

	public const string GET_TASK_SUCCEED = "getTaskSucceed";

	public const string REFRESH_TEMPLE_BOX = "refreshTempleBox";

	public const string SHOW_TEMPLE_BOX_AWARD = "showTempleBoxAward";

	public const string SHOW_TEMPLE_FAMILY_RANK = "showTempleFamilyRank";

	/// <summary>
	/// From here to the end, each value is the field name in upper snake case. The one exception is
	/// GET_WRITE_FAMILY_BOARD_SUCCEED.
	/// </summary>
	public const string GET_FAMILY_ASSIST_OTHER_SUCCEED = "GET_FAMILY_ASSIST_OTHER_SUCCEED";

	public const string GET_SEND_FAMILY_ASSIST_SUCCEED = "GET_SEND_FAMILY_ASSIST_SUCCEED";

	public const string GET_FAMILY_HELP_ASSIST_SUCCEED = "GET_FAMILY_HELP_ASSIST_SUCCEED";

	public const string GET_FAMILY_BOX_LIST_SUCCEED = "GET_FAMILY_BOX_LIST_SUCCEED";

	public const string GET_FAMILY_BOX_REWARD_SUCCEED = "GET_FAMILY_BOX_REWARD_SUCCEED";

	public const string GET_DELETE_FAMILY_BOX_SUCCEED = "GET_DELETE_FAMILY_BOX_SUCCEED";

	public const string GET_FAMILY_POWER_ORDER_SUCCEED = "GET_FAMILY_POWER_ORDER_SUCCEED";

	public const string GET_FAMILY_OPEN_MESSAGE_SUCCEED = "GET_FAMILY_OPEN_MESSAGE_SUCCEED";

	public const string GET_FAMILY_OPEN_MESSAGE_FAILED = "GET_FAMILY_OPEN_MESSAGE_FAILED";

	public const string GET_UPDATE_FAMILY_OPEN_MESSAGE_SUCCEED = "GET_UPDATE_FAMILY_OPEN_MESSAGE_SUCCEED";

	public const string GET_OPEN_FAMILY_BOARD_SUCCEED = "GET_OPEN_FAMILY_BOARD_SUCCEED";

	public const string GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED = "GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED";

	/// <summary>
	/// The stored value reads GET_WARIT_FAMILY_BOARD_SUCCEED, not GET_WRITE_. Anything that matches
	/// on the raw string instead of this constant must use the value as written.
	/// </summary>
	public const string GET_WRITE_FAMILY_BOARD_SUCCEED = "GET_WARIT_FAMILY_BOARD_SUCCEED";

	public const string BUY_FAMILY_STORE_SUCCEED = "BUY_FAMILY_STORE_SUCCEED";

	public const string GET_FAMILY_BOSS_INFO_SUCCEED = "GET_FAMILY_BOSS_INFO_SUCCEED";

	public const string CLEAN_FAMILY_APPLY_LIST = "CLEAN_FAMILY_APPLY_LIST";

	public const string GET_SET_UP_FAMILY_BOSS_SUCCEED = "GET_SET_UP_FAMILY_BOSS_SUCCEED";

	/// <summary>
	/// Its value differs from GlobalEventType.LEAVE_FAMILY ("LEAVE_FAMILY"), so the two are
	/// separate keys.
	/// </summary>
	public const string LEAVE_FAMILY_BY_MYSELF = "LEAVE_FAMILY_BY_MYSELF";
}
