using System.Collections.Generic;
using Network;
using UnityEngine;

/// <summary>
/// The game's one connection to the server. Models register the reply class and the callback of
/// each "dest-cmd" protocol and push requests; each reply reaches its callback with the request
/// it answers (paired by sn) in Update, on the main thread.
/// </summary>
public class SocketManager : ISocketListener
{
    // The server's notice of a dropped connection; a drop seen by the client is handed on to it too
    private const string DISCONNECT_KEY = "99999-99997";

    private static SocketManager mInstance = null;

    private SocketClient mClient;
    private string mHost;
    private int mPort;
    private int mSn;

    // Callbacks by "dest-cmd"
    private Dictionary<string, SocketCallback> mCallbacks;
    // Requests sent and not yet answered, by sn
    private Dictionary<int, ASObject> mRequests;

    public static SocketManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SocketManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.Stop(false);
            mInstance = null;
        }
    }

    public SocketManager()
    {
        mClient = new SocketClient(this);
        mCallbacks = new Dictionary<string, SocketCallback>();
        mRequests = new Dictionary<int, ASObject>();
    }

    /// <summary>
    /// Connects to the server, unless already connected to it.
    /// </summary>
    public void Start(string host, int port)
    {
        mHost = host;
        mPort = port;
        mClient.Start(host, port);
    }

    /// <summary>
    /// Connects again to the last server.
    /// </summary>
    public void Start()
    {
        if (mHost != null)
        {
            mClient.Start(mHost, mPort);
        }
    }

    /// <summary>
    /// Closes the connection and forgets the requests waiting for replies; with notify the game
    /// gets the disconnect notice.
    /// </summary>
    public void Stop(bool notify)
    {
        mClient.Stop();
        mRequests.Clear();
        if (notify)
        {
            SocketCallback callback;
            if (mCallbacks.TryGetValue(DISCONNECT_KEY, out callback))
            {
                callback(new ASObject(), null);
            }
        }
    }

    /// <summary>
    /// Hands the events and replies received since the last frame on; called once a frame.
    /// </summary>
    public void Update()
    {
        mClient.Update(Time.deltaTime);
    }

    public void RegisterProtocol(int dest, int cmd, System.Type type)
    {
        mClient.RegisterProtocol(dest + "-" + cmd, type);
    }

    /// <summary>
    /// Sets the callback of a protocol. callInMainThread false marks a callback that may also run
    /// off the main thread; SocketClient hands every reply on in Update, so all run on the main thread.
    /// </summary>
    public void RegisterCallback(int dest, int cmd, SocketCallback callback, bool callInMainThread = true)
    {
        mCallbacks[dest + "-" + cmd] = callback;
    }

    /// <summary>
    /// Sends a request (AMF3); it goes out when the connection is up.
    /// </summary>
    public void PushMessage(int dest, int cmd, ASObject request = null)
    {
        SocketProtocol message = new SocketProtocol();
        message.Sn = ++mSn;
        message.Dest = dest;
        message.Cmd = cmd;
        message.Request = AMFCoder.Encode(request);
        mRequests[message.Sn] = request;
        mClient.PushMessage(message);
    }

    public void OnLog(string message)
    {
        Logger.Log(message);
    }

    public void OnConnected()
    {
    }

    public void OnConnectFailed(int error)
    {
        OnDisconnected();
    }

    public void OnSend(SocketProtocol data)
    {
    }

    public void OnReceive(SocketProtocol data)
    {
        if (data.Time > 0)
        {
            TimeHelper.ticks = data.Time;
        }
        ASObject request;
        if (mRequests.TryGetValue(data.Sn, out request))
        {
            mRequests.Remove(data.Sn);
        }
        SocketCallback callback;
        if (mCallbacks.TryGetValue(data.Dest + "-" + data.Cmd, out callback))
        {
            callback(data.Response as ASObject, request);
        }
    }

    public void OnReceiveFailed(int error)
    {
        OnDisconnected();
    }

    /// <summary>
    /// The connection is lost: it is closed and the game gets the disconnect notice.
    /// </summary>
    public void OnDisconnected()
    {
        Stop(true);
    }
}
