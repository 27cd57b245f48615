/*
 * Shows the family store as a popup, using the same list, selection and purchase path as
 * FamilyStoreController, plus a title, a close button and purchase updates. After a successful
 * buy, the model's BUY_FAMILY_STORE_SUCCEED notice carries updated entries. These are merged into
 * the existing list rather than rebuilding it. Show creates the popup once and refreshes it on
 * later calls.
 */
using UnityEngine;

public class FamilyStorePopup : Popup
{
	private static FamilyStorePopup mInstance;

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
		// Both observers are removed in OnDestroy, so the model keeps no handlers of a destroyed
		// popup.
		mModel.AddObserver("BUY_FAMILY_STORE_SUCCEED",OnBuyFamilyStoreSucceed);

		mLblContribute = UnityHelper.GetLabel(transform,"Lbl_contribute");

		mList = UnityHelper.Get<UIListLayoutTiled>(transform,"Store/Grid");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtModule("FamilyStoreItemRenderer", "Family");
		mList.EventHandler = OnOpenStoreBuyPopup;

		UnityHelper.GetLabel(transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_control_9");
		EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);

		mModel.RequestGetFamilyStore();
	}

	protected void OnSetData(object data)
	{
		mData = data as FamilyStoreValue;

		if (mData != null)
		{
			mList.DataProvider.Clear();
			for(int i=0;i<mData.listVO.Length;i++)
			{
				mList.DataProvider.Add(mData.listVO[i]);
			}
			mLblContribute.text = mModel.crontribute.ToString("N0");
		}
	}

	private void OnBuyFamilyStoreSucceed(object data)
	{
		mData = data as FamilyStoreValue;
		if(mData != null)
		{
			// Entries are matched by item_id. Only has_buy, isSelect and person_buy are copied,
			// and UpdateItem redraws that row, so list order and all other fields stay as first
			// loaded.
			for(int i=0;i<mData.listVO.Length;i++)
			{
				foreach(StoreValue vo in mList.DataProvider)
				{
					if(vo.item_id == mData.listVO[i].item_id)
					{
						vo.has_buy = mData.listVO[i].has_buy;
						vo.isSelect = mData.listVO[i].isSelect;
						vo.person_buy = mData.listVO[i].person_buy;
						mList.DataProvider.UpdateItem(vo);
					}
				}
			}
			
			// The contribution label is re-read from the model, which reflects the spent
			// contribution if the model has updated it.
			mLblContribute.text = mModel.crontribute.ToString("N0");
		}
	}

	private void OnOpenStoreBuyPopup(string type,object data)
	{
		UIFamilyStoreItemRenderer item = (data as GameObject).GetComponent<UIFamilyStoreItemRenderer>();
		StoreValue itemData = item.Data as StoreValue;
		FamilyStoreBuyPopup.Show(itemData,OnBuyItem);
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
		mModel.RequestBuyStore((data as StoreValue).item_id,int.Parse(type));
	}

	public static void Show(TypeEventHandler handler = null,Transform parent = null)
	{
		// An existing popup is reused and only refreshed through InvalidNow.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("FamilyStorePopup", "Family");
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(instance, true, true, null);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
			mInstance = instance.GetComponent<FamilyStorePopup >();
		}
		mInstance.InvalidNow();
	}

	private void OnClickClose()
	{
		PopupManager.RemovePopup(gameObject , true);
	}

	protected void OnDestroy()
	{
		// mModel is null if Start never ran, and then no observers were added.
		if (mModel != null)
		{
			mModel.RemoveObserver("getAllStore", OnSetData);
			mModel.RemoveObserver("BUY_FAMILY_STORE_SUCCEED",OnBuyFamilyStoreSucceed);
		}
	}
}
