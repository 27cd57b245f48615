using ProtoBuf;

/// <summary>
/// One reward of a discovery, "type_id_num".
/// </summary>
[ProtoContract]
public class GainInfoValue
{
    [ProtoMember(1)]
    public string reward;
    /// <summary>
    /// The area it was found in, set by the client.
    /// </summary>
    public int arenaId;
}
