/*
 * Collects the guide string keys as constants, mostly "Open..." values in PascalCase. Only the
 * value takes part in case-sensitive comparison, not the field name.
 */
using System.Runtime.CompilerServices;

public class GuideEventType
{
	public const string EXECUTE_ACTION = "ExecuteAction";

	public const string OPEN_EQUIP = "OpenEquip";

	public const string OPEN_MAP_POPUP = "OpenMapPopup";

	public const string OPEN_GENERALS = "OpenGenerals";

	public const string OPEN_TRANING = "OpenTraning";

	public const string OPEN_HOME = "OpenHome";

	public const string OPEN_TOWN = "OpenTown";

	public const string OPEN_WORLD = "OpenWorld";

	/// <summary>
	/// "OpenTask" is not equal to FamilyEventType.OPEN_TASK ("openTask"), because the comparison is
	/// case-sensitive.
	/// </summary>
	public const string OPEN_TASK = "OpenTask";

	public const string OPEN_MINE = "OpenMine";

	public const string OPEN_SMITHY = "OpenSmithy";

	public const string OPEN_ENLIST = "OpenEnlist";

	public const string OPEN_FRAME = "OpenFrame";

	public const string OPEN_FORCE = "OpenForce";

	public const string OPEN_FIGHTSHOW = "OpenFightShow";

	public const string CLOSE = "Close";

	public const string OPEN_CAMP = "OpenCamp";

	public const string OPEN_ENCHANT = "OpenEnchant";

	public const string OPEN_UPGRADE_QUEUE = "OpenUpgradeQueue";
}
