using ProtoBuf;

/// <summary>
/// One kind of soldier in a battle report: level, army type and how many lived, were hurt or died.
/// </summary>
[ProtoContract]
public class SoldierValue
{
    [ProtoMember(1)]
    public int armytype;
    [ProtoMember(2)]
    public int level;
    [ProtoMember(3)]
    public int num;
    [ProtoMember(4)]
    public int alive;
    [ProtoMember(5)]
    public int hurt;
    [ProtoMember(6)]
    public int dead;
}
