/*
 * Plain holder, not a protobuf contract, pairing a FriendValue with an integer tag.
 */
using ProtoBuf;

public class FriendData
{
	public FriendValue mValue;

	public int tag;
}
