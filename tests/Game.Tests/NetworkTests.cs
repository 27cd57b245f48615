/*
 * Tests the network layer at three levels. SocketManager and HttpHelper run against a local game
 * server, AMFCoder is called directly, and SocketClient talks to a raw loopback listener that
 * writes hand-built reply frames. Results are delivered through Update calls, so Pump plays the
 * frame loop's part until a condition holds. ReplyFrame builds the frames. Receive connects a
 * Recorder listener to a SocketClient, so each frame test compares the ordered event names it
 * collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.GZip;
using Network;
using Xunit;

[Collection("Engine")]
public class NetworkTests
{
    // Runs the frame loop's part of the network: the socket's Update and the delayed calls
    private static void Pump(Func<bool> done, Action update)
    {
        // The loop runs at most 500 rounds of about 10 ms each, roughly five seconds. It stops
        // early once done returns true, and the assertions after it report any timeout.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            update();
        }
    }

    [Fact]
    public void RequestsThroughSocketManagerReachTheirCallbacksPairedBySn()
    {
        // The real port is read from server.Port after Start.
        GameServer.Server server = new GameServer.Server(0, 0, GameServer.Server.RepliesFolder(), null);
        server.Start();
        SocketManager manager = new SocketManager();
        try
        {
            List<KeyValuePair<ASObject, ASObject>> replies = new List<KeyValuePair<ASObject, ASObject>>();
            // Registering 99-1 as LoginValue makes the reply's data decode into that type, which
            // the loop below reads.
            manager.RegisterProtocol(99, 1, typeof(LoginValue));
            manager.RegisterCallback(99, 1, delegate(ASObject response, ASObject request)
            {
                replies.Add(new KeyValuePair<ASObject, ASObject>(response, request));
            }, false);
            manager.Start("127.0.0.1", server.Port);
            ASObject first = new ASObject();
            first["userName"] = "alice";
            ASObject second = new ASObject();
            second["userName"] = "bob";
            // Both requests are queued before any reply is pumped, so the replies have to be
            // matched to their requests by serial number.
            manager.PushMessage(99, 1, first);
            manager.PushMessage(99, 1, second);

            Pump(() => replies.Count == 2, manager.Update);

            Assert.Equal(2, replies.Count);
            foreach (KeyValuePair<ASObject, ASObject> reply in replies)
            {
                LoginValue value = reply.Key["data"] as LoginValue;
                Assert.Equal(1, value.actionResult.result);
                Assert.Equal("ok", value.info.type);
                Assert.Equal(reply.Value["userName"], value.info.user_name);
            }
            // Each callback receives the exact request object it answers, in the order the
            // requests were sent.
            Assert.Same(first, replies[0].Value);
            Assert.Same(second, replies[1].Value);
            // the reply frame's time is the server's clock
            Assert.InRange(TimeHelper.ticks, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 600, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600);
        }
        finally
        {
            manager.Stop(false);
            server.Stop();
        }
    }

    [Fact]
    public void ARefusedConnectionReachesTheGameAsTheDisconnectNotice()
    {
        SocketManager manager = new SocketManager();
        bool notified = false;
        manager.RegisterCallback(99999, 99997, delegate(ASObject response, ASObject request) { notified = true; }, false);
        // Nothing listens on a free port, so the connection is refused. The refusal is reported
        // through the callback registered above, not thrown.
        manager.Start("127.0.0.1", TestSupport.FreePort());

        Pump(() => notified, manager.Update);

        Assert.True(notified);
    }

    [Fact]
    public void HttpPostGetsTheReplyTextOnTheMainThread()
    {
        GameServer.Server server = TestSupport.NewServer(null);
        server.Start();
        try
        {
            object ok = null;
            object missing = null;
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("username", "carol");
            form.Add("password", "secret");
            string root = "http://127.0.0.1:" + server.HttpPort;
            HttpHelper.CreatePostHttpResponse(root + "/api/appstore/register.php ", form, delegate(object arg) { ok = arg; }, 10000);
            HttpHelper.CreatePostHttpResponse(root + "/api/none.php", form, delegate(object arg) { missing = arg; }, 10000);

            // The HTTP replies are passed to the main thread through UpdateManager, so that
            // manager's Update is what gets pumped here.
            Pump(() => ok != null && missing != null, UpdateManager.GetInstance().Update);

            Assert.Equal("ok:carol", ok);
            // A page the server does not have yields the text error and not an exception.
            Assert.Equal("error", missing);
        }
        finally
        {
            server.Stop();
        }
    }

    #region AMF3
    private static object RoundTrip(object value)
    {
        // Encodes and then decodes, so each assertion checks both directions.
        return AMFCoder.Decode(AMFCoder.Encode(value));
    }

    [Fact]
    public void Amf3ScalarsRoundTripAndUseTheFormatsBytes()
    {
        Assert.Null(RoundTrip(null));
        Assert.Equal(true, RoundTrip(true));
        Assert.Equal(false, RoundTrip(false));
        // AMF3 stores integers as a variable-length value of up to 29 bits using 7 bits per
        // leading byte. This is why 128 takes one byte more than 1.
        Assert.Equal(new byte[] { 0x04, 0x01 }, AMFCoder.Encode(1));
        Assert.Equal(new byte[] { 0x04, 0x81, 0x00 }, AMFCoder.Encode(128));
        Assert.Equal(new byte[] { 0x04, 0xFF, 0xFF, 0xFF, 0xFF }, AMFCoder.Encode(-1));
        Assert.Equal(new byte[] { 0x04, 0xBF, 0xFF, 0xFF, 0xFF }, AMFCoder.Encode(0x0FFFFFFF));
        foreach (int value in new int[] { 0, 127, 16383, 16384, 2097151, 2097152, 0x0FFFFFFF, -1, -0x10000000 })
        {
            Assert.Equal(value, RoundTrip(value));
        }
        // past 29 bits an integer is a number
        Assert.Equal(0x10000000 * 1.0, RoundTrip(0x10000000));
        Assert.Equal(12345678901.0, RoundTrip(12345678901L));
        Assert.Equal(1.5, RoundTrip(1.5));
        // A float also comes back as a double.
        Assert.Equal(2.5, RoundTrip(2.5f));
        Assert.Equal(new byte[] { 0x06, 0x03, 0x61 }, AMFCoder.Encode("a"));
        Assert.Equal(string.Empty, RoundTrip(string.Empty));
        Assert.Equal("名字 é", RoundTrip("名字 é"));
    }

    [Fact]
    public void Amf3ObjectsArraysAndByteArraysRoundTrip()
    {
        ASObject request = new ASObject();
        request["id"] = 3;
        request["name"] = "x";
        request["list"] = new List<int> { 1, 2 };
        request["bytes"] = new byte[] { 0, 255, 7 };
        request["inner"] = new ASObject { { "flag", true } };
        request["none"] = null;
        Assert.Equal(new byte[] { 0x0A, 0x0B, 0x01, 0x03, 0x61, 0x04, 0x01, 0x01 }, AMFCoder.Encode(new ASObject { { "a", 1 } }));

        ASObject back = (ASObject)RoundTrip(request);

        // The key whose value is null is still counted, which makes 6 members.
        Assert.Equal(6, back.Count);
        Assert.Equal(3, back["id"]);
        Assert.Equal("x", back["name"]);
        // The List<int> comes back as an object[] and not as a list.
        Assert.Equal(new object[] { 1, 2 }, back["list"]);
        Assert.Equal(new byte[] { 0, 255, 7 }, back["bytes"]);
        Assert.Equal(true, ((ASObject)back["inner"])["flag"]);
        Assert.Null(back["none"]);
        // Reading a key that was never sent gives null instead of throwing.
        Assert.Null(back["not sent"]);
    }

    [Fact]
    public void Amf3ReferencesPointBackIntoTheTables()
    {
        ASObject shared = new ASObject { { "k", "v" } };
        byte[] bytes = AMFCoder.Encode(new object[] { "same", "same", shared, shared });

        // the second "same" is string reference 0, the second object is object reference 1 (0 is the array)
        Assert.Equal(new byte[] { 0x06, 0x00 }, new byte[] { bytes[9], bytes[10] });
        Assert.Equal(new byte[] { 0x0A, 0x02 }, new byte[] { bytes[bytes.Length - 2], bytes[bytes.Length - 1] });
        object[] back = (object[])AMFCoder.Decode(bytes);
        Assert.Equal("same", back[1]);
        // The two shared entries decode to one instance, not to two equal copies.
        Assert.Same(back[2], back[3]);

        // a typed object with sealed members, then a second one through its traits reference
        byte[] typed = {
            0x09, 0x05, 0x01,
            0x0A, 0x23, 0x07, 0x41, 0x42, 0x43, 0x03, 0x61, 0x03, 0x62, 0x04, 0x01, 0x06, 0x03, 0x7A,
            0x0A, 0x01, 0x04, 0x02, 0x06, 0x06
        };
        // Both decoded objects report the members a and b, so traits written once are applied to
        // the second object as well.
        object[] objects = (object[])AMFCoder.Decode(typed);
        Assert.Equal(1, ((ASObject)objects[0])["a"]);
        Assert.Equal("z", ((ASObject)objects[0])["b"]);
        Assert.Equal(2, ((ASObject)objects[1])["a"]);
        Assert.Equal("z", ((ASObject)objects[1])["b"]);
    }
    #endregion

    #region SocketClient frames
    /// <summary>
    /// Records listener events as short strings and keeps the received protocols so that tests can
    /// compare them in order.
    /// </summary>
    private class Recorder : ISocketListener
    {
        public List<string> events = new List<string>();
        public List<SocketProtocol> replies = new List<SocketProtocol>();

        public void OnLog(string message) { }
        public void OnConnected() { events.Add("connected"); }
        public void OnConnectFailed(int error) { events.Add("connect failed"); }
        public void OnSend(SocketProtocol data) { }
        public void OnReceive(SocketProtocol data) { events.Add("received"); replies.Add(data); }
        public void OnReceiveFailed(int error) { events.Add("receive failed " + error); }
        public void OnDisconnected() { events.Add("disconnected"); }
    }

    private static byte[] ReplyFrame(int length, byte compress, int sn, byte[] data)
    {
        // The header takes 34 bytes: a 4-byte length, two single bytes, five ints and a long. The
        // length argument counts everything after its own 4 bytes, which is why callers pass 30
        // plus the payload size.
        ByteBuffer buffer = new ByteBuffer(34 + data.Length);
        buffer.Write(length);
        buffer.Write(compress);
        buffer.Write((byte)2);
        buffer.Write(sn);
        // 99 and 1 match the "99-1" protocol that Receive registers, so the payload decodes as
        // LoginValue.
        buffer.Write(99);
        buffer.Write(1);
        buffer.Write(0);
        buffer.Write(0);
        // This time value is what ACompressedFrame-free tests read back as Time.
        buffer.Write(1234567890L);
        buffer.Write(data);
        byte[] frame = new byte[buffer.Length];
        // Only the bytes written so far are copied from the buffer.
        Array.Copy(buffer.Data, frame, buffer.Length);
        return frame;
    }

    private static byte[] LoginReply(string name)
    {
        LoginValue value = new LoginValue();
        value.actionResult = new ActionResult();
        value.actionResult.result = 1;
        value.info = new UdidValue();
        value.info.user_name = name;
        return ProtobufCoder.Encode(value);
    }

    // Connects a SocketClient to a loopback peer that plays the server's part with serve
    private static Recorder Receive(Action<Socket> serve, int events)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Recorder recorder = new Recorder();
        SocketClient client = new SocketClient(recorder);
        client.RegisterProtocol("99-1", typeof(LoginValue));
        client.Start("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // AcceptSocket blocks until the client started above has connected.
        Socket peer = listener.AcceptSocket();
        // serve runs on its own thread so that this thread can keep calling the client's Update.
        Thread server = new Thread(() => serve(peer));
        server.Start();
        // Pump stops once the expected number of events has been recorded.
        Pump(() => recorder.events.Count >= events, () => client.Update(0.01f));
        // Join makes sure serve has finished writing before the sockets are closed.
        server.Join();
        client.Stop();
        peer.Close();
        listener.Stop();
        return recorder;
    }

    [Fact]
    public void AFrameShorterThanItsHeaderFailsTheRead()
    {
        // A declared length of 29 is one byte short of the 30 that the header needs after the
        // length field.
        Recorder recorder = Receive(peer => peer.Send(ReplyFrame(29, 0, 1, new byte[0])), 2);

        // Both bad-length cases report -2, which differs from the -1 of a closed connection.
        Assert.Equal(new[] { "connected", "receive failed -2" }, recorder.events);
    }

    [Fact]
    public void AFrameLongerThanTheBufferFailsTheRead()
    {
        // With the 4 length bytes added, the declared frame comes to 400 * 1024 + 1 bytes.
        Recorder recorder = Receive(peer => peer.Send(ReplyFrame(400 * 1024 - 3, 0, 1, new byte[0])), 2);

        Assert.Equal(new[] { "connected", "receive failed -2" }, recorder.events);
    }

    [Fact]
    public void ASplitFrameWaitsForItsRest()
    {
        byte[] frame = ReplyFrame(30 + LoginReply("dave").Length, 0, 5, LoginReply("dave"));

        Recorder recorder = Receive(peer =>
        {
            // The first 20 bytes do not even cover the 34-byte header. The 300 ms pause lets
            // Update run while the client holds only that partial frame.
            peer.Send(frame, 0, 20, SocketFlags.None);
            Thread.Sleep(300);
            peer.Send(frame, 20, frame.Length - 20, SocketFlags.None);
        }, 2);

        // read early, the first part would have failed the read
        Assert.Equal(new[] { "connected", "received" }, recorder.events);
        // Sn and Time are the values ReplyFrame wrote into the header.
        Assert.Equal(5, recorder.replies[0].Sn);
        Assert.Equal(1234567890L, recorder.replies[0].Time);
        Assert.Equal("dave", ((LoginValue)((ASObject)recorder.replies[0].Response)["data"]).info.user_name);
    }

    [Fact]
    public void ACompressedFrameIsGunzipped()
    {
        MemoryStream zipped = new MemoryStream();
        using (GZipOutputStream gzip = new GZipOutputStream(zipped))
        {
            byte[] data = LoginReply("erin");
            gzip.Write(data, 0, data.Length);
        }
        byte[] z = zipped.ToArray();

        // The compress byte is 1 here and the length covers the gzipped size, not the original
        // size.
        Recorder recorder = Receive(peer => peer.Send(ReplyFrame(30 + z.Length, 1, 6, z)), 2);

        Assert.Equal(new[] { "connected", "received" }, recorder.events);
        Assert.Equal("erin", ((LoginValue)((ASObject)recorder.replies[0].Response)["data"]).info.user_name);
    }

    [Fact]
    public void TheServerClosingTheConnectionFailsTheRead()
    {
        // Shutting down both directions closes the connection without any frame being sent.
        Recorder recorder = Receive(peer => peer.Shutdown(SocketShutdown.Both), 2);

        Assert.Equal(new[] { "connected", "receive failed -1" }, recorder.events);
    }
    #endregion
}
