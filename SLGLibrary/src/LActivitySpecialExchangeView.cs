/*
 * Shows a special exchange list. Start registers observers, clears the list and asks the model for
 * the view data; UpdateData fills the list with the award entries and shows the time text. A click
 * records the chosen entry and asks for an exchange by its id; the success callback then sets that
 * entry's cStat to 2 and refreshes only that row.
 */
using UnityEngine;

namespace SLGLibrary{
	internal class LActivitySpecialExchangeView:LActivityCommonView{
		SpecialChangeListValue mValue;
		SpecialChangeValue mItemValue;
		
		protected override void InitLSharp(object data){
			base.InitLSharp(data);
		}

		protected override void Start ()
		{
			base.Start ();

			mModel.AddObserver("Get_special_exchange_view",UpdateData);
			mModel.AddObserver("Special_exchange_success",Success);
			
			mList.ItemRenderer=LoadItem("ActivitySpecialExchangeItemRender");
			mList.eventHandler=OnClickButton;
			// Keeps the list empty until UpdateData arrives.
			mList.DataProvider=null;
			
			mModel.OpenSpecialChangeView();
		}
		
		protected override void OnDestroy ()
		{
			if(mModel!=null){
				mModel.RemoveObserver("Get_special_exchange_view",UpdateData);
				mModel.RemoveObserver("Special_exchange_success",Success);
			}
			base.OnDestroy ();
		}
		
		private void UpdateData (object data)
		{
			mListCollection=new ListCollection();
			// A new collection each time, so a repeated push replaces the rows instead of adding
			// to them.
			mValue=data as SpecialChangeListValue;
			
			mLbTips.text=mValue.time_str;
			
			for(var i=0;i<mValue.award.Length;i++){
				mListCollection.Add(mValue.award[i]);
			}
			
			mList.DataProvider=mListCollection;
			mList.InvalidAnimateNow(1);
		}
		
		private void Success(object data=null){
			// Relies on mItemValue from the last click, so a success is always applied to the most
			// recently clicked entry.
			mItemValue.cStat=2;
			mList.DataProvider.UpdateItem(mItemValue);
		}
		
		protected override void OnClickButton(string type, object data){
			mItemValue=data as SpecialChangeValue;
			mModel.ChangeSpecial(mItemValue.id);
		}
	}
}
