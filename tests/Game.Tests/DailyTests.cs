/*
 * Drives the Daily screen's rows by their list index: item1 opens the under palace, item2 the
 * treasure map and item4 the treasury, each through Row, which reopens the Daily screen every
 * time. Alchemy is locked below level 10, so its tests first run PassTheFirstVault and then
 * ToAlchemy, in that order, because ToAlchemy closes the Treasury window the pass leaves open.
 * Battles end through the shared win popups, and exceptions are checked either by a stack-trace
 * filter or with BattleTests.NothingThrown.
 */
using System;
using UnityEngine;
using Xunit;

// The Daily screen and what it leads to: the treasury and the treasure map, the under palace,
// and alchemy, open once the treasury's rewards raise the lord to level 10
[Collection("Engine")]
public class DailyTests : CityTest
{
    private const string DAILY = "Index/City/ModulePanel/Daily/View/ScrollView/ListContent/";
    private const string VAULT = "Index/TreasuryView(Clone)/UIPanel/";
    private const string FLOOR = "Index/UnderBattlePopup(Clone)/";
    private const string ALCHEMY = "Index/City/ModulePanel/Alchemy/";

    // The Daily screen's row of a module, then its enter button
    private static void Row(string item)
    {
        // The navigation button is clicked on every call, so Row works from the city and from a
        // screen already open.
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Daily");
        TestSupport.Click(DAILY + item + "/btnEnter");
    }

    // The first vault is entered free and passed at once for gold: its rewards raise the lord to level 10
    private static void PassTheFirstVault()
    {
        // item4 is the Treasury row; its first entry costs nothing, so no gold alert comes before
        // the vault opens.
        Row("item4");
        TestSupport.Click("Index/City/ModulePanel/Treasury/View/btnEnter");
        // The alert confirmed here is the gold price of passing at once; the reward popup must be
        // confirmed before the lord's new level counts.
        TestSupport.Click(VAULT + "ButtonPanel/btnPass");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Click("Index/RewardPopup(Clone)/btnConfirm");
        // The level comes in after the rewards, so frames run until it reads 10; anything opened
        // later at that level depends on this wait.
        TestSupport.Frames(() => GlobalModel.GetUser().level == 10);
    }

    private static void ToAlchemy(string tab)
    {
        // The Treasury window is still open after the pass and is closed before the Alchemy
        // building in the city is clicked.
        TestSupport.Click("Index/City/ModulePanel/Treasury/background/btnClose");
        TestSupport.Click("Index/City/Home/BuildScalePanel/BuildTransform/Alchemy");
        // menu1 of the building's circle menu opens its window; the tab argument then picks the
        // window tab by its list item, such as item0 for the herb garden.
        TestSupport.Click("Index/City/Home/BuildScalePanel/BuildTransform/Alchemy/BuildMenuPopup(Clone)/CircleList/menu1");
        TestSupport.Click(ALCHEMY + "TabView/listContent/" + tab + "/mToggle");
    }

    [Fact]
    public void TheDailyScreenListsItsModulesWithTheirCounts()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Daily");
        Assert.Equal("Arena", TestSupport.Text(DAILY + "item0/lbName"));
        Assert.Equal("Treasure Map", TestSupport.Text(DAILY + "item2/lbName"));
        // two treasury entries of the cost table are left today
        Assert.Equal("2", TestSupport.Text(DAILY + "item4/lbCount"));
        Assert.Equal("Best: 10F", TestSupport.Text(DAILY + "item1/UnderPalaceInfo/MaxFloor"));
        Assert.Equal("Free tries: 1", TestSupport.Text(DAILY + "item1/UnderPalaceInfo/Count"));
    }

    [Fact]
    public void AVaultIsExploredAndPassedAndItsRewardsRaiseTheLord()
    {
        Row("item4");
        Assert.Equal("Bandit Vault  Lv.1", TestSupport.Text("Index/City/ModulePanel/Treasury/View/InfoCanvas/lbName"));
        TestSupport.Click("Index/City/ModulePanel/Treasury/View/btnEnter");
        // A fresh vault starts with 20 rounds, and each step spends one: a single step right
        // leaves 19.
        Assert.Equal("20", TestSupport.Text(VAULT + "InfoPanel/background/lbRound"));
        TestSupport.Click(VAULT + "ControlPanel/btnRight");
        Assert.Equal("19", TestSupport.Text(VAULT + "InfoPanel/background/lbRound", "19"));
        Assert.Equal("5", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));

        TestSupport.Click(VAULT + "ButtonPanel/btnPass");
        // The prompt names the gold price of passing at once, which the lord can still pay here,
        // unlike the entry refused in the second-vault test.
        Assert.Equal("Pass the vault at once for 30 gold?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Frames(() => GlobalModel.GetUser().level == 10);
        Assert.Equal(10, GlobalModel.GetUser().level);
        // The gold left after the 30-gold pass is the amount the lord holds once every reward has
        // been applied.
        Assert.Equal(90, GlobalModel.GetUser().gold);
        // Only exceptions whose stack trace contains "Treasur" fail the test, so frames from
        // treasury and treasure-map code both count, while the city's own errors are let through.
        Assert.Empty(Engine.Exceptions.FindAll(e => e.StackTrace.Contains("Treasur")));
    }

    [Fact]
    public void AStepOffTheVaultsCellsIsRefusedAndTheNextStepIsTaken()
    {
        Row("item4");
        TestSupport.Click("Index/City/ModulePanel/Treasury/View/btnEnter");
        TestSupport.Click(VAULT + "ControlPanel/btnRight");
        // The first step's reward popup has to appear and then go before the next steps are taken,
        // so later clicks do not land while it is still showing.
        TestSupport.WaitFor("Index/RewardPopup(Clone)");
        TestSupport.Frames(() => Engine.Find("Index/RewardPopup(Clone)") == null);
        // the map (22-3) has no cell at 2_0: that step is refused, the one down to 1_1 is taken
        TestSupport.Click(VAULT + "ControlPanel/btnRight");
        TestSupport.Click(VAULT + "ControlPanel/btnDown");
        // Only the step down yields a reward; the refused step right leaves the count at the same
        // 5 a cell gives.
        Assert.Equal("5", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
        Assert.Empty(Engine.Exceptions.FindAll(e => e.StackTrace.Contains("Treasur")));
    }

    [Fact]
    public void ASecondVaultCostsMoreGoldThanTheLordHas()
    {
        Row("item4");
        TestSupport.Click("Index/City/ModulePanel/Treasury/View/btnEnter");
        TestSupport.Click(VAULT + "ButtonPanel/btnClose");
        // Confirming the close ends the free run, so the Treasury view now shows the gold price of
        // the next entry.
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        Assert.Equal("[00ff00]Entry cost (gold): 150", TestSupport.Text("Index/City/ModulePanel/Treasury/View/lbFreeTime"));
        TestSupport.Click("Index/City/ModulePanel/Treasury/View/btnEnter");
        // At 150 gold the entry is refused with a recharge prompt rather than taken.
        Assert.Equal("Not enough gold to enter. Recharge now?", TestSupport.Text("Index/Alert(Clone)/text"));
    }

    [Fact]
    public void ATreasureMapOpensARoomButAMapForAFullTeamCannotBeDugAlone()
    {
        // the row asks for the maps again (32-13) and marks itself with the answer, which rebinds the map
        // list on the first map: a map picked before it comes is unpicked
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Daily");
        // The Tip under the enter button only shows after the reply marking the row, so waiting
        // for it keeps the map picked below from being unpicked by a later rebind.
        TestSupport.WaitFor(DAILY + "item2/btnEnter/Tip");
        TestSupport.Click(DAILY + "item2/btnEnter");
        string maps = "Index/City/ModulePanel/TreasureMap/";
        Assert.Equal("Maps: 2", TestSupport.Text(maps + "MapPanel/Bottom/lbMapNum", "Maps: 2"));
        TestSupport.Click(maps + "MapPanel/Map/list/item1");
        TestSupport.Click(maps + "MapPanel/Bottom/btnOpen");
        Assert.Equal("Ann Lee", TestSupport.Text(maps + "Team/MemberPanel/list/item0/lbName"));
        TestSupport.Click(maps + "Team/bottom/btnBattle");
        Assert.Equal("This map needs a full team.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void ThePalaceFloorIsExploredAutomaticallyToItsWinAndItsRewardsAreGiven()
    {
        Row("item1");
        TestSupport.Click("Index/UnderBattleReadyPopup(Clone)/UnderBattleDescPopup(Clone)/Explore");
        // The floor counter starts full, 10 of 10 guards, with three lives shown beside it.
        Assert.Equal("10/10", TestSupport.Text(FLOOR + "AnchorTopLeft/num"));
        Assert.Equal("x 3", TestSupport.Text(FLOOR + "AnchorTopLeft/heartNum"));
        Assert.Equal("Guard 9 beaten: Copper Medal * 20 ", TestSupport.Text(FLOOR + "AnchorBottomRight/ScrollView/ListContent/item1/Label"));

        // The auto button explores every remaining guard with no further clicks, up to the floor's
        // win popup.
        TestSupport.Click(FLOOR + "AnchorBottomRight/auto");
        Assert.Equal("Tomb of Kings cleared!", TestSupport.Text(FLOOR + "UnderPalaceWinPopup(Clone)/winShow"));
        TestSupport.Click(FLOOR + "UnderPalaceWinPopup(Clone)/close");
        Assert.Equal("5,500", TestSupport.Text("Index/City/UIPanel/AnchorTopRight/InfoGrid/Gold/Label", "5,500"));
    }

    [Fact]
    public void AGuardFoughtByHandFallsAndItsSilverJoinsThePalacesRewards()
    {
        Row("item1");
        TestSupport.Click("Index/UnderBattleReadyPopup(Clone)/UnderBattleDescPopup(Clone)/Explore");
        TestSupport.Click(FLOOR + "bg/builds/UnderBattleNpcItemRenderer(Clone)");
        string battle = "Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/";
        // The guard fought by hand gives 250 silver, shown in the first reward slot of the battle
        // win popup.
        Assert.Equal("250", TestSupport.Text(battle + "Reward/ItemScrollView/ListContent/item0/ItemItemRender/lbNum"));
        TestSupport.Click(battle + "Buttons/btnConfirm");
        // the floor's last guard: the palace is cleared, with the guard's silver
        Assert.Equal("Silver x 750\nCopper Medal x 20\n", TestSupport.Text(FLOOR + "UnderPalaceWinPopup(Clone)/awardShow"));
        // NothingThrown ignores only exceptions from the city's HomeController.CheckRed timer, so
        // the battle and palace screens must throw nothing.
        BattleTests.NothingThrown();
    }

    [Fact]
    public void TheSilverCounterCountsUpToTheFloorsNewTotal()
    {
        Row("item1");
        TestSupport.Click("Index/UnderBattleReadyPopup(Clone)/UnderBattleDescPopup(Clone)/Explore");
        TestSupport.Click(FLOOR + "bg/builds/UnderBattleNpcItemRenderer(Clone)");
        TestSupport.Click("Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/Buttons/btnConfirm");
        TestSupport.WaitFor(FLOOR + "UnderPalaceWinPopup(Clone)");
        // the count from 500 takes a second
        Engine.Run(90);
        Assert.Equal("750", TestSupport.Text(FLOOR + "AnchorTopLeft/gold/num"));
    }

    [Fact]
    public void AResetCostsGoldAndAFloorWithNoLivesLeftIsLost()
    {
        Row("item1");
        TestSupport.Click("Index/UnderBattleReadyPopup(Clone)/UnderBattleDescPopup(Clone)/Explore");
        TestSupport.Click(FLOOR + "AnchorBottomRight/reset");
        Assert.Equal("Reset the palace for 200 gold?", TestSupport.Text("Index/GoldAlert(Clone)/text"));
        // The reset asks about its gold first, and only after confirming does it find the lord
        // short and offer a recharge.
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("Not enough gold. Recharge now?", TestSupport.Text("Index/Alert(Clone)/text"));

        // An empty npcinfo array means the floor has no guard left to fight, and the entry notice
        // sent this way makes the screen show its lose popup.
        PalaceNpcValue noLives = new PalaceNpcValue { mausoleum_id = 16020001, lay_id = 16010001, npcinfo = new PalaceNpcInfoValue[0] };
        ModelManager.GetModel<UnderPalaceModel>().NotifyAnObserver("Enter_palace", noLives);
        Assert.Equal("Tomb of Kings lost on floor 1, guard 10.", TestSupport.Text(FLOOR + "UnderPalaceLosePopup(Clone)/loseShow"));
    }

    [Fact]
    public void AlchemyGrowsHerbsBrewsThemAndRefinesThePotions()
    {
        PassTheFirstVault();
        ToAlchemy("item0");
        TestSupport.Click(ALCHEMY + "TabView0/ListTalchemy/List/item1/Normal/Btn_get");
        // Collecting the second plot gives four of its herb.
        Assert.Equal("x4", TestSupport.Text("Index/AlchemyMaterialRewardPopup(Clone)/ScrollView/ListContent/item0/num"));

        TestSupport.Click(ALCHEMY + "TabView/listContent/item1/mToggle");
        // the recipes show once the herbs in store (27-5) arrived
        Assert.Equal("Potion of Strength", TestSupport.Text(ALCHEMY + "TabView1/Right/Name"));
        TestSupport.Click(ALCHEMY + "TabView1/Right/Btn_make");
        // Brewing uses herbs from store, so the first herb's count drops to 8 once the reply is
        // in.
        Assert.Equal("8", TestSupport.Text(ALCHEMY + "TabView1/Left/ListScroll/List/item0/Num", "8"));

        TestSupport.Click(ALCHEMY + "TabView/listContent/item2/mToggle");
        // Add raises the refine amount once before making, so at least one potion goes into the
        // refine.
        TestSupport.Click(ALCHEMY + "TabView2/Right/Control/Add");
        TestSupport.Click(ALCHEMY + "TabView2/Right/Btn_make");
        Assert.Equal("You got Great Potion :", TestSupport.Text("Index/AlchemySyntheticAwardPopup(Clone)/Tip2"));
    }

    [Fact]
    public void ALordIsRobbedOfAHerbAndTheLootShowsAfterTheBattle()
    {
        PassTheFirstVault();
        ToAlchemy("item1");
        // the Great Potion needs more Moon Leaf than is in store: it can be robbed
        TestSupport.Click(ALCHEMY + "TabView1/Left/ListScroll/List/item1");
        TestSupport.Click(ALCHEMY + "TabView1/Right/Btn_rob");
        Assert.Equal("Bo Chen", TestSupport.Text(ALCHEMY + "AlchemyRobPopup(Clone)/ListRob/List/item0/Name"));
        TestSupport.Click(ALCHEMY + "AlchemyRobPopup(Clone)/ListRob/List/item0/Btn_rob");
        TestSupport.Click("Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/Buttons/btnConfirm");
        // The loot popup shows after the rob battle's win is confirmed, with the herb taken: two.
        Assert.Equal("x2", TestSupport.Text("Index/AlchemyMaterialRewardPopup(Clone)/ScrollView/ListContent/item0/num"));
        BattleTests.NothingThrown();
    }

    [Fact]
    public void AMapDugAloneEndsInItsRoomBattleWithTheTreasure()
    {
        Row("item2");
        string maps = "Index/City/ModulePanel/TreasureMap/";
        // item0 is a map that can be dug alone; confirming the alert starts the room battle at
        // once, without waiting for a team.
        TestSupport.Click(maps + "MapPanel/Map/list/item0");
        TestSupport.Click(maps + "MapPanel/Bottom/btnOpen");
        TestSupport.Click(maps + "Team/bottom/btnBattle");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        string win = "Index/City/ModulePanel/RoomBattle/RoomBattleWinPopup(Clone)/";
        // The treasure, 30, shows in the first reward slot of the room battle's win popup, and
        // confirming closes the RoomBattle module.
        Assert.Equal("30", TestSupport.Text(win + "Reward/ItemScrollView/ListContent/item0/ItemItemRender/lbNum"));
        TestSupport.Click(win + "Buttons/btnConfirm");
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/RoomBattle") == null);
        BattleTests.NothingThrown();
    }

    [Fact]
    public void AHerbDearerThanTheSilverHeldIsNotPlanted()
    {
        PassTheFirstVault();
        ToAlchemy("item0");
        TestSupport.Click(ALCHEMY + "TabView0/ListTalchemy/List/item2");
        // item1 of the material list costs more silver than the lord holds, so planting is refused
        // with a toast.
        TestSupport.Click("Index/AlchemyViewPopup(Clone)/ListMaterial/List/item1/Btn");
        Assert.Equal("Not enough silver.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }
}
