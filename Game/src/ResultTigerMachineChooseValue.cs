/*
 * Protobuf-net reply pairing a status with a TigerChooseValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class ResultTigerMachineChooseValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public TigerChooseValue listValue;
}
