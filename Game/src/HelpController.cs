/*
 * Help window: loads every XmlHelp row, builds one collapsible title item per option_id, and shows
 * the text of a chosen entry in a scrolling label. InitView creates the items, repositions the
 * table, sends a click to the first title to open it, and shows the first row's text. Items report
 * back through OnClickItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpController : Window {
    private UILabel mLbText;
    private UITable mTable;
    private UIToggle mLastTitle;
    private List<XmlHelp> mAllDatas;
    private GameObject mPrefab;

    protected override void InitView() {
        HideTab();

        title = XmlModel.GetLanguage("com_help");

        mLbText = UnityHelper.GetLabel(transform, "View/TextScrollView/Label");
        mTable = UnityHelper.GetObject(transform, "View/TitleScrollView/ListContent").GetComponent<UITable>();

        mAllDatas = XmlModel.GetAll<XmlHelp>();

        mPrefab = AssetManager.LoadAtModule("HelpItemRender","Help");

        CreateHelpItem();
        mTable.Reposition();
        // Needs a row with option_id 1; otherwise mLastTitle is still null here.
        UICamera.Notify(mLastTitle.gameObject, "OnClick", null);
        ChangeSelect(mAllDatas[0].text);
    }

    private void CreateHelpItem() {
        // Options are tried from 1 upward, and the loop stops at the first option with no rows:
        // options 1, 2 and 4 give items for 1 and 2 only.
        for (int option = 1; option <= mAllDatas.Count; option++) {
            List<XmlHelp> data = GetHelpByOption(option);
            if (data.Count > 0) {
                GameObject go = Instantiate(mPrefab) as GameObject;
                go.transform.parent = mTable.transform;
                go.transform.localScale = Vector3.one;
                go.name = "Title" + option;

                UIHelpItemRender render = go.GetComponent<UIHelpItemRender>();
                render.Data = data;
                render.eventHandler = OnClickItem;

                if (option == 1) {
                    mLastTitle = go.GetComponent<UIToggle>();
                }
            } else {
                break;
            }
        }
    }

    private void OnClickItem(string type, object data) {
        if (type == "Select") {
            // When a different title is opened while the previous one is on, a click is sent to
            // the previous one to flip its toggle, so only one group stays open.
            if (mLastTitle != null && mLastTitle.value && !data.Equals(mLastTitle)) {
                UICamera.Notify(mLastTitle.gameObject, "OnClick", null);
            }
            mLastTitle = data as UIToggle;
        } else if (type == "Click") {
            ChangeSelect(data);
        }
    }

    protected virtual void ChangeSelect(object data) {
        if (data is string) {
            mLbText.text = data.ToString();
        }
    }

    protected List<XmlHelp> GetHelpByOption(int option) {
        List<XmlHelp> result = new List<XmlHelp>();
        foreach (XmlHelp xml in mAllDatas) {
            if (xml.option_id == option) {
                result.Add(xml);
            }
        }
        return result;
    }
}
