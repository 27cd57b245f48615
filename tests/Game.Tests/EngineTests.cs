using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests : IDisposable
{
    private readonly string mDataFolder = Engine.DataFolder;

    public EngineTests()
    {
        Engine.Reset();
        Engine.PrefsFile = null;
        UpdateManager.DisposeInstance();
        ModelManager.DisposeInstance();
        SocketManager.DisposeInstance();
        PlatformManager.mInstance = null;
        ModuleManager.Current = null;
        Config.IsLogined = false;
        Config.IsInitGame = false;
        Config.IsCheckHot = false;
    }

    public void Dispose()
    {
        Engine.Reset();
        SocketManager.DisposeInstance();
        ModelManager.DisposeInstance();
        PlatformManager.mInstance = null;
        ModuleManager.Current = null;
        Engine.DataFolder = mDataFolder;
    }

    // The game's shipped data folder, found from this source file's place in the repository
    private static string DataFolder([CallerFilePath] string source = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "002_ProtoBuf", "Data"));
    }

    private static string Text(string path)
    {
        return Engine.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void IndexOpensTheLoadModuleWhoseControllerShowsTheStartStateThenTheLogin()
    {
        Engine.DataFolder = DataFolder();
        // the start object, as the Player (the engine) makes it
        new GameObject("Index").AddComponent<Index>();

        // Index.Start opens Load; LoadController.Start shows its state and reads config.xml
        Engine.Run(2);
        Assert.Equal("Initialize the game", Text("Load/lbState"));
        Assert.Equal(string.Empty, Text("Load/lbState/lbDot"));
        Assert.False(Engine.Find("Load/lbTips").activeSelf);

        // config.xml read, the common language table loaded: the Login module takes the Load module's place
        for (int i = 0; i < 60 && Engine.Find("Load") != null; i++) Engine.Frame();
        Assert.Null(Engine.Find("Load"));
        Assert.Same(Engine.Find("Login"), ModuleManager.Current);
        Assert.Equal("1.0.0", Config.Version);
        Assert.Empty(Engine.Exceptions);
    }
}
