/*
 * Checks task screens in the city that CityTest has already built. Each test opens its screen by
 * clicking through the city: the task tip, the Task navigation button, or the More panel through
 * the More helper. It then asserts on labels, alerts and the user's values. Where a result comes
 * from a server reply, a tween or an icon's flight, the test waits with Frames before asserting.
 * The last test skips the screens and calls RewardAnimationPopup.Show with the counters' icon
 * positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Tasks: the main tasks from the city's task tip, the daily missions' refresh, achievements and quests
// from the More panel
[Collection("Engine")]
public class TaskTests : CityTest
{
    private const string MAIN = "Index/City/ModulePanel/Task/TabView0/";
    private const string QUEST = "Index/City/ModulePanel/Quest/Panel/";

    /// <summary>
    /// The More panel's buttons can only be reached after the More navigation button opens the
    /// panel.
    /// </summary>
    private static void More(string button)
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/" + button);
    }

    [Fact]
    public void TheTaskTipOpensTheTasksAndAFinishedTasksRewardIsClaimed()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorTopRight/TaskTips");
        Assert.Equal("Upgrade the Town Hall to level 2.", TestSupport.Text(MAIN + "mListCompleted/item0/mLbDescription"));
        Assert.Equal("Upgrade the Training Ground to level 2.", TestSupport.Text(MAIN + "mLbRecommend"));

        // the row slides away before the claim is sent (its tween plays once as the row appears)
        Engine.Run(90);
        TestSupport.Click(MAIN + "mListCompleted/item0/btnGet");
        Assert.Equal("Tasks: reward claimed.", TestSupport.Text("Index/TextAlert/Label1"));
        // Once claimed, the row is hidden but stays in the list.
        Assert.False(Engine.Find(MAIN + "mListCompleted/item0").activeSelf);
        // the next task's rewards show, and the server pushed the silver the reward added
        Assert.Equal("+500", TestSupport.Text(MAIN + "mListReward/item1/mLblText"));
        // The silver arrives as a server push after the claim, so the test waits for the user's
        // value to reach 5500.
        TestSupport.Frames(() => GlobalModel.GetUser().silver == 5500);
        Assert.Equal(5500, GlobalModel.GetUser().silver);
    }

    [Fact]
    public void TheDailyMissionsAreRefreshedAfterTheAlertShowsTheScrollsHeld()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Task");
        TestSupport.Click("Index/City/ModulePanel/Task/TabView/listContent/item1/mToggle");
        string daily = "Index/City/ModulePanel/Task/TabView1/";
        Assert.Equal("Collect the taxes", TestSupport.Text(daily + "MissionView/Completed/ListContent/item1/mLbDescription"));
        // The refresh alert reports 0 scrolls, yet confirming it still refreshes the daily list,
        // and item1 changes from Collect the taxes to Guard the granary.
        TestSupport.Click(daily + "RefreshInfo/btnRefresh");
        Assert.Equal("Refresh scrolls: 0", TestSupport.Text("Index/TaskRefreshAlert(Clone)/lbNum"));

        TestSupport.Click("Index/TaskRefreshAlert(Clone)/btnYes");
        Assert.Equal("Guard the granary", TestSupport.Text(daily + "MissionView/Completed/ListContent/item1/mLbDescription", "Guard the granary"));
    }

    [Fact]
    public void AReachedAchievementIsClaimedAndShowsCompleted()
    {
        More("Achievement");
        string list = "Index/City/ModulePanel/Achievement/Panel/ScrollView/ListContent/";
        Assert.Equal("Builder", TestSupport.Text(list + "item0/LblName"));
        Assert.Equal("3/10", TestSupport.Text(list + "item1/ProgressBar/Lbl"));
        // Item1 stands at 3/10, so its receive button is disabled; item0's achievement is reached
        // and can be claimed.
        Assert.False(Engine.Find(list + "item1/BtnReceive").GetComponent<UIButton>().isEnabled);

        TestSupport.Click(list + "item0/BtnReceive");
        Assert.Equal("Achievement reward", TestSupport.Text("Index/RewardPopup(Clone)/Background/Label"));
        // The popup has rewards to show, so its no-rewards tip stays inactive.
        Assert.False(Engine.Find("Index/RewardPopup(Clone)/lbTips").activeInHierarchy);
        Assert.Equal("Completed", TestSupport.Text(list + "item0/LblComplete"));
    }

    [Fact]
    public void AFreeQuestShowsItsFindsAndTooFewGemsOrALockedAreaAreRefused()
    {
        More("Quest");
        Assert.Equal("Free quests: 1/1", TestSupport.Text(QUEST + "Bottom/LabelFreeNum"));
        TestSupport.Click(QUEST + "Bottom/Button1");
        Assert.Equal("Quest rewards", TestSupport.Text("Index/QuestRewardPopup(Clone)/Background/Label"));
        Assert.Contains("Forest: Grain x800", TestSupport.Text(QUEST + "Info/PersonalInfoScrollView/LabelPersonalInfo"));
        // With the one free quest spent, Button1 shows its gold price of 500.
        Assert.Equal("500", TestSupport.Text(QUEST + "Bottom/Button1/LabelGoldNum", "500"));

        // thirty quests cost 250 gems; the player has 100
        TestSupport.Click(QUEST + "Bottom/Button30");
        // Thirty quests cost 250 against the player's 100, so an alert offers to buy more instead
        // of starting them.
        Assert.Equal("Not enough gold. Buy gold now?", TestSupport.Text("Index/Alert(Clone)/text"));
        // Item1 is the Desert, which stays locked until level 5, so clicking it only raises an
        // alert.
        TestSupport.Click(QUEST + "TopScrollView/ListContent/item1/Button");
        Assert.Equal("The Desert opens at level 5.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void TheQuestsRewardPopupShowsItsRewardsWithoutTheNoRewardsTip()
    {
        More("Quest");
        TestSupport.Click(QUEST + "Bottom/Button1");
        Assert.Equal("1000", TestSupport.Text("Index/QuestRewardPopup(Clone)/Grid/ItemNameRender(Clone)/ItemItemRender/lbNum"));
        Assert.False(Engine.Find("Index/QuestRewardPopup(Clone)/lbTips").activeInHierarchy);
    }

    [Fact]
    public void TheChestTabShowsItsTwoChestsAndTheClaimedOneOpened()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Task");
        TestSupport.Click("Index/City/ModulePanel/Task/TabView/listContent/item3/mToggle");
        string list = "Index/City/ModulePanel/Task/TabView3/mListChest";
        Assert.Equal("Lv.5", TestSupport.Text(list + "/item1/mLbOpenTip"));
        // The chest list holds exactly two children, with item1 waiting for Lv.5.
        Assert.Equal(2, Engine.Find(list).transform.childCount);

        TestSupport.Click(list + "/item0/mChest");
        UISprite chest = Engine.Find(list + "/item0/mChest").GetComponent<UISprite>();
        // The claimed chest's sprite becomes "got" only after the claim is answered, so the test
        // waits for it over frames.
        TestSupport.Frames(() => chest.spriteName == "got");
        Assert.Equal("got", chest.spriteName);
    }

    [Fact]
    public void ALaterRewardsIconStillFliesAfterTheFirstHasLanded()
    {
        // the gems start on their own counter and land at once; the silver follows half a second later
        Vector3 gems = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Sprite").transform.position;
        Vector3 silver = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopRight/InfoGrid/Gold/Sprite").transform.position;
        // Each reward string is paired with the position at the same index: the first lands on the
        // gems counter and the second on the silver counter.
        RewardAnimationPopup.Show(new string[] { "1,1,10", "2,2,500" }, new List<Vector3> { gems, silver });
        UISprite sprite = TestSupport.WaitFor("Index/RewardAnimationPopup(Clone)/RewardMiniItemRenderer(Clone)/Icon").GetComponent<UISprite>();
        // Only one icon path is watched; it turning to "silver" shows that the second reward still
        // flies after the first has landed and gone.
        TestSupport.Frames(() => sprite.spriteName == "silver");
        Assert.Equal("silver", sprite.spriteName);
    }
}
