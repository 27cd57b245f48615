/// <summary>
/// The button that closed a confirmation (Alert.YES).
/// </summary>
public enum CloseState
{
    YES = 1,
}
