/*
 * Protobuf-net response on entering athletics: action result, own record, ctime, reward_open value
 * and the array of opponents.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class EnterAthleticsValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AthleticsValue athleticsData;
	[ProtoMember (3)]
	public int ctime;
	[ProtoMember (4)]
	public int reward_open;
	[ProtoMember (5)]
	public DefianterValue[] defianter;
}
