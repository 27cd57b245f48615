// Stand-in for the game's server: the socket protocol of Network.SocketClient and the HTTP paths the client calls, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Reads request frames (int length, byte 0, byte 1, int sn, int dest, int cmd, int no, AMF3
    /// request) and answers each one that has a reply file with a reply frame (int length, byte
    /// compress, byte official = 2, int sn, int dest, int cmd, int no, int ver, long time, protobuf).
    /// Over HTTP it answers /api/... from the reply files of that path, and /data/... from the data folder.
    /// </summary>
    public class Server
    {
        public const int DEFAULT_PORT = 7100;
        public const int DEFAULT_HTTP_PORT = 80;

        // request header after the length: flags, official, sn, dest, cmd, no
        private const int REQUEST_HEAD = 18;
        // reply header after the length: compress, official, sn, dest, cmd, no, ver, time
        private const int REPLY_HEAD = 30;
        private const int MAX_FRAME = 400 * 1024;

        private int mPort;
        private int mHttpPort;
        private string mDataFolder;
        private Replies mReplies;
        private TcpListener mListener;
        private HttpListener mHttp;
        private List<TcpClient> mClients = new List<TcpClient>();
        private volatile bool mRunning;

        /// <summary>
        /// port 0 takes a free port (see Port); httpPort 0 serves no HTTP.
        /// </summary>
        public Server(int port, int httpPort, string repliesFolder, string dataFolder)
        {
            mPort = port;
            mHttpPort = httpPort;
            mDataFolder = dataFolder;
            mReplies = new Replies(repliesFolder);
        }

        public int Port
        {
            get { return mPort; }
        }

        public int HttpPort
        {
            get { return mHttpPort; }
        }

        public static string RepliesFolder()
        {
            return Path.Combine(AppContext.BaseDirectory, "replies");
        }

        /// <summary>
        /// The shipped data folder, Game/Data, looked for above the current folder.
        /// </summary>
        public static string FindDataFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (dir != null)
            {
                string path = Path.Combine(dir.FullName, "Game", "Data");
                if (Directory.Exists(path)) return path;
                dir = dir.Parent;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Data");
        }

        public void Start()
        {
            mRunning = true;
            mListener = new TcpListener(IPAddress.Loopback, mPort);
            mListener.Start();
            mPort = ((IPEndPoint)mListener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();

            if (mHttpPort > 0)
            {
                mHttp = new HttpListener();
                mHttp.Prefixes.Add("http://127.0.0.1:" + mHttpPort + "/");
                mHttp.Start();
                new Thread(HttpLoop) { IsBackground = true, Name = "GameServer http" }.Start();
            }
        }

        public void Stop()
        {
            mRunning = false;
            mListener.Stop();
            if (mHttp != null) mHttp.Close();
            lock (mClients)
            {
                foreach (TcpClient client in mClients) client.Close();
                mClients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (mClients) mClients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            try
            {
                while (mRunning)
                {
                    byte[] head = ReadFully(stream, 4);
                    if (head == null) break;
                    int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    if (length < REQUEST_HEAD || length > MAX_FRAME)
                    {
                        Log("bad frame length " + length + ", closing");
                        break;
                    }
                    byte[] body = ReadFully(stream, length);
                    if (body == null) break;
                    byte[] reply = null;
                    try
                    {
                        reply = Answer(body);
                    }
                    catch (Exception e)
                    {
                        Log("no reply: " + e.Message);
                    }
                    if (reply != null) stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception e)
            {
                if (mRunning) Log("connection failed: " + e.Message);
            }
            lock (mClients) mClients.Remove(client);
            client.Close();
        }

        /// <summary>
        /// Answers one request frame (without its length); null when there is no reply file for it.
        /// </summary>
        public byte[] Answer(byte[] body)
        {
            ByteBuffer buffer = new ByteBuffer(body.Length);
            buffer.Write(body);
            buffer.Position = 0;
            byte flags, official;
            int sn, dest, cmd, no;
            buffer.Read(out flags);
            buffer.Read(out official);
            buffer.Read(out sn);
            buffer.Read(out dest);
            buffer.Read(out cmd);
            buffer.Read(out no);
            byte[] data;
            buffer.Read(out data, body.Length - REQUEST_HEAD);
            ASObject request = AMFCoder.Decode(data) as ASObject;

            List<KeyValuePair<string, object>> pushes = new List<KeyValuePair<string, object>>();
            object value = mReplies.Build(dest, cmd, request, pushes);
            if (value == null)
            {
                Log(dest + "-" + cmd + " sn " + sn + ": no reply file");
                return null;
            }
            MemoryStream frames = new MemoryStream();
            // the pushes first, so the reply's handler finds the resources already changed; those marked
            // "later" (an event that follows the action) after the reply
            MemoryStream later = new MemoryStream();
            foreach (KeyValuePair<string, object> push in pushes)
            {
                // a push answers no request: sn 0
                string[] key = push.Key.Split('-', ' ');
                Log("push " + push.Key + ": " + push.Value.GetType().Name);
                Frame(push.Key.EndsWith(" later") ? later : frames, 0, int.Parse(key[0]), int.Parse(key[1]), 0, push.Value);
            }
            Log(dest + "-" + cmd + " sn " + sn + ": " + value.GetType().Name);
            Frame(frames, sn, dest, cmd, no, value);
            later.WriteTo(frames);
            return frames.ToArray();
        }

        // Writes one reply frame of the message
        private static void Frame(MemoryStream frames, int sn, int dest, int cmd, int no, object value)
        {
            byte[] payload = ProtobufCoder.Encode(value);
            ByteBuffer frame = new ByteBuffer(4 + REPLY_HEAD + payload.Length);
            frame.Write(REPLY_HEAD + payload.Length);
            frame.Write((byte)0);
            frame.Write((byte)2);
            frame.Write(sn);
            frame.Write(dest);
            frame.Write(cmd);
            frame.Write(no);
            frame.Write(0);
            frame.Write(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            frame.Write(payload);
            frames.Write(frame.Data, 0, frame.Data.Length);
        }

        private static byte[] ReadFully(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return bytes;
        }

        private void HttpLoop()
        {
            while (mRunning)
            {
                HttpListenerContext context;
                try
                {
                    context = mHttp.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    ServeHttp(context);
                }
                catch (Exception e)
                {
                    Log("http " + context.Request.Url.AbsolutePath + " failed: " + e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void ServeHttp(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            byte[] bytes = null;
            if (path.StartsWith("data/"))
            {
                bytes = DataFile(path.Substring(5));
            }
            else
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                form.Add(HttpUtility.ParseQueryString(context.Request.Url.Query));
                ASObject fields = new ASObject();
                foreach (string key in form.AllKeys)
                {
                    if (key != null) fields[key] = form[key];
                }
                string text = mReplies.Text(path, fields);
                if (text != null) bytes = Encoding.UTF8.GetBytes(text);
            }
            Log("http " + path + (bytes == null ? ": not found" : ": " + bytes.Length + " bytes"));
            if (bytes == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// A file of the data folder; the client asks for "file.md5" (the version list's checksum
        /// appended), served from "file".
        /// </summary>
        private byte[] DataFile(string name)
        {
            string path = Path.Combine(mDataFolder, name);
            if (!File.Exists(path))
            {
                int dot = path.LastIndexOf('.');
                if (dot < 0 || path.Length - dot - 1 != 32) return null;
                path = path.Substring(0, dot);
                if (!File.Exists(path)) return null;
            }
            return File.ReadAllBytes(path);
        }

        private static void Log(string message)
        {
            Console.WriteLine("[server] " + message);
        }
    }
}
