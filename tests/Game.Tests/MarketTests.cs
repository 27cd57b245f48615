using System;
using UnityEngine;
using Xunit;

// The market, as the Player enters it from the Market building's menu: weapons for silver (7-1,
// 7-2), grain traded for silver (7-3, 7-4) and munitions held exchanged (7-5, 7-6)
[Collection("Engine")]
public class MarketTests : CityTest
{
    private const string MARKET = "Index/City/ModulePanel/Market/";

    public MarketTests()
    {
        string build = "Index/City/Home/BuildScalePanel/BuildTransform/Market";
        TestSupport.Click(build);
        TestSupport.Click(build + "/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    [Fact]
    public void GrainBoughtForSilverShowsInTheCitysTopBarAndTheMarketTradesMoreUpToTheTownHallsLevel()
    {
        TestSupport.Click(MARKET + "TabView/listContent/item2/mToggle");
        string buy = MARKET + "TabView2/BuyItem/";
        Assert.Equal("/1000", TestSupport.Text(buy + "Info/LblBuyNum", "/1000"));
        TestSupport.Click(buy + "BtnAdd");
        Assert.Equal("100", TestSupport.Text(buy + "Info/LblCostNum"));
        TestSupport.Click(buy + "BtnBuy");
        Assert.Equal("Traded!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Click(MARKET + "background/btnClose");
        Assert.Equal("4,900", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label", "4,900"));
        Assert.Equal(1100, GlobalModel.GetUser().forage);

        // the Town Hall at Lv.4, the top of its table, and the market after it: its window at Lv.3 and 4
        // reads xmltmarket 4 and 5 (its upgrade asks for no building)
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        TestSupport.UpgradeInWindow("Market", 3);
        TestSupport.Menu("Market", "menu1");
        Assert.Equal("8,000", TestSupport.Text(MARKET + "TabView0/Info/FutureInfo/Effer/TownItemRender(Clone)[1]/num"));
        // its trading tab offers level 4's 4,000 less the 100 traded
        TestSupport.Click(MARKET + "TabView/listContent/item2/mToggle");
        Assert.Equal("/3900", TestSupport.Text(buy + "Info/LblBuyNum", "/3900"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASaleAfterABuyLeavesTheBuyCapAtTheQuotaLeft()
    {
        TestSupport.Click(MARKET + "TabView/listContent/item2/mToggle");
        string trade = MARKET + "TabView2/";
        Assert.Equal("/1000", TestSupport.Text(trade + "BuyItem/Info/LblBuyNum", "/1000"));
        TestSupport.Click(trade + "BuyItem/BtnAdd");
        TestSupport.Click(trade + "BuyItem/BtnBuy");
        Assert.Equal("/900", TestSupport.Text(trade + "BuyItem/Info/LblBuyNum", "/900"));

        // a tenth of the grain sold: the buy cap is still the 1,000 of the day less the 100 bought
        TestSupport.Click(trade + "SaleItem/BtnAdd");
        Assert.Equal("110", TestSupport.Text(trade + "SaleItem/Info/LblResourcesNum"));
        TestSupport.Click(trade + "SaleItem/BtnBuy");
        Assert.Equal("0", TestSupport.Text(trade + "SaleItem/Info/LblResourcesNum", "0"));
        Assert.Equal("/900", TestSupport.Text(trade + "BuyItem/Info/LblBuyNum"));
    }

    [Fact]
    public void AWeaponIsBoughtUnlessItCostsMoreSilverThanThePlayerHas()
    {
        TestSupport.Click(MARKET + "TabView/listContent/item1/mToggle");
        string weapons = MARKET + "TabView1/";
        Assert.Equal("800", TestSupport.Text(weapons + "Button/LblGoldNum"));
        TestSupport.Click(weapons + "Button");
        Assert.Equal("Bought!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Frames(() => GlobalModel.GetInstance().GetEquipByTID(403) != null);
        Assert.Equal(11010101, GlobalModel.GetInstance().GetEquipByTID(403).item_id);
        Assert.Equal("4200", TestSupport.Text(weapons + "Bottom/LabelGold", "4200"));

        // the Leather Armour costs 9,000: the silver items' popup shows how much is missing
        TestSupport.Click(weapons + "ScrollView/ListContent/item1");
        Assert.Equal("9000", TestSupport.Text(weapons + "Button/LblGoldNum", "9000"));
        TestSupport.Click(weapons + "Button");
        Assert.Equal("Silver: [FF0000]4,200[-]/9,000", TestSupport.Text("Index/BigMapResourceUsePopup(Clone)/Desc", "Silver: [FF0000]4,200[-]/9,000"));
    }

    [Fact]
    public void AMunitionThePlayerHoldsIsExchanged()
    {
        TestSupport.Click(MARKET + "TabView/listContent/item3/mToggle");
        string button = MARKET + "TabView3/ScrollView/ListContent/item0/Button";
        // the bundle of arrows is held (5-1): its row offers the exchange (7-6)
        TestSupport.Frames(() => Engine.Find(button) != null && Engine.Find(button).GetComponent<UIButton>().isEnabled);
        Assert.True(TestSupport.WaitFor(button).GetComponent<UIButton>().isEnabled);
        TestSupport.Click(button);
        Assert.Equal("Traded!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }
}
