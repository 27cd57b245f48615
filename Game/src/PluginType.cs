/// <summary>
/// Socket module numbers (dest) of the activities and of the payments.
/// </summary>
public enum PluginType
{
    Activity = 37,
    Payment = 38,
}
