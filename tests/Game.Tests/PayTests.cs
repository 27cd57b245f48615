using System;
using UnityEngine;
using Xunit;

// The Pay module as the Player opens it from the city: its list of recharge rows and running bundles, and a
// bundle bought through the Activity window the Pay screen opens for it (active_type 2)
[Collection("Engine")]
public class PayTests : IDisposable
{
    private string mData;
    private GameServer.Server mServer;

    public PayTests()
    {
        mServer = TestSupport.Start(out mData);
        TestSupport.StartObject();
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    [Fact]
    public void BuyingABundleFromThePayScreenIsNotPaidByTheStore()
    {
        TestSupport.ToCreate(mServer);
        TestSupport.Type("Index/Create/BottomPanel/Input", "Ann Lee");
        TestSupport.Click("Index/Create/BottomPanel/btnConfirm");
        Assert.Equal("100", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label"));
        // the platform's web API ("http://" + channel host + "/api/...") is on the test server's own port
        ModelManager.GetModel<LoginModel>().ChannelValue.host = Config.Host;

        TestSupport.Click("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Add");
        Assert.Equal("Gems", TestSupport.Text("Index/City/ModulePanel/Pay/background/Title/Label"));
        // the running bundle (cid 10) comes first, then the plain packs
        Assert.Equal("Rune pack", TestSupport.Text("Index/City/ModulePanel/Pay/View/ScrollView/ListContent/item0/item1/Btn/LblItemInfo"));
        Assert.Equal("A pouch of gems", TestSupport.Text("Index/City/ModulePanel/Pay/View/ScrollView/ListContent/item1/item1/Btn/LblItemInfo"));
        TestSupport.Click("Index/City/ModulePanel/Pay/View/ScrollView/ListContent/item0/item1/Btn");
        Assert.Equal("Purchases left: 1", TestSupport.Text("Index/City/ModulePanel/Activity/TabView0/GameObject/LabelBuyNum"));

        string log = TestSupport.Captured(console =>
        {
            TestSupport.Click("Index/City/ModulePanel/Activity/TabView0/GameObject/Button");
            Assert.Contains("mParamPid:bundle10", TestSupport.Text("Index/LabelAlert(Clone)/label"));
            TestSupport.Frames(() => console.ToString().Contains("U3D_payCallBack"));
        });

        Assert.Contains("U3D_payCallBack 充值回调异常！", log);
        Assert.Equal(100, GlobalModel.GetUser().gold);
        Assert.Equal("Purchases left: 1", TestSupport.Text("Index/City/ModulePanel/Activity/TabView0/GameObject/LabelBuyNum"));
    }
}
