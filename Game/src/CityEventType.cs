/*
 * Collects the city string keys as const fields, which are implicitly static and read as
 * CityEventType.NAME. Some values use PascalCase ("GetBuildInfo") and others upper snake case
 * ("SET_PUSH"). C# string equality is case-sensitive, so anything that matches a raw string must
 * spell the value exactly.
 */
using System.Runtime.CompilerServices;

public class CityEventType
{
	public const string GET_BUILD_INFO = "GetBuildInfo";

	public const string GET_BUILD_INFO_ERROR = "GetBuildInfoError";

	public const string UPGRADE_BUILD = "UpGradeBuild";

	public const string GET_OFFICE_PAID = "GetOfficePaid";

	public const string SPEED_QUEUE = "Speedqueue";

	public const string ADD_BUILD_QUEUE = "Addbuildqueue";

	public const string COLLECTION_PROC = "CollectionProc";

	public const string REPAIR_BUILDING = "RepairBuiling";

	public const string UPDATE_INFO = "UpdateInfo";

	public const string CHANGE_NAME = "ChangeName";

	public const string CHANGE_HEAD = "ChangeHead";

	public const string FREE_ACTIONS = "FreeActions";

	/// <summary>
	/// Holds the same string as GlobalEventType.UPDATE_RESOURCE, so the two constants are equal and
	/// either one matches that key.
	/// </summary>
	public const string UPDATE_RESOURCE = "UpdateResource";

	public const string SET_PUSH = "SET_PUSH";

	public const string SPEED_QUEUE_METTING_SUCCEED = "SPEED_QUEUE_METTING_SUCCEED";

	public const string GET_UPGRADE_QUEUE_LIST_SUCCEED = "GET_UPGRADE_QUEUE_LIST_SUCCEED";

	public const string GET_TOWN_MAP_STENGTHT_SUCCEED = "GET_TOWN_MAP_STENGTHT_SUCCEED";

	public const string RESET_CITY_MONTHCARD_BUTTON_STATE = "RESET_CITY_MONTHCARD_BUTTON_STATE";

	public const string CITY_BUILD_UPGRADE_SUCCEED = "CityBuildUpgradeSucceed";
}
