/// <summary>
/// Button flags for GoldAlert.Show: OK and cancel.
/// </summary>
public class OkCancelType
{
    public const int OK_CANCEL = 2;
}
