/*
 * Runs a slot-machine activity screen: the player adds gold to a bet with the bet buttons, drags
 * the start button to spin, and the reels land on the server's chosen items. Start gathers the
 * reel items and buttons, registers model observers, resets the bet and requests the machine data,
 * which OnOpenView then fills in. A drag on the start button sends the bet. The StartSlot callback
 * spins each reel, locks the buttons and schedules OnFinishRoll, which reports the result and
 * resets. mGold (bet) and mAllGold (gold left) are shared by OnSlot, OnReset and OnUpdateGold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SLGLibrary{
	internal class LActivitySlotMachineView:LSharpBehaviour {
		/// <summary>
		/// Upper limit on the total bet that OnSlot lets build up.
		/// </summary>
		public const int MAXSLOT=9999;
		/// <summary>
		/// Height of one reel item; a reel repeats every 8 items, so one cycle is 8*130=1040 units.
		/// </summary>
		public const int ITEMWIDTH=130;
		
		UILabel mLbTips;
		/// <summary>
		/// Keys are "panelIndex-itemIndex", so "1-3" is the fourth item of the second reel.
		/// </summary>
		Dictionary<string,UIItemRenderer> mAllSlots;
		int mGold;
		/// <summary>
		/// Gold still free to bet, already reduced by mGold.
		/// </summary>
		int mAllGold;
		UILabel mLbGold;
		UILabel mLbAllGold;
		UIButton[] mBtnSlots;
		UIButton mBtnReset;
		UIButton mBtnTips;
		UIButton mStartBtn;
		UIAnimation mStartBtnAnim;
		
		TigerMachineListValue mData;
		TigerChooseValue mChooseData;
		ActivityModel mModel;
		GlobalModel mGlobalModel;
		UIListContent mLightList;
		bool mIsSlotStart;
		
		ActivitySlotMachineView mController;
		
		protected override void InitLSharp(object data){
			base.InitLSharp(data);
			mController=mScript as ActivitySlotMachineView;
		}
		protected override void Start ()
		{
			base.Start ();

			mAllSlots=new Dictionary<string, UIItemRenderer>();
			mModel=ModelManager.GetModel<ActivityModel>();
			mModel.AddObserver("OpenSlot", OnOpenView);
			mModel.AddObserver("StartSlot",OnStartSlot);
			
			mGlobalModel=ModelManager.GetModel<GlobalModel>();
			mGlobalModel.AddObserver("UpdateResource", OnUpdateGold);
			mAllGold=mGlobalModel.User.gold;
			
			mLbTips=UnityHelper.GetLabel(transform, "TipsScrollView/lbTips");
			
			for(var i=0;i<mController.slotPanels.Length;i++){
				var items=mController.slotPanels[i].GetComponentsInChildren<UIItemRenderer>();
				for(var j=0;j<items.Length;j++){
					// Duplicate keys would throw, but each (panel, item) pair is visited only
					// once.
					mAllSlots.Add(i+"-"+j,items[j]);
				}
			}
			
			Transform trans= UnityHelper.GetObject(transform,"BottomView/SlotMachine").transform;
			mLbAllGold=UnityHelper.GetLabel(trans,"Own/Label");
			mLbGold=UnityHelper.GetLabel(trans,"Bets/Label");
			
			mBtnReset=UnityHelper.GetButton(trans,"btnReset");
			UnityHelper.GetLabel(mBtnReset,"Label").text=XmlModel.GetLanguage("activity_slotreset");
			EventDelegate.Add(mBtnReset.onClick,OnReset);
			
			mStartBtn=UnityHelper.GetButton(trans,"StartBtn");
			UIEventTrigger etrigger=mStartBtn.gameObject.GetComponent("UIEventTrigger") as UIEventTrigger;
			// A spin starts when a drag on the start button ends, not on a click.
			EventDelegate.Add(etrigger.onDragEnd,OnStart);
			
			mStartBtnAnim=mStartBtn.gameObject.GetComponent("UIAnimation") as UIAnimation;
			
			
			mBtnTips=UnityHelper.GetButton(transform,"BottomView/btnTips");
			EventDelegate.Add(mBtnTips.onClick,OnShowTips);
			
			mBtnSlots=UnityHelper.GetObject(transform, "BottomView/SlotButtons").GetComponentsInChildren<UIButton>();
			foreach(var slot in mBtnSlots){
				UIEventListener.Get(slot.gameObject).onClick=OnSlotGold;
			}
			
			mLightList=UnityHelper.GetComponent(trans,"lightView/ListContent","UIListContent") as UIListContent;
			mLightList.ItemRenderer=mController.LoadItemAtModule("SlotLightItemRender","Activity");
			
			// Resetting first zeroes the bet and shows the player's gold before the machine data
			// arrives.
			OnReset();
			mModel.RequestOpenTigerMachine();
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if(mModel!=null){
				mModel.RemoveObserver("OpenSlot", OnOpenView);
				mModel.RemoveObserver("StartSlot", OnStartSlot);
			}
			
			if(mGlobalModel!=null){
				mGlobalModel.RemoveObserver("UpdateResource", OnUpdateGold);
			}
			if(mIsSlotStart){
				OnFinishRoll();
			}
			// Drops any pending OnFinishRoll so it cannot run after the view is gone.
			UpdateManager.GetInstance().RemoveDelayCall(OnFinishRoll);
		}
		
		private void OnOpenView(object data){
			mData=data as TigerMachineListValue;
			ActTabData ad=mController.TabData() as ActTabData;
			mLbTips.text=string.Format(XmlModel.GetLanguage("activity_slot_time"),ad.stime,ad.etime,mData.active_desc).Replace("\\n","\n");
			// Each choice i goes to item i of every reel, so all reels show the same item order; a
			// choice with no matching item is skipped.
			for(var i=0;i<mData.chooselist.Length;i++){
				for(var j=0;j<mController.slotPanels.Length;j++){
					var key=j+"-"+i;
					if(mAllSlots.ContainsKey(key)){
						mAllSlots[key].Data=mData.chooselist[i];
					}
				}
			}
			
			// Bet buttons are matched to votetype by position, so there must be at least as many
			// buttons as votetype entries.
			for(var i=0;i<mData.votetype.Length;i++){
				mBtnSlots[i].GetComponentInChildren<UILabel>().text=string.Format(XmlModel.GetLanguage("activity_slot"),mData.votetype[i].gold).Replace("\\n","\n");
				mBtnSlots[i].GetComponentInChildren<UIAddSpriteAtLabel>().Refresh();
			}
		}
		
		private void OnReset(){
			AudioManager.PlayButtonSound();
			
			foreach(var btn in mBtnSlots){
				btn.isEnabled=true;
			}
			
			mBtnReset.isEnabled=true;
			PlayLightAnimation(false);
			mStartBtn.isEnabled=true;
			mGold=0;
			mAllGold=GlobalModel.GetUser().gold;
			// OnSlot(0) adds nothing and only writes the cleared bet and gold to the labels.
			OnSlot(0);
		}
		
		private void OnShowTips(){
			AudioManager.PlayButtonSound();
			SlotMachinePopup.Show(mData.chooselist);
		}
		
		private void OnSlotGold(GameObject go){
			AudioManager.PlayButtonSound();
			// Button names must be 1-based numbers; a button named "2" adds votetype[1].gold.
			int index=int.Parse(go.name);
			OnSlot(int.Parse(mData.votetype[index-1].gold));
		}
		
		private void OnSlot(int num){
			// Caps the addition first by MAXSLOT, then by free gold: with mGold=9900, num=500 and
			// mAllGold=50, num becomes 99, then 50, leaving mGold=9950 and mAllGold=0.
			if(mGold+num>MAXSLOT){
				num=MAXSLOT-mGold;
			}
			if(num>mAllGold){
				num=mAllGold;
			}
			mGold+=num;
			mLbGold.text=mGold.ToString();
			mAllGold-=num;
			mLbAllGold.text=mAllGold.ToString();
		}
		
		private void OnStart(){
			if(mGold>0){
				AudioManager.PlayButtonSound();
				mStartBtn.isEnabled=false;
				mStartBtnAnim.Play();
				mModel.RequestTigerAward(mGold);
			}else{
				LabelAlert.Show(XmlModel.GetLanguage("activity_slottips"),null);
			}
		}
		
		private void OnStartSlot(object data){
			mChooseData=data as TigerChooseValue;
			for(var i=0;i<mController.slotPanels.Length;i++){
				// First throws each reel 160*130=20800 units up with a fast spring to give it
				// spin.
				SpringPanel.Begin(mController.slotPanels[i].gameObject,mController.slotPanels[i].transform.localPosition+new Vector3(0,160*ITEMWIDTH),0.1f);
				// Reel i settles after a delay of (i+1)*2, so the reels stop one after another.
				UpdateManager.GetInstance().DelayCall((obj)=>{
					var go=obj as GameObject;
					if(go==null){
						return;
					}
					// The reel object's name is its 1-based index into choose.
					int _index=int.Parse(go.name);
					// cy is the offset inside the current 1040 cycle and by is the target item's
					// offset. At y=21000, cy=200 and ay=20; choose 3 gives by=260, so
					// ay=20*1040+260=21060. Choose 1 gives by=0 < 200, so the next cycle is used,
					// ay=21840, and the reel keeps moving upward.
					int cy=(int)go.transform.localPosition.y%(8*ITEMWIDTH);
					int by=(mChooseData.choose[_index-1]-1)*ITEMWIDTH;
					int ay=(int)go.transform.localPosition.y/(8*ITEMWIDTH);
					if(cy>by){
						ay=(ay+1)*8*ITEMWIDTH+by;
					}else{
						ay=ay*8*ITEMWIDTH+by;
					}
					// Spring strength 10/_index makes later reels settle more slowly.
					SpringPanel.Begin(go,new Vector3(go.transform.localPosition.x,ay),10f/_index);
				},(i+1)*2,mController.slotPanels[i].gameObject);
			}
			
			foreach(var btn in mBtnSlots){
				btn.isEnabled=false;
			}
			mBtnReset.isEnabled=false;
			
			// The result is shown after 7 units of delay, after the last reel has stopped.
			UpdateManager.GetInstance().DelayCall(OnFinishRoll,7.0f);
			PlayLightAnimation(true);
		}
		
		private void OnFinishRoll(){
			// Only the first three choices decide the outcome; all three equal is a win paid as
			// num times the bet.
			if(mChooseData.choose[0]==mChooseData.choose[1] && mChooseData.choose[1]==mChooseData.choose[2]){
				Alert.Show(XmlModel.GetLanguage("activity_slotgongxi")+(mChooseData.num*mGold),"",1);
			}else{
				LabelAlert.Show(XmlModel.GetLanguage("activity_slotjixu"),null);
			}
			// The reset also reloads free gold from the user data, which takes in any gold change
			// the spin caused.
			OnReset();
		}
		
		private void OnUpdateGold(object data){
			// Only updates mAllGold; the label changes on the next OnSlot call. If several gold
			// entries arrive, the last one wins.
			foreach(var i in data as PushResourceValue[]){
				if(i.type=="gold"){
					mAllGold=i.value;
				}
			}
		}
		
		private void PlayLightAnimation(bool isPlay){
			ListCollection lc=new ListCollection();
			
			// Builds one light entry per existing child, with ids 0..n-1, all on or all off.
			for(var i=0;i<mLightList.childrenCount;i++){
				SlotLightValue sv=new SlotLightValue();
				sv.id=i;
				sv.isPlay=isPlay;
				lc.Add(sv);
			}
			mLightList.DataProvider=lc;
		}
	}
}
