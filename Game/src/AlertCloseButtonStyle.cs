/// <summary>
/// Button flags for Alert.Show: OK and cancel.
/// </summary>
public class AlertCloseButtonStyle
{
    public const int BothCancelAndOk = 2;
}
