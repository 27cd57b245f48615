/*
 * Opens the generals window from the city's right navigation before each test, then drives its
 * tabs by clicking scene paths. The tests check labels, alerts, the selected hero's state in
 * GlobalModel and the engine's exceptions. Tab(n) clicks the n-th toggle, and the page it shows
 * sits at TabView plus that number, so each Tab call is paired with that path. Tests that use
 * HEROES make no Tab call, so they rely on the first tab being shown when the window opens.
 */
using System;
using UnityEngine;
using Xunit;

// The generals, opened from the city's navigation: the heroes of the server's 2-1 reply, their
// equipment, pieces, training slots and formation, through the program as the Player runs it.
[Collection("Engine")]
public class GeneralsTests : CityTest
{
    /// <summary>
    /// G is the window root, and HEROES is its first tab.
    /// </summary>
    private const string G = "Index/City/ModulePanel/Generals/";
    private const string HEROES = G + "TabView0/";

    public GeneralsTests()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Generals");
    }

    /// <summary>
    /// index is both the toggle's row in listContent and the number of the TabView it shows.
    /// </summary>
    private static void Tab(int index)
    {
        TestSupport.Click(G + "TabView/listContent/item" + index + "/mToggle");
    }

    [Fact]
    public void TheHeroesWearEquipmentAndTakeASlotOfTheFormation()
    {
        // The hero list is in order, item0 then item1; the equipment tests act on the first hero,
        // the one selected when the window opens.
        Assert.Equal("Marcus", TestSupport.Text(HEROES + "HeadPanel/ScrollView/ListContent/item0/HeroItemRender/Name"));
        Assert.Equal("Helena", TestSupport.Text(HEROES + "HeadPanel/ScrollView/ListContent/item1/HeroItemRender/Name"));

        // the armour in the bag goes on Marcus (5-11)
        TestSupport.Click(HEROES + "Middle/Equipment/EquipGroup/EquipArmorItem");
        // The first bag item opens its show view, and its BtnEquipment puts the item on the hero.
        TestSupport.Click("Index/GeneralsItemPopup(Clone)/ScrollView/Layout/item0");
        TestSupport.Click("Index/GeneralsItemShowView(Clone)/Grid/right/BtnEquipment");
        Assert.Equal("Equipment put on.", TestSupport.Text("Index/LabelAlert(Clone)/label", "Equipment put on."));
        TestSupport.Click("Index/GeneralsItemPopup(Clone)/Back");
        // After Back, the armour slot's icon shows level 1.
        Assert.Equal("1", TestSupport.Text(HEROES + "Middle/Equipment/EquipGroup/EquipArmorItem/icon/lbLevel"));

        // an empty slot, then the hero for it (20-1)
        Tab(3);
        string formation = G + "TabView3/";
        // Clicking the empty Pos2 and then the first hero in the list fills that slot with a card
        // renderer showing the hero's name.
        TestSupport.Click(formation + "heroDecs/ZhenFaView/Grid/Pos2");
        TestSupport.Click(formation + "HeadPanel/ScrollView/ListContent/item0");
        Assert.Equal("Marcus", TestSupport.Text(formation + "heroDecs/ZhenFaView/Grid/Pos2/GeneralsDesignCardItemRenderer(Clone)/Name"));
    }

    [Fact]
    public void EquipmentAboveTheHerosLevelIsRefused()
    {
        // the war horse needs level 10
        TestSupport.Click(HEROES + "Middle/Equipment/EquipGroup/EquipHorseItem");
        TestSupport.Click("Index/GeneralsItemPopup(Clone)/ScrollView/Layout/item0");
        TestSupport.Click("Index/GeneralsItemShowView(Clone)/Grid/right/BtnEquipment");
        Assert.Equal("The hero's level is too low for this equipment.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The refusal leaves the horse slot's icon hidden, so nothing was put on.
        Assert.False(Engine.Find(HEROES + "Middle/Equipment/EquipGroup/EquipHorseItem/icon").activeSelf);
    }

    [Fact]
    public void AHeroWithEnoughPiecesGainsAStarAndOneWithoutIsRefused()
    {
        Tab(1);
        string pieces = G + "TabView1/";
        // Pieces held / pieces needed: 25 of 20 is enough, so the first hero's star up goes
        // through and a second star appears.
        Assert.Equal("25 / 20", TestSupport.Text(pieces + "Middle/ProgressBar/Label"));
        TestSupport.Click(pieces + "Middle/BtnGroup/UpgradeStar");
        Assert.Equal("Star Up!", TestSupport.Text("Index/GeneralsNewStarUpSuccessPopup(Clone)/Title"));
        Assert.NotNull(TestSupport.WaitFor(pieces + "Middle/HeroBodyItemRender/Star/star2"));

        // The second hero lacks pieces, so the same button gives a toast instead.
        TestSupport.Click(pieces + "HeadPanel/ScrollView/ListContent/item1");
        TestSupport.Click(pieces + "Middle/BtnGroup/UpgradeStar");
        Assert.Equal("Not enough pieces.", TestSupport.Text("Index/LabelAlert(Clone)/label", "Not enough pieces."));
    }

    [Fact]
    public void ATrainingSlotCostingMoreGoldThanThePlayerHasIsRefused()
    {
        Tab(2);
        string slots = G + "TabView2/ScrollView/ListContent/";
        Assert.Equal("Helena", TestSupport.Text(slots + "item1/body/lbName"));
        // the first slot for sale costs 300 gold; the player has 100
        TestSupport.Click(slots + "item5/buy/Btn_Buy");
        // The confirm alert names the slot's price. Yes then reuses the same Alert clone for the
        // recharge question, so its text is awaited.
        Assert.Equal("Unlock this training slot for 300 gold?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        Assert.Equal("Not enough gold. Recharge now?", TestSupport.Text("Index/Alert(Clone)/text", "Not enough gold. Recharge now?"));
    }

    [Fact]
    public void AutoArrangeFieldsTheHeroesAndTheirTotalPowerShows()
    {
        Tab(3);
        string formation = G + "TabView3/heroDecs/ZhenFaView/";
        // Lineup fills the formation's slots by itself, with the second hero in Pos2 and the total
        // power beside them.
        TestSupport.Click(formation + "Grid/Button/Lineup");
        Assert.Equal("Helena", TestSupport.Text(formation + "Grid/Pos2/GeneralsDesignCardItemRenderer(Clone)/Name"));
        Assert.Equal("203450", TestSupport.Text(formation + "FormationBox/AllPower", "203450"));
    }

    [Fact]
    public void ReRolledTalentsCountInTheHerosPower()
    {
        Tab(4);
        Assert.Equal("106557", TestSupport.Text(G + "TabView4/Buttom/power/Label"));
        TestSupport.Click(G + "TabView4/HeroDecs/Talent");
        // 2-2: Marcus, with no talents, re-rolls one; his power counts it
        TestSupport.Click(G + "TabView4/GeneralsTalentManage(Clone)/buttom/ReTalent");
        // The re-roll is confirmed through the GoldAlert clone.
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        // Power rises by 100, from 106557 to 106657, and the selected hero's talent_id_arr holds
        // the rolled talent.
        Assert.Equal("106657", TestSupport.Text(G + "TabView4/Buttom/power/Label", "106657"));
        Assert.Equal("18010003", GlobalModel.GetInstance().selectHero.hero.talent_id_arr);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHerosRuneIsStrengthenedForItsCost()
    {
        Tab(6);
        TestSupport.Click(G + "TabView6/RunesInfo/Runes0");
        // BtnStrengthen of the equipped rune opens the strengthen popup, which shows the gold cost
        // and the bonus the next level gives.
        TestSupport.Click("Index/GeneralsRunesPopup(Clone)/RunesEquipInfo/RunesEquip/BtnStrengthen");
        string popup = "Index/GeneralsRunesStringthenPopup(Clone)/";
        Assert.Equal("Strengthen Rune", TestSupport.Text(popup + "LabelTitle"));
        Assert.Equal("500", TestSupport.Text(popup + "Left/Button/LabelGoldNrm"));
        Assert.Equal("[f6e27d]+ 3%[-]", TestSupport.Text(popup + "Info/LabelAttributeUpLevelNum"));
        // 24-3: the rune rises to level 2 and 3%; its push leaves 4,500 silver
        TestSupport.Click(popup + "Left/Button");
        Assert.Equal("Strengthening succeeded.", TestSupport.Text(popup + "Panel/BattleLabel(Clone)/label", "Strengthening succeeded."));
        Assert.Equal("[f6e27d]+ 3%[-]\n", TestSupport.Text(popup + "Info/LabelRunesAttributeNum"));
        Assert.Equal("4", TestSupport.Text(popup + "GoldNumBox/Label"));
        Assert.Equal("[ffffff]Fury Rune+2[-]", TestSupport.Text("Index/GeneralsRunesPopup(Clone)/RunesEquipInfo/RunesEquip/LblRunesName"));
        // the popup closes once its effect has ended
        TestSupport.Frames(() => !Engine.Find(popup + "Left/Sprite").activeSelf);
        TestSupport.Click(popup + "btnClose");
        // The close is awaited, and then the popup is checked to be gone.
        TestSupport.Frames(() => Engine.Find("Index/GeneralsRunesStringthenPopup(Clone)") == null);
        Assert.Null(Engine.Find("Index/GeneralsRunesStringthenPopup(Clone)"));
    }

    [Fact]
    public void ARuneInTheBagIsStrengthenedThenSellsForItsPrice()
    {
        Tab(6);
        TestSupport.Click(G + "TabView6/RunesInfo/Runes0");
        string runes = "Index/GeneralsRunesPopup(Clone)/";
        // With a bag rune selected, its buttons sit in EquipRunes rather than RunesEquip.
        TestSupport.Click(runes + "ScrollView/ListContent/item0");
        TestSupport.Click(runes + "EquipRunes/BtnStrengthen");
        string popup = "Index/GeneralsRunesStringthenPopup(Clone)/";
        Assert.Equal("800", TestSupport.Text(popup + "Left/Button/LabelGoldNrm"));
        Assert.Equal("[f6e27d]+ 5%[-]", TestSupport.Text(popup + "Info/LabelAttributeUpLevelNum"));
        // 24-3.2 twice: the two-star rune of level 2 rises to level 4
        for (int level = 3; level <= 4; level++)
        {
            TestSupport.Click(popup + "Left/Button");
            string name = "[00ff00]Great Fury Rune+" + level + "[-]";
            Assert.Equal(name, TestSupport.Text(runes + "EquipRunes/LblRunesName", name));
            TestSupport.Frames(() => !Engine.Find(popup + "Left/Sprite").activeSelf);
        }
        TestSupport.Click(popup + "btnClose");
        TestSupport.Frames(() => Engine.Find("Index/GeneralsRunesStringthenPopup(Clone)") == null);
        // it sells for level 4's s2_sell (24-4), and leaves the bag
        TestSupport.Click(runes + "EquipRunes/BtnSale");
        // The sale alert states the price in silver before the sale is confirmed.
        Assert.Equal("Sell this rune for 500Silver?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        // After the sale the bag count reads 1/200 and the first row is hidden.
        Assert.Equal("1/200", TestSupport.Text(runes + "Panel/LblBagNum", "1/200"));
        Assert.False(Engine.Find(runes + "ScrollView/ListContent/item0").activeSelf);
    }
}
