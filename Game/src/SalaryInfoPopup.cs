/*
 * Information popup listing XmlOffice entries in reverse table order in a scroll view. Clicking
 * anywhere on the root object closes it. After each scroll stops, the panel's vertical clip offset
 * decides whether the up and down hint arrows show.
 */
using UnityEngine;
using System.Collections.Generic;

public class SalaryInfoPopup : Popup {

    private UIPanel mPanel;
    private GameObject mDownArrow;
    private GameObject mUpArrow;
	protected override void Start() {

        UILabel lbTitle = UnityHelper.GetLabel(transform, "title/Label");
        lbTitle.text = XmlModel.GetLanguage("com_shuoming");
        UILabel lbTitle1 = UnityHelper.GetLabel(transform, "point/Label");
        lbTitle1.text = XmlModel.GetLanguage("town_fenglu_tip");

        // Clicking anywhere on the root object closes the popup.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
            OnClose();
        };
        UIListContent grid = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        grid.ItemRenderer = AssetManager.LoadAtModule("SalaryInfoItemRender", "Town");
        ListCollection dataProvider = new ListCollection();
        List<XmlOffice> list = XmlModel.GetAll<XmlOffice>();
        // Reverse works in place on the list returned by GetAll.
        list.Reverse();
        foreach (XmlOffice one in list)
        {
            dataProvider.Add(one);
        }
        grid.DataProvider = dataProvider;

        mDownArrow = UnityHelper.GetObject(transform, "Panel/Down");
        mUpArrow = UnityHelper.GetObject(transform, "Panel/Up");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        UIScrollView sv = mPanel.GetComponent<UIScrollView>();
        // Arrow visibility is only refreshed when scrolling stops, not while dragging.
        sv.onStoppedMoving =OnDragScrollView;
    }

	protected override void OnClose() {
		base.OnClose();
		AudioManager.PlayCloseSound();
	}

    private void OnDragScrollView(){
        Vector2 vector = mPanel.clipOffset;
        // Up shows below -125 and down above -2755, so an offset of -1000 shows both and -3000
        // shows only up.
        mUpArrow.gameObject.SetActive(vector.y < -125);
        mDownArrow.gameObject.SetActive(vector.y > -2755);
    }
    
    public static void Show(Transform parent = null) {
        GameObject prefab = AssetManager.LoadAtModule("SalaryInfoPopup", "Town");
        if (null == prefab) {
            return;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, true, parent);
    }
    
}
