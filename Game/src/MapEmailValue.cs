using ProtoBuf;

/// <summary>
/// A battle report carried in a mail: where it was fought, both sides and the resources taken.
/// </summary>
[ProtoContract]
public class MapEmailValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public string type;
    [ProtoMember(3)]
    public int x;
    [ProtoMember(4)]
    public int y;
    [ProtoMember(5)]
    public int winSide;
    [ProtoMember(6)]
    public int heroid;
    [ProtoMember(7)]
    public string resinfo;
    [ProtoMember(8)]
    public PersonMailInfoValue[] akinfo;
    [ProtoMember(9)]
    public PersonMailInfoValue[] dkinfo;
}
