/*
 * Collects six string keys as constants, covering summon variants, a settings view and
 * sell-quality selection, all in PascalCase.
 */
using System.Runtime.CompilerServices;

public class GenuineEventType
{
	public const string GET_VIEW_INFO = "GetViewInfo";

	public const string GET_FORCE_SUMMON = "GetForceSummon";

	public const string GET_ONE_SUMMON = "GetOneSummon";

	public const string GET_MUSH_SUMMON = "GetMushSummon";

	public const string GET_SETTING_VIEW = "GetSettingView";

	public const string SELECT_SELL_QUALITY = "SelectSellQuality";
}
