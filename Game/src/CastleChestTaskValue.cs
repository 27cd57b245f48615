using ProtoBuf;

/// <summary>
/// One battle chest: locked below open_lv, then counting down, then ready, then taken.
/// </summary>
[ProtoContract]
public class CastleChestTaskValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public int open_lv;
    [ProtoMember(3)]
    public bool isNotOpen;
    [ProtoMember(4)]
    public bool isCanGet;
    [ProtoMember(5)]
    public bool isGet;
}
