/*
 * Builds the market window's tabs. The market and weapon tabs are added unconditionally, while the
 * trading and arms tabs appear only when the user's level reaches the open_point of the matching
 * city entry.
 */
using UnityEngine;

public class  MarketController: Window
{
    protected override void InitView()
    {
        base.AddView(XmlModel.GetLanguage("marker_market"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"), false, 0, false, 0, 0, 0, 0, new Vector3());
        base.AddView(XmlModel.GetLanguage("marker_weapon"), "menu_wuqidian", Load("MarketWeaponView"), false, 0, false, 0, 0, 0, 0, new Vector3());
        // Compared with >=, so a user exactly at open_point already gets the tab.
        if (GlobalModel.GetUser().level >= ModelManager.GetModel<CityModel>().GetXmlByName("Trading").open_point)
        {
            base.AddView(XmlModel.GetLanguage("marker_trading_title"), "menu_jiaoyisuo", Load("MarketTradingView"), false, 0, true, 0, 0, 0, 0, new Vector3());
        }
        if (GlobalModel.GetUser().level >= ModelManager.GetModel<CityModel>().GetXmlByName("Arms").open_point)
        {
            base.AddView(XmlModel.GetLanguage("marker_arms"), "menu_junhuoshagn", Load("MarketArmsView"), false, 0, false, 0, 0, 0, 0, new Vector3());
        }
    }

}
