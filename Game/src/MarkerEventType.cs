/// <summary>
/// String key constants whose values mix lower camel case and snake case, so each must be matched
/// exactly as written.
/// </summary>
public class MarkerEventType
{
	public const string OPEN_WEAPONVIEW = "openWeaponView";

	public const string OPEN_TRADINGVIEW = "openTradingView";

	public const string BUY_RESOURCES_SUCCESS = "buyResourcesSuccess";

	public const string SALE_RESOURCES_SUCCESS = "saleResourcesSuccess";

	public const string OPEN_ARMSVIEW = "openArmsView";

	public const string BUY_WEAPONS_SUCCESS = "buy_weapons_success";

	public const string BUY_EQUIP_NO_GOLD = "Buy_equip_no_gold";
}
