/*
 * Protobuf-net push message carrying a string type, an int value and a string payload.
 */
using ProtoBuf;

[ProtoContract]
public class CommonPushValue {
	[ProtoMember(1)]
	public string type;
	[ProtoMember(2)]
	public int value;
	[ProtoMember(3)]
	public string str;
}
