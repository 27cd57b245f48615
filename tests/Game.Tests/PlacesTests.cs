/*
 * Drives the world's places through their UI paths. Each test clicks navigation and building-menu
 * items, then reads labels back, often waiting for a server reply before it asserts. The shared
 * path constants and the More helper build those paths. Several tests also read a model directly,
 * such as the mine list's reference or a manor's saved message, to wait until a refresh has
 * landed. Gold is read from the user panel's Diamond label, while silver sums come from the
 * top-right InfoGrid/Gold label.
 */
using System;
using UnityEngine;
using Xunit;

// Places, the world's cities, mines, the war hall, the farm, force collection and the siege,
// through the program as the Player runs it against the server stand-in.
[Collection("Engine")]
public class PlacesTests : CityTest
{
    /// <summary>
    /// Prefix of the bottom-right anchor that holds both the navigation bar and the More panel, so
    /// a button in either is reached by appending its path.
    /// </summary>
    private const string NAV = "Index/City/UIPanel/AnchorBottomRight/";
    /// <summary>
    /// Prefix of the city's own buildings; a building's menu appears as a BuildMenuPopup clone
    /// under the clicked building, with items named menu0, menu1 and so on.
    /// </summary>
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";
    /// <summary>
    /// The gold count sits under the user panel's Diamond label; silver is read from the top-right
    /// InfoGrid/Gold label instead.
    /// </summary>
    private const string GOLD = "Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label";

    /// <summary>
    /// The MorePanel's buttons can only be clicked after the More navigation button opens the
    /// panel, so the two clicks run in this order; pass a child name of MorePanel such as World or
    /// ForceCollection.
    /// </summary>
    private static void More(string button)
    {
        TestSupport.Click(NAV + "Navigations/More");
        TestSupport.Click(NAV + "MorePanel/" + button);
    }

    [Fact]
    public void ThePlayersDistrictShowsItsManorsAndTheOwnManorBuysProtection()
    {
        TestSupport.Click(NAV + "Navigations/Place");
        string place = "Index/City/Place/BuildScalePanel/BuildTransform/";
        Assert.Equal("[ffff00]Iron Moss[-]\n[ff6060]Bo Chen[-]", TestSupport.Text(place + "Place2/Info/lbName"));
        Assert.Equal("Riverside\n1/3", TestSupport.Text("Index/City/Place/UIPanel/Change/Info"));
        Assert.StartsWith("You defeated Bo Chen, took 300 silver", TestSupport.Text("Index/City/Place/UIPanel/RightPanel/HistoryPanel/Desc/Label"));

        // Place1 is the player's own manor, and menu2 of its build menu opens the protection popup
        // with its gold cost.
        TestSupport.Click(place + "Place1");
        TestSupport.Click(place + "Place1/BuildMenuPopup(Clone)/CircleList/menu2");
        Assert.Equal("Cost: 20 gold", TestSupport.Text("Index/PlaceProtectPopup(Clone)/lbGold"));
        TestSupport.Click("Index/PlaceProtectPopup(Clone)/btnConfirm");
        Assert.Equal("Protection bought.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The gold label drops by the popup's cost of 20, from 100 to 80; it is the same 100 the
        // levy test spends 5 of.
        Assert.Equal("80", TestSupport.Text(GOLD, "80"));
    }

    [Fact]
    public void AFoesManorIsRobbedOfSilverAndAFreeMineTakenInBattle()
    {
        TestSupport.Click(NAV + "Navigations/Place");
        string place = "Index/City/Place/BuildScalePanel/BuildTransform/Place2";
        // the manor's holder, once the district (40-1) came
        Assert.Equal("[ffff00]Iron Moss[-]\n[ff6060]Bo Chen[-]", TestSupport.Text(place + "/Info/lbName", "[ffff00]Iron Moss[-]\n[ff6060]Bo Chen[-]"));
        // Clicking the foe's manor and then its menu3 starts a fight at once, and the win popup
        // lists the 300 silver taken as its first reward.
        TestSupport.Click(place);
        TestSupport.Click(place + "/BuildMenuPopup(Clone)/CircleList/menu3");
        string win = "Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/";
        Assert.Equal("300", TestSupport.Text(win + "Reward/ItemScrollView/ListContent/item0/ItemItemRender/lbNum"));
        TestSupport.Click(win + "Buttons/btnConfirm");
        // Silver rises by the 300 taken, from 5,000 to 5,300.
        Assert.Equal("5,300", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label", "5,300"));
        // The battle module has to be gone before the navigation bar's Mine button is clicked.
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Battle") == null);

        TestSupport.Click(NAV + "Navigations/Mine");
        string mines = "Index/City/Mine/BuildScalePanel/BuildTransform/";
        Assert.Equal("Bo Chen", TestSupport.Text(mines + "Mine2/Info/lbName"));
        // Mine3 has no holder here; the left button of its popup starts the battle that takes it,
        // and the same win popup path then carries the mine reward text.
        TestSupport.Click(mines + "Mine3");
        TestSupport.Click("Index/MineDescPopup(Clone)/View/Buttons/btnLeft");
        Assert.StartsWith("Mine taken!", TestSupport.Text(win + "Reward/lbMineReward"));
        BattleTests.NothingThrown();
    }

    [Fact]
    public void ACityShowsItsBonusAndACityWithNoDataIsNotOpen()
    {
        More("World");
        string world = "Index/City/World/BuildScalePanel/BuildTransform/";
        // the city's holder, once the world's cities (40-6) arrived
        Assert.Equal("Iron Moss\nHillfort", TestSupport.Text(world + "Hillfort/Info/lbName", "Iron Moss\nHillfort"));
        // menu2 of a city's build menu opens its description popup, where the bonus is shown.
        TestSupport.Click(world + "Hillfort");
        TestSupport.Click(world + "Hillfort/BuildMenuPopup(Clone)/CircleList/menu2");
        Assert.Equal("[e02800]Iron Hills[-]\n[320000]Iron output +10%[-]", TestSupport.Text("Index/WorldDescPopup(Clone)/lbBuff"));
        // Marshgate has no data, so clicking it only raises the alert and opens no menu.
        TestSupport.Click(world + "Marshgate");
        Assert.Equal("Not open yet", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void AMineOpensAtItsLevelAndTheOwnMineIsProtectedForGold()
    {
        TestSupport.Click(NAV + "Navigations/Mine");
        string mines = "Index/City/Mine/BuildScalePanel/BuildTransform/";
        Assert.Equal("Bo Chen", TestSupport.Text(mines + "Mine2/Info/lbName"));
        // Mine4 asks for a higher level than the player has, so the click only alerts.
        TestSupport.Click(mines + "Mine4");
        Assert.Equal("Opens at level 5", TestSupport.Text("Index/LabelAlert(Clone)/label"));

        // Mine1 is the player's own mine and starts unprotected; its popup's left button asks for
        // gold through GoldAlert, and Yes pays.
        TestSupport.Click(mines + "Mine1");
        Assert.Equal("#G#  300/h", TestSupport.Text("Index/MineDescPopup(Clone)/View/Descs/Output/lbValue"));
        string popup = "Index/MineDescPopup(Clone)/View/";
        Assert.Equal("No", TestSupport.Text(popup + "Descs/State/lbValue"));
        TestSupport.Click("Index/MineDescPopup(Clone)/View/Buttons/btnLeft");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("80", TestSupport.Text(GOLD, "80"));
        // the mines after the protection (42-1 after 42-4): the own one protected, its time left in green
        Assert.True(TestSupport.WaitFor(mines + "Mine1/Flag").activeSelf);
        TestSupport.Click(mines + "Mine1");
        Assert.Equal("Yes", TestSupport.Text(popup + "Descs/State/lbValue"));
        Assert.StartsWith("[00ff00]", TestSupport.Text(popup + "Descs/Time/lbValue"));
        // With the protection on, the left button that bought it is hidden.
        Assert.False(Engine.Find(popup + "Buttons/btnLeft").activeSelf);
    }

    [Fact]
    public void AMineHeldForHalfAnHourShowsItsOutputPerHour()
    {
        TestSupport.Click(NAV + "Navigations/Mine");
        string change = "Index/City/Mine/UIPanel/Change/";
        // Each Next steps on by one area, so two steps lead from area 1 to area 3 of 5.
        TestSupport.Click(change + "Next");
        Assert.Equal("Riverside\n2/5", TestSupport.Text(change + "Info", "Riverside\n2/5"));
        TestSupport.Click(change + "Next");
        Assert.Equal("Riverside\n3/5", TestSupport.Text(change + "Info", "Riverside\n3/5"));
        // area 3's mines (20003) give 400 grain for 30 minutes held
        TestSupport.Click("Index/City/Mine/BuildScalePanel/BuildTransform/Mine3");
        // Twice the 400 from the comment above: 400 grain in half an hour makes 800 an hour.
        Assert.Equal("#W#  800/h", TestSupport.Text("Index/MineDescPopup(Clone)/View/Descs/Output/lbValue"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AProtectedMinesClosedPopupAsksNothingWhenTheMinesAreRefreshed()
    {
        TestSupport.Click(NAV + "Navigations/Mine");
        string mine = "Index/City/Mine/BuildScalePanel/BuildTransform/Mine1";
        Assert.Equal("Ann Lee", TestSupport.Text(mine + "/Info/lbName"));
        TestSupport.Click(mine);
        TestSupport.Click("Index/MineDescPopup(Clone)/View/Buttons/btnLeft");
        // The array reference is kept before paying, so the wait below ends only when the refresh
        // assigns a new array to farmList.
        FarmlandValue[] shown = ModelManager.GetModel<MineModel>().farmList;
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        // the protection (42-4) refreshes the mines (42-1)
        TestSupport.Frames(() => ModelManager.GetModel<MineModel>().farmList != shown);
        // Once the list is new, no Alert clone may stand: the closed popup does not react to the
        // refresh.
        Assert.Null(Engine.Find("Index/Alert(Clone)"));
    }

    [Fact]
    public void TheWarHallReleasesAPrisonerAndTheFarmShowsItsGrainUpToTheTownHallsLevel()
    {
        TestSupport.Click(BUILDS + "WarHall");
        // menu1 of the War Hall opens its module, and the second tab lists the prisoners.
        TestSupport.Click(BUILDS + "WarHall/BuildMenuPopup(Clone)/CircleList/menu1");
        string hall = "Index/City/ModulePanel/WarHall/";
        TestSupport.Click(hall + "TabView/listContent/item1/mToggle");
        // Two of two cells full shows in green; releasing the first prisoner leaves 1 of 2, shown
        // in red.
        Assert.Equal("Cells: [00ff00]2/2[-]", TestSupport.Text(hall + "TabView1/mLbPrisonLimit"));
        TestSupport.Click(hall + "TabView1/mHeroList/item0");
        TestSupport.Click("Index/PrisonHeroPopup(Clone)/btnRelease");
        Assert.Equal("Cells: [ff0000]1[-]/2", TestSupport.Text(hall + "TabView1/mLbPrisonLimit", "Cells: [ff0000]1[-]/2"));
        // Hide closes the module so that the Farm building behind it can be clicked.
        ModuleManager.Hide();

        TestSupport.Click(BUILDS + "Farm");
        TestSupport.Click(BUILDS + "Farm/BuildMenuPopup(Clone)/CircleList/menu2");
        Assert.Equal("Farm", TestSupport.Text("Index/City/ModulePanel/Farm/TabView/listContent/item0/mName"));
        Assert.Equal("Grain per hour", TestSupport.Text("Index/City/ModulePanel/Farm/TabView0/Info/NowInfo/Effer/TownItemRender(Clone)[1]/typeName"));
        ModuleManager.Hide();

        // the Town Hall at Lv.4, the top of its table, and both after it: their windows at Lv.3 and 4 read
        // levels 4 and 5 of xmltwarhall and xmltfarm (the farm's upgrade asks for no building)
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        TestSupport.UpgradeInWindow("WarHall", 3);
        TestSupport.UpgradeInWindow("Farm", 3, "menu2");
        // Reopening the farm after its upgrade shows the next level's grain under FutureInfo.
        TestSupport.Menu("Farm", "menu2");
        Assert.Equal("5,760/h", TestSupport.Text("Index/City/ModulePanel/Farm/TabView0/Info/FutureInfo/Effer/TownItemRender(Clone)[1]/num"));
        ModuleManager.Hide();
        TestSupport.Menu("WarHall", "menu1");
        // The War Hall's third future effect reads 5 at its next level.
        Assert.Equal("5", TestSupport.Text(hall + "TabView0/Info/FutureInfo/Effer/TownItemRender(Clone)[2]/num"));
        TestSupport.Click(hall + "TabView0/Build/btnUpGrade");
        // The condition for that upgrade asks for a Town Hall at Lv.5, beyond its table's top of
        // Lv.4, and shows it in red.
        Assert.Equal("[ff0000]Town Hall Lv.5", TestSupport.Text(hall + "TabView0/UpgradeCost/Condition/Label", "[ff0000]Town Hall Lv.5"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AScoutFillsTheEmptyCaptivePlaceWithAHeroTakenSince()
    {
        // TabView2 of the War Hall lists the player's heroes held by others, and its third row
        // starts empty.
        TestSupport.Menu("WarHall", "menu1");
        string list = "Index/City/ModulePanel/WarHall/TabView2/mHeroList/";
        TestSupport.Click("Index/City/ModulePanel/WarHall/TabView/listContent/item2/mToggle");
        Assert.Equal("No hero of yours is held.", TestSupport.Text(list + "item2/mObjLbNone", "No hero of yours is held."));
        // The first row's scout button asks for confirmation through Alert before the request goes
        // out.
        TestSupport.Click(list + "item0/mBtnSnoop");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        // the scout's reply (3-15) holds a third captive: the place that was empty shows him
        Assert.Equal("Held by Rowan Fell", TestSupport.Text(list + "item2/mLbEnemy", "Held by Rowan Fell"));
        Assert.True(TestSupport.WaitFor(list + "item2/mLbEnemy").activeInHierarchy);
        // Once the third captive is shown, the row's empty label is hidden.
        Assert.False(Engine.Find(list + "item2/mObjLbNone").activeSelf);
    }

    [Fact]
    public void TheWarHallsUpgradeIsSpedUpForGoldAfterItsCaptivesWereSeen()
    {
        // The Town Hall's window is opened and SpeedUp runs on it before the War Hall's upgrade
        // starts.
        TestSupport.Menu("Town", "menu0");
        TestSupport.SpeedUp("Town");
        string hall = "Index/City/ModulePanel/WarHall/";
        TestSupport.Menu("WarHall", "menu1");
        TestSupport.WaitFor(hall + "TabView0/Info/NowInfo/level");
        TestSupport.Click(hall + "TabView0/Build/btnUpGrade");
        TestSupport.Click(hall + "TabView0/UpgradeCost/UpgradeBtn");
        // Starting the upgrade closes the War Hall module, so it is reopened on the captives' tab
        // before the speed-up.
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/WarHall") == null);
        TestSupport.Menu("WarHall", "menu1");
        TestSupport.Click(hall + "TabView/listContent/item2/mToggle");
        Assert.Equal("Held by Max Hale", TestSupport.Text(hall + "TabView2/mHeroList/item0/mLbEnemy"));
        // back on the building's tab, its upgrade is sped up through the speed-up popup, for gold: the
        // captives' tab, which scouts nothing, hears it too
        TestSupport.Click(hall + "TabView/listContent/item0/mToggle");
        // btnClear opens the speed-up popup; its gem button asks for gold through GoldAlert, and
        // Yes finishes the build at Lv.2.
        TestSupport.Click(hall + "TabView0/Build/btnClear");
        TestSupport.Click("Index/FastPopup(Clone)/mGemClear/btnGem");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("Lv.2", TestSupport.Text(BUILDS + "WarHall/Info/lbLevel", "Lv.2"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALevyRaisesTheDaysCountAndTenLeviesAskForGold()
    {
        More("ForceCollection");
        string levy = "Index/City/ModulePanel/ForceCollection/";
        // The first levy of the day costs 5; after it the price reads 10, the first term of the
        // ten-levy sum below.
        Assert.Equal("5", TestSupport.Text(levy + "ButtonOnce/LabelNum"));
        TestSupport.Click(levy + "ButtonOnce");
        Assert.Equal("Levies today: 1", TestSupport.Text(levy + "LabelCollectionNumber", "Levies today: 1"));
        Assert.Equal("10", TestSupport.Text(levy + "ButtonOnce/LabelNum"));
        // the gold the server pushed with the reply: 5 spent
        Assert.Equal("95", TestSupport.Text(levy + "LabelDiamond", "95"));

        // ten levies cost 10+15+20+30x7 = 255 gold, more than the player has (asked once the levy's second is over)
        Engine.Run(61);
        // A cost of 255 against the 95 gold left brings up the recharge prompt.
        TestSupport.Click(levy + "ButtonTenTimes");
        Assert.Equal("Not enough gold. Buy gold now?", TestSupport.Text("Index/Alert(Clone)/text"));
    }

    [Fact]
    public void TheExpeditionsSiegeFallsToShotsAboveTheBottomOfTheScreenAndOpensTheNextStage()
    {
        string map = "Index/City/Expedition/";
        TestSupport.Click("Index/City/UIPanel/AnchorBottomLeft/Expedition");
        // build4's stage opens the fight popup, and its fight button enters the siege at the full
        // 30 HP.
        TestSupport.Click(map + "BackGround/builds/build4/Build");
        TestSupport.Click(map + "ExpeditionPopup/Btn_fight");
        string siege = "Index/Siege/";
        Assert.Equal("30/30", TestSupport.Text(siege + "HP"));
        // a tap in the bottom sixth of the screen fires a shot that does no damage
        Engine.Tap(640, 50);
        Engine.Run(30);
        Assert.Equal("30/30", TestSupport.Text(siege + "HP"));
        // Three taps higher on the screen, each followed by Engine.Run(30), take the target from
        // 30 HP to 0.
        for (int i = 0; i < 3; i++)
        {
            Engine.Tap(640, 400);
            Engine.Run(30);
        }
        Assert.Equal("0/30", TestSupport.Text(siege + "HP", "0/30"));
        // The win popup's first reward is the 500 silver credited below.
        Assert.Equal("500", TestSupport.Text(siege + "BattleWinPopup(Clone)/Reward/ItemScrollView/ListContent/item0/ItemItemRender/lbNum"));
        // the win (4-4) opens the next stage
        TestSupport.Click(siege + "BattleWinPopup(Clone)/Buttons/btnConfirm");
        // The next stage shows as an animated build under build5.
        Assert.NotNull(TestSupport.WaitFor(map + "BackGround/builds/build5/BuildAnimate(Clone)"));
        // and credits its silver (100-101): the 5,000 of 1-2 and the 500
        Assert.Equal("5,500", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label", "5,500"));
        BattleTests.NothingThrown();
    }

    [Fact]
    public void TheOwnManorsMessageIsAskedForAndSaved()
    {
        TestSupport.Click(NAV + "Navigations/Place");
        string place = "Index/City/Place/BuildScalePanel/BuildTransform/Place1";
        // the own manor, once the district (40-1) came
        Assert.Equal("[ffffff]Ann Lee[-]", TestSupport.Text(place + "/Info/lbName", "[ffffff]Ann Lee[-]"));
        // menu1 of the own manor opens an input alert; confirming it empty only alerts and saves
        // nothing.
        TestSupport.Click(place);
        TestSupport.Click(place + "/BuildMenuPopup(Clone)/CircleList/menu1");
        TestSupport.Click("Index/InputAlert(Clone)/Confirm");
        Assert.Equal("Please enter something.", TestSupport.Text("Index/LabelAlert(Clone)/label"));

        // the menu closes before it opens again
        TestSupport.Frames(() => Engine.Find(place + "/BuildMenuPopup(Clone)") == null);
        TestSupport.Click(place);
        TestSupport.Click(place + "/BuildMenuPopup(Clone)/CircleList/menu1");
        // The second try types the message before Confirm.
        TestSupport.Type("Index/InputAlert(Clone)/Input", "Come visit");
        TestSupport.Click("Index/InputAlert(Clone)/Confirm");
        Assert.Equal("Message saved.", TestSupport.Text("Index/LabelAlert(Clone)/label", "Message saved."));
        // the district comes again (40-1) with the manor's message, and the menu closes
        TestSupport.Frames(() => ModelManager.GetModel<PlaceModel>().placeList[0].place_words == "Come visit"
            && Engine.Find(place + "/BuildMenuPopup(Clone)") == null);
        // menu0 opens the manor's description popup, whose bottom label quotes the saved message.
        TestSupport.Click(place);
        TestSupport.Click(place + "/BuildMenuPopup(Clone)/CircleList/menu0");
        Assert.Equal("Message: Come visit", TestSupport.Text("Index/PlaceDescPopup(Clone)/View/Bottom/Label"));
    }
}
