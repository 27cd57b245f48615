using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests : IDisposable
{
    private string mData;
    private GameServer.Server mServer;

    public EngineTests()
    {
        mServer = TestSupport.Start(out mData);
        // not the first start: the login's notice closes without asking the web API
        Config.IsFirstStart = false;
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    private static string Text(string path)
    {
        return Engine.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void IndexOpensTheLoadModuleWhoseControllerShowsTheStartStateThenTheLogin()
    {
        // the start object, as the Player (the engine) makes it
        TestSupport.StartObject();

        // Index.Start opens Load; LoadController.Start shows its state and reads config.xml
        Engine.Run(2);
        Assert.Equal("Initialize the game", Text("Index/Load/lbState"));
        Assert.Equal(string.Empty, Text("Index/Load/lbState/lbDot"));
        Assert.False(Engine.Find("Index/Load/lbTips").activeSelf);

        // config.xml read, the common language table loaded: the Login module takes the Load module's place
        for (int i = 0; i < 60 && Engine.Find("Index/Load") != null; i++) Engine.Frame();
        Assert.Null(Engine.Find("Index/Load"));
        Assert.Same(Engine.Find("Index/Login"), ModuleManager.Current);
        Assert.Equal("1.0.0", Config.Version);
        Assert.Empty(Engine.Exceptions);
    }
}
