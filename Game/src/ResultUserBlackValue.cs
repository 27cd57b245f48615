using ProtoBuf;

/// <summary>
/// Reply with the black list.
/// </summary>
[ProtoContract]
public class ResultUserBlackValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public UserBlackValue[] listvo;
}
