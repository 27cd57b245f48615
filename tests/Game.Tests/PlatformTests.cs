using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PlatformTests : IDisposable
{
    private GameServer.Server mServer = TestSupport.NewServer(null);

    public PlatformTests()
    {
        TestSupport.Reset();
        AndroidJavaObject.PurchasesPaid = false;
        mServer.Start();
        // Index runs the socket and the delayed calls each frame; isObb keeps it from opening the Load module
        TestSupport.StartObject().isObb = true;
    }

    public void Dispose()
    {
        AndroidJavaObject.PurchasesPaid = false;
        TestSupport.Reset();
        mServer.Stop();
    }

    // Starts the platform as the Load screen does and logs in through PlatformManager
    private LoginModel Login()
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        Engine.Run(2);
        ChannelValue channel = new ChannelValue();
        channel.name = "Local";
        channel.host = "127.0.0.1";
        channel.port = mServer.Port;
        model.SetChannel(channel, false);
        // the login screen's account: none saved yet
        AccountValue account = new AccountValue();
        account.username = string.Empty;
        account.password = string.Empty;
        model.SetAccount(account);
        bool succeeded = false;
        model.AddObserver("LoginSucceed", data => succeeded = true);
        model.DoPlatformLogin(string.Empty);
        TestSupport.Frames(() => succeeded);
        Assert.True(succeeded);
        // The channel's host names the web API too ("http://" + host + "/api/..."): here it is on its own port
        model.ChannelValue.host = Config.Host = "127.0.0.1:" + mServer.HttpPort;
        return model;
    }

    // Enters the game, then buys bundle 7 as the Pay module's popup does ("pid,,active_id")
    private void Buy(LoginModel model)
    {
        bool entered = false;
        model.AddObserver("EnterSucceed", data => entered = true);
        model.DoCreate("nick", 1, 1);
        TestSupport.Frames(() => entered);
        PlatformManager.GetInstance().Pay(4.99f, model.Parameter.server_id, GlobalModel.GetUser().id, "gift,,7");
    }

    [Fact]
    public void AtStartThePlatformInitializesAndLoginGoesThroughPlatformManager()
    {
        LoginModel model = Login();

        Assert.Equal(PlatformTarget.LordenixGoogle, Config.Target);
        Assert.True(model.isEnter);
        Assert.NotEqual(string.Empty, Config.UserAccount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyingIsNotPaidByTheStore()
    {
        LoginModel model = Login();
        bool bought = false;
        ModelManager.GetModel<ActivityModel>().AddObserver("BuySpecialActivitySuccess", data => bought = true);
        string log = TestSupport.Captured(console =>
        {
            Buy(model);
            TestSupport.Frames(() => console.ToString().Contains("U3D_payCallBack 充值回调异常！"));
        });

        Assert.Contains("U3D_payCallBack 充值回调异常！", log);
        Assert.False(bought);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APurchaseTheStorePaysDeliversTheBundle()
    {
        LoginModel model = Login();
        bool bought = false;
        ModelManager.GetModel<ActivityModel>().AddObserver("BuySpecialActivitySuccess", data => bought = true);
        AndroidJavaObject.PurchasesPaid = true;

        Buy(model);
        TestSupport.Frames(() => bought);

        Assert.True(bought);
        Assert.Empty(Engine.Exceptions);
    }
}
