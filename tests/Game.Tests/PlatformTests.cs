using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PlatformTests : IDisposable
{
    // The shipped channel names 127.0.0.1 with no HTTP port, so the platform's /api/... calls go to port 80
    private GameServer.Server mServer = new GameServer.Server(0, 80, GameServer.Server.RepliesFolder(), null);

    public PlatformTests()
    {
        Engine.Reset();
        UpdateManager.DisposeInstance();
        ModelManager.DisposeInstance();
        SocketManager.DisposeInstance();
        PlatformManager.mInstance = null;
        AndroidJavaObject.PurchasesPaid = false;
        mServer.Start();
        // Index runs the socket and the delayed calls each frame; isObb keeps it from opening the Load module
        new GameObject("Index").AddComponent<Index>().isObb = true;
    }

    public void Dispose()
    {
        AndroidJavaObject.PurchasesPaid = false;
        SocketManager.DisposeInstance();
        mServer.Stop();
        Engine.Reset();
        ModelManager.DisposeInstance();
        PlatformManager.mInstance = null;
    }

    private static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Thread.Sleep(5);
            Engine.Frame();
        }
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
        bool succeeded = false;
        model.AddObserver("LoginSucceed", data => succeeded = true);
        model.DoPlatformLogin(string.Empty);
        Pump(() => succeeded);
        Assert.True(succeeded);
        return model;
    }

    // Enters the game, then buys bundle 7 in the Pay module's popup
    private void Buy(LoginModel model)
    {
        bool entered = false;
        model.AddObserver("EnterSucceed", data => entered = true);
        model.DoCreate("nick", 1, 1);
        Pump(() => entered);
        XmlRecharge item = new XmlRecharge();
        item.cid = 10;
        item.pid = "gift";
        item.price = 4.99f;
        PackageListValue package = new PackageListValue();
        package.active_id = 7;
        package.limt_buy = 1;
        RechargeDetailPopup.Show(item, false, package);
        Engine.Run(2);
        RechargeDetailPopup popup = null;
        foreach (GameObject root in Engine.Roots)
        {
            if (popup == null) popup = root.GetComponentInChildren<RechargeDetailPopup>();
        }
        popup.transform.Find("Button/Confirm").gameObject.SendMessage("OnClick");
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
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Buy(model);
            Pump(() => log.ToString().Contains("U3D_payCallBack 充值回调异常！"));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("U3D_payCallBack 充值回调异常！", log.ToString());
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
        Pump(() => bought);

        Assert.True(bought);
        Assert.Empty(Engine.Exceptions);
    }
}
