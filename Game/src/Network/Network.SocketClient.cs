/*
 * Frames outgoing SocketProtocol messages onto a SocketAdapter and parses the incoming byte stream
 * back into SocketProtocol replies. The adapter's completion callbacks may run on other threads,
 * so they mostly change state and enqueue replies under mLocker. Update later drains that queue
 * and calls the ISocketListener. Start initializes the adapter and connects, and PushMessage
 * queues messages and keeps one send in flight, each completion releasing the next. Received
 * chunks pile up in mRecvBuffer, where OnReceived splits them into length-prefixed frames and
 * ParseData decodes each one.
 */
using System.Collections.Generic;

namespace Network
{
	public class SocketClient
	{
		/// <summary>
		/// Size of the int length prefix in front of each incoming frame; the prefix value counts
		/// only the bytes after it.
		/// </summary>
		private const int HEAD_LENGTH = 4;

		// Send buffer is 50kb
		private const int MAX_SEND_BUFFER_SIZE = 50 * 1024;

		// Receive buffer is 400kb
		private const int MAX_RECV_BUFFER_SIZE = 400 * 1024;

		// Connect timeout is 30s
		private const float MAX_CONNECT_WAIT_TIME = 30f;

		// socket instance
		private ALRITRA.Plugins.SocketAdapter mSocket;

		// Remote endpoint host
		private string mHost;

		// Remote endpoint port
		private int mPort;

		// Socket connect status
		private ENetStatus mStatus;

		// Locker for lock operation
		private object mLocker;

		// Connect timespan
		private float mConnectWaitTime;

		// Is socket sending
		private bool mIsSending;

		// Send cache buffer
		private ByteBuffer mSendBuffer;

		// Receive cache buffer
		private ByteBuffer mRecvBuffer;

		// Send message queue
		private Queue<SocketProtocol> mSendQueue;

		// Receive message queue
		private Queue<SocketProtocol> mRecvQueue;

		// Registered protocol types by "dest-cmd" key
		private Dictionary<string, System.Type> mProtocols;

		// Socket event listener
		private ISocketListener mListener;

		/// <summary>
		/// Initializes a new instance of the <see cref="SocketClient"/> class.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public SocketClient(ISocketListener listener)
		{
			mStatus = ENetStatus.Uninitialized;
			mLocker = new object();
			mListener = listener;
			mSendBuffer = new ByteBuffer(MAX_SEND_BUFFER_SIZE);
			mRecvBuffer = new ByteBuffer(MAX_RECV_BUFFER_SIZE);
			mSendQueue = new Queue<SocketProtocol>();
			mRecvQueue = new Queue<SocketProtocol>();
			mProtocols = new Dictionary<string, System.Type>();
		}

		/// <summary>
		/// SocketAdapter.Initialize calls OnInitialized synchronously, so mStatus is normally
		/// Initialized when this returns and Start can go straight on to Connect.
		/// </summary>
		private void Initialize()
		{
			mSocket = new ALRITRA.Plugins.SocketAdapter();
			mSocket.OnInitialized = OnInitialized;
			mSocket.OnInitializeFailed = OnInitializFailed;
			mSocket.OnConnected = OnConnected;
			mSocket.OnConnectFailed = OnConnectFailed;
			mSocket.OnSent = OnSent;
			mSocket.OnSendFailed = OnSendFailed;
			mSocket.OnReceived = OnReceived;
			mSocket.OnReceiveFailed = OnReceiveFailed;
			mSocket.Initialize();
		}

		private void Connect()
		{
			mConnectWaitTime = 0f;
			mStatus = ENetStatus.Connecting;
			mSocket.Connect(mHost, mPort);
		}

		/// <summary>
		/// Native the send encoded data.
		/// </summary>
		/// <param name="message">Message.</param>
		private void Send(SocketProtocol message)
		{
			// mIsSending keeps one frame in flight until OnSent clears the buffer. The frame has a
			// length, then flag bytes 0 and 1 where ParseData reads compress and official, then
			// Sn, Dest, Cmd, No and the request.
			mIsSending = true;
			mSendBuffer.Write(4 + 14 + message.Request.Length);
			mSendBuffer.Write((byte)0);
			mSendBuffer.Write((byte)1);
			mSendBuffer.Write(message.Sn);
			mSendBuffer.Write(message.Dest);
			mSendBuffer.Write(message.Cmd);
			mSendBuffer.Write(message.No);
			mSendBuffer.Write(message.Request);
			mSocket.Send(mSendBuffer.Data, 0, mSendBuffer.Length);
		}

		private void PushReply(EReplyStatus reply, int status)
		{
			lock (mLocker)
			{
				// The error or status code is carried in Sn, where Update reads it back for
				// logging and for the listener.
				SocketProtocol ret = new SocketProtocol();
				ret.Status = (int)reply;
				ret.Sn = status;
				mRecvQueue.Enqueue(ret);
			}
		}

		// Initialize success calluback
		private void OnInitialized(object data)
		{
			mStatus = ENetStatus.Initialized;
		}

		// Initialize failed callback
		private void OnInitializFailed(object data)
		{
			mStatus = ENetStatus.Uninitialized;
			PushReply(EReplyStatus.InitializeFailed, (int)data);
		}

		// Connect success callback
		private void OnConnected(object data)
		{
			mStatus = ENetStatus.Connected;
			PushReply(EReplyStatus.Connected, 1);
			// Reading starts only once the connection is up, and PushMessage(null) flushes any
			// messages queued while still connecting.
			mSocket.Receive();
			PushMessage (null);
		}

		// Connect failed callback
		private void OnConnectFailed(object data)
		{
			mStatus = ENetStatus.ConnectFailed;
			PushReply(EReplyStatus.ConnectFailed, (int)data);
		}

		// Send message success callback
		private void OnSent(object data)
		{
			lock (mLocker)
            {
                mIsSending = false;
				mSendBuffer.Clear();
				if (mSendQueue.Count > 0)
				{
					Send(mSendQueue.Dequeue());
				}
			}
		}

		// Send message failed callback
		private void OnSendFailed(object data)
		{
			lock (mLocker)
			{
				mIsSending = false;
				SocketProtocol ret = new SocketProtocol();
				ret.Status = (int)EReplyStatus.SendFailed;
				ret.Sn = (int)data;
				mRecvQueue.Enqueue(ret);
			}
		}

		// Success callback
		private void OnReceived(object data)
		{
			var state = data as ALRITRA.Plugins.SocketData;
			lock (mLocker)
			{
				if (mRecvBuffer.BytesRemaining < state.length) {
					mRecvBuffer.Compact ();
				}
				int offset = mRecvBuffer.Position;
				mRecvBuffer.Write(state.buffer, state.length, mRecvBuffer.BytesAvailable);
				// Position is put back to where it stood before the write, so parsing resumes from
				// the bytes not yet consumed.
				mRecvBuffer.Position = offset;
				if (state.isHeader) {
					// Each frame is a 4-byte length followed by len bytes. For example, with 50
					// bytes available and a prefix of 60, only 46 remain, so Position steps back 4
					// and waits for more data.
					while (mRecvBuffer.BytesAvailable >= 4) {
						int len;
						mRecvBuffer.Read (out len);
						// A length below 30, the size of the fixed fields, or above 409596 (400 KB
						// minus the prefix) cannot be a frame, so the buffer is dropped and the
						// failure is reported as -2.
						if (len < 30 || len > MAX_RECV_BUFFER_SIZE - HEAD_LENGTH) {
							mRecvBuffer.Clear ();
							OnReceiveFailed (-2);
							break;
						}
						if (mRecvBuffer.BytesAvailable < len) {
							mRecvBuffer.Position -= 4;
							break;
						}
						ParseData (mRecvBuffer, len);
					}
				} else {
					ParseData (mRecvBuffer, state.length);
				}
			}
		}

		private void ParseData(ByteBuffer buffer, int len) {
			SocketProtocol ret = new SocketProtocol();
			ret.Status = (int)EReplyStatus.Received;
			try {
				byte compress, official;
				// The fixed fields are the compress and official bytes, then Sn, Dest, Cmd, No,
				// Ver and an 8-byte Time. The payload is the remaining len - 30 bytes, so len 130
				// gives 100 bytes.
				mRecvBuffer.Read(out compress);
				mRecvBuffer.Read(out official);
				mRecvBuffer.Read(out ret.Sn);
				mRecvBuffer.Read(out ret.Dest);
				mRecvBuffer.Read(out ret.Cmd);
				mRecvBuffer.Read(out ret.No);
				mRecvBuffer.Read(out ret.Ver);
				mRecvBuffer.Read(out ret.Time);
				byte[] data;
				mRecvBuffer.Read(out data, len - 30);
				if (compress == 1) {
					data = mSocket.Decompress(data);
				}
				// official picks the decoder: 1 is AMF, 2 is protobuf with the type registered
				// under "Dest-Cmd", and 0 leaves Response null.
				if (official == 1) {
					ret.Response = AMFCoder.Decode(data);
				} else if (official == 2) {
					string key = ret.Dest + "-" + ret.Cmd;
					// An unregistered key drops the message without queuing anything; its bytes
					// are already consumed, so later frames still parse.
					if (!mProtocols.ContainsKey(key)) {
						Logger.Log(key + "解释出错");
						return;
					}

					object decoded = ProtobufCoder.Decode(data, mProtocols[key]);
					ASObject proto = new ASObject();
					proto["data"] = decoded;
					ret.Response = proto;
				} else if (official == 0) {
				}

				mRecvQueue.Enqueue(ret);
			} catch (System.Exception e) {
				Logger.Log("数据读取失败：" + ret.Dest + "-" + ret.Cmd + "-" + e.Message);
				OnReceiveFailed(-2);
			}
		}

		// Fail callback
		private void OnReceiveFailed(object data)
		{
			lock (mLocker)
			{
				SocketProtocol ret = new SocketProtocol();
				ret.Status = (int)EReplyStatus.ReceiveFailed;
				ret.Sn = (int)data;
				mRecvQueue.Enqueue(ret);
			}
		}

		/// <summary>
		/// Registers the protocol type used to decode a "dest-cmd" response.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="type">Type.</param>
		public void RegisterProtocol(string key, System.Type type)
		{
			// The first type registered for a key wins; later registrations and null types are
			// ignored.
			if (!mProtocols.ContainsKey(key) && type != null)
			{
				mProtocols.Add(key, type);
			}
		}

		/// <summary>
		/// Start connect server async.
		/// </summary>
		/// <param name="host">Host.</param>
		/// <param name="port">Port.</param>
		public void Start(string host, int port)
		{
			lock (mLocker)
			{
				// Asking again for the endpoint already in use does nothing; a different endpoint
				// tears the current socket down first.
				if (mStatus == ENetStatus.Connecting || mStatus == ENetStatus.Connected)
				{
					if (mHost == host && mPort == port)
                    {
						return;
					}
					Stop();
				}

				mHost = host;
				mPort = port;
                if (mStatus == ENetStatus.Uninitialized)
                {
                    Initialize();
                }
                if (mStatus == ENetStatus.Initialized)
                {
                    Connect();
                }
			}
		}

		/// <summary>
		/// Stops the socket.
		/// </summary>
		public void Stop()
		{
			// Disconnect clears the adapter's callbacks, so completions still pending after this
			// report nothing back to this client.
			if (mSocket != null)
			{
				mSocket.Disconnect();
				mSocket = null;
			}
			Clear();
			mStatus = ENetStatus.Uninitialized;
		}

		/// <summary>
		/// Clear cached data.
		/// </summary>
		public void Clear()
		{
			lock (mLocker)
			{
				mSendBuffer.Clear();
				mSendQueue.Clear();
				mRecvBuffer.Clear();
				mRecvQueue.Clear();
			}
		}
		
        /// <summary>
        /// Pushs the message to send queue and if queue has element
        /// native the first element will be sent.
        /// </summary>
        /// <param name="message">Message.</param>
		public void PushMessage(SocketProtocol message)
		{
			lock (mLocker)
			{
                if (message != null)
                {
				    mSendQueue.Enqueue(message);
                }

				// Sending starts only when connected and with nothing in flight; otherwise the
				// message waits for OnConnected or OnSent to pick it up.
				if (!mIsSending && mSendQueue.Count > 0 && mStatus == ENetStatus.Connected)
				{
					Send(mSendQueue.Dequeue());
				}
			}
		}

		/// <summary>
		/// Update the logic termed per tick.
		/// </summary>
		public void Update(float deltaTime)
		{
			// Listener callbacks are raised here on the caller's tick, and at most one queued
			// reply is dispatched per call.
			lock (mLocker)
			{
				if (mStatus == ENetStatus.Connecting)
				{
					mConnectWaitTime += deltaTime;
					// The timeout adds up deltaTime; at 0.016 per tick it fires after about 1875
					// ticks. The listener is called directly here rather than through the queue.
					if (mConnectWaitTime > MAX_CONNECT_WAIT_TIME)
					{
                        mListener.OnLog("连接超时!!");
						mStatus = ENetStatus.ConnectFailed;
						mListener.OnConnectFailed(-2);
					}
				}

				if (mRecvQueue.Count > 0)
				{
					SocketProtocol data = mRecvQueue.Dequeue();
                    switch ((EReplyStatus)data.Status)
					{
						case EReplyStatus.InitializeFailed:
						{
                            mListener.OnLog("初始化失败!!");
							mListener.OnConnectFailed(data.Sn);
							break;
						}
						case EReplyStatus.Sent:
						{
							mListener.OnSend(data);
							break;
						}
						case EReplyStatus.SendFailed:
						{
                            // A failed send is reported to the listener as a disconnect.
                            mListener.OnLog("发送失败 error:" + data.Sn);
							mListener.OnDisconnected();
							break;
						}
						case EReplyStatus.Received:
						{
							mListener.OnReceive(data);
							break;
						}
						case EReplyStatus.ReceiveFailed:
						{
							mListener.OnLog("数据读取失败!! error:" + data.Sn);
							mListener.OnReceiveFailed(data.Sn);
							break;
						}
						case EReplyStatus.Connected:
						{
							mListener.OnLog("连接成功...");
							mListener.OnConnected();
							break;
						}
						case EReplyStatus.ConnectFailed:
						{
							mListener.OnLog("连接失败!! error:" + data.Sn);
							mListener.OnConnectFailed(data.Sn);
							break;
						}
						case EReplyStatus.Disconnected:
						{
                            mListener.OnLog("连接断开!! error:" + data.Sn);
							mListener.OnDisconnected();
							break;
						}
						default:
						{
							break;
						}
					}
				}
			}
		}
	}
}
