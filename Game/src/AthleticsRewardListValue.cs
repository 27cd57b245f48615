/*
 * Protobuf-net response holding an action result, weekly reward entries, a ctime integer, and
 * start and end times sent as strings.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsRewardListValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AthleticsWeekRewardValue[] athleticsWeekReward;
	[ProtoMember (3)]
	public int ctime;
	[ProtoMember (4)]
	public string start_time;
	[ProtoMember (5)]
	public string end_time;
}
