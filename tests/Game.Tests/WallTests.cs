using System;
using UnityEngine;
using Xunit;

// The city wall: its defence teams, refuge, state and the allies defending it.
[Collection("Engine")]
public class WallTests : CityTest
{
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";
    private const string WALL = "Index/City/ModulePanel/Wall/";

    /// <summary>
    /// This runs after CityTest's constructor, so the city's buildings are already on screen. The
    /// building click opens its circle menu, and menu1 opens the window.
    /// </summary>
    public WallTests()
    {
        TestSupport.Click(BUILDS + "Wall");
        TestSupport.Click(BUILDS + "Wall/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    [Fact]
    public void ATeamIsSetAndAnAllysTroopsAreSentHome()
    {
        TestSupport.Click(WALL + "TabView/listContent/item1/mToggle");
        // team 1 has its hero and soldiers; teams 2 and 3 are marked empty
        Assert.Equal("100", TestSupport.Text(WALL + "TabView1/GroupSelectView/AllSoldierLabel/AllSoldierNum"));
        // An active Red marker on Group2 is how the view shows team 2 as empty.
        Assert.True(Engine.Find(WALL + "TabView1/GroupSelectView/Group2/Red").activeSelf);
        TestSupport.Click(WALL + "TabView1/GroupSelectView/Confirm");
        Assert.Equal("The defence is set.", TestSupport.Text("Index/LabelAlert(Clone)/label"));

        TestSupport.Click(WALL + "TabView/listContent/item4/mToggle");
        string ally = WALL + "TabView4/";
        Assert.Equal("Bob Stone\nLv.12", TestSupport.Text(ally + "mLbNameLevel"));
        Assert.Equal("Marcus", TestSupport.Text(ally + "mHeroList/item0/HeroItemRender/Name"));
        TestSupport.Click(ally + "mFriendDefendView/btnReturn");
        // The expected-text wait is needed because this toast uses the same path as the defence
        // confirmation. A plain Text could still return that earlier message.
        Assert.Equal("The ally's troops went home.", TestSupport.Text("Index/LabelAlert(Clone)/label", "The ally's troops went home."));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDefenceTabShowsTheFirstTeamsSavedShares()
    {
        TestSupport.Click(WALL + "TabView/listContent/item1/mToggle");
        // team 1 keeps 40/30/20/10 (34-1); teams 2 and 3, saved with no soldiers, leave them alone
        string rows = WALL + "TabView1/SoldierSelectView/ScrollView/Grid/WallExpeditionRender";
        // The bare row name is the first render, and [1] and [3] are the second and fourth. The
        // first read waits for 40 % because the row can show before its share is filled in.
        Assert.Equal("40 %", TestSupport.Text(rows + "/Count/Label", "40 %"));
        Assert.Equal("30 %", TestSupport.Text(rows + "[1]/Count/Label"));
        Assert.Equal("10 %", TestSupport.Text(rows + "[3]/Count/Label"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheRefugeTakesOnlyChosenSoldiers()
    {
        TestSupport.Click(WALL + "TabView/listContent/item2/mToggle");
        string refuge = WALL + "TabView2/";
        // the refuge is empty (8-15): its room is the wall's
        Assert.Equal("[00ff00]0/100", TestSupport.Text(refuge + "InfoView/Solider/SoldierNum"));
        TestSupport.Click(refuge + "InfoView/Confirm");
        Assert.Equal("No soldiers to defend with.", TestSupport.Text("Index/LabelAlert(Clone)/label"));

        TestSupport.Click(refuge + "SoldierSelectView/ScrollView/Grid/WallRefugeSoilderRender/Slider/Reduce");
        TestSupport.Click(refuge + "InfoView/RefugeTime1");
        TestSupport.Click(refuge + "InfoView/Confirm");
        Assert.Equal("In the refuge: 100", TestSupport.Text(refuge + "RefugeView/Bg/RefugeNum"));
        // This message comes through TextAlert, which is a different alert path from the
        // LabelAlert toasts.
        Assert.Equal("The soldiers are in the refuge.", TestSupport.Text("Index/TextAlert/Label1"));
    }

    [Fact]
    public void TheStateShowsAWholeWallAndTheDefendersPreviewAndTheWallStopsAtTheTownHallsLevel()
    {
        TestSupport.Click(WALL + "TabView/listContent/item3/mToggle");
        Assert.Equal("1000/1000", TestSupport.Text(WALL + "TabView3/Durability/DurabilityBar/Label"));
        Assert.Equal("The wall is intact.", TestSupport.Text(WALL + "TabView3/WallDesc/IntactLabel"));

        TestSupport.Click(WALL + "TabView/listContent/item1/mToggle");
        Assert.Equal("100", TestSupport.Text(WALL + "TabView1/GroupSelectView/AllSoldierLabel/AllSoldierNum"));
        TestSupport.Click(WALL + "TabView1/GroupSelectView/FastClear");
        Assert.Equal("Marcus", TestSupport.Text(WALL + "WallFriendDetailPopup/Canvas/Detail/Heroes/Grid/Head1/HeroItemRender/Name"));
        // The wall window is hidden so UpgradeInWindow can click the Town building. Each of its
        // rounds opens the window from the menu, upgrades, waits for the window to close and pays
        // gold to speed up the queue.
        ModuleManager.Hide();

        // the Town Hall at Lv.4, the top of its table, and the wall after it: its window at Lv.3 and 4
        // reads xmltwall 4 and 5, and asks for a Town Hall of Lv.5 to go on
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        TestSupport.UpgradeInWindow("Wall", 3);
        // UpgradeInWindow leaves the window closed, so it is opened once more to read the next
        // level's figures.
        TestSupport.Menu("Wall", "menu1");
        Assert.Equal("8,000", TestSupport.Text(WALL + "TabView0/Info/FutureInfo/Effer/TownItemRender(Clone)[1]/num"));
        TestSupport.Click(WALL + "TabView0/Build/btnUpGrade");
        Assert.Equal("[ff0000]Town Hall Lv.5", TestSupport.Text(WALL + "TabView0/UpgradeCost/Condition/Label", "[ff0000]Town Hall Lv.5"));
        Assert.Empty(Engine.Exceptions);
    }
}
