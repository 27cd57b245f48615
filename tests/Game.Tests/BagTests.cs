using System;
using UnityEngine;
using Xunit;

// The bag and the storage, as the Player opens them from the city: the items of the item list
// (5-1), an item used (5-13), the Storage building's window and its detail of each level
[Collection("Engine")]
public class BagTests : CityTest
{
    private const string BAG = "Index/City/ModulePanel/Bag/";
    private const string STORAGE = "Index/City/ModulePanel/Storage/TabView0/";

    [Fact]
    public void TheLordsChestIsUsedUpAndGivesSilverExperienceAndAHero()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        Assert.Equal("Items", TestSupport.Text(BAG + "TabView/listContent/item0/mName"));
        // the items tab holds the chest and the enchant stone; the first is shown
        Assert.NotNull(TestSupport.WaitFor(BAG + "View/ItemScrollView/ListContent/item1"));
        Assert.Equal("[0088ff]Lord's chest[-]", TestSupport.Text(BAG + "View/ItemDescView/lbName"));

        TestSupport.Click(BAG + "View/ItemDescView/Grid/btnUse");
        Assert.Equal("[ffffff]Silver[-]", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/lbName"));
        // the two heroes of the hero list (2-1) and the one the chest gave
        TestSupport.Frames(() => GlobalModel.GetUser().level == 5 && GlobalModel.GetInstance().Heros.Count == 3);
        Assert.Equal(6000, GlobalModel.GetUser().silver);
        Assert.Equal(3, GlobalModel.GetInstance().Heros.Count);
        // the chest is used up
        TestSupport.Frames(() => GlobalModel.GetInstance().GetItemCount(12030101) == 0);
        Assert.Equal(0, GlobalModel.GetInstance().GetItemCount(12030101));
    }

    [Fact]
    public void TheUsedUpChestsDescriptionTurnsBackToThePicture()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        TestSupport.Click(BAG + "View/ItemDescView/Grid/btnUse");
        // the chest's row goes, and the picture shows again in place of its description
        Assert.NotNull(TestSupport.WaitFor(BAG + "View/Texture"));
        Assert.False(Engine.Find(BAG + "View/ItemDescView").activeSelf);
    }

    [Fact]
    public void ABagTicketSpentOnSlotsLeavesThePickedChestDescribed()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        Assert.Equal("[0088ff]Lord's chest[-]", TestSupport.Text(BAG + "View/ItemDescView/lbName"));
        TestSupport.Click(BAG + "View/ButtonView/btnAdd");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        // the server pushes the one ticket left (5-4); the chest stays the item described and used
        TestSupport.Frames(() => GlobalModel.GetInstance().GetItemCount(12030202) == 1);
        Assert.Equal("[0088ff]Lord's chest[-]", TestSupport.Text(BAG + "View/ItemDescView/lbName"));
    }

    [Fact]
    public void ClaimingWithNoNewItemsShowsTheGamesMessage()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        TestSupport.Click(BAG + "View/ButtonView/btnGet");
        Assert.Equal("No new items to claim", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void TheSkillsTabListsTheElixirsAndShowsThePickedOnesDescription()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        TestSupport.Click(BAG + "TabView/listContent/item1/mToggle");
        TestSupport.Click(BAG + "View/ItemScrollView/ListContent/item1");
        Assert.Equal("[ffffff]Strength Elixir I[-]", TestSupport.Text(BAG + "View/ItemDescView/lbName", "[ffffff]Strength Elixir I[-]"));
        Assert.Equal("[220e05]Description: Raises a hero's strength by 5.[-]", TestSupport.Text(BAG + "View/ItemDescView/Desc/ItemDescLabel(Clone)[1]/lbDesc"));
    }

    [Fact]
    public void TheStorageWindowShowsItsBuildingAndItsNextLevelOnceUpgraded()
    {
        string build = "Index/City/Home/BuildScalePanel/BuildTransform/Storage";
        TestSupport.Click(build);
        TestSupport.Click(build + "/BuildMenuPopup(Clone)/CircleList/menu1");
        Assert.Equal("Storage", TestSupport.Text("Index/City/ModulePanel/Storage/TabView/listContent/item0/mName"));
        Assert.Equal("1", TestSupport.Text(STORAGE + "Build/level"));
        TestSupport.Click("Index/City/ModulePanel/Storage/background/btnClose");

        // its next level asks for the Town Hall at Lv.3: two upgrades, each sped up for gold
        string town = "Index/City/Home/BuildScalePanel/BuildTransform/Town/";
        for (int level = 2; level <= 3; level++)
        {
            TestSupport.Menu("Town", "menu0");
            Assert.Equal("Lv." + level, TestSupport.Text(town + "Info/lbLevel", "Lv." + level));
            TestSupport.SpeedUp("Town");
        }
        TestSupport.Menu("Storage", "menu1");
        // the window takes the upgrade once the building's data is in
        Assert.Equal("2", TestSupport.Text(STORAGE + "Info/NowInfo/level"));
        TestSupport.Click(STORAGE + "Build/btnUpGrade");
        Assert.Equal("[00ff00]Town Hall Lv.3", TestSupport.Text(STORAGE + "UpgradeCost/Condition/Label", "[00ff00]Town Hall Lv.3"));
        TestSupport.Click(STORAGE + "UpgradeCost/UpgradeBtn");
        Assert.Equal("Lv.2", TestSupport.Text(build + "/Info/lbLevel", "Lv.2"));
        // the window refreshed at Lv.2 (its upgrade preview reads xmltwarehouse's level 4), then closed;
        // opened again it shows the next level's vault
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Storage") == null);
        Assert.Empty(Engine.Exceptions);
        TestSupport.Menu("Storage", "menu1");
        Assert.Equal("2", TestSupport.Text(STORAGE + "Build/level", "2"));
        Assert.Equal("80,000", TestSupport.Text(STORAGE + "Info/FutureInfo/Effer/TownItemRender(Clone)[1]/num"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheStorageDetailListsEachLevelsVaultAndProtectedAmounts()
    {
        TestSupport.Menu("Storage", "menu1");
        string info = "Index/City/ModulePanel/Storage/TabView0/Info/NowInfo/";
        // the next level shows once the building's data is in
        Assert.Equal("2", TestSupport.Text(info + "level"));
        TestSupport.Click(info + "Detail");
        string popup = "Index/BuildDetailPopup(Clone)/";
        Assert.Equal("Protected", TestSupport.Text(popup + "BuildDescItemRender/Storage/Desc/Protect"));
        // the two protected amounts of level 2, from xmltwarehouse's protect
        Assert.Equal("10,000/6,000", TestSupport.Text(popup + "ScrollView/ListContent/item1/Storage/Desc/Protect"));
    }
}
