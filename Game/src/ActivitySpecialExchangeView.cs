/*
 * Lists special exchange offers. UpdateData fills the list from the "Get_special_exchange_view"
 * reply. A button click requests an exchange for that offer, and the "Special_exchange_success"
 * reply marks the offer as done.
 */
using UnityEngine;


public class ActivitySpecialExchangeView : ActivityCommonView {

	SpecialChangeListValue mValue;
	SpecialChangeValue mItemValue;
	
	protected override void Start(){
		base.Start();
		mModel.AddObserver("Get_special_exchange_view",UpdateData);
		mModel.AddObserver("Special_exchange_success",Success);
		mList.ItemRenderer = LoadItem("ActivitySpecialExchangeItemRender");
		mList.eventHandler = OnClickButton;
		// The list stays empty until UpdateData supplies the offers.
		mList.DataProvider = null;
		
		mModel.OpenSpecialChangeView();
	}
	
	protected override void OnDestroy(){
		if(mModel != null){
			mModel.RemoveObserver("Get_special_exchange_view",UpdateData);
			mModel.RemoveObserver("Special_exchange_success",Success);
		}
	}
	
	void UpdateData(object data){
		mListCollection = new ListCollection();
		mValue = data as SpecialChangeListValue;
		mLbTips.text = mValue.time_str;
		for(var i = 0;i < mValue.award.Length;i++){
			mListCollection.Add(mValue.award[i]);
		}
		mList.DataProvider = mListCollection;
		mList.InvalidAnimateNow(1);
	}	
	
	void Success(object data = null){
		// Only the last clicked offer is remembered, so this success reply gives that offer cStat
		// 2.
		mItemValue.cStat = 2;
		mList.DataProvider.UpdateItem(mItemValue);
		
		
	}
	
	protected override void OnClickButton(string type,object data){
		mItemValue = data as SpecialChangeValue;
		mModel.ChangeSpecial(mItemValue.id);
	}
}
