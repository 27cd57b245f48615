/*
 * Plain, non-serialized display name with map coordinates x and y.
 */
using UnityEngine;

public class ChatPositionValue
{
	public string name; //该行动主控角色的家族名或昵称，无分家族，即显示用户昵称
	public int x;
	public int y;
}
