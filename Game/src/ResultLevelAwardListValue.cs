/*
 * Protobuf-net reply pairing a status with level reward activity data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultLevelAwardListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    
    [ProtoMember(2)]
    public LevelAwardListValue listValue;
}
