/// <summary>
/// The button that closed an alert (Alert.YES).
/// </summary>
public enum EAlertDetailType
{
    Yes = 1,
}
