/*
 * Wraps one TCP Socket in the .NET asynchronous Begin/End pattern and reports outcomes through
 * Callback fields that the owner assigns before calling anything. Connect resolves the host and
 * starts BeginConnect. Each completion handler calls the matching End method and then the success
 * or failure callback. Failure callbacks get 0 when a Begin call throws at once and -1 when the
 * completion fails. Receive starts a loop in which each finished read is handed out as SocketData
 * and the next read is armed on the same buffer.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.GZip;

namespace ALRITRA.Plugins
{
	/// <summary>
	/// Carries one received chunk; only the first length bytes of buffer are valid, and the next
	/// read overwrites them.
	/// </summary>
	public class SocketData
	{
		public byte[] buffer;
		public int length;
		public bool isHeader;
	}

	public class StateObject
	{
		public const int BufferSize = 1024 * 5;

		public byte[] buffer = new byte[BufferSize];

		public Socket workSocket;
	}

	public class SocketAdapter
	{
		public Callback OnInitialized;
		public Callback OnInitializeFailed;
		public Callback OnConnected;
		public Callback OnConnectFailed;
		public Callback OnSent;
		public Callback OnSendFailed;
		public Callback OnReceived;
		public Callback OnReceiveFailed;

		private Socket mSocket;

		public void Initialize()
		{
			try
			{
				OnInitialized(null);
			}
			catch
			{
				OnInitializeFailed(0);
			}
		}

		public void Connect(string host, int port)
		{
			try
			{
				if (mSocket != null && mSocket.Connected)
				{
					mSocket.Close();
				}
				mSocket = null;
				// Only the first resolved address is tried; an empty result throws inside the try
				// and is reported as OnConnectFailed(0).
				var ipHost = Dns.GetHostAddresses(host);
				var ipEndPoint = new IPEndPoint(ipHost[0], port);
				mSocket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				mSocket.BeginConnect(ipEndPoint, ConnectCallback, mSocket);
			}
			catch
			{
				OnConnectFailed(0);
			}
		}

		private void ConnectCallback(IAsyncResult result)
		{
			try
			{
				Socket socket = (Socket)result.AsyncState;
				socket.EndConnect(result);
				OnConnected(null);
			}
			catch
			{
				// The null check matters because Disconnect clears every callback while a
				// completion may still be pending.
				if (OnConnectFailed != null) OnConnectFailed(-1);
			}
		}

		public void Send(byte[] buffer, int offset, int len)
		{
			try
			{
				mSocket.BeginSend(buffer, offset, len, SocketFlags.None, SendCallback, mSocket);
			}
			catch
			{
				OnSendFailed(0);
			}
		}

		private void SendCallback(IAsyncResult result)
		{
			try
			{
				Socket socket = (Socket)result.AsyncState;
				socket.EndSend(result);
				OnSent(null);
			}
			catch
			{
				if (OnSendFailed != null) OnSendFailed(-1);
			}
		}

		public void Receive()
		{
			try
			{
				StateObject state = new StateObject();
				state.workSocket = mSocket;
				mSocket.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ReceiveCallback, state);
			}
			catch
			{
				OnReceiveFailed(0);
			}
		}

		private void ReceiveCallback(IAsyncResult result)
		{
			try
			{
				StateObject state = (StateObject)result.AsyncState;
				Socket socket = state.workSocket;
				int recvLen = socket.EndReceive(result);
				// A zero-byte read means the peer closed the stream; it is turned into a
				// ConnectionReset exception so it takes the same failure path as a socket error.
				if (recvLen > 0)
				{
					SocketData data = new SocketData();
					data.isHeader = true;
					data.buffer = state.buffer;
					data.length = recvLen;
					// OnReceived runs before the next BeginReceive reuses state.buffer, so the
					// handler must copy what it needs before returning.
					OnReceived(data);
				}
				else throw new SocketException((int)SocketError.ConnectionReset);

				// 继续接收数据
				socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, ReceiveCallback, state);
			}
			catch (Exception ex)
			{
				Log("receive failed:" + ex.Message);
				if (OnReceiveFailed != null) OnReceiveFailed(-1);
			}
		}

		private void Log(string msg)
		{
			// The message is queued through UpdateManager.DelayCallNextFrame instead of calling
			// Logger.Log inline on the callback thread.
			UpdateManager.GetInstance().DelayCallNextFrame((object arg) => {
				Logger.Log(arg);
			}, msg);
		}

		public void Disconnect()
		{
            Log("socket disconnect.");
			if (mSocket == null)
			{
				return;
			}
			if (mSocket.Connected)
			{
				mSocket.Shutdown(SocketShutdown.Both);
				mSocket.Close();
			}
			mSocket = null;
			OnInitialized = null;
			OnInitializeFailed = null;
			OnConnected = null;
			OnConnectFailed = null;
			OnSent = null;
			OnSendFailed = null;
			OnReceived = null;
			OnReceiveFailed = null;
		}

		public byte[] Decompress(byte[] buffer)
		{
			byte[] bytes;
			using (MemoryStream msinput = new MemoryStream(buffer))
			{
				int len = 0;
				MemoryStream msoutput = new MemoryStream();
				GZipInputStream gzip = new GZipInputStream(msinput, (int)msinput.Length);
				while ((len = gzip.Read(buffer, 0, buffer.Length)) > 0)
				{
					msoutput.Write(buffer, 0, len);
				}
				bytes = msoutput.ToArray();
				msoutput.Dispose();
				gzip.Dispose();
			}

			return bytes;
		}
	}
}
