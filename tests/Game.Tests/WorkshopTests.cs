/*
 * Checks two windows in a city that CityTest has just set up: the workshop window, which Open
 * reaches from the ProductionCenter building's menu, and the Process window, reached through the
 * More panel. The workshop window lists its cards under CARDS by index. In these tests, clicking a
 * card either collects a ready reward or opens the upgrade popup, whose button answers with a new
 * level or a refusal toast. Labels are read with TestSupport.Text, which waits frames until they
 * show text.
 */
using System;
using UnityEngine;
using Xunit;

// The workshop (building ProductionCenter) and the process module (More panel): upgrading a
// workshop, its queue and daily reward, the caps between the levels, the levy and collection.
[Collection("Engine")]
public class WorkshopTests : CityTest
{
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";
    private const string SHOP = "Index/City/ModulePanel/ProductionCenter/";
    private const string CARDS = SHOP + "Center/ScrollView/ListContent/";

    /// <summary>
    /// This is kept out of a constructor because the process test opens a different window, from
    /// the More panel.
    /// </summary>
    private static void Open()
    {
        TestSupport.Click(BUILDS + "ProductionCenter");
        TestSupport.Click(BUILDS + "ProductionCenter/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    [Fact]
    public void AWorkshopUpgradesInTheQueueWhichAFreeSpeedUpEnds()
    {
        Open();
        Assert.Equal("Sawmill", TestSupport.Text(CARDS + "item1/Background/Title"));
        Assert.Equal("[000000]Output\n360/hour", TestSupport.Text(CARDS + "item1/Background/Output"));
        // the wall is whole, so its repair view hides
        TestSupport.Frames(() => !Engine.Find(SHOP + "Center/CityWallDestory").activeSelf);

        TestSupport.Click(CARDS + "item1");
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        // The check waits for exactly Lv.1 because the card shows before the upgrade's reply
        // updates it. The output then goes from 360 to 720 per hour.
        Assert.Equal("[000000]Lv.1", TestSupport.Text(CARDS + "item1/Background/Level", "[000000]Lv.1"));
        Assert.Equal("[000000]Output\n720/hour", TestSupport.Text(CARDS + "item1/Background/Output"));
        Assert.Equal("Sawmill Lv.1", TestSupport.Text(SHOP + "Bottom/ProgressBar/Title"));

        // under five minutes left: the speed-up is free
        Assert.Equal("Free", TestSupport.Text(SHOP + "Bottom/ProgressBar/SpeedUp/Label"));
        TestSupport.Click(SHOP + "Bottom/ProgressBar/SpeedUp");
        // nothing left: the bar gives way to the tips (a reward is ready)
        Assert.Equal("A reward is ready: tap its workshop to collect it.", TestSupport.Text(SHOP + "Bottom/Tips"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARewardIsCollectedAndAWorkshopCantPassTheControlCenter()
    {
        Open();
        Assert.Equal("Granary Works", TestSupport.Text(CARDS + "item0/Background/Title"));
        // With a reward ready, the first click on the card collects it and shows the toast. Only
        // the second click opens the upgrade popup.
        TestSupport.Click(CARDS + "item0");
        Assert.Equal("Collected\nGrain+1000", TestSupport.Text("Index/TextAlert/Label1"));

        TestSupport.Click(CARDS + "item0");
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        Assert.Equal("A workshop can't be higher than the control center.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void TheControlCenterCantPassTheWorkshopBuilding()
    {
        Open();
        Assert.Equal("Control Center", TestSupport.Text(CARDS + "item2/Background/Title"));
        TestSupport.Click(CARDS + "item2");
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        Assert.Equal("The control center can't be higher than the Workshop building.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void TheProcessLeviesOnceUntilItsCooldownAndListsTheFreeActions()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/Process");
        string collect = "Index/City/ModulePanel/Process/TabView0/All/";
        TestSupport.Click(collect + "zhao");
        Assert.Equal("The levy brought new soldiers!", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The counter reads 7/8 after one levy. Clicking again before the cooldown only brings the
        // refusal toast.
        Assert.Equal("[ffffff]7/8[-]", TestSupport.Text(collect + "zhao/leave"));
        TestSupport.Click(collect + "zhao");
        // The expected-text wait is needed because this toast uses the same path as the levy's,
        // whose message may still be showing.
        Assert.Equal("The next levy isn't ready yet.", TestSupport.Text("Index/LabelAlert(Clone)/label", "The next levy isn't ready yet."));

        // The toggle of item2 switches the Process window to TabView2, whose second row's level
        // counter is read.
        TestSupport.Click("Index/City/ModulePanel/Process/TabView/listContent/item2/mToggle");
        Assert.Equal("[ffffff]2/3[-]", TestSupport.Text("Index/City/ModulePanel/Process/TabView2/BuildScrollView/ListContent/item1/Level/num"));
        Assert.Empty(Engine.Exceptions);
    }
}
