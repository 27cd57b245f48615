using ProtoBuf;

/// <summary>
/// Reply with one mail shown in full.
/// </summary>
[ProtoContract]
public class ResultEmailShowContentValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public EmailValue listvo;
}
