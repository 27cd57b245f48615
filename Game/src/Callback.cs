/// <summary>
/// Result of an asynchronous socket operation; data is the operation's result or error code.
/// </summary>
public delegate void Callback(object data);
