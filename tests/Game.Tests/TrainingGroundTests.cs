using System;
using UnityEngine;
using Xunit;

// The training ground and the barracks: conscripting soldiers, the hospital, the levy of
// the building's menu, and advancing a hero, through the program against the server stand-in.
[Collection("Engine")]
public class TrainingGroundTests : CityTest
{
    private const string BUILDS = "Index/City/Home/BuildScalePanel/BuildTransform/";
    /// <summary>
    /// The training ground's window: tab item1 shows TabView1 with the soldier list, and tab item2
    /// shows TabView2 with the hospital.
    /// </summary>
    private const string GROUND = "Index/City/ModulePanel/Training/";
    /// <summary>
    /// The Camp window's third tab (its item2 toggle), where the hero advancement panel lives.
    /// </summary>
    private const string ADVANCE = "Index/City/ModulePanel/Camp/TabView2/";

    [Fact]
    public void SoldiersTrainInTheQueueAndASecondTrainingWaits()
    {
        TestSupport.Menu("Training", "menu1");
        TestSupport.Click(GROUND + "TabView/listContent/item1/mToggle");
        string soldiers = GROUND + "TabView1/mSoldierList/";
        Assert.Equal("60", TestSupport.Text(soldiers + "item0/soldier0/lbNum"));

        // the grain affords 90 spearmen (10 grain and 1 more each); one fewer is chosen and trained
        TestSupport.Click(soldiers + "item0/soldier0");
        Assert.Equal("90/500", TestSupport.Text("Index/TrainingSoldierPopup(Clone)/mLbSlider"));
        // One step down on the slider makes the 90 into the 89 the queue tip checks below.
        TestSupport.Click("Index/TrainingSoldierPopup(Clone)/mBtnSubSlider");
        TestSupport.Click("Index/TrainingSoldierPopup(Clone)/mBtnTrain");
        Assert.Equal("Training started!", TestSupport.Text("Index/TextAlert/Label1"));
        Assert.Equal("Training Spearman x89", TestSupport.Text(GROUND + "TabView1/mLbTrainTip"));
        // Frames gives up silently after its frame limit, so the following Assert is what fails if
        // grain never reaches 100.
        TestSupport.Frames(() => GlobalModel.GetUser().grain == 100);
        Assert.Equal(100, GlobalModel.GetUser().grain);

        // the popup closed (it shrinks away first); another soldier's training waits for the queue
        TestSupport.Frames(() => Engine.Find("Index/TrainingSoldierPopup(Clone)") == null);
        TestSupport.Click(soldiers + "item0/soldier1");
        // The second soldier type is refused because the single training queue is already busy
        // with the 89 spearmen.
        TestSupport.Click("Index/TrainingSoldierPopup(Clone)/mBtnTrain");
        Assert.Equal("A training is already under way. Speed it up?", TestSupport.Text("Index/Alert(Clone)/text"));
        // Engine.Exceptions must also stay empty across all the frames run above.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMenusLevyBringsSoldiersAndTheHospitalHeals()
    {
        TestSupport.Menu("Training", "menu2");
        // The levy's result comes from the server reply, so the frames run until the user's army
        // count shows it.
        TestSupport.Frames(() => GlobalModel.GetUser().army_num == 150);
        Assert.Equal(150, GlobalModel.GetUser().army_num);

        TestSupport.Menu("Training", "menu1");
        TestSupport.Click(GROUND + "TabView/listContent/item2/mToggle");
        // The expected text includes NGUI's colour tags ([00ff00] and the closing [-]), so a
        // change of colour fails the match.
        Assert.Equal("[00ff00]Wounded: 20/200[-]", TestSupport.Text(GROUND + "TabView2/mLbHospitalArmy"));
        TestSupport.Click(GROUND + "TabView2/mBtnTreat");
        Assert.Equal("Healing started!", TestSupport.Text("Index/TextAlert/Label1"));
        Assert.Equal("Healing the wounded", TestSupport.Text(GROUND + "TabView2/mLbTreatTip"));
    }

    [Fact]
    public void AHealingSpedUpForGoldLeavesTheTrainingAlone()
    {
        TestSupport.Menu("Training", "menu1");
        TestSupport.Click(GROUND + "TabView/listContent/item1/mToggle");
        TestSupport.Click(GROUND + "TabView1/mSoldierList/item0/soldier0");
        TestSupport.Click("Index/TrainingSoldierPopup(Clone)/mBtnTrain");
        TestSupport.Frames(() => Engine.Find("Index/TrainingSoldierPopup(Clone)") == null);
        TestSupport.Click(GROUND + "TabView/listContent/item2/mToggle");
        // The return value is ignored; the call only waits until the hospital label shows the
        // wounded count.
        TestSupport.Text(GROUND + "TabView2/mLbHospitalArmy", "[00ff00]Wounded: 20/200[-]");
        TestSupport.Click(GROUND + "TabView2/mBtnTreat");
        Assert.Equal("Healing the wounded", TestSupport.Text(GROUND + "TabView2/mLbTreatTip"));

        // each speed-up for gold sends one request (8-10), for its own queue only
        string log = TestSupport.Captured(_ =>
        {
            // The healing's own fast button is used first, while the training queue is still
            // running.
            SpeedUp(GROUND + "TabView2/mTreated/btnFast");
            TestSupport.Click(GROUND + "TabView/listContent/item1/mToggle");
            // Click asserts that its object exists, so this fails if the training's fast button is
            // gone after the healing's speed-up.
            SpeedUp(GROUND + "TabView1/mBtnFast");
        });
        // Splitting on the request's log tag yields one more piece than there are matches; two
        // requests give three pieces, hence the minus one.
        Assert.Equal(2, log.Split("] 8-10 ").Length - 1);
    }

    /// <summary>
    /// Not TestSupport.SpeedUp, which uses a building's TimeBar. This one opens the FastPopup from
    /// a queue's button, pays with gold and waits for the popup to close.
    /// </summary>
    private static void SpeedUp(string button)
    {
        TestSupport.Click(button);
        TestSupport.Click("Index/FastPopup(Clone)/mGemClear/btnGem");
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        TestSupport.Frames(() => Engine.Find("Index/FastPopup(Clone)") == null);
    }

    [Fact]
    public void AHeroBelowTheLevelOfItsQualityCantAdvanceAndTheBuildingsStopAtTheTownHallsLevel()
    {
        TestSupport.Menu("Camp", "menu1");
        TestSupport.Click("Index/City/ModulePanel/Camp/TabView/listContent/item2/mToggle");
        Assert.Equal("Marcus", TestSupport.Text(ADVANCE + "heroDesc/left/Body/lbName"));
        Assert.Equal("LV  [ff0000]1[-]/[fef76f]20[-]", TestSupport.Text(ADVANCE + "heroDesc/left/heroLevel"));
        // The hero label shows level 1 in red against the 20 its quality needs, so Up is refused.
        TestSupport.Click(ADVANCE + "Up");
        Assert.Equal("The hero's level is too low.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The window is closed so the later Menu calls can click the buildings in the city.
        ModuleManager.Hide();

        // the Town Hall at Lv.4, the top of its table, and both after it: their windows at Lv.3 and 4 read
        // levels 4 and 5 of xmltarena and xmltbarracks
        TestSupport.UpgradeInWindow("Town", 3, "menu2");
        foreach (string build in new[] { "Training", "Camp" })
        {
            TestSupport.UpgradeInWindow(build, 3);
            TestSupport.Menu(build, "menu1");
            string next = "Index/City/ModulePanel/" + build + "/TabView0/Info/FutureInfo/";
            // The second effect row's number, compared as text with its thousands separator.
            Assert.Equal(build == "Camp" ? "800" : "4,000", TestSupport.Text(next + "Effer/TownItemRender(Clone)[1]/num"));
            Assert.Equal("5", TestSupport.Text(next + "level"));
            ModuleManager.Hide();
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHeroOfTheLevelButShortOfMedalsIsShownWhereToWinThem()
    {
        // the start's heroes are level 1; this one has reached the level its quality needs (20)
        GlobalModel.GetInstance().Heros[0].level = 20;
        TestSupport.Menu("Camp", "menu1");
        TestSupport.Click("Index/City/ModulePanel/Camp/TabView/listContent/item2/mToggle");
        Assert.Equal("5 /[fef76f]20[-]", TestSupport.Text(ADVANCE + "heroDesc/left/cailiao1"));
        TestSupport.Click(ADVANCE + "Up");
        Assert.Equal("Not enough medals. Win them here:", TestSupport.Text("Index/CampAdvancedGotoGetMaterailPopup(Clone)/Tips"));

        // the world map below its open level is refused with that level; with no row it is not open yet
        XmlBuild bigMap = ModelManager.GetModel<CityModel>().GetXmlByName("BigMap");
        bigMap.open_point = 5;
        TestSupport.Click("Index/CampAdvancedGotoGetMaterailPopup(Clone)/BigMap");
        Assert.Equal("Opens at level 5", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The toast is waited out, so the next Text reads a new alert and not this one.
        TestSupport.Frames(() => Engine.Find("Index/LabelAlert(Clone)") == null);
        Assert.Null(Engine.Find("Index/City/BigMap"));
        bigMap.key = "None";
        // Up is clicked again so the medals popup is there for the second BigMap click.
        TestSupport.Click(ADVANCE + "Up");
        TestSupport.Click("Index/CampAdvancedGotoGetMaterailPopup(Clone)/BigMap");
        Assert.Equal("Not open yet", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Empty(Engine.Exceptions);
    }
}
