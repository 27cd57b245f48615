/// <summary>
/// The button that closed an alert (Alert.YES).
/// </summary>
public enum EAlertResult
{
    YES = 1,
}
