using Network;

/// <summary>
/// Receives the socket client's events, one per update, on the main thread.
/// </summary>
public interface ISocketListener
{
    void OnLog(string message);

    void OnConnected();

    void OnConnectFailed(int error);

    void OnSend(SocketProtocol data);

    void OnReceive(SocketProtocol data);

    void OnReceiveFailed(int error);

    void OnDisconnected();
}
