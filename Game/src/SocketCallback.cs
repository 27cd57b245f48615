/// <summary>
/// Reply handler of a "dest-cmd" protocol: the decoded reply ({"data" = message}) and the request
/// it answers (null for a push from the server).
/// </summary>
public delegate void SocketCallback(ASObject response, ASObject request);
