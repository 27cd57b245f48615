using ProtoBuf;

/// <summary>
/// One interior or clan mission: started or not, finished or not, and the seconds left.
/// </summary>
[ProtoContract]
public class NeiZhengValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public int mtime;
    [ProtoMember(3)]
    public bool isNotStart;
    [ProtoMember(4)]
    public bool isFinishTask;
}
