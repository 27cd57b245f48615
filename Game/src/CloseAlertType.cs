/// <summary>
/// Button flags for Alert.Show: OK and cancel.
/// </summary>
public class CloseAlertType
{
    public const int CAT_YES_NO = 2;
}
