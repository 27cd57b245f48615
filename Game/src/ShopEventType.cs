/*
 * Collects the shop and package string keys as constants. Values are snake case and begin either
 * upper- or lower-case, so exact spelling matters.
 */
using System.Runtime.CompilerServices;

public class ShopEventType
{
	public const string OPEN_LIMITED_TIME_DISCOUNT_SHOP_VIEW = "Open_limit_time_discount_shop_view";

	public const string BUY_SUCCESS = "Buy_success";

	public const string OPEN_EQUIPMENT_SHOP_VIEW = "Open_equipment_shop_view";

	public const string OPEN_RESOURCES_VIEW = "Open_resources_view";

	public const string EQUIP_SHOP_BUY_NON_EXISTENT_EQUIP = "Equip_shop_buy_non_existent_equip";

	public const string LIMITED_SHOP_BUY_NON_EXISTENT_EQUIP = "Limited_shop_buy_non_existent_equip";

	/// <summary>
	/// The field is named GEM_SHOP_UPDATA but holds "gem_shop_update".
	/// </summary>
	public const string GEM_SHOP_UPDATA = "gem_shop_update";

	public const string SHOW_GOD_HERO_TIP = "show_god_hero_tip";

	public const string SHOW_PACKAGE_INFO = "show_package_info";

	public const string SHOW_PACKAGE_REWARD_INFO = "show_package_reward_info";

	public const string SHOW_PAY_ID = "show_pay_id";
}
