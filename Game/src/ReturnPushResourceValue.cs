/*
 * Protobuf message holding only a CommonPushValue array under tag 1, with no ActionResult.
 */
using ProtoBuf;

[ProtoContract]
public class ReturnPushResourceValue
{
	[ProtoMember(1)]
	public CommonPushValue[] listvo;
}
