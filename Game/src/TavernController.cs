/*
 * Fills the tavern window with heroes, summon and challenge tabs, each with a localized title, an
 * icon and a loaded view; challenge also takes a level parsed from language text.
 */
using UnityEngine;

public class TavernController : Window
{
    protected override void InitView()
    {
        AddView(XmlModel.GetLanguage("tavern_heros"), "menu_wujiang", Load("TavernHeroView"));
        AddView(XmlModel.GetLanguage("tavern_summon"), "menu_zhaohuan",
            Load("TavernSummonView"), ModelManager.GetModel<TavernModel>().isHeroTip);
        AddView(XmlModel.GetLanguage("tavern_challenge"), "menu_challenge",
            Load("TavernChallengeView"), false, 0, true, 0, int.Parse(XmlModel.GetLanguage("city_yingxiongtiaozhan_level")));
    }
}
