using ProtoBuf;

/// <summary>
/// One entry of a place battle log.
/// </summary>
[ProtoContract]
public class PersonHistory
{
    [ProtoMember(1)]
    public int tid;
    [ProtoMember(2)]
    public int win;
    [ProtoMember(3)]
    public string name;
    [ProtoMember(4)]
    public int silver;
    [ProtoMember(5)]
    public int prestige;
}
