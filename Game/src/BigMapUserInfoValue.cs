/*
 * Protobuf-net player detail for a map tile: identity, family, levels, avatar, protection time,
 * durability and its maximum, power, prestige, owner fields, title and pname.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapUserInfoValue
{
	[ProtoMember(1)]
	public int userId;
	[ProtoMember(2)]
	public string nickname;
	[ProtoMember(3)]
	public int familyId;
	[ProtoMember(4)]
	public string familyName;
	[ProtoMember(5)]
	public string huid;
	[ProtoMember(6)]
	public int level;
	[ProtoMember(7)]
	public int avatarID;
	[ProtoMember(8)]
	public int town_level;
	[ProtoMember(9)]
	public int protectTime;
	/// <summary>
	/// Durability and durability_max arrive as separate fields; nothing in this class keeps one
	/// within the other.
	/// </summary>
	[ProtoMember(10)]
	public int durability;
	[ProtoMember(11)]
	public int durability_max;
	[ProtoMember(12)]
	public int power;
	[ProtoMember(13)]
	public int prestige;
	[ProtoMember(14)]
	public int owner_id;
	[ProtoMember(15)]
	public string owner_name;
	[ProtoMember(16)]
	public string userTitle;
	[ProtoMember(17)]
	public string pname;
}
