using ProtoBuf;

/// <summary>
/// The upgrade queue of a technology: what is being upgraded, to which level, and the seconds left.
/// </summary>
[ProtoContract]
public class TechColdTeamValue
{
    [ProtoMember(1)]
    public int tid;
    [ProtoMember(2)]
    public int lv;
    [ProtoMember(3)]
    public int btype;
    [ProtoMember(4)]
    public int stype;
    [ProtoMember(5)]
    public int ctime;
    [ProtoMember(6)]
    public int quick;
    [ProtoMember(7)]
    public bool isNew;
}
