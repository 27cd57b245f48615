/*
 * Protobuf record of four fields under tags 1–4: two integer ids, a name and a level.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyKillBossValue
{
	[ProtoMember(1)]
	public int Kuid;

	[ProtoMember(2)]
	public int AvatarID;

	[ProtoMember(3)]
	public string Kname;

	[ProtoMember(4)]
	public int Level;
}
