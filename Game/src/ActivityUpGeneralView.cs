/*
 * Lists hero upgrade rewards. DisplayView fills the list from the "GetUpGeneral" reply and shows
 * the start and end times. Clicking a row shows its reward and requests it.
 */
using UnityEngine;


public class ActivityUpGeneralView : ActivityCommonView{
	
	protected override void Start ()
	{
		base.Start();
		mModel.AddObserver("GetUpGeneral",DisplayView);
		mModel.RequestOpenUpGeneral();
	}

	protected override void OnDestroy ()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("GetUpGeneral",DisplayView);
		}
	}
	
	void DisplayView(object obj){
		mListCollection = new ListCollection();
		var listdata = obj as ResultUpGeneralListValue;
		mLbTips.text = string.Format(XmlModel.GetLanguage("activity_time_string"),listdata.stime,listdata.etime);
		
		foreach(var data in listdata.list)
		{
			mListCollection.Add(data);
		}
		
		mList.DataProvider = mListCollection;
	}
	
    protected override void OnClickButton(string type, object obj)
    {
        var data = obj as UpdateHeroListValue;
        // The reward popup opens before the request is sent, without waiting for a reply.
        RewardPopup.Show(data.reward, XmlModel.GetLanguage("com_getreward"));
        mModel.RequestGetUpGeneralReward(data.quality, data.count);
    }
}
