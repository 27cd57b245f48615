/*
 * Protobuf-net message that names a family by its Family_huId and Family_name strings.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityFamilyInfoBaseValue {
	[ProtoMember(1)]
	public string Family_huId;
	[ProtoMember(2)]
	public string Family_name;
}
