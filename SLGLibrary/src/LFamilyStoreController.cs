/*
 * Fills the family store grid from the model's getAllStore notification and opens the buy popup
 * when an item is picked. Start registers the observer before it requests the store. Picking an
 * item moves the selection highlight between renderers, and the popup's confirmed quantity becomes
 * a purchase request.
 */
using System;
using UnityEngine;
namespace SLGLibrary
{
	internal class LFamilyStoreController : LSharpBehaviour
	{
		private FamilyStoreValue mData;
		private FamilyModel mModel;
		
		private UILabel mLblContribute;
		private UIListLayoutTiled mList;
		private UIFamilyStoreItemRenderer mSelectItem;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp(data);
		}
		
		protected override void Start ()
		{
			base.Start();
			mModel = ModelManager.GetModel<FamilyModel>();
			// Registered before RequestGetFamilyStore below, so the reply is received.
			mModel.AddObserver("getAllStore",OnSetData);
			mLblContribute = UnityHelper.GetLabel(transform,"Lbl_contribute");
			mList = UnityHelper.GetObject(transform,"Store/Grid").GetComponent<UIListLayoutTiled>();
			mList.DataProvider = new ListCollection();
			mList.ItemRenderer = AssetManager.LoadAtModule("FamilyStoreItemRenderer","Family");
			mList.EventHandler = OnOpenStoreBuyPopup;
			mModel.RequestGetFamilyStore();
			
		}
		
		protected void OnSetData(System.Object data)
		{
			mData = data as FamilyStoreValue;
			if(mData != null)
			{
				// Each notification replaces the whole grid and refreshes the contribution label.
				mList.DataProvider.Clear();
				for(int i = 0;i<mData.listVO.Length;i++)
				{
					mList.DataProvider.Add(mData.listVO[i]);
				}
				mLblContribute.text = mModel.crontribute.ToString();
			}
		}
		
		private void OnOpenStoreBuyPopup(string type,object data)
		{
			UIFamilyStoreItemRenderer mItem = (data as GameObject).GetComponent<UIFamilyStoreItemRenderer>();
			StoreValue _value = mItem.Data as StoreValue;
			FamilyStoreBuyPopup.Show(_value,OnBuyItem);
			//set select item
			if(mSelectItem != null)
			{
				StoreValue _svalue = mSelectItem.Data as StoreValue;
				_svalue.isSelect = false;
				mSelectItem.Data = _svalue;
			}
			StoreValue _item_value = mItem.Data as StoreValue;
			_item_value.isSelect = true;
			mItem.Data = _item_value;
			mSelectItem = mItem;
			AudioManager.PlaySound("switch_interface");
		}
		
		
		private  void OnBuyItem(string type,object data)
		{
			// type carries the quantity from the buy popup as text.
			mModel.RequestBuyStore( (data as StoreValue).item_id,int.Parse(type));
		}
		
		protected override void OnDestroy ()
		{
			// mModel is set only in Start, so this check covers destruction before Start ran.
			if(mModel != null)
			{
				mModel.RemoveObserver("getAllStore",OnSetData);
			}
		}
	}
}
