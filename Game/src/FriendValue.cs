/*
 * Protobuf record of one friend, ten fields under tags 1–10, used as the element of
 * ResultFriendListValue.listValue.
 */
using ProtoBuf;

[ProtoContract]
public class FriendValue
{
	[ProtoMember(1)]
	public int user_id;

	[ProtoMember(2)]
	public string nickname;

	[ProtoMember(3)]
	public int level;

	[ProtoMember(4)]
	public int avatarID;

	[ProtoMember(5)]
	public int place_id;

	[ProtoMember(6)]
	public int region_id;

	/// <summary>
	/// A string such as this one arrives as null, not empty, when the sender leaves its tag out.
	/// </summary>
	[ProtoMember(7)]
	public string family_name;

	[ProtoMember(8)]
	public int power;

	[ProtoMember(9)]
	public int onls;

	[ProtoMember(10)]
	public string huid;
}
