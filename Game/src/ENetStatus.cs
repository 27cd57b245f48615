/// <summary>
/// Connection state of the socket client.
/// </summary>
public enum ENetStatus
{
    Uninitialized,
    Initialized,
    Connecting,
    Connected,
    ConnectFailed
}
