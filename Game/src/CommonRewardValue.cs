/*
 * Protobuf-net reward entry whose Equals matches rewards by bid, ctype and id.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class CommonRewardValue
{
	[ProtoMember(1)]
	public int bid;
	[ProtoMember(2)]
	public string ctype;
	[ProtoMember(3)]
	public int id;
	[ProtoMember(4)]
	public int num;

    /// <summary>
    /// num is ignored, so 5 and 10 of the same item compare equal; a null argument throws.
    /// </summary>
    public Boolean Equals(CommonRewardValue value)
    {
        return bid == value.bid && ctype == value.ctype && id == value.id;
    }
}
