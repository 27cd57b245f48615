using ProtoBuf;

/// <summary>
/// One world-map soldier technology and its level.
/// </summary>
[ProtoContract]
public class PworldSoldierValue
{
    [ProtoMember(1)]
    public int tech_id;
    [ProtoMember(2)]
    public int cur_level;
}
