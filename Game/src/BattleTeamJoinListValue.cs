/*
 * Protobuf-net message for one family row in a join list, with name, player count, huid and level.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamJoinListValue {
	[ProtoMember(1)]
	public string FamilyName;
	[ProtoMember(2)]
	public int FamilyPlayer;
	[ProtoMember(3)]
	public string FamilyHuid;
	[ProtoMember(4)]
	public int FamilyLevel;
}
