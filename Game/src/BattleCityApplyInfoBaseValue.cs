/*
 * Protobuf-net message for one applicant in a city battle, with user id, nickname and level.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityApplyInfoBaseValue {
	[ProtoMember(1)]
	public int Userid;
	[ProtoMember(2)]
	public string Nickname;
	[ProtoMember(3)]
	public int Level;
}
