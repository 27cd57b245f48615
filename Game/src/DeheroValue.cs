/*
 * Protobuf-net entry for one hero in an opponent's lineup: id, level, quality, star and new_star.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class DeheroValue {
	[ProtoMember (1)]
	public int hero_id;
	[ProtoMember (2)]
	public int hero_lv;
	[ProtoMember (3)]
	public int quality;
	[ProtoMember (4)]
	public int star;
	[ProtoMember (5)]
	public int new_star;
}
