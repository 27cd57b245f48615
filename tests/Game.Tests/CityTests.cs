using System;
using UnityEngine;
using Xunit;

// The city: its navigation buttons, the building menus and what they do, through the program
// as the Player runs it against the server stand-in.
[Collection("Engine")]
public class CityTests : CityTest
{
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";

    [Fact]
    public void TheNavigationOpensModulesAndAnUpgradeQueuesTheBuildingUntilGoldSpeedsItUp()
    {
        Assert.Empty(Engine.Exceptions);
        // the buttons are named after their modules and show their XmlBuild row's name
        Assert.Equal("Tasks", TestSupport.Text("Index/City/UIPanel/AnchorBottomRight/RNavigations/Task/Label"));
        TestSupport.Click("Index/City/UIPanel/AnchorTopRight/Buttons/Navigations/Shop");
        Assert.Same(TestSupport.WaitFor("Index/City/ModulePanel/Shop"), ModuleManager.Current);
        ModuleManager.Hide();

        TestSupport.Menu("Town", "menu0");
        Assert.Equal("Lv.2", TestSupport.Text(BUILDS + "Town/Info/lbLevel", "Lv.2"));
        Assert.Equal("00:29:59", TestSupport.Text(BUILDS + "Town/TimeBar/Bar/Label", "00:29:59"));

        // 30 minutes left cost 31 gold: asked first, then sped up; the server pushes the gold left
        TestSupport.Click(BUILDS + "Town/TimeBar/btnSub");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("69", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label", "69"));
        TestSupport.Frames(() => Engine.Find(BUILDS + "Town/TimeBar") == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALockedHouseIsBuiltTheHousesAndTheFarmAreCollectedAndTheHouseFollowsTheTownHallToLv4()
    {
        Assert.True(Engine.Find(BUILDS + "House1/Unlock").activeSelf);
        TestSupport.Click(BUILDS + "House1/Unlock");
        TestSupport.Click(BUILDS + "House1/BuildMenuPopup(Clone)/CircleList/menu0");
        Assert.Equal("Lv.1", TestSupport.Text(BUILDS + "House1/Info/lbLevel", "Lv.1"));
        Assert.False(Engine.Find(BUILDS + "House1/Unlock").activeSelf);

        TestSupport.Menu("House", "menu1");
        Assert.Equal("+120", TestSupport.Text("Index/TextAlert/Label1"));
        // the top bar waits for the collection, then shows the silver the server pushed
        Assert.Equal("5,120", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label", "5,120"));
        TestSupport.Menu("Farm", "menu1");
        Assert.Equal(1200, GlobalModel.GetUser().forage);

        // House1's queue sped up (the Town window refuses while one runs), the Town Hall to Lv.4, then the House
        // after it from its menu: at Lv.4 its queue bar, power, store and the lord's prosperity read xmltresidence 4
        TestSupport.SpeedUp("House1");
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        for (int i = 0; i < 3; i++)
        {
            TestSupport.Menu("House", "menu0");
            TestSupport.SpeedUp("House");
        }
        Assert.Equal("Lv.4", TestSupport.Text(BUILDS + "House/Info/lbLevel"));
        Assert.Equal("203,984", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Power/Label", "203,984"));
        TestSupport.Menu("House", "menu1");
        Engine.Run(90);
        TestSupport.Click("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Icon");
        Assert.Equal("280", TestSupport.Text("Index/City/ModulePanel/Town/TabView1/castellanDecs/fangrongNum"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnUpgradeIsRefusedWhileTheTownHallIsTooLowAndTheTownWindowUpgradesItToItsTopAndTheSmithyAfterIt()
    {
        // a building above the player's level: the toast tells its level, and is read for about two seconds
        TestSupport.Click(BUILDS + "Alchemy");
        Assert.Equal("Opens at level 10", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Engine.Run(90);
        Assert.NotNull(Engine.Find("Index/LabelAlert(Clone)"));
        Assert.Null(Engine.Find(BUILDS + "Alchemy/BuildMenuPopup(Clone)"));

        TestSupport.Menu("Smithy", "menu1");
        // the building's tab shows its level once the town's bonuses (10-1) arrived
        Assert.Equal("1", TestSupport.Text("Index/City/ModulePanel/Smithy/TabView0/Info/NowInfo/level"));
        TestSupport.Click("Index/City/ModulePanel/Smithy/TabView0/Build/btnUpGrade");
        string condition = "Index/City/ModulePanel/Smithy/TabView0/UpgradeCost/Condition/Label";
        Assert.Equal("[ff0000]Town Hall Lv.2", TestSupport.Text(condition, "[ff0000]Town Hall Lv.2"));
        TestSupport.Click("Index/City/ModulePanel/Smithy/TabView0/UpgradeCost/UpgradeBtn");
        Assert.Equal("Town Hall level too low.", TestSupport.Text("Index/Alert(Clone)/text"));

        // its Go button opens the Town Hall's window, whose upgrade sends the request
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        Assert.Equal("1", TestSupport.Text("Index/City/ModulePanel/Town/TabView0/Info/NowInfo/level"));
        TestSupport.Click("Index/City/ModulePanel/Town/TabView0/Build/btnUpGrade");
        TestSupport.Click("Index/City/ModulePanel/Town/TabView0/UpgradeCost/UpgradeBtn");
        Assert.Equal("Lv.2", TestSupport.Text(BUILDS + "Town/Info/lbLevel", "Lv.2"));
        Assert.Equal(1, GlobalModel.GetUser().level);

        // sped up, then to Lv.4, the top of its table, whose window still shows the next level (xmltcastle 5)
        TestSupport.SpeedUp("Town");
        TestSupport.UpgradeInWindow("Town", 2, "menu2");
        TestSupport.Menu("Town", "menu2");
        string town = "Index/City/ModulePanel/Town/TabView0/Info/FutureInfo/";
        Assert.Equal("150", TestSupport.Text(town + "Effer/TownItemRender(Clone)[0]/num"));
        ModuleManager.Hide();
        // the Smithy follows it to Lv.4 (its window at Lv.3 and 4 reads xmltsmithy 4 and 5), no further
        TestSupport.UpgradeInWindow("Smithy", 3);
        TestSupport.Menu("Smithy", "menu1");
        Assert.Equal("5", TestSupport.Text("Index/City/ModulePanel/Smithy/TabView0/Info/FutureInfo/level"));
        TestSupport.Click("Index/City/ModulePanel/Smithy/TabView0/Build/btnUpGrade");
        Assert.Equal("[ff0000]Town Hall Lv.5", TestSupport.Text(condition, "[ff0000]Town Hall Lv.5"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePlayersIconShowsTheLordAndTheTownsBonuses()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Icon");
        string lord = "Index/City/ModulePanel/Town/TabView1/";
        Assert.Equal("Ann Lee", TestSupport.Text(lord + "castellanDecs/chengzhu"));
        Assert.Equal("Commoner", TestSupport.Text(lord + "jobDecs/job"));
        Assert.Equal("2", TestSupport.Text(lord + "castellanDecs/rankNum"));

        TestSupport.Click("Index/City/ModulePanel/Town/TabView/listContent/item2/mToggle");
        // the first bonus: the troops the player's level adds (bigmap_expedition_config)
        Assert.Equal("+100", TestSupport.Text("Index/City/ModulePanel/Town/TabView2/ScrollView/Grid/TownAdditionRender/TownAdditionDetailRender/Value"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGrainTheFarmGivesShowsInTheTopBar()
    {
        TestSupport.Menu("Farm", "menu1");
        Assert.Equal("1,200", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Grain/Label", "1,200"));
    }
}

// The god hero offer and the city war tip, which the city shows to a player past his first week
[Collection("Engine")]
public class CityOfferTests : CityTest
{
    private const string TIP = "Index/CityWarTipPopup(Clone)";

    // A server clock at noon of the date
    private static void Today(int year, int month, int day)
    {
        TimeHelper.ticks = new DateTimeOffset(year, month, day, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
    }

    [Fact]
    public void AGodHeroNotYetPaidForIsOfferedOnceTheChargeIsKnown()
    {
        // a player in his second week, out of the guide; the first hero a god hero that 100 gold of
        // charge unlocks, and the server's charge count (2-25) none
        GlobalModel.GetUser().reg_day = 7;
        GlobalModel.GetInstance().isInGuide = false;
        XmlHero hero = XmlModel.GetAll<XmlHero>()[0];
        hero.if_godhero = 1;
        hero.recharge_num = 100;
        ModelManager.GetModel<TavernModel>().GetChargeNumber();
        Assert.Equal("[ffbe07]" + hero.name + "[-]", TestSupport.Text("Index/GodHeroCityPopup(Clone)/Info/Label3"));
    }

    [Fact]
    public void TheWarTipTurnedOffForADayShowsAgainOnTheSameDateAMonthLater()
    {
        GlobalModel.GetUser().reg_day = 7;
        Today(2026, 2, 1);
        CityWarTipPopup.Show();
        TestSupport.Click(TIP + "/Button");
        Today(2026, 2, 1);
        TestSupport.Click(TIP + "/btnClose");
        Assert.Null(Engine.Find(TIP));
        CityWarTipPopup.Show();
        Assert.Null(Engine.Find(TIP));

        // the 1st of March is a Sunday too, a war day
        Today(2026, 3, 1);
        CityWarTipPopup.Show();
        Assert.NotNull(Engine.Find(TIP));
    }
}
