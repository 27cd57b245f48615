/// <summary>
/// The button that closed an alert (Alert.YES).
/// </summary>
public enum AlertCloseItem
{
    Ok = 1,
}
