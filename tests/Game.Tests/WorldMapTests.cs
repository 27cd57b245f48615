using System;
using UnityEngine;
using Xunit;

// The world map: its cells from the map replies, a march on a monster and its queue, the castle's
// bonuses, marks, through the program as the Player runs it against the server stand-in.
[Collection("Engine")]
public class WorldMapTests : CityTest
{
    private const string MAP = "Index/City/BigMap/";
    private const string CELLS = MAP + "BuildScalePanel/BuildTransform/BigMapCellRender";
    private const string MARCH = MAP + "BigMapExpedition/Canvas/";
    private const string ALERT = "Index/LabelAlert(Clone)/label";

    public WorldMapTests()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/BigMap");
        // the castle (20,20) is the middle of the 13 x 9 cells around it, the first of which is (14,16)
        Assert.Equal("Ann Lee", TestSupport.Text(CELLS + "[58]/Castle/Name"));
    }

    // The toast's text, then it is waited out
    private static string Toast()
    {
        string text = TestSupport.Text(ALERT);
        TestSupport.Frames(() => Engine.Find(ALERT) == null);
        return text;
    }

    [Fact]
    public void AMarchOnAMonsterTakesTheBarracksTroopsAndJoinsTheMarches()
    {
        Assert.Equal("Bo Chen", TestSupport.Text(CELLS + "[75]/Castle/Name"));
        TestSupport.Click(CELLS + "[41]/Monster/Animation");
        Assert.Equal("Wolf Pack", TestSupport.Text(MAP + "BigMapMonsterPopup/Title"));
        Assert.Equal("Attacks left: [00ff00]8/10", TestSupport.Text(MAP + "BigMapMonsterPopup/Times1", "Attacks left: [00ff00]8/10"));
        TestSupport.Click(MAP + "BigMapMonsterPopup/Attack");

        TestSupport.Click(MARCH + "Confirm");
        Assert.Equal("Choose the troops to march.", Toast());
        TestSupport.Click(MARCH + "Quick");
        Assert.Equal("300", TestSupport.Text(MARCH + "Grid/SoldierCount/Label1", "300"));
        TestSupport.Click(MARCH + "Confirm");
        // two marches of the queue reply and the one the server pushed
        Assert.Equal("3", TestSupport.Text("Index/City/UIPanel/AnchorBottomRight/RNavigations/BigMapQueue/Flag/Label", "3"));
        TestSupport.Frames(() => Engine.Find(MAP + "BigMapExpedition") == null);

        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/BigMapQueue");
        Assert.Equal("To: Iron Mine(X:23 Y:22)\nTroops: 50", TestSupport.Text("Index/City/ModulePanel/BigMapQueue/Canvas/Queue/Layout/item1/Info/Text"));
    }

    [Fact]
    public void TheCastlesShieldIsBoughtAndRuns()
    {
        TestSupport.Click(CELLS + "[58]/Castle/Image");
        TestSupport.Click(MAP + "BigMapCastlePopup/Protect");
        string shield = "Index/City/ModulePanel/BigMapBuff/Canvas/ScrollView/Layout/BigMapBuffTypeRender/Grid/BigMapBuffSimpleRender/";
        Assert.Equal("Peace Shield", TestSupport.Text(shield + "Normal/Name"));
        TestSupport.Click(shield + "Detail");
        TestSupport.Click("Index/City/ModulePanel/BigMapBuff/BigMapBuffDetailPopup/Canvas/ScrollView/Layout/item0/Buy");
        TestSupport.Frames(() => GlobalModel.GetUser().gold == 50);
        Assert.Matches("^Ends in 0(8:00:00|7:59:[0-9]{2})$", TestSupport.Text(shield + "Used/Progress/Label"));
        Assert.Equal(50, GlobalModel.GetUser().gold);
    }

    [Fact]
    public void AMarkOnAnEmptyCellIsSavedAndTheMarksAreListed()
    {
        TestSupport.Click(CELLS + "[47]/Sprite");
        Assert.Equal("X:19 Y:18", TestSupport.Text(MAP + "BigMapEmptyPopup/Position"));
        TestSupport.Click(MAP + "BigMapEmptyPopup/Collect");
        TestSupport.Click(MAP + "BigMapEmptyPopup/BigMapMarkCreatePopup/Confirm");
        Assert.Equal("Mark saved.", Toast());

        TestSupport.Click(MAP + "Position/Collect");
        Assert.Equal("Bo Chen", TestSupport.Text(MAP + "BigMapMarkPopup/Canvas/ScrollView/Layout/item1/Name"));
    }

    [Fact]
    public void AMarchLinesDetailOffersTheRecallOnlyOnTheWayOut()
    {
        // the player's own march, as the map opens its line's detail: out on a capital path, then back on a normal one
        GameObject go = NGUITools.AddChild(Engine.Find("Index/City/BigMap"), AssetManager.LoadAtModule("BigMapLinePopup", "BigMap"));
        BigMapLineListValue line = new BigMapLineListValue { userid = GlobalModel.GetUser().id, eventid = "1", stime = (int)TimeHelper.ticks,
            etime = (int)TimeHelper.ticks + 600, ex = 18, ey = 21, move_type = 1, routeType = 2 };
        go.GetComponent<BigMapLinePopup>().Data = line;
        Assert.True(TestSupport.WaitFor(MAP + "BigMapLinePopup/Recall").activeSelf);

        line.move_type = 2;
        line.routeType = 1;
        go.GetComponent<BigMapLinePopup>().Data = line;
        Assert.False(Engine.Find(MAP + "BigMapLinePopup/Recall").activeSelf);
        Assert.True(Engine.Find(MAP + "BigMapLinePopup/Speed").activeSelf);
    }
}
