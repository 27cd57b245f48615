using System;
using UnityEngine;
using Xunit;

// The smithy, as the Player enters it from the Smithy building's menu after the Lord's chest has
// made the lord level 5 and brought a general (a piece's details show against a general's level):
// strengthen (5-7), compose (5-8), enchant and wash (5-9, 5-10) and passing enchantments on (5-18)
[Collection("Engine")]
public class SmithyTests : CityTest
{
    private const string SMITHY = "Index/City/ModulePanel/Smithy/";
    private const string ENCHANT = SMITHY + "TabView4/";

    public SmithyTests()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Bag");
        TestSupport.Click("Index/City/ModulePanel/Bag/View/ItemDescView/Grid/btnUse");
        TestSupport.Frames(() => GlobalModel.GetInstance().Heros.Count == 1);
        TestSupport.Click("Index/City/ModulePanel/Bag/background/btnClose");
        string build = "Index/City/Home/BuildScalePanel/BuildTransform/Smithy";
        TestSupport.Click(build);
        TestSupport.Click(build + "/BuildMenuPopup(Clone)/CircleList/menu1");
    }

    private static void Tab(int index)
    {
        TestSupport.Click(SMITHY + "TabView/listContent/item" + index + "/mToggle");
    }

    // Which of the enchant tab's three views show
    private static string EnchantViews()
    {
        string shown = "";
        foreach (string view in new[] { "BaseView", "WashView", "WashToNewEquipView" })
        {
            if (Engine.Find(ENCHANT + view).activeSelf) shown += (shown == "" ? "" : " ") + view;
        }
        return shown;
    }

    [Fact]
    public void AStrengthenedBladeIsEnchantedAndItsEnchantmentsPassToAnotherForGoldNotForTooFewStones()
    {
        Tab(2);
        string strengthen = SMITHY + "TabView2/";
        // the list starts with what the heroes wear (Marcus's sword); the blade is next
        TestSupport.Click(strengthen + "ScrollView/ListContent/item1");
        Assert.Equal("[ffff00]Lv.3[-]", TestSupport.Text(strengthen + "ItemDescView/lbLevel", "[ffff00]Lv.3[-]"));
        Assert.Equal("1500", TestSupport.Text(strengthen + "Bottom/Button/LblSilverNum"));
        // the list locks the tab while it comes in
        TestSupport.Frames(() => !Engine.Find(strengthen + "PanelLock").activeSelf);
        TestSupport.Click(strengthen + "Bottom/Button");
        Assert.Equal("[ffff00]Lv.4[-]", TestSupport.Text(strengthen + "ItemDescView/lbLevel", "[ffff00]Lv.4[-]"));

        Tab(4);
        TestSupport.Click(ENCHANT + "BaseView/Button");
        // the tab shows its base view alone; washing and passing on show from its buttons
        Assert.Equal("BaseView", EnchantViews());
        // enchanted, the blade offers washing and passing on instead
        TestSupport.Frames(() => Engine.Find(ENCHANT + "BaseView/ButtonWashToNew").activeSelf);
        Assert.False(Engine.Find(ENCHANT + "BaseView/Button").activeSelf);
        Assert.Equal(2, GlobalModel.GetInstance().GetEquipByTID(301).property.Length);

        // a wash of five (5-9) shows what it changed, to keep or give up (5-10)
        string added = ENCHANT + "WashView/EquipInfoView/AddAttribute/AddDesc/";
        TestSupport.Click(ENCHANT + "BaseView/ButtonWash");
        Assert.Equal("WashView", EnchantViews());
        TestSupport.Click(ENCHANT + "WashView/ButtonsView/Button3");
        Assert.Equal("[00ff00](+4)↑\n[ff0000](-1)↓\n", TestSupport.Text(added + "Desc2"));
        TestSupport.Click(ENCHANT + "WashView/ButtonsView/Change");
        UILabel change = Engine.Find(added + "Desc2").GetComponent<UILabel>();
        TestSupport.Frames(() => change.text == "");
        Assert.Equal("", change.text);
        Assert.Equal("[0088FF]+ 14[-]\n[0088FF]+ 1[-]\n[0088FF]+ 1[-]", TestSupport.Text(added + "Desc1"));
        Assert.True(Engine.Find(ENCHANT + "WashView/ButtonsView/Button2").activeSelf);
        TestSupport.Click(ENCHANT + "WashView/ButtonsView/Button3");
        Assert.Equal("[00ff00](+4)↑\n[ff0000](-1)↓\n", TestSupport.Text(added + "Desc2", "[00ff00](+4)↑\n[ff0000](-1)↓\n"));
        // leaving the tab or closing the window with a result not kept asks first; Cancel stays
        Tab(3);
        Assert.Equal("Give up the washed attributes?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnNo");
        Assert.Equal("WashView", EnchantViews());
        Assert.Null(Engine.Find(SMITHY + "TabView3"));
        Assert.False(Engine.Find(SMITHY + "TabView/listContent/item3/mToggle").GetComponent<UIToggle>().value);
        TestSupport.Click(SMITHY + "background/btnClose");
        Assert.Equal("Give up the washed attributes?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnNo");
        Assert.True(Engine.Find(SMITHY + "TabView4").activeInHierarchy);
        TestSupport.Click(ENCHANT + "WashView/ButtonsView/Back");
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Frames(() => GlobalModel.GetInstance().GetEquipByTID(301).wash_finall[0].value == "10");
        Assert.Equal("10", GlobalModel.GetInstance().GetEquipByTID(301).wash_finall[0].value);
        Assert.Equal("BaseView", EnchantViews());
        TestSupport.Click(ENCHANT + "BaseView/ButtonWashToNew");
        Assert.Equal("WashToNewEquipView", EnchantViews());
        // the new piece's slot shows its add sign, no icon, until a piece is picked
        Assert.False(Engine.Find(ENCHANT + "WashToNewEquipView/RightEquipInfo/ItemItemRender").activeSelf);
        TestSupport.Click(ENCHANT + "WashToNewEquipView/Back");
        Assert.Equal("BaseView", EnchantViews());
        TestSupport.Click(ENCHANT + "BaseView/ButtonWashToNew");
        TestSupport.Click(ENCHANT + "WashToNewEquipView/RightEquipInfo/ItemAdd");
        TestSupport.Click("Index/SmithyWashToNewEquipListPopup(Clone)/ScrollView/ListContent/item0");
        Assert.Equal("[ff6600]Dragon Edge[-]", TestSupport.Text("Index/SmithyWashToNewItemShowPopup(Clone)/ItemDescView/lbName"));
        TestSupport.Click("Index/SmithyWashToNewItemShowPopup(Clone)/Others/BtnEquipment");

        // three enchant stones are needed, the bag holds none
        TestSupport.Click(ENCHANT + "WashToNewEquipView/WashTo2");
        Assert.Equal("Not enough Enchant stone", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Click(ENCHANT + "WashToNewEquipView/WashTo");
        Assert.Equal("Pass the enchantments on for 50 gold?", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Frames(() => GlobalModel.GetInstance().GetEquipByTID(302).property != null);
        Assert.Equal(2, GlobalModel.GetInstance().GetEquipByTID(302).property.Length);
        Assert.Null(GlobalModel.GetInstance().GetEquipByTID(301).property);
        Assert.Equal("BaseView", EnchantViews());
        Assert.Equal("50", TestSupport.Text(ENCHANT + "BaseView/Bottom/LabelGem", "50"));
    }

    [Fact]
    public void ThreeIronSwordsComposeIntoASteelSwordWhileOneArmourCannot()
    {
        Tab(3);
        string compose = SMITHY + "TabView3/";
        Assert.Equal("[00ff00]3/3[-]", TestSupport.Text(compose + "ScrollView/ListContent/item0/LblComposeCount"));
        Assert.Equal("[ff0000]1/3[-]", TestSupport.Text(compose + "ScrollView/ListContent/item1/LblComposeCount"));
        Assert.Equal("1000", TestSupport.Text(compose + "Button/Label"));
        TestSupport.Click(compose + "Button");
        TestSupport.Frames(() => GlobalModel.GetInstance().GetEquipByTID(501) != null);
        Assert.Equal(11010102, GlobalModel.GetInstance().GetEquipByTID(501).item_id);
        Assert.Null(GlobalModel.GetInstance().GetEquipByTID(201));
        Assert.Equal(3500, GlobalModel.GetUser().silver);
        // the tab unlocks once the compose effect has played
        Assert.Equal("Steel Sword composed!", TestSupport.Text("Index/LabelAlert(Clone)/label", "Steel Sword composed!"));
        Assert.False(Engine.Find(compose + "PanelLock").activeSelf);
    }
}
