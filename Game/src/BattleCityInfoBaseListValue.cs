/*
 * Protobuf-net message that combines a CityInfo array of BattleCityBaseValue with a single
 * BattleCityOneValue plus extra int and string fields.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityInfoBaseListValue {
	[ProtoMember(1)]
	public BattleCityBaseValue[] CityInfo;
	/// <summary>
	/// A single nested message rather than an array, so it can be null when the sender leaves it
	/// out.
	/// </summary>
	[ProtoMember(2)]
	public BattleCityOneValue OccupationInfo;
	[ProtoMember(3)]
	public int IsMain;
	[ProtoMember(4)]
	public string FamilyNameAtt;
	[ProtoMember(5)]
	public int CutDown;
}
