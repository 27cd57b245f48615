/*
 * Protobuf-net entry with an stype, an x and y map position, start and end times and a
 * reduce_time.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapArmyMilitaryListValue {
	[ProtoMember (1)]
	public int stype;
	[ProtoMember (2)]
	public int x;
	[ProtoMember (3)]
	public int y;
	[ProtoMember (4)]
	public int stime;
	[ProtoMember (5)]
	public int etime;
	[ProtoMember (6)]
	public int reduce_time;
}
