/*
 * Protobuf record of a user id, three medal counts and an integer time, nested in ResultMedalValue
 * under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class MedalValue
{
	[ProtoMember(1)]
	public int user_id;

	[ProtoMember(2)]
	public int copper_medal;

	[ProtoMember(3)]
	public int sliver_medal;

	[ProtoMember(4)]
	public int gold_medal;

	[ProtoMember(5)]
	public int mTime;
}
