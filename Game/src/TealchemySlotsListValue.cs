using ProtoBuf;

/// <summary>
/// One alchemy slot and the seconds before its work is done.
/// </summary>
[ProtoContract]
public class TealchemySlotsListValue
{
    [ProtoMember(1)]
    public int did;
    [ProtoMember(2)]
    public int remainTime;
}
