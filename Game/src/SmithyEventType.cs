/*
 * Collects the smithy string keys for strengthening, composing, enchant replacement and gem shop
 * as constants. The values mix lower camel and snake case and often differ from their field names.
 */
using System.Runtime.CompilerServices;

public class SmithyEventType
{
	public const string OPEN_SMITHY_STRENGTHEN_VIEW = "openSmithyStrengthenView";

	public const string SHOW_EQUIPINFO = "showEquipInfo";

	public const string STRENG_SUEECSS = "strengSueecss";

	public const string STRENG_CD = "streng_cd";

	public const string UPDATE_STRENG_TIME = "updatestrengtime";

	/// <summary>
	/// "updatestrengtimegold" begins with UPDATE_STRENG_TIME's value "updatestrengtime" but is a
	/// separate key under whole-string equality.
	/// </summary>
	public const string UPDATE_STRENG_GOLD = "updatestrengtimegold";

	public const string OPEN_SMITHY_COMPOSE_VIEW = "openSmithyComposeView";

	public const string SHOW_ENCHANT_REPLACE = "show_enchantreplace";

	public const string SHOW_ENCHANT_REPLACE_SUCCESS = "show_enchantreplacesuccess";

	public const string CHOICE_EQUIP = "Choice_equip";

	public const string CHOICE_GOD_ROCK = "Choice_god_rock";

	public const string COMPOSE_SUCCESS = "Compose_success";

	public const string UPDATA_STRINGTHEN = "Updata_stringthen";

	public const string OPEN_GEM_SHOP = "open_gem_shop";

	public const string WASH_TO_NEW_EQUIP_SUCCESS = "wash_to_new_equip_success";

	public const string SHOW_ENCHANT_REPLACE_FAILED = "show_enchant_replace_failed";
}
