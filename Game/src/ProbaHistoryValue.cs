using ProtoBuf;

/// <summary>
/// A draw in the public discovery log: who drew, in which area, and the "type_id_num" reward.
/// </summary>
[ProtoContract]
public class ProbaHistoryValue
{
    [ProtoMember(1)]
    public string nickname;
    [ProtoMember(2)]
    public int prob_id;
    [ProtoMember(3)]
    public string reward;
}
