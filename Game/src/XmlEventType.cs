/// <summary>
/// Holds the single key for the XML read-complete event.
/// </summary>
public class XmlEventType
{
    public const string READ_COMPLETE = "ReadComplete";
}
