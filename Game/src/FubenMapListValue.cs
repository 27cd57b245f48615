/*
 * Protobuf-net map entry: map id, an is_open integer, NPC entries, current and total star numbers,
 * and a change array.
 */
using ProtoBuf;

[ProtoContract]
public class FubenMapListValue
{
	[ProtoMember(1)]	
	public int map_id;
	[ProtoMember(2)]
	public int is_open;
	[ProtoMember(3)]
	public NpcListValue[] npc_info;
	[ProtoMember(4)]
	public int cur_star;
	[ProtoMember(5)]
	public int star_num;
	[ProtoMember(6)]
	public int[] change;
}
