using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// What the test classes share: the engine and managers emptied, the data folder, the server stand-in, the console
public static class TestSupport
{
    public static void Reset()
    {
        Engine.Reset();
        Engine.ResourcesFolder = Path.Combine(DataFolder(), "..", "Resources");
        UpdateManager.DisposeInstance();
        ModelManager.DisposeInstance();
        SocketManager.DisposeInstance();
        PlatformManager.mInstance = null;
        ModuleManager.Current = null;
    }

    // The game's shipped data folder, found from this source file's place in the repository
    public static string DataFolder([CallerFilePath] string source = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "Game", "Data"));
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    // A first start of the program on data, a copy of the shipped data folder whose channel list points at
    // the server stand-in started here (socket and web API on their own ports)
    public static GameServer.Server Start(out string data)
    {
        data = Path.Combine(Path.GetTempPath(), "slg-start-" + Guid.NewGuid().ToString("N"));
        Copy(DataFolder(), data);
        GameServer.Server server = NewServer(data);
        server.Start();
        string channel = Path.Combine(data, "channel.xml");
        File.WriteAllText(channel, File.ReadAllText(channel).Replace("port=\"7100\"", "port=\"" + server.Port + "\"")
            .Replace("http://127.0.0.1/", "http://127.0.0.1:" + server.HttpPort + "/"));
        Reset();
        Engine.DataFolder = data;
        Config.IsLogined = Config.IsInitGame = Config.IsCheckHot = Config.IsCheckPreNotice = false;
        Config.IsFirstStart = true;
        return server;
    }

    // The start object, as the Player (the engine) makes it: the start behaviour on the UI's root, seen by its camera
    public static Index StartObject()
    {
        GameObject go = new GameObject("Index");
        go.AddComponent<UIRoot>();
        go.AddComponent<Camera>();
        go.AddComponent<UICamera>();
        return go.AddComponent<Index>();
    }

    public static void Stop(GameServer.Server server, string data)
    {
        Reset();
        server.Stop();
        Engine.DataFolder = null;
        Config.IsLogined = false;
        Directory.Delete(data, true);
    }

    // A server stand-in on free ports, both chosen here: a socket on port 0 could be given the web API's port, just freed
    public static GameServer.Server NewServer(string data)
    {
        int port = FreePort();
        int http = FreePort();
        while (http == port) http = FreePort();
        return new GameServer.Server(port, http, GameServer.Server.RepliesFolder(), data);
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Runs frames (the network has a moment each) until done
    public static void Frames(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Thread.Sleep(2);
            Engine.Frame();
        }
    }

    // What action writes to the console; the action gets the log as it grows
    public static string Captured(Action<StringWriter> action)
    {
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action(log);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }

    // The object at path once it is on the screen (a label with text, when it is one)
    public static GameObject WaitFor(string path)
    {
        Frames(delegate
        {
            GameObject go = Engine.Find(path);
            UILabel[] labels = go != null && go.activeInHierarchy ? go.GetComponents<UILabel>() : null;
            return labels != null && (labels.Length == 0 || !string.IsNullOrEmpty(labels[0].text));
        });
        Assert.NotNull(Engine.Find(path));
        return Engine.Find(path);
    }

    public static string Text(string path)
    {
        return WaitFor(path).GetComponent<UILabel>().text;
    }

    // The label's text once it shows what is expected (what it shows when it never does)
    public static string Text(string path, string expected)
    {
        Frames(delegate
        {
            GameObject go = Engine.Find(path);
            return go != null && go.activeInHierarchy && go.GetComponent<UILabel>().text == expected;
        });
        return Text(path);
    }

    // A touch on the object, as the Player's click sends it, a frame after it shows (when its behaviours
    // have started), then a frame
    public static void Click(string path)
    {
        GameObject go = WaitFor(path);
        Engine.Frame();
        UICamera.Notify(go, "OnClick", null);
        Engine.Frame();
    }

    // A building's menu item: its menu opens on a click on the building, then the item is clicked
    public static void Menu(string build, string item)
    {
        string path = "Index/City/Home/BuildScalePanel/BuildTransform/" + build;
        Click(path);
        Click(path + "/BuildMenuPopup(Clone)/CircleList/" + item);
    }

    // A building upgraded times from its window (enter: its menu's Enter), each upgrade's queue sped up for gold
    public static void UpgradeInWindow(string build, int times, string enter = "menu1")
    {
        string view = "Index/City/ModulePanel/" + build + "/TabView0/";
        for (int i = 0; i < times; i++)
        {
            Menu(build, enter);
            WaitFor(view + "Info/NowInfo/level");
            Click(view + "Build/btnUpGrade");
            Click(view + "UpgradeCost/UpgradeBtn");
            // the window refreshes to the new level, then closes
            Frames(() => Engine.Find("Index/City/ModulePanel/" + build) == null);
            SpeedUp(build);
        }
    }

    // A building's queue sped up for gold, until its bar is gone
    public static void SpeedUp(string build)
    {
        string home = "Index/City/Home/BuildScalePanel/BuildTransform/" + build;
        Click(home + "/TimeBar/btnSub");
        Click("Index/GoldAlert(Clone)/btnYes");
        Frames(() => Engine.Find(home + "/TimeBar") == null);
    }

    public static void Type(string path, string text)
    {
        WaitFor(path).GetComponents<UIInput>()[0].value = text;
        Engine.Frame();
    }

    // From the start to the character creation: the login screen's enter button signs in through the platform
    public static void ToCreate(GameServer.Server server)
    {
        Assert.Equal("Local", Text("Index/Login/Bottom/ChannelButton/Label"));
        // The web API ("http://" + channel host + "/api/...") is on the test server's own port
        Config.Host = "127.0.0.1:" + server.HttpPort;
        // the first start's notice is checked and closes
        Frames(() => Engine.Find("Index/PreNotice") == null);
        Click("Index/Login/Bottom/EnterButton");
        WaitFor("Index/Create/BottomPanel/btnConfirm");
    }

    // From the start to the city: a character named Ann Lee is created, and the city has its buildings
    public static void ToCity(GameServer.Server server)
    {
        ToCreate(server);
        Type("Index/Create/BottomPanel/Input", "Ann Lee");
        Click("Index/Create/BottomPanel/btnConfirm");
        WaitFor("Index/City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel");
    }
}

// A test that begins in the city: the server stand-in on its own ports, the start object and a new character
public abstract class CityTest : IDisposable
{
    protected readonly GameServer.Server mServer;
    private readonly string mData;

    protected CityTest()
    {
        mServer = TestSupport.Start(out mData);
        TestSupport.StartObject();
        TestSupport.ToCity(mServer);
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }
}
