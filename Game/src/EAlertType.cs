/// <summary>
/// Button flags for Alert.Show: OK and cancel.
/// </summary>
public enum EAlertType
{
    YESNO = 2,
}
