/*
 * Collects the hero-related string keys as constants: formation, training, talent, medicaments,
 * runes, culture and star-up. Values mix lower camel, PascalCase, snake case and upper snake case.
 * Every value in the class is distinct. Several values are worded differently from their field
 * names, so raw-string matching must follow the values.
 */
using System.Runtime.CompilerServices;

public class GeneralsEventType
{
	public const string GET_INFO = "GetInfo";

	public const string CLICK_HEAD = "ClickHead";

	public const string NOT_CUR_FORM = "NotCurForm";

	/// <summary>
	/// "close" differs in case from GuideEventType.CLOSE ("Close"), so the two constants are not
	/// equal.
	/// </summary>
	public const string CLOSE = "close";

	public const string CHANGE_TO_FORMATION = "changeToFormation";

	/// <summary>
	/// The field is named TRINING_VIEW but holds "traning_view".
	/// </summary>
	public const string TRINING_VIEW = "traning_view";

	public const string UPDATE_ITEM_DATA = "requestUpdateItemData";

	public const string RETURN_JUSHI = "returnJuShi";

	public const string UPDATE_TALENT = "updatetalent";

	public const string HERO_UPDATE = "heroUpdate";

	/// <summary>
	/// Holds "deletecdtime", which is distinct from DELETE_COLD_TIME's "DeleteColdTime" even though
	/// the names are alike.
	/// </summary>
	public const string DELETE_TRANING_TIME = "deletecdtime";

	public const string IS_CUR_FORM_DATA = "IsCurForm";

	public const string CAMP_UP_LEVEL = "CampUpLevel";

	public const string CLICK_METTING_HEAD = "ClickMettingHead";

	/// <summary>
	/// Holds the same string as GlobalEventType.SELL_ITEM, so the two constants are equal.
	/// </summary>
	public const string SELL_ITEM = "SellItem";

	public const string OPEN_HERO_DETAIL = "OpenHeroDetail";

	public const string TRANNING_SUCUSEE = "TranningSucusee";

	public const string DELETE_COLD_TIME = "DeleteColdTime";

	public const string SKILL_TUFEI = "SkillTuFei";

	public const string TAKE_DOWN_ITEM = "TakeDownItem";

	public const string CULTURE_HEAD_ITEM = "CultureHeadItem";

	public const string CULTURE_RESET = "CultureReset";

	public const string OPEN_MEDICAMENT_CALLBACK = "OpenMedicamentCallBack";

	public const string TURNON_MEDICAMENT_CALLBACK = "TurnOnMedicamentCallBack";

	public const string RESET_MEDICAMENT_CALLBACK = "ResetMedicamentCallBack";

	public const string COMBAIND_MEDICAMENT_CALLBACK = "CombaindMedicamentCallBack";

	public const string REQUESTCHOOSE = "requestChoose";

	/// <summary>
	/// The rune keys through UPDATE_HERO_RUNES_INFO use snake case with a leading capital, unlike
	/// the keys around them.
	/// </summary>
	public const string GET_RUNES_LIST = "Get_runes_list";

	public const string STRENGHTEN_RUNES_SUCCESS = "Strengthen_runes_success";

	public const string EQUIP_RUNES_SUCCESS = "Equip_runes_success";

	public const string UNLOAD_RUNES_SUCCESS = "Unload_runes_success";

	public const string SALE_RUNES_SUCCESS = "Sale_runes_success";

	public const string UPDATE_FORMATION = "Update_formation";

	public const string UPDATE_HERO_RUNES_INFO = "Update_hero_runes_info";

	public const string OPEN_SKILL_VIEW = "OpenSkillView";

	public const string CLICK_UP = "clickUp";

	public const string SHOW_CHOOSE_VIEW = "showChooseView";

	public const string DELETE_CHOSSE_VIEW = "deleteChooseView";

	public const string CLICK_CULTURE_ITEM = "clickCultureItem";

	public const string GET_MEDALS = "GetMedals";

	public const string UPDATE_FRAME = "UpdateFrame";

	/// <summary>
	/// "ActivitePos" is a prefix of "ActivitePosHandle". Whole-string equality still keeps them
	/// apart, as with CHECK_OTHER_HERO and CHECK_OTHER_HERO_FAIL.
	/// </summary>
	public const string ACTIVITE_POS = "ActivitePos";

	public const string ACTIVITE_POS_HANDLE = "ActivitePosHandle";

	public const string SHENG_XING_SUC = "ShengXingSuc";

	public const string DOWN_HERO = "DownHero";

	public const string AUTO_PUT_ON = "AutoPutOn";

	public const string GET_HERO_POS = "GetHeroPos";

	public const string CHANGE_FORM_CALL_BACK = "ChangeFormCallBack";

	public const string JUNSHI_ON = "JunshiOn";

	public const string HAS_SELECT_HERO = "HasSelectHero";

	public const string UP_HERO_EXP_DATA = "UPHeroExpData";

	public const string CHECK_OTHER_HERO = "CheckOtherHero";

	public const string CHECK_OTHER_HERO_FAIL = "CheckOtherHeroFail";

	public const string GENERALS_STRENGTH_ONEKEY_ITEM_UP_SUCCEED = "GENERALS_STRENGTH_ONEKEY_ITEM_UP_SUCCEED";
}
