using System;
using UnityEngine;
using Xunit;

// The arena, from the Daily screen's Arena row: the opponents, a challenge and its battle, the
// credit, the shop and the challenges bought with gems, against the server stand-in.
[Collection("Engine")]
public class ArenaTests : CityTest
{
    private const string ARENA = "Index/City/ModulePanel/Arena/Panel/";

    public ArenaTests()
    {
        BattleTests.DailyRow("Arena");
        // the daily credit not claimed yet opens with the arena
        TestSupport.Click("Index/ArenaCreditPopup(Clone)/ButtonClose");
    }

    [Fact]
    public void AChallengeFightsTheOpponentAndEndsInTheCity()
    {
        // the best ranked of the three opponents stands in the middle
        Assert.Equal("Bo Chen", TestSupport.Text(ARENA + "ScrollView/ListContent/item1/LabelName"));
        Assert.Equal("120", TestSupport.Text(ARENA + "LblMyRankingNum"));
        TestSupport.Click(ARENA + "ScrollView/ListContent/item1");
        Assert.Equal("Bo Chen", TestSupport.Text("Index/PlayerInfoPopup(Clone)/LblName", "Bo Chen"));
        Assert.Equal("Iron Wolves", TestSupport.Text("Index/PlayerInfoPopup(Clone)/Icon/LblGuildInfo"));
        TestSupport.Click("Index/PlayerInfoPopup(Clone)/Button");

        Assert.Equal("Bo Chen", TestSupport.Text("Index/City/ModulePanel/Battle/UIPanel/EnemyInfo/Name/Label"));
        TestSupport.Click("Index/City/ModulePanel/Battle/UIPanel/ButtonPanel/btnSkip");
        TestSupport.Click("Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/Buttons/btnConfirm");
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Battle") == null);
        Assert.Equal(4, ModelManager.GetModel<ArenaModel>().count);
        BattleTests.NothingThrown();
    }

    [Fact]
    public void TheShopSellsForCreditAndKeepsWhatCostsMoreThanIsLeft()
    {
        TestSupport.Click(ARENA + "BtnShop");
        Assert.Equal("350", TestSupport.Text("Index/ArenaShopPopup(Clone)/Botton/LabelPoint"));
        // the helmet costs 500: its buy button stays off
        TestSupport.Click("Index/ArenaShopPopup(Clone)/ScrollView/ListLayoutTiled/item1");
        Assert.False(TestSupport.WaitFor("Index/ArenaShopInfoPopup(Clone)/BtnBuy").GetComponent<UIButton>().isEnabled);
        TestSupport.Click("Index/ArenaShopInfoPopup(Clone)/BtnClose");
        TestSupport.Frames(() => Engine.Find("Index/ArenaShopInfoPopup(Clone)") == null);

        TestSupport.Click("Index/ArenaShopPopup(Clone)/ScrollView/ListLayoutTiled/item0");
        TestSupport.Click("Index/ArenaShopInfoPopup(Clone)/BtnBuy");
        Assert.Equal("Bought!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Equal("50", TestSupport.Text("Index/ArenaShopPopup(Clone)/Botton/LabelPoint", "50"));
        Assert.Equal("Left: 1", TestSupport.Text("Index/ArenaShopPopup(Clone)/ScrollView/ListLayoutTiled/item0/LabelLimitNum"));
    }

    [Fact]
    public void AChallengeIsBoughtForGemsUntilTheGemsRunOut()
    {
        TestSupport.Click(ARENA + "BtnBuyDekaronNum");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("6/10", TestSupport.Text(ARENA + "LblDekaronNum", "6/10"));

        // the server pushed the gems left: none
        TestSupport.Click(ARENA + "BtnBuyDekaronNum");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("Not enough gold. Buy gold now?", TestSupport.Text("Index/Alert(Clone)/text"));
        Assert.Equal("6/10", TestSupport.Text(ARENA + "LblDekaronNum"));
    }
}
