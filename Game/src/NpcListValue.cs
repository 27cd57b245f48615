/*
 * Protobuf-net message for one NPC entry, with is_beat, degree, npc_id, fight and show ints.
 */
using ProtoBuf;

[ProtoContract]
public class NpcListValue  {
	[ProtoMember(1)]
	public int is_beat;
	[ProtoMember(2)]
	public int degree;
	[ProtoMember(3)]
	public int npc_id;
	[ProtoMember(4)]
	public int fight;
	[ProtoMember(5)]
	public int show;
}
