/*
 * Protobuf-net message for one ranked family, with huid, name and pname.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamRankListValue {
	[ProtoMember(1)]
	public string Family_huId;
	[ProtoMember(2)]
	public string Family_name;
	[ProtoMember(3)]
	public string pname;
}
