/*
 * Shows the general upgrade activity: it asks for the data on Start, lists one row per entry with
 * the activity time in the tips, and on a row click opens the row's reward popup and asks the
 * model to claim the reward by quality and count.
 */
namespace SLGLibrary{
	internal class LActivityUpGeneralView:LActivityCommonView {
		protected override void InitLSharp(object data){
			base.InitLSharp(data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			mModel.AddObserver("GetUpGeneral", DisplayView);
			mModel.RequestOpenUpGeneral();
		}
		
		protected override void OnDestroy ()
		{
			if(mModel!=null){
				mModel.RemoveObserver("GetUpGeneral", DisplayView);
			}
			base.OnDestroy ();
		}
		
		private void DisplayView(object obj){
			mListCollection=new ListCollection();
			ResultUpGeneralListValue data=obj as ResultUpGeneralListValue;
			// Both times are put into the localized format string in the order stime, etime.
			mLbTips.text=string.Format(XmlModel.GetLanguage("activity_time_string"),data.stime,data.etime);
			var list=data.list;
			foreach(UpdateHeroListValue vo in list){
				mListCollection.Add(vo);
			}
			mList.DataProvider=mListCollection;
		}
		
		protected override void OnClickButton (string type, object obj)
		{
			UpdateHeroListValue data=obj as UpdateHeroListValue;
			// The popup opens before the claim request is sent, without waiting for the server's
			// answer.
			RewardPopup.Show(data.reward,XmlModel.GetLanguage("com_getreward"),true);
			mModel.RequestGetUpGeneralReward(data.quality,data.count);
		}
	}
}
