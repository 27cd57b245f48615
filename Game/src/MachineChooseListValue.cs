/*
 * Protobuf-net entry pairing an id with a chosen parameter string.
 */
using ProtoBuf;

[ProtoContract]
public class MachineChooseListValue
{
    [ProtoMember(1)]
    public int id;

    /** 选择的参数 */
    [ProtoMember(2)]
    public string num;
}
