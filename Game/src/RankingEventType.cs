/*
 * Collects four ranking string keys in snake case with a leading capital.
 */
using System.Runtime.CompilerServices;

public class RankingEventType
{
	public const string OPEN_FAMILY_RANKING = "Open_family_ranking";

	public const string OPEN_PROSPERITY_RANKING = "Open_prosperity_ranking";

	public const string OPEN_USER_POWER = "Open_user_power";

	public const string PLAYER_INFO = "Player_info";
}
