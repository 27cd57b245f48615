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
        TestSupport.StartObject();
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    [Fact]
    public void LoginCreateAndTheCityShowsThePlayersResources()
    {
        TestSupport.ToCreate(mServer);
        TestSupport.Type("Index/Create/BottomPanel/Input", "Ann Lee");
        TestSupport.Click("Index/Create/BottomPanel/btnConfirm");

        // the top bar and resources the stand-in's 1-2 reply gave the character
        Assert.Equal("1", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Level/Label"));
        Assert.Equal("100", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label"));
        Assert.Equal("5,000", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label"));
        Assert.Equal("1,000", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Grain/Label"));
        Assert.Equal("Lv.1", TestSupport.Text("Index/City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel"));
        // no city label shows the name: it is the user's, as the server entered it
        Assert.Equal("Ann Lee", GlobalModel.GetUser().nickname);
        Assert.Null(Engine.Find("Index/Create"));
    }

    [Fact]
    public void AnEmptyNameIsRefusedBeforeAnyRequest()
    {
        TestSupport.ToCreate(mServer);
        TestSupport.Type("Index/Create/BottomPanel/Input", string.Empty);
        TestSupport.Click("Index/Create/BottomPanel/btnConfirm");

        Assert.Equal(XmlModel.GetLanguage("town_input"), TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Frames(() => Engine.Find("Index/LabelAlert(Clone)") == null);
        Assert.Null(Engine.Find("Index/City"));
        Assert.True(Engine.Find("Index/Create/BottomPanel/btnConfirm").GetComponent<UIButton>().isEnabled);
    }
}
