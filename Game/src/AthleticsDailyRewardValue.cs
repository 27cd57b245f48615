/*
 * Protobuf-net response carrying an action result, an array of reward entries and three integers:
 * mtime, get and count.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsDailyRewardValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AthleticsRewardValue[] athleticsReward;
	[ProtoMember (3)]
	public int mtime;
	[ProtoMember (4)]
	public int get;
	[ProtoMember (5)]
	public int count;
}
