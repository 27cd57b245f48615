/*
 * Builds the storage window as one titled view loaded from the City module.
 */
using UnityEngine;

/// <summary>
/// 仓库
/// </summary>
public class StorageController : Window
{
    protected override void InitView()
    {
        AddView(XmlModel.GetLanguage("city_storage"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"));
    }
}
