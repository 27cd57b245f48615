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
        new GameObject("Index").AddComponent<Index>();
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    // The label at path once it shows text
    private static string Text(string path)
    {
        TestSupport.Frames(delegate
        {
            GameObject go = Engine.Find(path);
            return go != null && go.activeInHierarchy && !string.IsNullOrEmpty(go.GetComponent<UILabel>().text);
        });
        return Engine.Find(path).GetComponent<UILabel>().text;
    }

    private static void Click(string path)
    {
        TestSupport.Frames(() => Engine.Find(path) != null && Engine.Find(path).activeInHierarchy);
        UICamera.Notify(Engine.Find(path), "OnClick", null);
        Engine.Frame();
    }

    [Fact]
    public void BuyingABundleFromThePayScreenIsNotPaidByTheStore()
    {
        Assert.Equal("Local", Text("Login/Bottom/ChannelButton/Label"));
        Config.Host = "127.0.0.1:" + mServer.HttpPort;
        TestSupport.Frames(() => Engine.Find("PreNotice") == null);
        Click("Login/Bottom/EnterButton");
        TestSupport.Frames(() => Engine.Find("Create/BottomPanel/btnConfirm") != null);
        Engine.Find("Create/BottomPanel/Input").GetComponent<UIInput>().value = "Ann Lee";
        Click("Create/BottomPanel/btnConfirm");
        Assert.Equal("100", Text("City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label"));
        // the platform's web API ("http://" + channel host + "/api/...") is on the test server's own port
        ModelManager.GetModel<LoginModel>().ChannelValue.host = Config.Host;

        Click("City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Add");
        Assert.Equal("Gems", Text("City/ModulePanel/Pay/background/Title/Label"));
        // the running bundle (cid 10) comes first, then the plain packs
        Assert.Equal("Rune pack", Text("City/ModulePanel/Pay/View/ScrollView/ListContent/item0/item1/Btn/LblItemInfo"));
        Assert.Equal("A pouch of gems", Text("City/ModulePanel/Pay/View/ScrollView/ListContent/item1/item1/Btn/LblItemInfo"));
        Click("City/ModulePanel/Pay/View/ScrollView/ListContent/item0/item1/Btn");
        Assert.Equal("Purchases left: 1", Text("City/ModulePanel/Activity/ActivityPackageView(Clone)/GameObject/LabelBuyNum"));

        System.IO.StringWriter log = new System.IO.StringWriter();
        TestSupport.Captured(delegate
        {
            Console.SetOut(log);
            Click("City/ModulePanel/Activity/ActivityPackageView(Clone)/GameObject/Button");
            Assert.Contains("mParamPid:bundle10", Text("LabelAlert(Clone)/label"));
            TestSupport.Frames(() => log.ToString().Contains("U3D_payCallBack"));
        });

        Assert.Contains("U3D_payCallBack 充值回调异常！", log.ToString());
        Assert.Equal(100, GlobalModel.GetUser().gold);
        Assert.Equal("Purchases left: 1", Text("City/ModulePanel/Activity/ActivityPackageView(Clone)/GameObject/LabelBuyNum"));
    }
}
