/*
 * Single-instance popup that lists every region page (1 to cityData.max_region) of the current
 * city and lets the user pick one. CommitData builds one PlacePageData per page and marks the page
 * equal to the model's curRegion as selected. Item clicks reach ChangeMapSelected, which moves the
 * highlight. OK sends the chosen page to the handler given to Show and then closes.
 */
using System;
using UnityEngine;

public class PlacePagePopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Non-null while a popup is open; Close clears it so the next Show creates a fresh one.
	/// </summary>
	public static PlacePagePopup mInstance;

	private EventHandler eventHandler;
	private PlaceModel mModel;
	private PlacePageData mSelectedData;
	private UIListContent mList;
	private UIButton mBtnOK;
	private UILabel mLblOK;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<PlaceModel>();
		mList = UnityHelper.Get<UIListContent>(transform, "ScrollView/List");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtModule("PlacePageItemRenderer", "Place");
		mList.eventHandler = ChangeMapSelected;
		mList.onValidate = ScrollToSelected;
		mBtnOK = UnityHelper.GetButton(transform, "Btn_OK");
		EventDelegate.Add(mBtnOK.onClick, OnClickOK);
		mLblOK = UnityHelper.GetLabel(transform, "Btn_OK/Label");
		mLblOK.text = XmlModel.GetLanguage("com_confirm");

		base.Start();
	}

	void ChangeMapSelected(string type, object data)
	{
		PlacePageData pageData = data as PlacePageData;
		// Clicking the page that is already selected does nothing.
		if (pageData.page == mSelectedData.page)
			return;
		pageData.isSelected = true;
		mList.DataProvider.UpdateItem(pageData);
		mSelectedData.isSelected = false;
		mList.DataProvider.UpdateItem(mSelectedData);
		mSelectedData = pageData;
	}

	void OnClickOK()
	{
		if (eventHandler != null)
			eventHandler(mSelectedData);
		Hide();
	}

	void ScrollToSelected()
	{
		int selected = mModel.curRegion;
		int max = mModel.cityData.max_region;
		// Regions 1–5 fit without scrolling. Further down, the view scrolls 45 units per row but
		// stops at max−2. For example, curRegion 8 with max 20 scrolls to 360, and curRegion 19
		// with max 20 scrolls to (20−2)×45 = 810.
		if (selected > 5)
		{
			if (max - selected > 2)
				SpringPanel.Begin(mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, selected * 45), 20);
			else
				SpringPanel.Begin(mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, (max - 2) * 45), 20);
		}
	}

	protected override void CommitData()
	{
		mList.DataProvider.Clear();
		// Pages run from 1 to max_region inclusive; for example, max_region 3 gives pages 1, 2 and
		// 3.
		for (int i = 1; i < mModel.cityData.max_region + 1; i ++)
		{
			PlacePageData data = new PlacePageData();
			data.page = i;
			data.cityId = mModel.cityData.place_id;
			if (i == mModel.curRegion)
			{
				data.isSelected = true;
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
			GameObject prefab = AssetManager.LoadAtModule("PlacePagePopup", "Place");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<PlacePagePopup>();
			mInstance.Open(parent);
		}
		// The handler is replaced on every call, so only the latest caller receives the OK
		// selection.
		mInstance.eventHandler = handler;
		mInstance.InvalidNow();
	}

	void OnClickClose()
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
