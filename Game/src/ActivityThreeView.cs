/*
 * Shows a collection activity whose notification names include the tab id, so each tab instance
 * hears only its own replies. DisplayView wraps every award with that id for the list. A click
 * asks the model for that award's reward, and GetAwardCallBack marks the remembered item as taken
 * and shows its reward.
 */
using UnityEngine;

public class ActivityThreeView : ActivityCommonView {

	ThreeCollectionAllListValue mCurGetValue;
	protected override void Start ()
	{
		base.Start();
		mList.ItemRenderer = LoadItem("ActivityCommonItemRenderer");
		int id = (mTabData as ActTabData).id;
		mModel.AddObserver(ActivityEventType.OpenThreeActivityView(id),DisplayView);
		mModel.AddObserver(ActivityEventType.GetThreeActivityView(id),GetAwardCallBack);
		mModel.OpenThreeFuckingView(id);
	}
	
	protected override void OnDestroy ()
	{
		if(mModel != null)
		{
			int id = (mTabData as ActTabData).id;
			mModel.RemoveObserver(ActivityEventType.OpenThreeActivityView(id),DisplayView);
			mModel.RemoveObserver(ActivityEventType.GetThreeActivityView(id),GetAwardCallBack);
		}
	}
	
	void DisplayView(object data){
		mListCollection = new ListCollection();
		SpecialCollectionListValue listdata = data as SpecialCollectionListValue;
		int id = (mTabData as ActTabData).id;
		// If award is null, the list keeps its old data even though mListCollection has been
		// replaced, and only the tips text changes.
		if(listdata.award != null)
		{
			for(int i = 0;i< listdata.award.Length;i++)
			{
				ThreeCollectionAllListValue vData = new ThreeCollectionAllListValue();
				vData.data = listdata.award[i];
				vData.id = id;
				mListCollection.Add(vData); 
			}
			mList.childrenCount = mListCollection.Count;
			mList.DataProvider = mListCollection;
			
		}
		mLbTips.text = listdata.time_str;
	}
	
	protected override void OnClickButton(string type,object data)
	{
		ThreeCollectionAllListValue vData = data as ThreeCollectionAllListValue;
		mModel.GetThreeFuckingReward(vData.id,vData.data.id);
		// Kept so GetAwardCallBack knows which entry to mark. A later click replaces it.
		mCurGetValue = vData;
	}
	
	void GetAwardCallBack(object data){
		if(mCurGetValue != null)
		{
			// A cstat of 2 marks the award as taken. The crystal count is updated from the same
			// reward list.
			mCurGetValue.data.cstat = 2;
			mListCollection.UpdateItem(mCurGetValue);
			RewardPopup.Show(mCurGetValue.data.reward,XmlModel.GetLanguage("com_getreward"));
			TavernHolyWaterController.UpdataCrystalNum(mCurGetValue.data.reward);
		}
	}
}
