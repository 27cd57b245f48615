using ProtoBuf;

/// <summary>
/// Reply with the interior or clan mission board.
/// </summary>
[ProtoContract]
public class ResultNeiZhengListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public NeiZhengListValue data;
}
