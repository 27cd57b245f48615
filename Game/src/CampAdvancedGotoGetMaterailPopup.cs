/*
 * Popup shown when medals run short, offering cancel or a jump to the Daily module, gated by the
 * UnderPalace building, or to the BigMap module. Show creates it once through AssetManager and
 * PopupManager and reuses the instance; Start fills the localized labels and wires the three
 * buttons. Each jump is allowed only when the building has a config row and the user's level
 * reaches its open_point.
 */
using UnityEngine;

public class CampAdvancedGotoGetMaterailPopup : Popup {

    private static CampAdvancedGotoGetMaterailPopup mInstance;

    public static void Show(TypeEventHandler handler = null, Transform parent = null)
    {
        // Unity's overloaded comparison treats a destroyed popup as null, so a closed popup is
        // loaded again.
        if (null == mInstance)
        {
            GameObject go = AssetManager.LoadAtModule("CampAdvancedGotoGetMaterailPopup", "Camp");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(obj, true, true);
            mInstance = obj.GetComponent<CampAdvancedGotoGetMaterailPopup>();
        }
        mInstance.mTypeEventHandler = handler;
    }

    private TypeEventHandler mTypeEventHandler;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Tips").text = XmlModel.GetLanguage("camp_cailiaobuzu");
        UnityHelper.GetLabel(transform, "Cancel/Label").text = XmlModel.GetLanguage("com_cancel");
        UnityHelper.GetLabel(transform, "UnderPalace/Label").text = XmlModel.GetLanguage("city_ling");
        UnityHelper.GetLabel(transform, "BigMap/Label").text = XmlModel.GetLanguage("city_world");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Cancel").onClick, OnClickCancel);
        EventDelegate.Add(UnityHelper.GetButton(transform, "UnderPalace").onClick, OnUnderPalace);
        EventDelegate.Add(UnityHelper.GetButton(transform, "BigMap").onClick, OnClickBigMap);

        base.Start();
    }

    void OnClickCancel()
    { 
        PopupManager.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// For a locked or missing building the popup stays open with an alert; it closes only after
    /// Daily is shown.
    /// </summary>
    void OnUnderPalace()
    { 
        XmlBuild tempXml = ModelManager.GetModel<CityModel>().GetXmlByName("UnderPalace");
        if (tempXml != null)
        {
            if (GlobalModel.GetUser().level >= tempXml.open_point)
            {
                ModuleManager.Show("Daily");
                PopupManager.RemovePopup(this.gameObject);
            }
            else
            {
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("camp_openLevel"), tempXml.open_point), null, 1.5f);
                return;
            }
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_unopened"), null, 1.5f);
            return;
        }
    }

    /// <summary>
    /// Unlike OnUnderPalace, this closes the popup in every case, including after an alert.
    /// </summary>
    void OnClickBigMap()
    {
        XmlBuild tempXml = ModelManager.GetModel<CityModel>().GetXmlByName("BigMap");
        if (tempXml != null && GlobalModel.GetUser().level >= tempXml.open_point)
        {
            ModuleManager.Show("BigMap");
        }
        else if (tempXml == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_unopened"), null, 1.5f);
        }
        else
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("camp_openLevel"), tempXml.open_point), null, 1.5f);
        }

        PopupManager.RemovePopup(this.gameObject);
    }

    protected override void CommitData()
    {
    }
}
