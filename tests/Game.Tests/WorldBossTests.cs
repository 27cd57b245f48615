/*
 * World boss tests: each begins in a new city from CityTest, and the constructor opens the boss
 * window from the Daily screen and waits for its health bar. They cover an attack once the
 * cooldown ends, a refused gold reset, an auto attack that ends the boss, and the rank and rule
 * popups.
 */
using System;
using UnityEngine;
using Xunit;

// The world boss, from the Daily screen's WorldBoss row: the boss and its rank, an attack and
// its result, the cooldown, the inspiration, the rank and rule popups and the boss's end.
[Collection("Engine")]
public class WorldBossTests : CityTest
{
    private const string BOSS = "Index/City/ModulePanel/WorldBoss/";

    public WorldBossTests()
    {
        BattleTests.DailyRow("WorldBoss");
        // Because the constructor waits on this label, every test starts with the boss window
        // loaded.
        Assert.Equal("3000/100000", TestSupport.Text(BOSS + "Top/BossHpBar/Hp"));
    }

    [Fact]
    public void AnAttackAfterTheCooldownFightsTheBossAndShowsTheDamage()
    {
        Assert.Equal("Ann Lee", TestSupport.Text(BOSS + "Ranking/ListRank/List/item2/Name"));
        // the button offers the cooldown's reset until it is over, then attacks
        Assert.Equal("Cooling\ndown", TestSupport.Text(BOSS + "BottomStart/Btn_attack/Label", "Cooling\ndown"));
        Assert.Equal("Attack", TestSupport.Text(BOSS + "BottomStart/Btn_attack/Label", "Attack"));
        TestSupport.Click(BOSS + "BottomStart/Btn_attack");

        TestSupport.Click("Index/City/ModulePanel/Battle/UIPanel/ButtonPanel/btnSkip");
        Assert.Equal("3000", TestSupport.Text("Index/City/ModulePanel/Battle/BattleWorldBossResult(Clone)/Reward/Number"));
        TestSupport.Click("Index/City/ModulePanel/Battle/BattleWorldBossResult(Clone)/Buttons/btnConfirm");
        // The frames run until the battle module is gone after its confirm button.
        TestSupport.Frames(() => Engine.Find("Index/City/ModulePanel/Battle") == null);
        BattleTests.NothingThrown();
    }

    [Fact]
    public void TheCooldownIsNotResetWithoutTheGemsItCosts()
    {
        // Clicking during the cooldown offers a paid reset instead of an attack.
        TestSupport.Click(BOSS + "BottomStart/Btn_attack");
        Assert.Equal("Revive now for 150 gold?", TestSupport.Text("Index/GoldAlert(Clone)/text"));
        TestSupport.Click("Index/GoldAlert(Clone)/btnYes");
        Assert.Equal("Not enough gold. Recharge now?", TestSupport.Text("Index/Alert(Clone)/text"));
        // After the refusal no battle was opened.
        Assert.Null(Engine.Find("Index/City/ModulePanel/Battle"));
    }

    [Fact]
    public void TheAutoAttackKillsTheBossAndItsEndShows()
    {
        TestSupport.Click(BOSS + "BottomStart/Btn_gold");
        // The gold inspiration's bonus appears on the label only after frames have run.
        Assert.Equal("+20%", TestSupport.Text(BOSS + "BottomStart/Middle/Lbl_attackNum", "+20%"));

        // attacks on its own when the cooldown is over, without the battle screen
        TestSupport.Click(BOSS + "BottomStart/Btn_auto");
        Assert.Equal("Ann Lee", TestSupport.Text(BOSS + "WorldBossEndPopup(Clone)/Middle/Top/name"));
        Assert.Equal("5500", TestSupport.Text(BOSS + "WorldBossEndPopup(Clone)/Middle/Top/attack"));
        // The end popup appeared without the battle screen ever opening.
        Assert.Null(Engine.Find("Index/City/ModulePanel/Battle"));
    }

    [Fact]
    public void TheRankAndTheRulesOpenFromTheBoss()
    {
        TestSupport.Click(BOSS + "Btn_rank");
        Assert.Equal("Ed Lu", TestSupport.Text("Index/WorldBossRankPopup(Clone)/ListRank/List/item0/Name"));
        Assert.Equal("3", TestSupport.Text("Index/WorldBossRankPopup(Clone)/Top/Left/MyRankNum"));
        // The rank popup is closed before the rule button is clicked.
        TestSupport.Click("Index/WorldBossRankPopup(Clone)/Btn_close");
        TestSupport.Click(BOSS + "Top/Btn_rule");
        Assert.Equal("Below 100", TestSupport.Text("Index/WorldBossRulePopup(Clone)/ListAward/List/item5/Lbl_rank"));
    }
}
