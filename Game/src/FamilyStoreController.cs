/*
 * Runs an embedded family store list. It subscribes to the model's getAllStore notice, requests
 * the store, and fills a tiled list and a contribution label when the data arrives. Tapping an
 * item opens the buy popup, marks that item selected and clears the previous one. The count chosen
 * in the popup comes back through OnBuyItem as a purchase request.
 */
using UnityEngine;

public class FamilyStoreController:Script
{
	private FamilyStoreValue mData;

	private FamilyModel mModel;

	private UILabel mLblContribute;

	private UIListLayoutTiled mList;

	private UIFamilyStoreItemRenderer mSelectItem;

	protected override void Start()
	{
		base.Start();
		mModel = ModelManager.GetModel<FamilyModel>();
		mModel.AddObserver("getAllStore",OnSetData);

		mLblContribute = UnityHelper.GetLabel(transform,"Lbl_contribute");

		mList = UnityHelper.Get<UIListLayoutTiled>(transform,"Store/Grid");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtModule("FamilyStoreItemRenderer", "Family");
		mList.EventHandler = OnOpenStoreBuyPopup;

		mModel.RequestGetFamilyStore();
	}

	protected void OnSetData(object data)
	{
		mData = data as FamilyStoreValue;

		if (mData != null)
		{
			// The list is rebuilt in full from listVO. N0 formats the contribution with group
			// separators and no decimals.
			mList.DataProvider.Clear();
			for(int i=0;i<mData.listVO.Length;i++)
			{
				mList.DataProvider.Add(mData.listVO[i]);
			}
			mLblContribute.text = mModel.crontribute.ToString("N0");
		}
	}

	private void OnOpenStoreBuyPopup(string type,object data)
	{
		UIFamilyStoreItemRenderer item = (data as GameObject).GetComponent<UIFamilyStoreItemRenderer>();
		StoreValue itemData = item.Data as StoreValue;
		FamilyStoreBuyPopup.Show(itemData,OnBuyItem);
		// Data is reassigned after isSelect changes so the renderer redraws with the new flag.
		if(mSelectItem != null)
		{
			StoreValue vo = mSelectItem.Data as StoreValue;
			vo.isSelect = false;
			mSelectItem.Data = vo;
		}
		StoreValue dataVO = item.Data as StoreValue;
		dataVO.isSelect = true;
		item.Data = dataVO;
		mSelectItem = item;
		AudioManager.PlaySound("switch_interface");
	}

	private void OnBuyItem(string type,object data)
	{
		// The quantity arrives as the type string from FamilyStoreBuyPopup.
		mModel.RequestBuyStore((data as StoreValue).item_id,int.Parse(type));
	}

	protected void OnDestroy()
	{
		// mModel is null if Start never ran, and then there is no observer to remove.
		if (mModel != null)
		{
			mModel.RemoveObserver("getAllStore", OnSetData);
		}
	}
}
