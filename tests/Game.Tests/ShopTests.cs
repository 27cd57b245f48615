/*
 * Checks the shop module that the constructor opens from the city's top-right navigation before
 * each test. Buying an item spends gold and adds equipment to the player's data, a discount priced
 * above the player's gold leads to the recharge prompt, and the package tab shows its countdown
 * and purchase limit. Tabs are switched by their mToggle under TabView/listContent, and each tab's
 * content sits under TabView0, TabView1 or TabView2.
 */
using System;
using UnityEngine;
using Xunit;

// The shop, as the Player opens it from the city's navigation: the equipment shop (18-3, 18-4), the
// running package's tab (26-33) and the limited-time discounts (18-1)
[Collection("Engine")]
public class ShopTests : CityTest
{
    private const string SHOP = "Index/City/ModulePanel/Shop/";

    public ShopTests()
    {
        // This runs before each test, so every test starts on the shop's first tab, the equipment
        // list.
        TestSupport.Click("Index/City/UIPanel/AnchorTopRight/Buttons/Navigations/Shop");
    }

    [Fact]
    public void ASwordBoughtWithGoldGoesIntoTheBag()
    {
        string goods = SHOP + "TabView0/ScrollView/ListContent/";
        Assert.Equal("Iron Sword", TestSupport.Text(goods + "item0/LblName"));
        // the Leather Armour at half price
        Assert.Equal("20", TestSupport.Text(goods + "item1/LblGold"));

        TestSupport.Click(goods + "item0");
        // BtnAdd sets the slider's count to 1 of a limit of 10 before buying.
        TestSupport.Click("Index/ShopEquipmentInfoPopup(Clone)/BtnAdd");
        Assert.Equal("1/10", TestSupport.Text("Index/ShopEquipmentInfoPopup(Clone)/Slider/Label"));
        TestSupport.Click("Index/ShopEquipmentInfoPopup(Clone)/BtnBuy");
        Assert.Equal("Bought!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The bought sword arrives after the reply as equipment with template id 401, so the test
        // waits for it before reading its item id.
        TestSupport.Frames(() => GlobalModel.GetInstance().GetEquipByTID(401) != null);
        Assert.Equal(11010101, GlobalModel.GetInstance().GetEquipByTID(401).item_id);
        // One sword takes 10 off the 100 gold, leaving 90 in the user data and on the shop's own
        // gold label.
        Assert.Equal(90, GlobalModel.GetUser().gold);
        Assert.Equal("90", TestSupport.Text(SHOP + "TabView0/Diamond/Label", "90"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADiscountAboveThePlayersGoldAsksToRecharge()
    {
        TestSupport.Click(SHOP + "TabView/listContent/item2/mToggle");
        string offers = SHOP + "TabView2/ScrollView/ListContent/";
        Assert.Equal("80", TestSupport.Text(offers + "item0/LabelLimitedGold"));
        TestSupport.Click(offers + "item1");
        // The offer costs 250, more than the player's 100, so the button asks to recharge and the
        // gold stays at 100.
        Assert.Equal("250", TestSupport.Text("Index/ShopLimitedTimeInfoPopup(Clone)/Button/Label"));
        TestSupport.Click("Index/ShopLimitedTimeInfoPopup(Clone)/Button");
        Assert.Equal("Not enough gold. Buy gold now?", TestSupport.Text("Index/Alert(Clone)/text"));
        Assert.Equal(100, GlobalModel.GetUser().gold);
    }

    [Fact]
    public void ThePackageTabShowsTheRunePackForTwoMoreDays()
    {
        Assert.Equal("Rune Pack", TestSupport.Text(SHOP + "TabView/listContent/item1/mName"));
        TestSupport.Click(SHOP + "TabView/listContent/item1/mToggle");
        string time = TestSupport.Text(SHOP + "TabView1/ShopPackageViewRunesPackageTemplate(Clone)/LabelTime");
        // two days of the server's clock, counted down by the game's clock (TimeHelper)
        Assert.Matches("^Ends in (48:00:00|47:59:[0-5][0-9])$", time);
        Assert.Equal("Purchases left: 1", TestSupport.Text(SHOP + "TabView1/GameObject/LabelBuyNum"));
    }
}
