/*
 * Builds the city wall window as five tabs, each with a language-keyed title, an icon sprite name
 * and a loaded view. The first tab is the building description loaded from the City module; the
 * others load wall views for refuge, state and friend defence.
 */
using UnityEngine;

public class WallController : Window 
{
    private CityModel mCItyModel;

    protected override void InitView()
    {
        mCItyModel = ModelManager.GetModel<CityModel>();
        AddView(XmlModel.GetLanguage("city_wall"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"));
        // The last four tabs share the same trailing arguments, false, 0, true, unlike the first
        // tab.
        AddView(XmlModel.GetLanguage("city_wallem"), "menu_lianmengxinxi", Load("WallEmView"), false, 0, true);
        AddView(XmlModel.GetLanguage("city_wallrefuge"), "menu_wallrefuge", Load("WallRefugeView"), false, 0, true);
        AddView(XmlModel.GetLanguage("city_walldesc"), "menu_walldefend", Load("WallStateView"), false, 0, true);
        AddView(XmlModel.GetLanguage("city_frienddefend"), "menu_haoyou", LoadView("WallFriendDefendView"), false, 0, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
