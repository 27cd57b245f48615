/*
 * Collects the prison, captive and snoop string keys, all PascalCase.
 */
using System.Runtime.CompilerServices;

public class PrisonEventType
{
	public const string OPEN_PRISON_VIEW = "OpenPrisonView";

	public const string OPEN_CAPTIVE_VIEW = "OpenCaptiveView";

	public const string SNOOP_ENEMY = "SnoopEnemy";

	public const string FAST_SNOOP = "FastSnoop";

	public const string FAST_SNOOP_SUCCESS = "FastSnoopSuccess";
}
