/*
 * Protobuf-net reply pairing a status with the game machine's data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultTigerMachineListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    
    /** 游戏机得到数据 */
    [ProtoMember(2)]
    public TigerMachineListValue listValue;
}
