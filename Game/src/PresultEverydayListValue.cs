/*
 * Protobuf-net response with an action result, task entries, reward entries and an integer score.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class PresultEverydayListValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AtvTaskListValue[] list_task;
	[ProtoMember (3)]
	public AtvRewardListValue[] list_reward;
	[ProtoMember (4)]
	public int score;
}
