/*
 * Protobuf-net setting entry pairing an integer id with an integer flag.
 */
using ProtoBuf;
[ProtoContract]
public class ListSettingPanelValue
{
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int flag;
}
