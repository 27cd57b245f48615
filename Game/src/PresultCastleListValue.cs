using ProtoBuf;

/// <summary>
/// Reply with the battle chests, and the rewards of the chest just taken.
/// </summary>
[ProtoContract]
public class PresultCastleListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public CastleListValue data;
    [ProtoMember(3)]
    public CommonRewardValue[] reward;
}
