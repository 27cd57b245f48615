using ProtoBuf;

/// <summary>
/// Reply with the rewards of a package bought.
/// </summary>
[ProtoContract]
public class PushRewardValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public CommonRewardValue[] listVO;
}
