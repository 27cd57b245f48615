/*
 * Protobuf-net message with remaining time, a time string, description text, vote gold entries and
 * choose list entries.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class TigerMachineListValue {
	[ProtoMember (1)]
	public int remainingTime;
	[ProtoMember (2)]
	public string time_str;
	[ProtoMember (3)]
	public string active_desc;
	[ProtoMember (4)]
	public VoteGoldMachineValue[] votetype;
	[ProtoMember (5)]
	public MachineChooseListValue[] chooselist;
}
