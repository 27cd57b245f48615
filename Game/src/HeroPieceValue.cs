using ProtoBuf;

/// <summary>
/// The pieces of one hero the player holds.
/// </summary>
[ProtoContract]
public class HeroPieceValue
{
    [ProtoMember(1)]
    public int item_id;
    [ProtoMember(2)]
    public int num;
    [ProtoMember(3)]
    public int curNum;
    [ProtoMember(4)]
    public int needNum;
}
