/*
 * Collects the place, world-map and farm string keys as constants, all PascalCase and all
 * distinct.
 */
using System.Runtime.CompilerServices;

public class PlaceEventType
{
	public const string GET_PLACE_INFO = "GetPlaceInfo";

	public const string GET_WORLD_INFO = "GetWorldInfo";

	public const string GET_FARM_INFO = "GetFarmInfo";

	public const string GET_ATTACK_FARM = "GetAttackFarm";

	public const string BUY_PROTECT = "BuyProtect";

	public const string MOVE_SUCCESS = "MoveSuccess";

	public const string DELETE_BUFF = "DeleteBuff";

	public const string GET_PLACE_OFFLINE = "GetPlaceOffline";
}
