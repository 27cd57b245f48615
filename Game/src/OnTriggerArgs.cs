/// <summary>
/// Names of the events renderers raise through eventHandler or onTrigger.
/// </summary>
public class OnTriggerArgs
{
    public const string Select = "Select";
    public const string Finish = "Finish";
    public const string Goto = "Goto";
    public const string Animate = "Animate";
    public const string Delete = "Delete";
    public const string Detail = "Detail";
}
