using System;
using UnityEngine;
using Xunit;

// Battles: a battle from a reply plays through its rounds to its result popup, on the battle
// screens that other screens open (an expedition report; the room and team battles of the treasure map and the
// legion, through BattleController.ShowRoomReport and ShowTeamReport as those screens call them).
[Collection("Engine")]
public class BattleTests : CityTest
{
    // The start object as the Player makes it, with the UI's camera, which the battle screens use
    // A row of the Daily screen (navigation Daily) entered: the rows are Arena, UnderPalace, TreasureMap, WorldBoss, Treasury
    public static void DailyRow(string module)
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Daily");
        int row = Array.IndexOf(new string[] { "Arena", "UnderPalace", "TreasureMap", "WorldBoss", "Treasury" }, module);
        TestSupport.Click("Index/City/ModulePanel/Daily/View/ScrollView/ListContent/item" + row + "/btnEnter");
        TestSupport.WaitFor("Index/City/ModulePanel/" + module);
    }

    // Nothing thrown but by the city's own timer (HomeController.CheckRed reads the workshop's products)
    public static void NothingThrown()
    {
        Assert.DoesNotContain(Engine.Exceptions, e => !e.StackTrace.Contains("HomeController.CheckRed"));
    }

    // Whether a label under the object shows the text, once it does
    private static bool Shows(string path, string text)
    {
        Func<bool> shows = () => Engine.Find(path) != null && Array.Exists(Engine.Find(path).GetComponentsInChildren<UILabel>(), label => label.text == text);
        TestSupport.Frames(shows);
        return shows();
    }

    [Fact]
    public void AnExpeditionReportPlaysItsRoundsToTheWinPopupAndTheCity()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomLeft/Expedition");
        TestSupport.Click("Index/City/Expedition/BackGround/builds/build0/Build");
        TestSupport.Click("Index/City/Expedition/ExpeditionPopup/Btn_report");
        Assert.Equal("Ed Lu", TestSupport.Text("Index/City/Expedition/ExpeditionReportPopup(Clone)/ListReport/List/item0/Name"));
        TestSupport.Click("Index/City/Expedition/ExpeditionReportPopup(Clone)/ListReport/List/item0/Btn");

        string battle = "Index/City/ModulePanel/Battle/";
        Assert.Equal("Ed Lu", TestSupport.Text(battle + "UIPanel/OwnerInfo/Name/Label"));
        Assert.Equal("400", TestSupport.Text(battle + "UIPanel/EnemyInfo/Hp/Label", "400"));
        // the second round's strikes leave the enemy none
        Assert.Equal("2", TestSupport.Text(battle + "UIPanel/Time/Label", "2"));
        Assert.Equal("0", TestSupport.Text(battle + "UIPanel/EnemyInfo/Hp/Label", "0"));
        TestSupport.Click(battle + "BattleWinPopup(Clone)/Buttons/btnConfirm");
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Battle") == null);
        Assert.True(Engine.Find("Index/City/UIPanel").activeInHierarchy);
        NothingThrown();
    }

    [Fact]
    public void ARoomBattlePlaysItsDuelsToTheWinPopup()
    {
        BattleController.ShowRoomReport("room1");
        TestSupport.WaitFor("Index/City/ModulePanel/RoomBattle/RoomBattleWinPopup(Clone)");
        // each duel won is told in the report: the player beat both
        Assert.True(Shows("Index/City/ModulePanel/RoomBattle/UIPanel/ButtonPanel/ScrollView/List", "Bo Chen"));
        Assert.True(Shows("Index/City/ModulePanel/RoomBattle/UIPanel/ButtonPanel/ScrollView/List", "Cy Wu"));
        NothingThrown();
    }

    [Fact]
    public void ATeamBattlePlaysItsLanesToTheResult()
    {
        BattleController.ShowTeamReport("team1");
        string report = "Index/City/ModulePanel/TeamBattle/UIPanel/ButtonPanel/ScrollView/List";
        // the special duel first: its winner's legion leads the lanes
        Assert.True(Shows(report, "Iron Wolves leads: attack bonus"));
        TestSupport.Click("Index/City/ModulePanel/TeamBattle/UIPanel/ButtonPanel/btnSkip");
        TestSupport.WaitFor("Index/City/ModulePanel/TeamBattle/TeamBattleResultPopup(Clone)");
        Assert.True(Shows(report, "Iron Wolves wins the battle"));
        NothingThrown();
    }
}
