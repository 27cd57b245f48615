/*
 * Collects the expedition string keys as constants, mostly in lower camel case. In several entries
 * the value is worded differently from the field name, so code that matches on the string must use
 * the value, not the name.
 */
using System.Runtime.CompilerServices;

public class ExpeditionEventType
{
	public const string OPEN_MAP = "openMap";

	public const string OPEN_MAP_BUILD = "openMapBuild";

	public const string CHANGE_BUILD_STAR = "changeBuildStar";

	public const string CHANGE_BUILD_FIGHTNUM = "changeBuildFightNum";

	public const string SHOW_NEW_BUILD = "showNewBuild";

	public const string CHANGE_BUILD_ARROW = "changeBuildArrow";

	public const string SET_ARROW_VISIBLE_FALSE = "setArrowFalse";

	public const string BUY_TIMES_SUCCESS = "buyTimesSuccess";

	/// <summary>
	/// The field is named SWPPE_MAP but holds "sweepMap". Only the value takes part in string
	/// comparison.
	/// </summary>
	public const string SWPPE_MAP = "sweepMap";

	public const string SWEEP_FAILED = "SweepFailed";

	public const string SHOW_TALK = "showTalk";

	public const string REFRESH_BOX = "refreshBox";

	public const string GET_STAR_AWARD = "getStarAward";

	public const string OPEN_COLLECTION = "openCollection";

	public const string REFRESH_COLLECTION = "refreshCollection";

	public const string OPEN_REPORT = "openReport";

	public const string CHECK_HERO_OPEN = "CheckHeroOpen";
}
