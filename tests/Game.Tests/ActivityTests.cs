/*
 * Clicks through the city's activity panels by their scene paths and checks label texts, button
 * states and popups against the server's replies. Each test opens a panel from a navigation
 * button, picks a list row, acts on it and asserts what is drawn. Two tests send their request
 * through ActivityModel from ModelManager instead of a click, then wait for the redraw. Both
 * classes join the xUnit collection named Engine, so their tests run one at a time with every
 * other test in that collection, and two tests also check that Engine.Exceptions stays empty.
 */
using System;
using UnityEngine;
using Xunit;

// Activities: the activity list and its views, the seven-day event, the activity degree,
// the rebate summons and glory, each from its navigation button
[Collection("Engine")]
public class ActivityTests : CityTest
{
    /// <summary>
    /// Scene path of the city's navigation buttons; the trailing slash lets a test append a button
    /// name such as Activity, SevenDay, AtvDegree, FanXian or Glory.
    /// </summary>
    private const string NAVIGATIONS = "Index/City/UIPanel/AnchorTopRight/Buttons/Navigations/";
    /// <summary>
    /// Root of the activity panel, again ending in a slash; in these tests a click on list row
    /// itemN is followed by paths under TabViewN, so item1 leads to TabView1 and item8 to TabView8.
    /// </summary>
    private const string ACTIVITY = "Index/City/ModulePanel/Activity/";

    [Fact]
    public void TheActivityListShowsTheServersActivitiesAndALevelGiftIsClaimed()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        Assert.Equal("Rune Pack", TestSupport.Text(ACTIVITY + "ScrollView/ListContent/item0/Title/Label"));
        Assert.Equal("Level Gifts", TestSupport.Text(ACTIVITY + "ScrollView/ListContent/item1/Title/Label"));

        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item1");
        string gifts = ACTIVITY + "TabView1/ScrollView/ListContent/";
        Assert.Equal("Level 1 gift", TestSupport.Text(gifts + "item0/lbTitle"));
        // Activity rows draw progress as (done/goal) in parentheses, unlike the seven-day rows,
        // which show 2/5 with no parentheses.
        Assert.Equal("(1/5)", TestSupport.Text(gifts + "item1/lbProgress"));
        // A claim opens a RewardPopup whose first item shows the amount, then switches the row to
        // its claimed look: lbFinish reads Claimed and btnGet is hidden, not just disabled.
        TestSupport.Click(gifts + "item0/btnGet");
        Assert.Equal("2000", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
        Assert.Equal("Claimed", TestSupport.Text(gifts + "item0/background/lbFinish"));
        Assert.False(Engine.Find(gifts + "item0/btnGet").activeSelf);

        // the login rewards' first day is claimed by a touch on its item
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item2");
        TestSupport.Click(ACTIVITY + "TabView2/ScrollView/ListContent/LoginRewardItemRender(Clone)/ItemItemRender");
        Assert.Equal("All rewards so far are claimed.", TestSupport.Text(ACTIVITY + "TabView2/TipsRight"));
    }

    [Fact]
    public void TheSevenDayLoginsRewardShowsTomorrowsOnceItsPopupCloses()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item5");
        Assert.Equal("Days logged in: 1", TestSupport.Text(ACTIVITY + "TabView5/Top/Day/Label"));
        // Claiming stacks a RewardPopup; a click on it closes it, and only then does
        // AtySevenRewardPopup show the next day's reward, 20 here.
        TestSupport.Click(ACTIVITY + "TabView5/Bottom/Btn_get");
        TestSupport.Click("Index/RewardPopup(Clone)");
        Assert.Equal("20", TestSupport.Text("Index/AtySevenRewardPopup(Clone)/RewardView/ListContent/item0/lbNum"));
        // After the claim the button stays in the scene but is disabled, so isEnabled is checked
        // rather than activeSelf.
        Assert.False(Engine.Find(ACTIVITY + "TabView5/Bottom/Btn_get").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void TheFeastIsRefusedWhileTheOrdersAreFull()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item3");
        // With the orders already full, the claim of this five-order reward is refused with a
        // LabelAlert and no reward popup.
        Assert.Equal("Reward: 5 orders", TestSupport.Text(ACTIVITY + "TabView3/textView/lbTip3"));
        TestSupport.Click(ACTIVITY + "TabView3/Btn");
        Assert.Equal("Your orders are full.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void ATopUpStreakRewardIsClaimedForItsOwnDays()
    {
        // topped up on 2 days in a row: the 1-day reward is asked for by its own day, not by the 2 days
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item6");
        string rows = ACTIVITY + "TabView6/ScrollView/ListContent/";
        // The progress reads (2/1), two streak days against the one this row needs, and the row
        // can still be claimed.
        Assert.Equal("(2/1)", TestSupport.Text(rows + "item0/lbProgress"));
        TestSupport.Click(rows + "item0/btnGet");
        Assert.Equal("300", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
        Assert.Equal("Claimed", TestSupport.Text(rows + "item0/background/lbFinish"));
    }

    [Fact]
    public void ALoginCycleWithNoDaysOpensWithNothingToClaim()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item7");
        // The condition given to Frames also turns true once Engine.Exceptions has an entry, so an
        // error ends the wait and the next assert reports it before the button state is checked.
        UIButton get = TestSupport.WaitFor(ACTIVITY + "TabView7/Bottom/Btn_get").GetComponent<UIButton>();
        TestSupport.Frames(() => !get.isEnabled || Engine.Exceptions.Count > 0);
        Assert.Empty(Engine.Exceptions);
        Assert.False(get.isEnabled);
    }

    [Fact]
    public void QuickStakesOnTheSlotMachineStopAtTheGemsThePlayerHas()
    {
        // two taps of 100 before the first one's count-up ends: the player has 100 gems, so the second is refused
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item8");
        string slot = ACTIVITY + "TabView8/BottomView/";
        // The child named 2 of SlotButtons is the 100-gem stake; its label is checked first so
        // both clicks act on that stake.
        Assert.Equal("100 gems", TestSupport.Text(slot + "SlotButtons/2/Label", "100 gems"));
        TestSupport.Click(slot + "SlotButtons/2");
        TestSupport.Click(slot + "SlotButtons/2");
        Assert.Equal("Not enough gold. Recharge now?", TestSupport.Text("Index/Alert(Clone)/text"));
        // Bets still reads 100 and Own reads 0 after both clicks, so only the first stake was
        // taken from the 100 gems.
        Assert.Equal("100", TestSupport.Text(slot + "SlotMachine/Bets/Label", "100"));
        Assert.Equal("0", TestSupport.Text(slot + "SlotMachine/Own/Label"));
    }

    [Fact]
    public void ASevenDayRewardIsClaimedAndAJumpToAFeatureNotOpenIsRefused()
    {
        // the button shows because the seven-day reply at load has time left to claim
        TestSupport.Click(NAVIGATIONS + "SevenDay");
        string rewards = "Index/City/ModulePanel/SevenDay/rewardView/listContent/";
        Assert.Equal("Log in on the first day.", TestSupport.Text(rewards + "item0/lbTitle"));
        Assert.Equal("2/5", TestSupport.Text(rewards + "item1/lbProgress"));
        TestSupport.Click(rewards + "item0/button");
        Assert.Equal("Claimed", TestSupport.Text(rewards + "item0/button/label", "Claimed"));
        Assert.Equal("50", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));

        // pageButton item1 switches the reward list to the next page, and the same rewardView rows
        // are redrawn with that page's tasks.
        TestSupport.Click("Index/City/ModulePanel/SevenDay/pageButton/listContent/item1");
        Assert.Equal("Brew 3 medicines.", TestSupport.Text(rewards + "item0/lbTitle", "Brew 3 medicines."));
        TestSupport.Click(rewards + "item0/button");
        // This task's button leads to a feature instead of claiming, and that jump is refused
        // while the feature is not open.
        Assert.Equal("That feature is not open yet.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void ASevenDayDayWithNothingToClaimShowsNoRedPoint()
    {
        // the red points' reply lists day 2 with no pages
        TestSupport.Click(NAVIGATIONS + "SevenDay");
        string days = "Index/City/ModulePanel/SevenDay/dayButton/listContent/";
        // Waiting for day 2's red point holds the test until the red points' reply is drawn; then
        // day 1's sprite is enabled and day 2's is not.
        TestSupport.WaitFor(days + "item1/redpoint");
        Assert.True(Engine.Find(days + "item0/redpoint").GetComponent<UISprite>().enabled);
        Assert.False(Engine.Find(days + "item1/redpoint").GetComponent<UISprite>().enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnActivityTierIsClaimedOnceAndRefusedWithItsMessageAfter()
    {
        TestSupport.Click(NAVIGATIONS + "AtvDegree");
        Assert.Equal("20", TestSupport.Text("Index/City/ModulePanel/AtvDegree/Information/AtvProcess/Thumb/num"));
        Assert.Equal("Done", TestSupport.Text("Index/City/ModulePanel/AtvDegree/TaskView/ListContent/item1/lbFinish"));
        string tier = "Index/City/ModulePanel/AtvDegree/Information/AtvProcess/AtvProcessItemRender(Clone)/flag";
        // The same tier flag is clicked twice: the first click opens a RewardPopup with 500, the
        // second is refused with the claimed message.
        TestSupport.Click(tier);
        Assert.Equal("500", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
        TestSupport.Click(tier);
        Assert.Equal("This reward has been claimed.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void ASummonRaisesTheRebateLevelAndTheBulkSummonWaitsForLevel80()
    {
        TestSupport.Click(NAVIGATIONS + "FanXian");
        string view = "Index/City/ModulePanel/FanXian/View/";
        Assert.Equal("Summon level: Bronze", TestSupport.Text(view + "level", "Summon level: Bronze"));
        // One summon shows the drawn skill book, after which the one button's cost label reads
        // 2000 and the gold label 4000.
        TestSupport.Click(view + "one");
        Assert.Equal("Skill Book: Charge", TestSupport.Text(view + "SkillShowPopup/name"));
        Assert.Equal("2000", TestSupport.Text(view + "one/hua", "2000"));
        Assert.Equal("4000", TestSupport.Text(view + "gold/Label", "4000"));

        // The ten-summon button is refused below level 80; Setting then opens the popup whose
        // sellNum reads 800.
        TestSupport.Click(view + "ten");
        Assert.Equal("Bulk summon opens at level 80.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Click(view + "Setting");
        Assert.Equal("800", TestSupport.Text("Index/FanXianSettingPopup(Clone)/sellNum"));
    }

    [Fact]
    public void GloryShowsTheArenaChampionTheLegionsMatchAndTheKing()
    {
        TestSupport.Click(NAVIGATIONS + "Glory");
        string panel = "Index/City/ModulePanel/Glory/Panel/";
        Assert.Equal("Kai Storm", TestSupport.Text(panel + "ScrollView/FirstRankDetail/GloryArenaFirstView/Name"));
        // Toggle0 switches to the number-one legion, whose leader is the arena champion, and
        // Toggle2 switches to the king's view, whose legion name reads [Iron]Iron Wolves.
        TestSupport.Click(panel + "Toggle0/Button");
        Assert.Equal("Leader: Kai Storm", TestSupport.Text(panel + "ScrollView/FirstRankDetail/GloryNumberOneFirstView/FamilyDetail/FamilyMaster"));
        TestSupport.Click(panel + "Toggle2/Button");
        Assert.Equal("[Iron]Iron Wolves", TestSupport.Text(panel + "GloryKingView/KingDetail/Family/Name"));
    }

    [Fact]
    public void AClaimedRowShowsItsButtonAgainWhenItIsReusedForAGiftToClaim()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item1");
        string gifts = ACTIVITY + "TabView1/ScrollView/ListContent/";
        TestSupport.Click(gifts + "item0/btnGet");
        Assert.Equal("Claimed", TestSupport.Text(gifts + "item0/background/lbFinish"));
        Assert.False(Engine.Find(gifts + "item0/btnGet").activeSelf);
        // the gifts asked for again: the reply's level 1 gift is to claim, drawn in the same row
        ModelManager.GetModel<ActivityModel>().OpenLevelInfoView();
        TestSupport.Frames(() => Engine.Find(gifts + "item0/btnGet").activeSelf);
        Assert.True(Engine.Find(gifts + "item0/btnGet").GetComponent<UIButton>().isEnabled);
        Assert.False(Engine.Find(gifts + "item0/background/lbFinish").activeSelf);
    }

    [Fact]
    public void ASevenDayRewardIsClaimedByItsTaskIdNotItsGoal()
    {
        // "Train 2 soldiers." is task 4 with a goal of 2; the server lists it by its id as done
        TestSupport.Click(NAVIGATIONS + "SevenDay");
        TestSupport.Click("Index/City/ModulePanel/SevenDay/pageButton/listContent/item2");
        string rewards = "Index/City/ModulePanel/SevenDay/rewardView/listContent/";
        Assert.Equal("Train 2 soldiers.", TestSupport.Text(rewards + "item0/lbTitle", "Train 2 soldiers."));
        // Progress 2/2 counts the goal as met, so the row's button claims a reward of 600.
        Assert.Equal("2/2", TestSupport.Text(rewards + "item0/lbProgress"));
        TestSupport.Click(rewards + "item0/button");
        Assert.Equal("Claimed", TestSupport.Text(rewards + "item0/button/label", "Claimed"));
        Assert.Equal("600", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
    }

    [Fact]
    public void TheMonthCardKeepsItsDailyAmountsWhenItRedrawsAfterAClaim()
    {
        TestSupport.Click(NAVIGATIONS + "Activity");
        TestSupport.Click(ACTIVITY + "ScrollView/ListContent/item4");
        string page = ACTIVITY + "TabView4/Page1/";
        Assert.Equal("x 5000", TestSupport.Text(page + "Right/ScrollView/ListContent/item0/Number"));
        // today's reward claimed (the card's own claim button is on its page for a bought card): the
        // page redraws from the same rewards
        ModelManager.GetModel<ActivityModel>().RequestGetMonthCardAward();
        // The popup's item under ItemNameRender(Clone)[1] shows 5000, and after the redraw the
        // card's rows still read x 5000 and 150000.
        Assert.Equal("5000", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)[1]/ItemItemRender/lbNum"));
        Assert.Equal("x 5000", TestSupport.Text(page + "Right/ScrollView/ListContent/item0/Number"));
        Assert.Equal("150000", TestSupport.Text(page + "ScrollView/ListContent/item1/lbNum"));
    }
}

// The login rewards' list under a UI root that scales the screen, as the engine's root does to fit it
[Collection("Engine")]
public class ActivityLoginRewardScaleTests : CityTest
{
    [Fact]
    public void TheLoginRewardsKeepTheirSizeUnderAScaledRoot()
    {
        // The root is halved before the panel opens, so the row is created under a scaled parent;
        // its own localScale must still be one.
        Engine.Find("Index").transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TestSupport.Click("Index/City/UIPanel/AnchorTopRight/Buttons/Navigations/Activity");
        TestSupport.Click("Index/City/ModulePanel/Activity/ScrollView/ListContent/item2");
        GameObject item = TestSupport.WaitFor("Index/City/ModulePanel/Activity/TabView2/ScrollView/ListContent/LoginRewardItemRender(Clone)");
        Assert.Equal(Vector3.one, item.transform.localScale);
    }
}
