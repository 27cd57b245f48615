/*
 * Shows a read-only table of family post permissions. Start sets the title and three post headings
 * from the language table and sets up the list, and CommitData fills the list with every
 * XmlPowerShow entry. A static instance keeps one popup open: Show reuses it, and closing clears
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyAuthorityPopup : Popup 
{
    private static FamilyAuthorityPopup mInstance;

    private UIListContent mListContent;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_quanxianyulan");

        UnityHelper.GetLabel(transform, "Title/Label1").text = XmlModel.GetLanguage("family_post1");
        UnityHelper.GetLabel(transform, "Title/Label2").text = XmlModel.GetLanguage("family_post2");
        UnityHelper.GetLabel(transform, "Title/Label3").text = XmlModel.GetLanguage("family_post3");

        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyAuthorityItemRender", "Family");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);

        base.Start();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(this.gameObject, true);
        // Cleared so the next Show instantiates a new popup.
        mInstance = null;
    }

    protected override void CommitData()
    {
        List<XmlPowerShow> data = XmlModel.GetAll<XmlPowerShow>();
        // Wraps the full table in a new collection on each commit, replacing any earlier rows.
        mListContent.DataProvider = new ListCollection(data);
    }

    public static void Show(Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyAuthorityPopup","Family");
            GameObject gameObject = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(gameObject, true,true,parent);
            mInstance = gameObject.GetComponent<FamilyAuthorityPopup>();
        }

        mInstance.InvalidNow();
    }
}
