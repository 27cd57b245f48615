/*
 * Drives the expedition map through the UI of a city set up by CityTest. The constructor runs
 * before each test: it presses the city's Expedition button and checks the first chapter's name,
 * so every test starts on that map. The tests click objects by their path under the map and read
 * label texts or ExpeditionModel to check the results. Battles, alerts and toasts appear outside
 * the map path, under ModulePanel/Battle or directly under Index.
 */
using System;
using UnityEngine;
using Xunit;

// The expedition, the map the city's Expedition button swaps in: the chapter reached and its
// stages, a stage fought, its fights bought again, the star boxes and the stars of all chapters, and
// what the stages and chapters refuse.
[Collection("Engine")]
public class ExpeditionTests : CityTest
{
    /// <summary>
    /// Prefix of the map's own objects; the map's popups, such as ExpeditionPopup and
    /// ExpeditionFormationPopup, appear under it as well.
    /// </summary>
    private const string MAP = "Index/City/Expedition/";

    public ExpeditionTests()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomLeft/Expedition");
        Assert.Equal("The Border", TestSupport.Text(MAP + "Bottom/Name"));
    }

    [Fact]
    public void AStageWonGetsItsStarAndOpensTheNextWhichIsLost()
    {
        // The star label holds the current count followed by a slash.
        Assert.Equal("4/", TestSupport.Text(MAP + "Box/Animate/Star/CurNum"));
        TestSupport.Click(MAP + "BackGround/builds/build2/Build");
        Assert.Equal("Pass Fort", TestSupport.Text(MAP + "ExpeditionPopup/Title/Label"));
        Assert.Equal("First win rewards", TestSupport.Text(MAP + "ExpeditionPopup/Bottom/Title"));
        TestSupport.Click(MAP + "ExpeditionPopup/Btn_fight");

        // Skipping ends the battle at once, so the win popup and its rewards can be read straight
        // away.
        TestSupport.Click("Index/City/ModulePanel/Battle/UIPanel/ButtonPanel/btnSkip");
        Assert.Equal("[ffffff]Speed-up 5m[-]", TestSupport.Text("Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/Reward/ItemScrollView/ListContent/item1/lbName"));
        TestSupport.Click("Index/City/ModulePanel/Battle/BattleWinPopup(Clone)/Buttons/btnConfirm");
        // the stage shows its star, and the next stage opens
        TestSupport.Frames(() => Engine.Find(MAP + "BackGround/builds/build2/star").activeSelf);
        Assert.True(Engine.Find(MAP + "BackGround/builds/build2/star").activeSelf);
        // Index 3 of npc_info is the entry of build3, the stage the test fights next; show becomes
        // 1 once build2 is won.
        Assert.Equal(1, ModelManager.GetModel<ExpeditionModel>().mapValue.listVO.npc_info[3].show);

        // the keep is too strong: the battle is lost, and its orders are returned
        TestSupport.Click(MAP + "BackGround/builds/build3/Build");
        TestSupport.Click(MAP + "ExpeditionPopup/Btn_fight");
        // The lose popup reports that the orders spent on the fight are returned.
        Assert.Equal("The orders of this fight are returned.", TestSupport.Text("Index/City/ModulePanel/Battle/BattleLosePopup(Clone)/Lose/lbLose"));
        BattleTests.NothingThrown();
    }

    [Fact]
    public void AHarderLevelAndALaterChapterAreRefused()
    {
        TestSupport.Click(MAP + "BackGround/builds/build2/Build");
        // Choosing the harder level of a stage not yet won on Easy puts up a toast (LabelAlert),
        // not a dialog.
        TestSupport.Click(MAP + "ExpeditionPopup/Toggle/Tab_normal");
        Assert.Equal("Win this stage on Easy first.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // Going to a later chapter is refused with a dialog (Alert), which must be closed before
        // the left button is pressed.
        TestSupport.Click(MAP + "Bottom/Btn_right");
        Assert.Equal("This chapter is not open yet.", TestSupport.Text("Index/Alert(Clone)/text"));

        // the chapter before: all its stages won
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Click(MAP + "Bottom/Btn_left");
        Assert.Equal("The Ford", TestSupport.Text(MAP + "Bottom/Name", "The Ford"));
        // The earlier chapter has every stage won and shows six stars.
        Assert.Equal("6/", TestSupport.Text(MAP + "Box/Animate/Star/CurNum"));
    }

    [Fact]
    public void AStagesFightsAreBoughtAgainForGems()
    {
        TestSupport.Click(MAP + "BackGround/builds/build1/Build");
        // No fights are left today; the 0 is shown in red.
        Assert.Equal("[ff0000]0[-]/3", TestSupport.Text(MAP + "ExpeditionPopup/Top/Cost/Lbl_time"));
        TestSupport.Click(MAP + "ExpeditionPopup/Btn_fight");
        // Fighting with no fights left asks to reset them for gems instead of starting a battle.
        Assert.Equal("Reset today's fights for 50 gems?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        Assert.Equal("Fights reset.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // After the reset the count is back to the full 3.
        Assert.Equal("3/3", TestSupport.Text(MAP + "ExpeditionPopup/Top/Cost/Lbl_time"));
    }

    [Fact]
    public void TheStarsOpenABoxAndTheRewardOfAllChaptersIsNotTradedUpWithoutGems()
    {
        TestSupport.Click(MAP + "Box/Animate/Box1");
        TestSupport.Click("Index/ExpeditionBoxPopup(Clone)/Btn_get");
        Assert.Equal("Box opened", TestSupport.Text("Index/RewardPopup(Clone)/Background/Label"));
        // Clicking the reward popup closes it before the all-chapters star popup is opened.
        TestSupport.Click("Index/RewardPopup(Clone)");

        TestSupport.Click(MAP + "Box/Animate/AllStar");
        Assert.Equal("10/10", TestSupport.Text("Index/ExpeditionAllStarPopup(Clone)/ProgressNum"));
        TestSupport.Click("Index/ExpeditionAllStarPopup(Clone)/Btn_get");
        // Trading the all-chapters reward up needs gems, and the character lacks them, so a
        // purchase offer appears.
        TestSupport.Click("Index/ExpeditionAllStarRevPopup(Clone)/Btn_get");
        Assert.Equal("Not enough gems. Buy gems?", TestSupport.Text("Index/Alert(Clone)/text"));
    }

    [Fact]
    public void AWonStageIsSweptAndItsLastRowShowsTheHeroesExperience()
    {
        TestSupport.Click(MAP + "BackGround/builds/build0/Build");
        TestSupport.Click(MAP + "ExpeditionPopup/Btn_sweep");
        TestSupport.Click("Index/ExpeditionSweepPopup(Clone)/Btn_one");
        // The rows share one name; the bracketed index picks later siblings, so the first row
        // holds the sweep title, [1] the heroes and [2] the closing line.
        string rows = "Index/ExpeditionSweepPopup(Clone)/ListSweep/List/ExpeditionSweepItemRenderer(Clone)";
        Assert.Equal("Sweep 1", TestSupport.Text(rows + "/Normal/Title"));
        Assert.Equal("Marcus", TestSupport.Text(rows + "[1]/Heroes/HeroExpItemRender/HeroItemRender/Name"));
        Assert.Equal("Sweep finished", TestSupport.Text(rows + "[2]/End"));
        BattleTests.NothingThrown();
    }

    [Fact]
    public void AStagesFormationShowsTheEnemyWhosePlacesATapLeavesAlone()
    {
        TestSupport.Click(MAP + "BackGround/builds/build2/Build");
        TestSupport.Click(MAP + "ExpeditionPopup/Top/Formation");
        string enemy = MAP + "ExpeditionFormationPopup(Clone)/Right/";
        Assert.Equal("300", TestSupport.Text(enemy + "Lbl_power"));
        // an enemy's place, then an empty one
        TestSupport.Click(enemy + "Formationgroup/FormationItem2");
        // Tapping either an enemy's place or an empty place must not move anything or throw.
        TestSupport.Click(enemy + "Formationgroup/FormationItem1");
        BattleTests.NothingThrown();
    }
}
