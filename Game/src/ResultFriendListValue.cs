/*
 * Protobuf response with an ActionResult, a FriendValue array and two integers, total_page and
 * total_friend.
 */
using ProtoBuf;

[ProtoContract]
public class ResultFriendListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public FriendValue[] listValue;

	[ProtoMember(3)]
	public int total_page;

	[ProtoMember(4)]
	public int total_friend;
}
