using System;
using UnityEngine;
using Xunit;

// The ranking: its boards from the server stand-in, a player's info from a row, and a legion's profile
[Collection("Engine")]
public class RankingTests : CityTest
{
    private const string RANKING = "Index/City/ModulePanel/Ranking/Panel/";

    [Fact]
    public void TheBoardsShowTheServersRowsAndAPlayersRowOpensHisInfo()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Ranking");
        // the power board opens first; the player's own row carries his legion's short name
        Assert.Equal("Kai Storm", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item0/LblNickName"));
        Assert.Equal("Ann Lee", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item1/LblNickName"));
        Assert.Equal("2", TestSupport.Text(RANKING + "ScrollView/ListContent/item0/LblRankingNum", "2"));

        // the prosperity board numbers its rows by their place
        TestSupport.Click(RANKING + "ScrollView/ListContent/item1");
        Assert.Equal("Mara Vale", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item0/LblNickName", "Mara Vale"));
        Assert.Equal("12,000", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item0/LblProsperityNum"));

        // a row opens the info of its own player, with his heroes
        TestSupport.Click(RANKING + "RankingScrollView/ListContent/item0/Btn");
        Assert.Equal("Mara Vale", TestSupport.Text("Index/PlayerInfoPopup(Clone)/LblName", "Mara Vale"));
        Assert.Equal("Lv.9", TestSupport.Text("Index/PlayerInfoPopup(Clone)/LblLv"));
        Assert.Equal("Archer", TestSupport.Text("Index/PlayerInfoPopup(Clone)/ScrollView/ListContent/item1/HeroItemRender/Name"));
        Assert.Equal("Battles won : 30", TestSupport.Text("Index/PlayerInfoPopup(Clone)/DetailView/ListContent/item1/Desc"));
    }

    [Fact]
    public void ALegionsRowOpensItsProfileWhoseNoticeIsTranslated()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Ranking");
        // the power board, asked for last, shows once the three boards are in
        Assert.Equal("Kai Storm", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item0/LblNickName"));
        TestSupport.Click(RANKING + "ScrollView/ListContent/item2");
        Assert.Equal("Iron Wolves", TestSupport.Text(RANKING + "RankingScrollView/ListContent/item0/LblFamilyName", "Iron Wolves"));
        TestSupport.Click(RANKING + "RankingScrollView/ListContent/item1");
        string profile = "Index/FamilyPublicInformationPopup(Clone)/";
        Assert.Equal("[RB]Red Banners", TestSupport.Text(profile + "FamilyInfo/Name"));
        Assert.Equal("Mara Vale", TestSupport.Text(profile + "FamilyInfo/Leader"));
        string notice = profile + "FamilyPublicInfo/";
        Assert.Equal("Veterans only, apply with your power.", TestSupport.Text(notice + "ScrollView/Label"));

        string log = TestSupport.Captured(_ =>
        {
            TestSupport.Click(notice + "Original");
            Assert.Equal("Original", TestSupport.Text(notice + "Original/Label", "Original"));
        });
        // the translation (13-4) comes back, and the notice shows it
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("Veterans only, apply with your power.", TestSupport.Text(notice + "ScrollView/Label"));

        // its members (12-41) are the Red Banners'
        TestSupport.Click(profile + "FamilyControls/Button2");
        Assert.Equal("Mara Vale", TestSupport.Text("Index/FamilyMemberListPopup(Clone)/Group1/Tween/Grid/FamilyMemberItemRenderer(Clone)/Name"));
    }
}
