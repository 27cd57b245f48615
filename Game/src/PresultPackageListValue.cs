using ProtoBuf;

/// <summary>
/// Reply with one recharge package.
/// </summary>
[ProtoContract]
public class PresultPackageListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public PackageListValue listvo;
}
