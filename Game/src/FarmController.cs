/*
 * Opens the farm window with a single building-description view.
 */
using UnityEngine;

public class FarmController : Window 
{
	protected override void InitView()
	{
	    AddView(XmlModel.GetLanguage("city_farm"), "menu_menu_baoku", LoadAtModule("BuildDecsView", "City"));
	}
}
