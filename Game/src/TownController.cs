using UnityEngine;

/// <summary>
/// 城堡: the Town Hall's window (the building menu's enter, Window.Show("Town")). Its tabs: the
/// building with its upgrade (BuildDecsView), the lord (TownCastellanController: the player's
/// name, office, prosperity, power and rank, the salary; page 1, which the player's icon opens)
/// and the town's additions (TownAdditionController).
/// </summary>
public class TownController : Window
{
    protected override void InitView()
    {
        AddView(XmlModel.GetLanguage("city_town"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"));
        AddView(XmlModel.GetLanguage("town_castellan"), "menu_chengzhu", LoadAtModule("TownCastellanView", "Town"));
        AddView(XmlModel.GetLanguage("town_addition"), "menu_jiacheng", LoadAtModule("TownAdditionView", "Town"));
    }
}
