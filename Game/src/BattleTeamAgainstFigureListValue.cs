/*
 * Protobuf-net message for one slot in a team bracket: a family, its battle key and the WinSdie
 * int.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamAgainstFigureListValue {
	[ProtoMember(1)]
	public string Family_huId;
	[ProtoMember(2)]
	public string Family_name;
	[ProtoMember(3)]
	public string Battle_key;
	[ProtoMember(4)]
	public int WinSdie;
}
