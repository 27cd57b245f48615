/*
 * Protobuf-net message for one banquet record that nests a Sign_array of BanquetEventLogValue
 * entries.
 */
using ProtoBuf;

[ProtoContract]
public class BanquetValue {
	[ProtoMember(1)]
	public int Id;
	[ProtoMember(2)]
	public int Family_id;
	[ProtoMember(3)]
	public BanquetEventLogValue[] Sign_array;
	[ProtoMember(4)]
	public int Ctime;
	[ProtoMember(5)]
	public int Activate_id;
	[ProtoMember(6)]
	public int Status;
}
