/*
 * Protobuf-net message for one banquet log entry, used as an element of BanquetValue.Sign_array.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class BanquetEventLogValue {
	[ProtoMember(1)]
	public int Type;
	[ProtoMember(2)]
	public int User_id;
	[ProtoMember(3)]
	public string Nickname;
	[ProtoMember(4)]
	public int Box_num;
}
