using System;
using UnityEngine;
using Xunit;

// The council hall: its business, military, world soldiers and formation tabs, whose
// researches share one queue, through the program against the server stand-in.
[Collection("Engine")]
public class CouncilHallTests : CityTest
{
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";
    private const string HALL = "Index/City/ModulePanel/Meeting/";

    public CouncilHallTests()
    {
        TestSupport.Click(BUILDS + "Meeting");
        TestSupport.Click(BUILDS + "Meeting/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    [Fact]
    public void AResearchFillsTheQueueSoAnotherIsRefused()
    {
        TestSupport.Click(HALL + "TabView/listContent/item1/mToggle");
        string list = HALL + "TabView1/ScrollView/ListContent/";
        Assert.Equal("Transport", TestSupport.Text(list + "item0/name"));
        TestSupport.Click(list + "item0");
        Assert.Equal("Lv.1", TestSupport.Text("Index/ProductionUpgradePopup(Clone)/UpgradeDesc/Level2/Label"));
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");

        // the level goes up, the research runs in the queue (600 s less the town's 3% speed), the silver paid
        Assert.Equal("1", TestSupport.Text(list + "item0/level", "1"));
        Assert.Equal("Transport Lv.1", TestSupport.Text(HALL + "MeetingQueueBar(Clone)/ProgressBar/Title"));
        Assert.InRange(MeetingQueueBarController.Time, 570, 583);
        Assert.Equal("4,500", TestSupport.Text(HALL + "BigMapResourceBar(Clone)/Grid/Gold/Label", "4,500"));

        TestSupport.Click(list + "item1");
        Assert.Equal("The research queue is busy.", TestSupport.Text("Index/Alert(Clone)/text"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATechnologyAtItsLastLevelIsNotOfferedNorTheHallAboveTheTownHall()
    {
        TestSupport.Click(HALL + "TabView/listContent/item2/mToggle");
        string list = HALL + "TabView2/ScrollView/ListContent/";
        Assert.Equal("Supply", TestSupport.Text(list + "item1/name"));
        TestSupport.Click(list + "item1");
        Assert.Equal("Already at the highest level.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Null(Engine.Find("Index/ProductionUpgradePopup(Clone)"));
        ModuleManager.Hide();

        // the Town Hall at Lv.4, the top of its table, and the hall after it: its window at Lv.3 and 4
        // reads xmltmeeting 4 and 5, and asks for a Town Hall of Lv.5 to go on
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        TestSupport.UpgradeInWindow("Meeting", 3);
        TestSupport.Menu("Meeting", "menu1");
        Assert.Equal("5", TestSupport.Text(HALL + "TabView0/Info/FutureInfo/level"));
        TestSupport.Click(HALL + "TabView0/Build/btnUpGrade");
        Assert.Equal("[ff0000]Town Hall Lv.5", TestSupport.Text(HALL + "TabView0/UpgradeCost/Condition/Label", "[ff0000]Town Hall Lv.5"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMilitaryAndFormationTabsListTheirTechnologies()
    {
        TestSupport.Click(HALL + "TabView/listContent/item3/mToggle");
        Assert.Equal("War Drills", TestSupport.Text(HALL + "TabView3/ScrollView/ListContent/item1/name"));
        TestSupport.Click(HALL + "TabView/listContent/item4/mToggle");
        string list = HALL + "TabView4/ScrollView/ListContent/";
        Assert.Equal("Wedge", TestSupport.Text(list + "item1/name"));
        Assert.Equal("[278527]Line 2[-]", TestSupport.Text(list + "item0/next/next2"));
        TestSupport.Click(list + "item0");
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        Assert.Equal("2", TestSupport.Text(list + "item0/level", "2"));
        Assert.Empty(Engine.Exceptions);
    }

    // the business (Transport Lv.0, then one at Lv.1) and the military (Sharp Blades Lv.1, War Drills Lv.0) tabs
    [Theory]
    [InlineData(1, "Transport", "Transport Lv.1", "1", "1")]
    [InlineData(3, "Sharp Blades", "Sharp Blades Lv.2", "2", "0")]
    public void AnItemPickedWhileAnotherUpgradesLeavesTheUpgradeToTheOther(int tab, string name, string queue, string level0, string level1)
    {
        TestSupport.Click(HALL + "TabView/listContent/item" + tab + "/mToggle");
        string list = HALL + "TabView" + tab + "/ScrollView/ListContent/";
        Assert.Equal(name, TestSupport.Text(list + "item0/name"));
        TestSupport.Click(list + "item0");
        // the second is picked before the reply to the first's upgrade comes in
        GameObject upgrade = TestSupport.WaitFor("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        Engine.Frame();
        UICamera.Notify(upgrade, "OnClick", null);
        UICamera.Notify(Engine.Find(list + "item1"), "OnClick", null);
        Assert.Equal(queue, TestSupport.Text(HALL + "MeetingQueueBar(Clone)/ProgressBar/Title", queue));
        Assert.Equal(level0, TestSupport.Text(list + "item0/level"));
        Assert.Equal(level1, TestSupport.Text(list + "item1/level"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GoldFinishesTheResearchInTheQueue()
    {
        TestSupport.Click(HALL + "TabView/listContent/item1/mToggle");
        string list = HALL + "TabView1/ScrollView/ListContent/";
        Assert.Equal("Transport", TestSupport.Text(list + "item0/name"));
        TestSupport.Click(list + "item0");
        TestSupport.Click("Index/ProductionUpgradePopup(Clone)/UpgradeBtn");
        // more than five minutes left: the speed-up costs gold, asked first
        TestSupport.Click(HALL + "MeetingQueueBar(Clone)/ProgressBar/SpeedUp");
        Assert.Equal("10", TestSupport.Text("Index/FastPopup(Clone)/mLbGemCost"));
        // two seconds on, more than five minutes are still left: gold is still offered
        Engine.Run(120);
        Assert.True(Engine.Find("Index/FastPopup(Clone)/mGemClear/btnGem").activeInHierarchy);
        TestSupport.Click("Index/FastPopup(Clone)/mGemClear/btnGem");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("The queue is free: pick one to research.", TestSupport.Text(HALL + "MeetingQueueBar(Clone)/Tips"));
        Assert.Equal(0, MeetingQueueBarController.Time);
        Assert.Empty(Engine.Exceptions);
    }
}
