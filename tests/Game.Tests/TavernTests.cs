using System;
using UnityEngine;
using Xunit;

// The tavern, entered from its building's menu: its heroes, a hero summoned from his pieces and a
// challenger fought, through the program as the Player runs it.
[Collection("Engine")]
public class TavernTests : CityTest
{
    private const string T = "Index/City/ModulePanel/Tavern/";
    private const string CHALLENGE = T + "TabView2/";

    public TavernTests()
    {
        string tavern = "Index/City/Home/BuildScalePanel/BuildTransform/Tavern";
        TestSupport.Click(tavern);
        TestSupport.Click(tavern + "/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    private static void Tab(int index)
    {
        TestSupport.Click(T + "TabView/listContent/item" + index + "/mToggle");
    }

    [Fact]
    public void AHeroIsSummonedFromHisPiecesAndAChallengerIsBeaten()
    {
        Assert.Equal("Marcus", TestSupport.Text(T + "TabView0/ScrollView/ListContent/item0/HeroItemRender/Name"));

        // Bran's 30 pieces recruit him (2-11)
        Tab(1);
        string summon = T + "TabView1/";
        Assert.Equal("Bran", TestSupport.Text(summon + "EquipmentPanel/ScrollView/ListContent/item0/Body/lbName"));
        TestSupport.Click(summon + "EquipmentPanel/ScrollView/ListContent/item0");
        TestSupport.Click(summon + "up");
        Assert.Equal("Bran", TestSupport.Text("Index/TavernSummonSuccessPopup(Clone)/Text/summonSuccess"));

        // Helena's challenge: the march takes the city's soldiers, the report shows the win (2-31) and the
        // next challenger opens
        Tab(2);
        TestSupport.Click(CHALLENGE + "ScrollView/ListContent/item1/Unlock/Fight");
        TestSupport.Click(CHALLENGE + "TavernChallengeHeroPopup/Canvas/Reward/Fight");
        Assert.Equal("300", TestSupport.Text(CHALLENGE + "TavernChallengeExpeditionPopup/Canvas/SoldierCount/Label1", "300"));
        TestSupport.Click(CHALLENGE + "TavernChallengeExpeditionPopup/Canvas/Confirm");
        Assert.Equal("Victory", TestSupport.Text(CHALLENGE + "TavernChallengeResultPopup/Title/Label"));
        Assert.True(TestSupport.WaitFor(CHALLENGE + "ScrollView/ListContent/item2/Unlock").activeSelf);
        Assert.Equal(2, GlobalModel.GetUser().level);
    }

    [Fact]
    public void AHeroShownInAnotherHerosSummonRowKeepsNoneOfHisDetail()
    {
        Tab(1);
        string summon = T + "TabView1/";
        string row = summon + "EquipmentPanel/ScrollView/ListContent/item0/";
        Assert.Equal("Rides down archers", TestSupport.Text(row + "Add/Add1"));

        // the recruited heroes (TabHas on, TabNull off): Marcus takes Bran's row, and has no detail
        TestSupport.Click(summon + "popupLists/tabMenu/TabHas");
        TestSupport.Click(summon + "popupLists/tabMenu/TabNull");
        Assert.Equal("Marcus", TestSupport.Text(row + "Body/lbName", "Marcus"));
        Assert.Equal("", Engine.Find(row + "Add/Add1").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AChallengerBehindAnUnbeatenOneIsLocked()
    {
        Tab(2);
        TestSupport.Click(CHALLENGE + "ScrollView/ListContent/item2/Locker");
        Assert.Equal("Beat the challenger before this one first.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }
}
