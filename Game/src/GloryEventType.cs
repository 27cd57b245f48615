/*
 * Holds a single ranking key whose value differs from its field name.
 */
using System.Runtime.CompilerServices;

public class GloryEventType
{
	public const string OPEN_NUMBER_ONE_RANKING = "number_one_ranking_info";
}
