/*
 * Renders one help group: the title is the first row's option_explain, and each row becomes a grid
 * button labelled with its subkey_explain. A title click reports "Select" with this item's
 * UIToggle; a button click reports "Click" with that row's text.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHelpItemRender : UIItemRenderer {

    private UILabel mLbTitle;
    private UIGrid mGrid;
    private GameObject mButtonPrefab;
    private List<XmlHelp> mDatas;

    protected override void Start() {
        mLbTitle = UnityHelper.GetLabel(transform, "lbTitle");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Tween");
        mButtonPrefab = AssetManager.LoadAtModule("HelpButton","Help");
        UIEventListener.Get(gameObject).onClick = OnClickTitle;
        base.Start();
    }

    protected override void CommitData() {
        // Data that is not a List<XmlHelp> leaves the item unchanged.
        if (mData is List<XmlHelp>) {
            mDatas = mData as List<XmlHelp>;
            // Walks children from the last index down, so removing one does not shift the ones
            // still to visit.
            for (int i = mGrid.transform.childCount - 1; i >= 0; i--) {
                NGUITools.Destroy(mGrid.transform.GetChild(i).gameObject);
            }
            if (mDatas.Count > 0) {
                mLbTitle.text = mDatas[0].option_explain;
                // Buttons from the previous commit are removed above, then rebuilt for the current
                // list.
                for (int index = 0; index < mDatas.Count; index++) {
                    GameObject go = Instantiate(mButtonPrefab) as GameObject;
                    go.transform.parent = mGrid.transform;
                    go.transform.localScale = Vector3.one;
                    // The button's name is its row index; OnClickButton parses it back to find the
                    // row.
                    go.name = "" + index;
                    UIEventListener.Get(go).onClick = OnClickButton;

                    UILabel lbSub = UnityHelper.GetLabel(go, "Label");
                    if (lbSub != null) {
                        lbSub.text = mDatas[index].subkey_explain;
                    }
                }
                mGrid.Reposition();
            }
        }
    }

    private void OnClickTitle(GameObject go) {
        if (eventHandler != null) {
            eventHandler("Select", gameObject.GetComponent<UIToggle>());
        }
    }

    private void OnClickButton(GameObject go) {
        if (eventHandler != null) {
            // Relies on the names set in CommitData and on mDatas still holding the list those
            // buttons were built from.
            eventHandler("Click", mDatas[int.Parse(go.name)].text);
        }
    }
}
