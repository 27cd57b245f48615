using System;
using UnityEngine;
using Xunit;

// The start as the Player runs it: Index, Load, Login, the platform sign-in and 99-1 over the socket,
// Create, the city; against the server stand-in on loopback, driven by frames, clicks and typing.
[Collection("Engine")]
public class StartPathTests : IDisposable
{
    private string mData;
    private GameServer.Server mServer;

    public StartPathTests()
    {
        mServer = TestSupport.Start(out mData);
        new GameObject("Index").AddComponent<Index>();
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    // The object at path once it is on the screen (a label with text, when it is one)
    private static GameObject WaitFor(string path)
    {
        TestSupport.Frames(delegate
        {
            GameObject go = Engine.Find(path);
            UILabel[] labels = go != null && go.activeInHierarchy ? go.GetComponents<UILabel>() : null;
            return labels != null && (labels.Length == 0 || !string.IsNullOrEmpty(labels[0].text));
        });
        Assert.NotNull(Engine.Find(path));
        return Engine.Find(path);
    }

    private static string Text(string path)
    {
        return WaitFor(path).GetComponent<UILabel>().text;
    }

    // A touch on the object, as the Player's click sends it, then a frame
    private static void Click(string path)
    {
        UICamera.Notify(WaitFor(path), "OnClick", null);
        Engine.Frame();
    }

    private static void Type(string path, string text)
    {
        WaitFor(path).GetComponents<UIInput>()[0].value = text;
        Engine.Frame();
    }

    // From the start to the character creation: the login screen's enter button signs in through the platform
    private void ToCreate()
    {
        Assert.Equal("Local", Text("Login/Bottom/ChannelButton/Label"));
        // The web API ("http://" + channel host + "/api/...") is on the test server's own port
        Config.Host = "127.0.0.1:" + mServer.HttpPort;
        // the first start's notice is checked and closes
        TestSupport.Frames(() => Engine.Find("PreNotice") == null);
        Click("Login/Bottom/EnterButton");
        WaitFor("Create/BottomPanel/btnConfirm");
    }

    [Fact]
    public void LoginCreateAndTheCityShowsThePlayersResources()
    {
        ToCreate();
        Type("Create/BottomPanel/Input", "Ann Lee");
        Click("Create/BottomPanel/btnConfirm");

        // the top bar and resources the stand-in's 1-2 reply gave the character
        Assert.Equal("1", Text("City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Level/Label"));
        Assert.Equal("100", Text("City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label"));
        Assert.Equal("5,000", Text("City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label"));
        Assert.Equal("1,000", Text("City/UIPanel/AnchorTopRight/InfoGrid/Grain/Label"));
        Assert.Equal("Lv.1", Text("City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel"));
        // no city label shows the name: it is the user's, as the server entered it
        Assert.Equal("Ann Lee", GlobalModel.GetUser().nickname);
        Assert.Null(Engine.Find("Create"));
    }

    [Fact]
    public void AnEmptyNameIsRefusedBeforeAnyRequest()
    {
        ToCreate();
        Type("Create/BottomPanel/Input", string.Empty);
        Click("Create/BottomPanel/btnConfirm");

        Assert.Equal(XmlModel.GetLanguage("town_input"), Text("LabelAlert(Clone)/label"));
        TestSupport.Frames(() => Engine.Find("LabelAlert(Clone)") == null);
        Assert.Null(Engine.Find("City"));
        Assert.True(Engine.Find("Create/BottomPanel/btnConfirm").GetComponent<UIButton>().isEnabled);
    }
}
