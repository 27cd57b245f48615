using ProtoBuf;

/// <summary>
/// Reply of the discovery screen: the public log, the rewards found, and the free draws.
/// </summary>
[ProtoContract]
public class PresultOpenDiscoveryProbaValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public ProbaHistoryValue[] listvo;
    [ProtoMember(3)]
    public GainInfoValue[] gainvo;
    [ProtoMember(4)]
    public int curnum;
    [ProtoMember(5)]
    public int maxnum;
    [ProtoMember(6)]
    public int coldtime;
}
