/*
 * Protobuf-net messages: a battle round holds users, a battle key and the winning side, and a
 * channel holds users, a round count and battle info.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class BattleRoundInfoValue
{
	[ProtoMember(1)]//标识
	public UserInfoValue[] userinfo;
	[ProtoMember(2)]
	public string battleKey;
	[ProtoMember(3)]
	public int winSide;
}
[ProtoContract]//注意这里。
public class ChannelInfoValue
{
	[ProtoMember(1)]//标识
	public UserInfoValue[] userInfo;
	[ProtoMember(2)]
	public int battleRoundFive;
	[ProtoMember(3)]
	public BattleInfoValue battleInfo;
}
