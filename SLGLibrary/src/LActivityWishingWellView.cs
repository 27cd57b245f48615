/*
 * Runs a wishing-well activity: one wish costs gold and returns a gold amount shown on spinning
 * digit reels. Start finds the reels, labels and buttons and asks for the well data.
 * OpenViewCallBack sets the button and labels. A click requests a wish, and GetAwardCallBack shows
 * the cost at once, splits the gained gold into digits and spins the reels. OnFinishRoll then
 * shows the reward and applies the stored well value again.
 */
using UnityEngine;
using System;

namespace SLGLibrary{
	internal class LActivityWishingWellView:LSharpBehaviour {
		
		ActivityModel mModel;
		UIPanel[] scrollViews;
		int mUseGold;
		/// <summary>
		/// User gold when the view was last refreshed; SetGoldLabel subtracts the wish cost from it
		/// on its own.
		/// </summary>
		int mOriginGold;
		UIButton mBtnWishing;
		WishingWellValue mVishValue;
		int mGetGold;
		
		UILabel lbTips;
		UILabel lbTime;
		UILabel lbWishTime;
		UILabel lbMaxGetGold;
		UILabel mLbGold;
		bool mIsWishStart;
		
		string mTips;
		
		/// <summary>
		/// The cast target script; TabData on it supplies the title and tips text.
		/// </summary>
		ActivityWishingWellView mControllor;
		protected override void InitLSharp(object data){
			base.InitLSharp(data);
			mControllor=mScript as ActivityWishingWellView;
		}
		protected override void Start ()
		{
			base.Start();
			UIGrid item=UnityHelper.Get<UIGrid>(transform,"NumGrid");
			scrollViews=item.gameObject.GetComponentsInChildren<UIPanel>();
			
			mBtnWishing= UnityHelper.GetButton(transform, "LabelPanel/WishButton");
			
			lbTips=UnityHelper.GetLabel(transform,"TipsScrollView/lbTips");
			lbTime=UnityHelper.GetLabel(transform,"TipsScrollView/lbTime");
			
			lbWishTime=UnityHelper.GetLabel(transform,"LabelPanel/lbWishTime");
			lbMaxGetGold=UnityHelper.GetLabel(transform,"LabelPanel/lbMaxGetGold");
			mLbGold=UnityHelper.GetLabel(transform,"LabelPanel/lbGold");
			
			UIButton btnTips=UnityHelper.GetButton(transform,"btnTips");
			EventDelegate.Add(btnTips.onClick,OnClickTipsButton);
			
			mModel=ModelManager.GetModel<ActivityModel>();
			mModel.AddObserver("OpenWishingWell", OpenViewCallBack);
			mModel.AddObserver("GetWishingWellAward", GetAwardCallBack);
			mModel.RequestOpenWIshingWell();
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if(mModel!=null){
				mModel.RemoveObserver("OpenWishingWell", OpenViewCallBack);
				mModel.RemoveObserver("GetWishingWellAward", GetAwardCallBack);
			}
			if(mIsWishStart){
				// Finishes a wish that is still spinning so the reward is still shown when the
				// view closes.
				OnFinishRoll();
			}
			UpdateManager.GetInstance().RemoveDelayCall(OnFinishRoll);
		}
		
		/**
		 * 获取活动列表成功后的回调，动态更新界面
		 */
		private void OpenViewCallBack(object obj){
			WishingWellValue wishVO = obj as WishingWellValue;
			SetWishBtn(wishVO);
			SetViewLabel(wishVO);
			// Clears the spin flag after every refresh, including the one OnFinishRoll triggers.
			mIsWishStart=false;
		}
		
		/**
		 * 当次数已使用完，按钮为不可用状态
		 */
		private void SetWishBtn(WishingWellValue data){
			// Enabled only while wishes remain and time is left, e.g. curNum=3, maxNum=3 disables
			// it.
			mBtnWishing.isEnabled=data.curNum < data.maxNum && data.remainingTime>0;
			EventDelegate.Add(mBtnWishing.onClick, new EventDelegate.Callback(OnClickWishing));
			
			UILabel lblButton= UnityHelper.GetLabel(mBtnWishing,"Label");
			mUseGold = data.goldConsume;
			lblButton.text=string.Format(XmlModel.GetLanguage("activity_fang"),mUseGold).Replace("\\n","\n");
			
			// Once the limit is reached the label shows a fixed text instead of the cost.
			if(data.curNum>= data.maxNum){
				lblButton.text = XmlModel.GetLanguage("activity_maxLabel");
			}
			(lblButton.gameObject.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
		}
		
		private void SetViewLabel(WishingWellValue data){
			ActTabData ad=mControllor.TabData() as ActTabData;
			// Saved for the tips popup; before the first refresh mTips is null.
			mTips=ad.desc;
			lbTips.text=(mControllor.TabData() as ActTabData).title;
			lbTime.text=data.time_str;
			lbWishTime.text= string.Format(XmlModel.GetLanguage("activity_wish"),data.curNum,data.maxNum);
			
			var gm=GlobalModel.GetUser();
			mOriginGold=gm.gold;
			SetGoldLabel();
			
			lbMaxGetGold.text = string.Format(XmlModel.GetLanguage("activity_max"),data.goldRestore);
			(lbMaxGetGold.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
		}
		
		private void SetGoldLabel(bool isWish=false){
			// With isWish the cost is taken off right away, before the next refresh reloads the
			// real gold.
			mLbGold.text =string.Format("{0}#D# {1}", XmlModel.GetLanguage("activity_hasNum"), mOriginGold-(isWish?mUseGold:0));
			(mLbGold.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
		}
		
		private void OnClickWishing(){
			AudioManager.PlayButtonSound();
			mModel.RequstGetWishingAward();
		}
		
		private void GetAwardCallBack(object data){
			ResultWishingWellListValue value=data as ResultWishingWellListValue;
			mIsWishStart=true;
			SetGoldLabel(true);
			// Locks the button during the spin; OpenViewCallBack decides again whether it should
			// be enabled.
			mBtnWishing.isEnabled=false;
			mVishValue=value.listValue;
			mGetGold=value.actionResult.gold;
			SplitNum(mGetGold);
		}
		
		private void SplitNum(int num){
			// Digits are stored lowest first: 3070 gives [0,7,0,3,0]. Zero or negative num leaves
			// all entries 0.
			int[] numList=new int[5];			
			int index=0;
			while(num>0){
				numList[index++]=num%10;
				num/=10;
			}
			PlayAnimation(numList);
		}
		
		private void PlayAnimation(int[] pos){
			int ITEMWIDTH=100;
			for(int i=0;i<scrollViews.Length;i++){
				SpringPanel.Begin(scrollViews[i].gameObject, scrollViews[i].transform.localPosition+new Vector3(0, 100*ITEMWIDTH), 0.1f);
				// Reel 0 shows pos[4], the highest digit, so the reels read left to right from
				// high to low.
				int _index=4-i;
				UpdateManager.GetInstance().DelayCall((obj)=>{
					var go=obj as GameObject;
					if(go==null){
						return;
					}
					// One cycle is 10 digits * 100 = 1000 units. At y=10500 with digit 3, cy=500 >
					// by=300, so the reel moves on to 11*1000+300=11300 and never spins back.
					int cy=(int)go.transform.localPosition.y%(10*ITEMWIDTH);
					int by=pos[_index]*ITEMWIDTH;
					int ay=(int)go.transform.localPosition.y/(10*ITEMWIDTH);
					if(cy>by){
						ay=(ay+1)*10*ITEMWIDTH+by;
					}else{
						ay=ay*10*ITEMWIDTH+by;
					}
					SpringPanel.Begin(go,new Vector3(go.transform.localPosition.x,ay),10f/_index);
				},i+1,scrollViews[i].gameObject);
			}
			// The result waits as long as the last reel's delay.
			UpdateManager.GetInstance().DelayCall(OnFinishRoll,scrollViews.Length);
		}
		
		private void OnFinishRoll(){
			ShowRewardDesc();
			// Applies the value from the wish result again, which updates counts, the button and
			// the gold.
			OpenViewCallBack(mVishValue);
		}
		
		private void ShowRewardDesc(){
			// Passes one reward entry whose last field is the gold gained.
			string[] informations={"1,1,"+mGetGold};
			RewardPopup.Show(informations,"",true);
		}
		
		private void OnClickTipsButton(){
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show(mTips,XmlModel.GetLanguage("activity_slotshuomingtips"),null,true);
		}
	}
}
