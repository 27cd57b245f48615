/// <summary>
/// Kind of an entry in the socket client's receive queue, handed to the listener on the main thread.
/// </summary>
public enum EReplyStatus
{
    InitializeFailed,
    Connected,
    ConnectFailed,
    Sent,
    SendFailed,
    Received,
    ReceiveFailed,
    Disconnected
}
