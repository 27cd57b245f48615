/*
 * Drives the legion window by clicking scene paths, then checks its labels and the legion fields
 * of GlobalModel.GetUser(). The tests cover an empty legion list, creating a legion, joining one
 * and leaving it, and the popups of the legion's own page. xUnit builds a new instance for each
 * test, so the constructor opens the window before every test and each test starts on the window's
 * first tab. Most tests then call CreateLegion to reach the legion's own page before they go
 * further. Each check reads a label or a user field, so a renamed object or popup breaks the test
 * at that path.
 */
using System;
using UnityEngine;
using Xunit;

// The legion: the building Family's window, through the program as the Player runs it
// against the server stand-in.
[Collection("Engine")]
public class FamilyTests : CityTest
{
    /// <summary>
    /// The building object itself: the constructor clicks it to raise its circle menu, then picks
    /// that menu's first entry.
    /// </summary>
    private const string BUILD = "Index/City/Home/BuildScalePanel/BuildTransform/Family";
    private const string WINDOW = "Index/City/ModulePanel/Family/";
    /// <summary>
    /// LIST and OWN are the same tab path. TabView0 shows the legion list while the user has no
    /// legion and the legion's own page once they are in one, so the tests name it by what it
    /// should show at that step.
    /// </summary>
    private const string LIST = WINDOW + "TabView0/";
    private const string OWN = WINDOW + "TabView0/";
    /// <summary>
    /// Popups open as clones under Index rather than inside the window, so their paths start at the
    /// root.
    /// </summary>
    private const string CREATE = "Index/FamilyCreateSetPopup(Clone)/";

    public FamilyTests()
    {
        // the building's menu: Enter opens the legion's window
        TestSupport.Click(BUILD);
        TestSupport.Click(BUILD + "/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    // The player creates a legion, named as typed: the window turns to the legion's own page
    private static void CreateLegion()
    {
        // Btn_set on the list page opens the create popup at CREATE, where both name fields are
        // typed before Create is pressed.
        TestSupport.Click(LIST + "Btn_set");
        TestSupport.Type(CREATE + "FamilyName/LongName/Input", "Ann's Legion");
        TestSupport.Type(CREATE + "FamilyName/ShortName/Input", "AL");
        TestSupport.Click(CREATE + "Create");
        // The long name becomes the title and the short name the bracketed tag, so "Ann's Legion"
        // and "AL" show as "[AL]Ann's Legion".
        Assert.Equal("[AL]Ann's Legion", TestSupport.Text(OWN + "FamilyInfo/FamilyName", "[AL]Ann's Legion"));
    }

    [Fact]
    public void APlayerWithNoLegionCreatesOneAndLeavesItForTheListAgain()
    {
        // Before any legion is made, the list tab shows other legions: the first row's tagged name
        // and the second row's member count as members/limit.
        Assert.Equal("[IW]Iron Wolves", TestSupport.Text(LIST + "FamilyList/List/item0/Normal/Name"));
        Assert.Equal("Members: 25/30", TestSupport.Text(LIST + "FamilyList/List/item1/Normal/Member"));

        CreateLegion();
        // Creating sets the user's family_id and leaves the silver at 4500, and the page shows the
        // creator as leader.
        Assert.Equal(201, GlobalModel.GetUser().family_id);
        Assert.Equal(4500, GlobalModel.GetUser().silver);
        Assert.Equal("Ann Lee", TestSupport.Text(OWN + "FamilyInfo/Leader"));

        // the settings' last button leaves (the leader disbands), once the alert is answered
        TestSupport.Click(OWN + "FamilyBottomControls/Button7");
        // Button6 of the settings grid is the leave button; the Alert clone's btnYes confirms it.
        TestSupport.Click("Index/FamilySettingPopup(Clone)/ButtonGrid/Button6");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        // Leaving turns TabView0 back into the list, and family_id returns to 0.
        Assert.Equal("[IW]Iron Wolves", TestSupport.Text(LIST + "FamilyList/List/item0/Normal/Name"));
        Assert.Equal(0, GlobalModel.GetUser().family_id);
    }

    [Fact]
    public void ANameOfTwoLettersIsRefused()
    {
        // Only the long name is too short here: the same two-letter short name is accepted in
        // CreateLegion, so the refusal comes from the long name.
        TestSupport.Click(LIST + "Btn_set");
        TestSupport.Type(CREATE + "FamilyName/LongName/Input", "Al");
        TestSupport.Type(CREATE + "FamilyName/ShortName/Input", "AL");
        TestSupport.Click(CREATE + "Create");
        // The refusal is a toast read from the LabelAlert clone at the root, and no legion id is
        // set.
        Assert.Equal("The name needs more than two letters.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Equal(0, GlobalModel.GetUser().family_id);
    }

    [Fact]
    public void TheStoreSellsForContributionButNotNone()
    {
        CreateLegion();
        // Button5 of the bottom controls opens the store, where the contribution label starts at
        // 1,000.
        TestSupport.Click(OWN + "FamilyBottomControls/Button5");
        Assert.Equal("1,000", TestSupport.Text("Index/FamilyStorePopup(Clone)/Lbl_contribute"));
        TestSupport.Click("Index/FamilyStorePopup(Clone)/Store/Grid/item0");
        // the contribution pays for three, the player may buy two more
        Assert.Equal("1/2", TestSupport.Text("Index/FamilyStoreBuyPopup(Clone)/Bottom/Num"));
        // Btn_sub takes the count from 1 to 0, and OK with nothing chosen is refused with a toast.
        TestSupport.Click("Index/FamilyStoreBuyPopup(Clone)/Bottom/Btn_sub");
        TestSupport.Click("Index/FamilyStoreBuyPopup(Clone)/Bottom/Btn_OK");
        Assert.Equal("Choose how many to buy.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The buy popup closes without a click after the refusal; the test waits for that so the
        // next click reaches the store grid.
        TestSupport.Frames(() => Engine.Find("Index/FamilyStoreBuyPopup(Clone)") == null);

        TestSupport.Click("Index/FamilyStorePopup(Clone)/Store/Grid/item0");
        TestSupport.Click("Index/FamilyStoreBuyPopup(Clone)/Bottom/Btn_OK");
        // Buying one at the default count leaves 700, so one item costs 300 contribution: 1,000 -
        // 300 = 700.
        Assert.Equal("700", TestSupport.Text("Index/FamilyStorePopup(Clone)/Lbl_contribute", "700"));
    }

    [Fact]
    public void AListedLegionTakesThePlayerInUnlessItChecksWhoApplies()
    {
        // the Red Banners check: the request is sent, the row shows it and the player stays out
        TestSupport.Click(LIST + "FamilyList/List/item1/Normal/Join");
        // The row's Join label turns to Applied and a toast confirms the request, while family_id
        // stays 0.
        Assert.Equal("Applied", TestSupport.Text(LIST + "FamilyList/List/item1/Normal/Join/Label", "Applied"));
        Assert.Equal("Request sent.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Equal(0, GlobalModel.GetUser().family_id);

        // The first row joins at once: the window switches to its tab list, whose first tab is My
        // Legion, and family_id and family_place are set.
        TestSupport.Click(LIST + "FamilyList/List/item0/Normal/Join");
        Assert.Equal("My Legion", TestSupport.Text(WINDOW + "TabView/listContent/item0/mName", "My Legion"));
        Assert.Equal(101, GlobalModel.GetUser().family_id);
        Assert.Equal(3, GlobalModel.GetUser().family_place);
    }

    [Fact]
    public void TheLeaderAcceptsAnApplicant()
    {
        CreateLegion();
        TestSupport.Click(OWN + "FamilyBottomControls/Button7");
        // Button1 of the settings grid opens the apply list, with one applicant and the member
        // count as members/limit.
        TestSupport.Click("Index/FamilySettingPopup(Clone)/ButtonGrid/Button1");
        Assert.Equal("Dan Wu", TestSupport.Text("Index/FamilyApplyListPopup(Clone)/ListApply/List/item0/Name"));
        Assert.Equal("3/30", TestSupport.Text("Index/FamilyApplyListPopup(Clone)/MemberNum"));
        // Agreeing to the applicant raises the count by one, from 3/30 to 4/30.
        TestSupport.Click("Index/FamilyApplyListPopup(Clone)/ListApply/List/item0/Btn_agree");
        Assert.Equal("4/30", TestSupport.Text("Index/FamilyApplyListPopup(Clone)/MemberNum", "4/30"));
    }

    [Fact]
    public void TheDragonIsInspiredAndTheCityWarTakesTheLegionsOrders()
    {
        // The activity list of TabView1, which the second tab's toggle opens.
        const string ACTIVITIES = WINDOW + "TabView1/ListActivity/List/";
        CreateLegion();
        TestSupport.Click(WINDOW + "TabView/listContent/item1/mToggle");
        // the list takes clicks once the circle's state and the task's (no task: its dot hides) came
        Assert.Equal("2/5", TestSupport.Text(ACTIVITIES + "item0/State", "2/5"));
        TestSupport.Frames(() => !Engine.Find(ACTIVITIES + "item4/Point").activeSelf);
        TestSupport.Click(ACTIVITIES + "item2");
        string boss = WINDOW + "FamilyBossPopup(Clone)/";
        // The dragon's health shows as current/maximum.
        Assert.Equal("88000/100000", TestSupport.Text(boss + "Top/BossHpBar/Hp"));
        // Btn_gold raises the attack bonus to +10%. The popup is then closed and awaited before
        // the city war row is opened.
        TestSupport.Click(boss + "BottomStart/Btn_gold");
        Assert.Equal("+10%", TestSupport.Text(boss + "BottomStart/Middle/Lbl_attackNum", "+10%"));
        TestSupport.Click(boss + "Btn_close");
        TestSupport.Frames(() => Engine.Find(WINDOW + "FamilyBossPopup(Clone)") == null);

        TestSupport.Click(ACTIVITIES + "item3");
        string war = WINDOW + "FamilyCityPopup(Clone)/";
        Assert.Equal("Riverside", TestSupport.Text(war + "Details/CityBack/LblCity"));
        // the legions' bids (21-2) came: the player's legion has given none yet
        Assert.Equal("0", TestSupport.Text(war + "Details/Token/Bottom/ListToken/List/item1/Num"));
        // Declaring war opens the token gift popup at the root. One Btn_add and then Btn_give make
        // the legion's count in row item1 go from 0 to 2.
        TestSupport.Click(war + "Details/BtnGroup/Btn_declareWar");
        TestSupport.Click("Index/FamilyCityGiveTokenPopup(Clone)/Btn_add");
        TestSupport.Click("Index/FamilyCityGiveTokenPopup(Clone)/Btn_give");
        Assert.Equal("2", TestSupport.Text(war + "Details/Token/Bottom/ListToken/List/item1/Num", "2"));
    }

    [Fact]
    public void TheCityWarsReportTurnsToTheOtherFront()
    {
        CreateLegion();
        TestSupport.Click(WINDOW + "TabView/listContent/item1/mToggle");
        TestSupport.Frames(() => !Engine.Find(WINDOW + "TabView1/ListActivity/List/item4/Point").activeSelf);
        TestSupport.Click(WINDOW + "TabView1/ListActivity/List/item3");
        // The report opens as a child of the city popup, not at the root, so its path sits under
        // FamilyCityPopup(Clone).
        string report = WINDOW + "FamilyCityPopup(Clone)/FamilyCityReportPopup(Clone)/";
        TestSupport.Click(WINDOW + "FamilyCityPopup(Clone)/Details/BtnGroup/Btn_report");
        Assert.Equal("The main front", TestSupport.Text(report + "Title/Label"));
        // Btn_change switches the report's title from the main front to the granary.
        TestSupport.Click(report + "Btn_change");
        Assert.Equal("The granary", TestSupport.Text(report + "Title/Label", "The granary"));
    }

    [Fact]
    public void ANewMessageOnTheBoardStaysLastWhenOlderOnesLoad()
    {
        const string BOARD = "Index/FamilyDiplomaticMessagePopup(Clone)/";
        CreateLegion();
        // Button1 of the centre controls opens the message board at the root.
        TestSupport.Click(OWN + "FamilyCenterControls/Button1");
        TestSupport.Type(BOARD + "Bottom/Input", "Hello all");
        TestSupport.Click(BOARD + "Bottom/Send");
        // The sent message lands at item2, after the two rows already shown at item0 and item1.
        Assert.Equal("Hello all", TestSupport.Text(BOARD + "ScrollView/ListContent/item2/Message"));
        // the refresh loads the next page (12-38 again), above the new message
        TestSupport.Click(BOARD + "ScrollView/Refresh");
        // The refresh adds two older rows above it, so the same message moves from item2 to item4.
        Assert.Equal("Hello all", TestSupport.Text(BOARD + "ScrollView/ListContent/item4/Message"));
    }

    [Fact]
    public void TheProfilesNoticeTurnsBackToTheOriginalAndIsTranslatedAgain()
    {
        CreateLegion();
        // Button3 of the centre controls opens the public profile popup.
        TestSupport.Click(OWN + "FamilyCenterControls/Button3");
        string original = "Index/FamilyPublicInformationPopup(Clone)/FamilyPublicInfo/Original";
        // Each click on Original flips its label: the first click reads Original, the second
        // Translate.
        TestSupport.Click(original);
        Assert.Equal("Original", TestSupport.Text(original + "/Label", "Original"));
        TestSupport.Click(original);
        Assert.Equal("Translate", TestSupport.Text(original + "/Label", "Translate"));
    }

    [Fact]
    public void AnAttackOnTheDragonHurtsItAndTheBattleShowsTheDamage()
    {
        const string ACTIVITIES = WINDOW + "TabView1/ListActivity/List/";
        CreateLegion();
        TestSupport.Click(WINDOW + "TabView/listContent/item1/mToggle");
        TestSupport.Frames(() => !Engine.Find(ACTIVITIES + "item4/Point").activeSelf);
        TestSupport.Click(ACTIVITIES + "item2");
        TestSupport.Click(WINDOW + "FamilyBossPopup(Clone)/BottomStart/Btn_attack");
        // the dragon's blood (100-104) tells the damage before the battle opens
        Assert.Equal("-1500", TestSupport.Text(WINDOW + "FamilyBossPopup(Clone)/ShowPanel/BattleLabel(Clone)/label"));
        string result = "Index/City/ModulePanel/Battle/BattleWorldBossResult(Clone)/";
        Assert.Equal("1500", TestSupport.Text(result + "Reward/Number"));
        TestSupport.Click(result + "Buttons/btnConfirm");
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Battle") == null);
        BattleTests.NothingThrown();
    }

    [Fact]
    public void TheEditorsOpenWhenTappedAndTheProfileIsTheLegionsOwn()
    {
        CreateLegion();
        // Both editors belong to the own page's SetPopup and start hidden.
        GameObject notice = Engine.Find(OWN + "SetPopup/FamilyInNoticeSetView");
        GameObject tag = Engine.Find(OWN + "SetPopup/FamilyNameSetView");
        Assert.False(notice.activeSelf || tag.activeSelf);
        // Tapping the inner notice's icon and the name each opens one editor; both stay open,
        // which the single check after the two clicks needs.
        TestSupport.Click(OWN + "FamilyPublicInfo/ScrollView/InNotice/Icon");
        TestSupport.Click(OWN + "FamilyInfo/FamilyName");
        Assert.True(notice.activeSelf && tag.activeSelf);

        TestSupport.Click(OWN + "FamilyCenterControls/Button3");
        string profile = "Index/FamilyPublicInformationPopup(Clone)/";
        Assert.Equal("[AL]Ann's Legion", TestSupport.Text(profile + "FamilyInfo/Name", "[AL]Ann's Legion"));
        Assert.Equal("Ann Lee", TestSupport.Text(profile + "FamilyInfo/Leader"));
        // The profile's outer notice editor stays hidden until the profile's notice icon is
        // tapped.
        Assert.False(Engine.Find(profile + "FamilyOutNoticeSetView").activeSelf);
        TestSupport.Click(profile + "FamilyPublicInfo/Icon");
        Assert.True(Engine.Find(profile + "FamilyOutNoticeSetView").activeSelf);
    }

    [Fact]
    public void AClickOnAnotherMembersRowThrowsNothingInTheListOrThePowerList()
    {
        const string MEMBERS = "Index/FamilyMemberListPopup(Clone)/";
        // The first member renderer in Group2. The power list opens in the same popup path, so
        // this constant serves both lists.
        const string OFFICER = MEMBERS + "Group2/Tween/Grid/FamilyMemberItemRenderer(Clone)";
        CreateLegion();
        TestSupport.Click(OWN + "FamilyCenterControls/Button2");
        Assert.Equal("Bo Chen", TestSupport.Text(OFFICER + "/Name"));
        // The other member's row is clicked and then the list is closed. The test waits for the
        // popup to go so the power list opens fresh at the same path.
        TestSupport.Click(OFFICER);
        TestSupport.Click(MEMBERS + "Background/Close");
        TestSupport.Frames(() => Engine.Find(MEMBERS) == null);

        // the profile's members come by power (12-41)
        TestSupport.Click(OWN + "FamilyCenterControls/Button3");
        // Button2 of the profile's controls opens the member list by power, whose Group2 row now
        // shows a power value.
        TestSupport.Click("Index/FamilyPublicInformationPopup(Clone)/FamilyControls/Button2");
        Assert.Equal("1,200", TestSupport.Text(OFFICER + "/Power"));
        TestSupport.Click(OFFICER);
        BattleTests.NothingThrown();
    }

    [Fact]
    public void AJoinedLegionShowsItsNameOnItsOwnPage()
    {
        // Joining the first row shows its tagged name at the same FamilyInfo path a created legion
        // uses.
        TestSupport.Click(LIST + "FamilyList/List/item0/Normal/Join");
        Assert.Equal("[IW]Iron Wolves", TestSupport.Text(OWN + "FamilyInfo/FamilyName", "[IW]Iron Wolves"));
    }

    [Fact]
    public void TheJoinRuleShownWithoutDataStepsBackToClosed()
    {
        // Show is called directly with null data, so the join rule starts without a setting; the
        // callback keeps the param the popup sends.
        ASObject sent = null;
        FamilyCreateSetPopup.Show("Create", null, (name, param) => sent = param as ASObject);
        // One step left from that start shows Closed.
        TestSupport.Click(CREATE + "FamilySet/Set/BtnLeft");
        Assert.Equal("Closed", TestSupport.Text(CREATE + "FamilySet/Set/Type"));
        TestSupport.Type(CREATE + "FamilyName/LongName/Input", "Ann's Legion");
        TestSupport.Type(CREATE + "FamilyName/ShortName/Input", "AL");
        TestSupport.Click(CREATE + "Create");
        // Create sends the shown rule as setid, and Closed goes out as 3.
        Assert.Equal(3, sent["setid"]);
    }
}
