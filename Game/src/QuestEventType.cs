/*
 * Three quest keys in mixed snake and camel case.
 */
using System.Runtime.CompilerServices;

public class QuestEventType
{
	public const string OPEN_QUEST_VIEW = "open_Quest_View";

	public const string QUEST_ARENA = "Quest_Arena";

	public const string QUEST_FAILED = "QuestFailed";
}
