/*
 * Runs the login screen against a local test game server that is started for each test and stopped
 * in Dispose. The constructor creates the start object, which opens the login screen. One test
 * picks a server from channel.xml, creates a character and checks that the choice is saved. The
 * other opens the account form directly and checks which alerts its register button puts up.
 */
using System;
using UnityEngine;
using Xunit;

// The login screen: the server list of channel.xml, a server picked and entered, and the account
// form's own refusals
[Collection("Engine")]
public class LoginScreenTests : IDisposable
{
    private const string WINDOW = "Index/Login/ChannelWindow(Clone)/";

    private string mData;
    private GameServer.Server mServer;

    public LoginScreenTests()
    {
        // Start reports the data folder through out; Dispose hands it back to Stop.
        mServer = TestSupport.Start(out mData);
        TestSupport.StartObject();
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    [Fact]
    public void TheSecondServerOfTheListIsPickedEnteredAndKeptAsTheLastLogin()
    {
        Assert.Equal("Local", TestSupport.Text("Index/Login/Bottom/ChannelButton/Label"));
        // the web API ("http://" + channel host + "/api/...") is on the test server's own port
        Config.Host = "127.0.0.1:" + mServer.HttpPort;
        TestSupport.Frames(() => Engine.Find("Index/PreNotice") == null);
        TestSupport.Click("Index/Login/Bottom/ChannelButton");
        Assert.Equal("Local", TestSupport.Text(WINDOW + "ScrollView/Layout/item0/label"));
        Assert.Equal("[ffff00]Hot[-]", TestSupport.Text(WINDOW + "ScrollView/Layout/item1/Flag/lbFlag"));
        // a first start has no last login
        Assert.False(Engine.Find(WINDOW + "LastChannel/Channel1").activeSelf);

        TestSupport.Click(WINDOW + "ScrollView/Layout/item1");
        Assert.Equal("Second", TestSupport.Text("Index/Login/Bottom/ChannelButton/Label", "Second"));
        // Picking the second server replaces the host, so it is pointed back at the test server
        // before entering.
        Config.Host = "127.0.0.1:" + mServer.HttpPort;
        TestSupport.Frames(() => Engine.Find("Index/PreNotice") == null);
        TestSupport.Click("Index/Login/Bottom/EnterButton");
        TestSupport.Type("Index/Create/BottomPanel/Input", "Ann Lee");
        TestSupport.Click("Index/Create/BottomPanel/btnConfirm");
        // Waits until the city has loaded, which happens only after the character is created.
        TestSupport.WaitFor("Index/City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel");
        // Entering the server is what saves it as the last login.
        Assert.Equal("Second", PlayerPrefs.GetString("channelName"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RegisteringNeedsAnAccountAndTheSamePasswordTwice()
    {
        AccountController.Show(null);
        TestSupport.Click("Index/AccountWindow(Clone)/Register/Register");
        // Both fields are empty, so the first alert is shown.
        Assert.Equal("账号或密码不能为空！", TestSupport.Text("Index/Alert(Clone)/text"));
        // Renaming the first alert makes the next Text lookup find the new alert instead of this
        // one.
        Engine.Find("Index/Alert(Clone)").name = "Seen";

        TestSupport.Type("Index/AccountWindow(Clone)/Register/Form/Username/Input", "ann");
        TestSupport.Type("Index/AccountWindow(Clone)/Register/Form/Password1/Input", "one");
        TestSupport.Type("Index/AccountWindow(Clone)/Register/Form/Password2/Input", "two");
        TestSupport.Click("Index/AccountWindow(Clone)/Register/Register");
        // The account is filled in but the two passwords differ, so a different alert is shown.
        Assert.Equal("两次密码不一致！", TestSupport.Text("Index/Alert(Clone)/text"));
    }
}
