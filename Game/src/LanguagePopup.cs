/*
 * Lists the selectable languages and switches the game language once the player confirms. Start
 * builds the list and marks the current language. Item clicks reach OnSelectLanguage, and a
 * confirmed change runs ConfirmSelect, which closes the popup, stores the choice and returns to
 * login. mSelectLanguageID carries the pick from the click to the confirm callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguagePopup : MonoBehaviour
{
    private string mSelectLanguageID;
    protected void Start()
    {
        XmlLangue xmlLangue = XmlModel.Get<XmlLangue>(Config.Language);
        if (xmlLangue != null)
        {
            UILabel label = UnityHelper.GetLabel(transform, "Background/lbTitle");
            label.text = xmlLangue.title;
        }

        //list config
        UIListLayoutTiled content = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/ListContent");
        content.ItemRenderer = AssetManager.LoadAtModule("LanguageItemRender", "Setting");
        content.EventHandler = OnSelectLanguage;
        ListCollection list = new ListCollection();
        List<XmlLangue> languageList = XmlModel.GetAll<XmlLangue>();
        // Always adds one row, even when the count divides evenly: 7 languages with columnLimit 3
        // give (2+1)*3 = 9 cells, and 6 languages also give 9. The count uses the full list,
        // including the zh and cht entries that the loop skips.
        content.childrenCount = (languageList.Count / content.columnLimit + 1) * content.columnLimit;
        foreach (XmlLangue data in languageList)
        {
            if (data.id == "zh" || data.id == "cht") continue;
            LanguageValue value = new LanguageValue(data, xmlLangue != null && xmlLangue.id == data.id);
            list.Add(value);
        }
        content.DataProvider = list;
        content.InvalidAnimateNow(1);
    }

    private void OnSelectLanguage(string type, object data)
    {
        AudioManager.PlayButtonSound();
        // The payload is the XmlLangue that the item renderer sends, not the LanguageValue.
        mSelectLanguageID = (data as XmlLangue).id;
        if (mSelectLanguageID == Config.Language)
        {
            Alert.Show(XmlModel.GetLanguage("login_used"), XmlModel.GetLanguage("com_tips"), 1);
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("login_change_language"), XmlModel.GetLanguage("com_tips"), 3, null, ConfirmSelect);
        }
    }

    private void ConfirmSelect(int detail)
    {
        // Only a detail of 1 acts. Any other value leaves the current language untouched.
        if (detail == 1)
        {
            OnClose();
            PlayerPrefs.SetString("Language", mSelectLanguageID);
            PlayerPrefs.Save();
            GameManager.GetInstance().RetrunLogin();
        }
    }

    public void OnClose()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show()
    {
        GameObject obj = AssetManager.LoadAtModule("LanguagePopup", "Setting");
        if (null == obj)
        {
            return;
        }
        GameObject go = Instantiate(obj) as GameObject;
        PopupManager.AddPopup(go, hasAction: true);
    }
}
