/*
 * Protobuf-net reply with a status and two integers, flag and num.
 */
using ProtoBuf;

[ProtoContract]
public class ResultGameFirstPayValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    
    [ProtoMember(2)]
    public int flag;
    
    [ProtoMember(3)]
    public int num;
}
