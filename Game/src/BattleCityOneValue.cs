/*
 * Protobuf-net message describing a city's occupation, with family name, day, defence and army
 * values, and a nickname.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityOneValue {
	[ProtoMember(1)]
	public string FamilyName;
	[ProtoMember(2)]
	public int Day;
	[ProtoMember(3)]
	public int Citydf;
	[ProtoMember(4)]
	public int Armyforces;
	[ProtoMember(5)]
	public string Nickname;
}
