/// <summary>
/// Button flags for Alert.Show: 1 shows OK only, 2 shows OK and cancel.
/// </summary>
public class AlertType
{
    public const int ONE = 1;
    public const int ONEBUTTON = 1;
    public const int BUTTON = 1;
    public const int TWO = 2;
    public const int YESNO = 2;
    public const int YES_NO = 2;
    public const int DIALOG = 2;
    public const int LABEL = 2;
}
