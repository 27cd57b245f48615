/*
 * Protobuf-net reply behind an ActionResult that lists, for each user, the nickname, avatar,
 * family id and soldier array.
 */
using ProtoBuf;

[ProtoContract]
public class BigMapMineListInfoByFidValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapMineListByFidValue[] listvo;
}

[ProtoContract]
public class BigMapMineListByFidValue
{
	[ProtoMember(1)]
	public int userid;
	[ProtoMember(2)]
	public string nickname;
	[ProtoMember(3)]
	public int avatarID;
	[ProtoMember(4)]
	public BigMapSoldierInfoValue[] soldiers;
	[ProtoMember(5)]
	public int familyid;
}
