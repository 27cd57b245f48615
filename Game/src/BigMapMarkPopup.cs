/*
 * Lists the player's map marks under four tabs: Toggle0 shows every mark, and Toggle1 to Toggle3
 * show types 1 to 3. Start requests the marks. Both the fetch result and any mark operation result
 * replace mValues, and the list is refilled through the active tab's filter. Rows raise Delete,
 * which sends the mark back with mode 2, or Goto, which moves the map to the cell and hides the
 * popup.
 */
using UnityEngine;

public class BigMapMarkPopup : UIScriptBehaviour {

	private UIToggle mToggle0;
	private UIToggle mToggle1;
	private UIToggle mToggle2;
	private UIToggle mToggle3;
	private UIListContent mLayout;
	private BigMapMarkValue[] mValues;
	private BigMapModel mModel;

	protected override void Start() {
		Transform canvas = transform.Find("Canvas");
		mToggle0 = UnityHelper.Get<UIToggle>(canvas, "Toggles/Toggle0");
		mToggle1 = UnityHelper.Get<UIToggle>(canvas, "Toggles/Toggle1");
		mToggle2 = UnityHelper.Get<UIToggle>(canvas, "Toggles/Toggle2");
		mToggle3 = UnityHelper.Get<UIToggle>(canvas, "Toggles/Toggle3");
		mLayout = UnityHelper.Get<UIListContent>(canvas, "ScrollView/Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapMarkRender", "BigMap");
		mLayout.eventHandler = OnRenderTrigger;
		UIButton close = UnityHelper.GetButton(canvas, "btnClose");
		EventDelegate.Add(mToggle0.onChange, OnChangeAll);
		EventDelegate.Add(mToggle1.onChange, OnChangeFaves);
		EventDelegate.Add(mToggle2.onChange, OnChangeEnemy);
		EventDelegate.Add(mToggle3.onChange, OnChangeFriend);
		EventDelegate.Add(close.onClick, OnClickClose);
		UnityHelper.SetLabelText(canvas, "Title/Label", "bigmap_title4");
		UnityHelper.SetLabelText(canvas, "Toggles/Toggle0/Label", "bigmap_quanbu");
		UnityHelper.SetLabelText(canvas, "Toggles/Toggle1/Label", "bigmap_zuiai");
		UnityHelper.SetLabelText(canvas, "Toggles/Toggle3/Label", "bigmap_pengyou");
		UnityHelper.SetLabelText(canvas, "Toggles/Toggle2/Label", "bigmap_diren");
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetMarkSucceed", OnGetMarkSucceed);
		// An add or delete answers with OperationMarkSucceed, which is handled like a fetch. If
		// that payload isn't a BigMapMarkValue array, mValues becomes null and the list shows
		// empty.
		mModel.AddObserver("OperationMarkSucceed", OnGetMarkSucceed);
		mModel.DoGetMark();
		base.Start();
	}

	private void OnDestroy() {
		if (mModel != null) {
			mModel.RemoveObserver("GetMarkSucceed", OnGetMarkSucceed);
			mModel.RemoveObserver("OperationMarkSucceed", OnGetMarkSucceed);
		}
	}

	/// <summary>
	/// Type 0 keeps every mark, and any other type keeps only exact matches; a null list gives an
	/// empty collection, which covers tab changes before the first fetch arrives.
	/// </summary>
	private ListCollection FilterData(int type, BigMapMarkValue[] list) {
		ListCollection result = new ListCollection();
		if (list == null) {
			return result;
		}
		if (type == 0) {
			result.AddRange(list);
		} else {
			for (int i = 0; i < list.Length; i++) {
				if (list[i].type == type) {
					result.Add(list[i]);
				}
			}
		}
		return result;
	}

	private void OnGetMarkSucceed(object data) {
		mValues = data as BigMapMarkValue[];
		if (mToggle0.value) {
			mLayout.DataProvider = FilterData(0, mValues);
		} else if (mToggle1.value) {
			mLayout.DataProvider = FilterData(1, mValues);
		} else if (mToggle2.value) {
			mLayout.DataProvider = FilterData(2, mValues);
		} else if (mToggle3.value) {
			mLayout.DataProvider = FilterData(3, mValues);
		}
	}
	
	private void OnChangeAll() {
		// onChange fires on both select and deselect, so each handler acts only for the tab that
		// is turning on.
		if (mToggle0.value) {
			AudioManager.PlayButtonSound();
			mLayout.DataProvider = FilterData(0, mValues);
		}
	}

	private void OnChangeFaves() {
		if (mToggle1.value) {
			AudioManager.PlayButtonSound();
			mLayout.DataProvider = FilterData(1, mValues);
		}
	}
	
	private void OnChangeEnemy() {
		if (mToggle2.value) {
			AudioManager.PlayButtonSound();
			mLayout.DataProvider = FilterData(2, mValues);
		}
	}
	
	private void OnChangeFriend() {
		if (mToggle3.value) {
			AudioManager.PlayButtonSound();
			mLayout.DataProvider = FilterData(3, mValues);
		}
	}
	
	private void OnClickClose() {
		// This hides rather than destroys, so both observers stay registered until OnDestroy.
		gameObject.SetActive(false);
	}
	
	private void OnRenderTrigger(string type, object data) {
		BigMapMarkValue info = data as BigMapMarkValue;
		if (type == "Delete") {
			ASObject obj = new ASObject();
			obj["x"] = info.x;
			obj["y"] = info.y;
			obj["gname"] = info.gname;
			obj["nickname"] = info.nickname;
			obj["family_name"] = info.family_name;
			obj["type"] = info.type;
			obj["mode"] = 2;
			mModel.DoOperationMark(obj);
		} else if (type == "Goto") {
			mModel.MoveToCell(info.x, info.y);
			OnClickClose();
		}
	}
}
