/*
 * Protobuf-net message carrying a push type string and a user id.
 */
using ProtoBuf;

[ProtoContract]
public class ActivityPushTypeValue
{
    [ProtoMember(1)]
    public string type;
    [ProtoMember(2)]
    public int userid;

}
