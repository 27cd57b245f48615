/*
 * Single-instance popup for picking an expedition chapter from a scrolling list. CommitData lists
 * every chapter up to the user's current map and remembers the one that matches the model's
 * current map. When the list validates, ScrollToSelected moves the scroll view to that row and
 * only then turns on centering. OK passes the xml of the centered row to the stored handler and
 * closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ExpeditionChapterPopup : UIAutoCommitBehaviour
{
	public static ExpeditionChapterPopup mInstance;
	private EventHandler eventHandler;
	private ExpeditionModel mModel;

	private ExpeditionChapterData mSelectedData;
	private UIListContent mList;
	private UICenterOnChild mCenter;
	private UIButton mBtnOK;
	private UILabel mLblOK;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<ExpeditionModel>();

		mCenter = UnityHelper.Get<UICenterOnChild>(transform, "ScrollView/List");
		// Kept off until ScrollToSelected has positioned the list, so centering starts from the
		// selected row.
		mCenter.enabled = false;

		mList = UnityHelper.Get<UIListContent>(transform, "ScrollView/List");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtModule ("ExpeditionMapNameItemRenderer", "Expedition");
		mList.onValidate = ScrollToSelected;

		mBtnOK = UnityHelper.GetButton(transform, "Btn_OK");
		EventDelegate.Add(mBtnOK.onClick, OnClickOK);
		
		mLblOK = UnityHelper.GetLabel(transform, "Btn_OK/Label");
		mLblOK.text = XmlModel.GetLanguage("com_confirm");
		
		base.Start();
	}

	private void OnClickOK()
	{
		// With no centered row, the handler is skipped, but the popup still closes.
		if(mCenter.centeredObject != null)
		{
			ExpeditionChapterData data = mCenter.centeredObject.GetComponent<UIExpeditionMapNameItemRenderer>().Data as ExpeditionChapterData;
			if(eventHandler != null) eventHandler.Invoke(data.xml);
		}
		
		Hide();
	}
	
	private void ScrollToSelected()
	{
		// Rows are 45 units tall and chapter ids start at 24000001. For example, id 24000003 gives
		// index 2, a clip offset of (0, -90) and a list parent y of 141.
		int index = mSelectedData.xml.id - 24000001;
		
		Vector2 clip = new Vector2(0, -index * 45);
		mList.transform.parent.GetComponent<UIScrollView>().panel.clipOffset = clip;
		
		Vector3 pos = new Vector3(0, 51 + index * 45);
		mList.transform.parent.localPosition = pos;
		
		mCenter.enabled = true;
	}
	
	protected override void CommitData()
	{
		mList.DataProvider.Clear();

		// Chapter ids run from 24000001 up to the user's map_id, so a map_id of 24000003 gives
		// three rows.
		for(int i=0; i<GlobalModel.GetUser().map_id - 24000000; i++)
		{
			ExpeditionChapterData data = new ExpeditionChapterData();
			data.xml = XmlModel.Get<XmlExpeditionChapter>(24000001 + i);

			mList.childrenCount = GlobalModel.GetUser().map_id - 24000000;
			
			// Only the row that matches nowMapID becomes mSelectedData. If none matches, the field
			// keeps its earlier value.
			if(data.xml.id == mModel.nowMapID)
			{
				mSelectedData = data;
			}
			else
			{
				data.isSelected = false;
			}

			mList.DataProvider.Add(data);
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject, true, true, parent);
	}
	
	private void Close()
	{
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	public static void Show(EventHandler handler = null, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExpeditionChapterPopup", "Expedition");
			GameObject go = GameObject.Instantiate<GameObject>(prefab);

			mInstance = go.GetComponent<ExpeditionChapterPopup>();
			mInstance.Open(parent);
		}
		
		mInstance.eventHandler = handler;
		mInstance.InvalidNow();
	}
	
	private void OnClickClose()
	{
		Hide();
	}
	
	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}

	protected void OnDestroy()
	{
	}
}
