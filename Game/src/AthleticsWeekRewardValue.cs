/*
 * Protobuf-net entry for one weekly reward: id, reward, and get and open_reward integers.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsWeekRewardValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public AthleticsRewardValue reward;
	[ProtoMember (3)]
	public int get;
	[ProtoMember (4)]
	public int open_reward;
	/// <summary>
	/// Has no ProtoMember attribute, so protobuf-net neither reads nor writes num; it stays 0 after
	/// deserializing until client code sets it.
	/// </summary>
	public int num;
}
