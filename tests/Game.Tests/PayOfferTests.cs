using System;
using UnityEngine;
using Xunit;

// The Pay screen's offers, as a new player opens them from the city: the running bundle opens the
// Activity screen with its package (26-33) and the time it has left; a plain gem pack's popup buys
// through the store stand-in, which answers unpaid
[Collection("Engine")]
public class PayOfferTests : CityTest
{
    private const string LIST = "Index/City/ModulePanel/Pay/View/ScrollView/ListContent/";

    public PayOfferTests()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Add");
    }

    [Fact]
    public void TheBundleEndsTwoDaysOnByTheGamesClock()
    {
        TestSupport.Click(LIST + "item0/item1/Btn");
        string package = "Index/City/ModulePanel/Activity/TabView0/ShopPackageViewRunesPackageTemplate(Clone)/";
        Assert.Matches("^Ends in (48:00:00|47:59:[0-5][0-9])$", TestSupport.Text(package + "LabelTime"));
        Assert.Equal("20%", TestSupport.Text(package + "Icon/iconNum"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AGemPackShowsItsGemsAndIsNotPaidByTheStore()
    {
        TestSupport.Click(LIST + "item1/item1/Btn");
        // 60 gems, doubled on the first purchase
        Assert.Equal("#D# 120", TestSupport.Text("Index/RechargeDetailPopup(Clone)/Type1/Desc2/Total"));
        // the store's order is checked at the channel's host ("http://" + host + "/api/..."), here the web API's port
        ModelManager.GetModel<LoginModel>().ChannelValue.host = Config.Host;
        string log = TestSupport.Captured(console =>
        {
            TestSupport.Click("Index/RechargeDetailPopup(Clone)/Button/Confirm");
            TestSupport.Frames(() => console.ToString().Contains("U3D_payCallBack"));
        });
        Assert.Contains("U3D_payCallBack", log);
        Assert.Equal(100, GlobalModel.GetUser().gold);
    }
}
