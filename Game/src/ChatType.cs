/*
 * Chat channel codes as consecutive int constants from 0 to 8. ALL is 0, the value an int field
 * holds before anything sets it.
 */
using System.Runtime.CompilerServices;

public class ChatType
{
	public const int ALL = 0;

	public const int WORLD = 1;

	public const int FAMILY = 2;

	public const int PRIVATE = 3;

	public const int NOTICE = 4;

	public const int SYSTEM = 5;

	public const int SELF = 6;

	public const int TREA_ROOM = 7;

	public const int DYNAMIC = 8;
}
