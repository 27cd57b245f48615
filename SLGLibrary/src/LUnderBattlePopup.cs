/*
 * Runs the battle view for one palace map. Start requests the palace state, subscribes to model
 * notifications and wires the buttons and labels. When the Enter_palace reply arrives,
 * OpenViewCallBack queues each distinct NPC prefab, and StartLoadHero loads them one at a time
 * while showing a percentage. SetViewData then rebuilds the NPC markers, arrow, player, counters
 * and reward labels. Battle results from BattleModel and GlobalModel come back through
 * BattleFinishCallBack or the lose handlers, which request the palace again so the view refreshes.
 * Auto mode depends on isAutoBattle, isClickAuto and global.underWinFlag, and OnDestroy removes
 * every observer and timer that Start adds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
namespace SLGLibrary {
	/// <summary>
	/// SetMapValue must be called before Start runs, because Start reads mMapValue at once for the
	/// background, the enter request and the auto check.
	/// </summary>
	class LUnderBattlePopup :LSharpBehaviour {
		GlobalModel global;
		UnderPalaceModel mModel;
		BattleModel mBattleModel;
		PalaceNpcValue mValue;
		UITexture mSpBg;
		UIButton mBtnClose, mBtnReset,mBtnAuto;
		UILabel mLblAuto;
		PalaceMapValue mMapValue;
		GameObject[] mAllNpc;
		Transform builds;
		GameObject mArrow;
		UISprite mSpArrow1,mSpArrow2;
		UIActionAnimation mPlayerAnim;
		UILabel mLblHeartNum,mLblName,mLblNum;
		TweenScale mHeartTween;
		UILabel mLblReward1,mLblReward2,mLblReward3,mLblReward4;
		UILabel mLblCost;
		UIListContent mZhanBao;
		/// <summary>
		/// mCurValue is the NPC marked can_beat in the latest palace data. After a win, mUpValue
		/// keeps the previous one, and when the two differ by Equals the player walks from the old
		/// marker to the new one.
		/// </summary>
		PalaceNpcInfoValue mCurValue,mUpValue;
		/// <summary>
		/// Progress index set in SetViewData from the current NPC id. BattleFinishCallBack fades
		/// the background on a multiple of 10 and opens the win popup at 100 or more.
		/// </summary>
		public int max;
		UISprite mSpReward1,mSpReward2,mSpReward3,mSpReward4;
		/// <summary>
		/// isAutoBattle blocks manual battle clicks and makes a Result notification count as a win.
		/// isClickAuto follows the auto button and chooses between looping and single attack
		/// animations.
		/// </summary>
		bool isAutoBattle, isClickAuto;
		bool isPlayRewardAnim;
		/// <summary>
		/// Total number of prefabs queued when loading starts; StartLoadHero uses it as the
		/// denominator for the percentage.
		/// </summary>
		int mHeroPrefabCount;
		protected Queue<string> mNeedLoadPrefabs;
		CampModel mCampModel;
		UnderBattlePopup mMain;
		/// <summary>
		/// reward_record from the previous SetViewData. Its bids choose which labels
		/// RewardAnimation checks on the next refresh.
		/// </summary>
		CommonRewardValue[] lastReward;
		GameObject mAutoLabel;
		UILabel mLbAutoPoint;
		UILabel mLbTime;
		/// <summary>
		/// Tick counter for LoadingAnimation; only its value modulo 4 matters.
		/// </summary>
		int mCount;
		/// <summary>
		/// Keeps the owning popup so that Close can pass the final palace data to its eventHandler.
		/// </summary>
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			mMain = data as UnderBattlePopup;
		}
		public void OnEnable () {
			AudioManager.GetInstance().PlayMusic("lingmu", true, true);
		}
		protected override void Start () {
			mValue = new PalaceNpcValue ();
			mCurValue = new PalaceNpcInfoValue ();
			mUpValue = new PalaceNpcInfoValue ();
			mNeedLoadPrefabs = new Queue<string>();
			mSpBg = UnityHelper.Get<UITexture> (transform,"bg");
			// Background name is "under" plus the map id minus 16020000, so mausoleum_id 16020003
			// loads the path built from "under3".
			mSpBg.mainTexture = AssetManager.Load<Texture> (AssetURI.GetBackgroundPath ("under"+(mMapValue.mausoleum_id-16020000)));

			global = ModelManager.GetModel<GlobalModel> ();
			// Cleared again in OnDestroy together with needDelay.
			global.isInUnderBattleView = true;

			mModel = ModelManager.GetModel<UnderPalaceModel> ();
			// The Enter_palace reply goes to OpenViewCallBack, which starts the prefab loading
			// that ends in SetViewData.
			mModel.RequestEnterPalace (mMapValue.mausoleum_id);
			mModel.AddObserver("Enter_palace", OpenViewCallBack);
			mModel.AddObserver("Reset_back", ResetCallBack);
			mModel.AddObserver("Relive_back", RelifeCallBack);
			mModel.AddObserver("StarAutoBattle", SetAutoBattle);
			mModel.AddObserver("StopAutoBattle", StopAutoBattle);

			mBattleModel = ModelManager.GetModel<BattleModel> ();
			mBattleModel.AddObserver("Close", BattleFinishCallBack);
			mBattleModel.AddObserver("Result", BattleViewCallBack);
			mBattleModel.AddObserver("Error", BattleLoseCallBack);
			global.AddObserver("AutoBattleSuc", AutoBattleViewCallBack);
			global.AddObserver("AutoBattleLose", AutoBattleLoseCallBack);
			mCampModel = ModelManager.GetModel<CampModel>();

			var topLeft = UnityHelper.GetObject (transform, "AnchorTopLeft").transform;
			var buttomRight = UnityHelper.GetObject (transform, "AnchorBottomRight").transform;
			mBtnClose= UnityHelper.GetButton (transform, "btnClose");
			EventDelegate.Add (mBtnClose.onClick, new EventDelegate.Callback(Close));
			mBtnReset = UnityHelper.GetButton (buttomRight, "reset");
			EventDelegate.Add (mBtnReset.onClick, new EventDelegate.Callback(ClickReset));
			UnityHelper.GetLabel (mBtnReset, "Label").text=XmlModel.GetLanguage("generalsHeroPopu_reset");
			mAutoLabel=UnityHelper.GetObject(transform, "bg/AutoLabel");
			UnityHelper.GetLabel (mAutoLabel.gameObject, "Label").text=XmlModel.GetLanguage("under_jinxing");
			mLbAutoPoint=UnityHelper.GetLabel(mAutoLabel.gameObject, "point");
			mLbTime=UnityHelper.GetLabel(mAutoLabel.gameObject, "Time");
			mAutoLabel.gameObject.SetActive(false);
			mCount=0;
			// Removing the handler before adding it keeps a single registration for the 0.3 second
			// dot animation.
			UpdateManager.GetInstance().RemoveTimerHandler(LoadingAnimation);
			UpdateManager.GetInstance().AddTimerHandler(LoadingAnimation, 0.3f, -1);
			mBtnAuto = UnityHelper.GetButton (buttomRight, "auto");
			EventDelegate.Add (mBtnAuto.onClick, new EventDelegate.Callback(OnClickAuto));
			mLblAuto=UnityHelper.GetLabel(mBtnAuto, "Lbl");
			mLblAuto.text=XmlModel.GetLanguage("under_auto");

			mArrow = UnityHelper.GetObject (mSpBg, "arrow");
			mSpArrow1=UnityHelper.GetSprite (mArrow, "Sprite1");
			mSpArrow2=UnityHelper.GetSprite (mArrow, "Sprite2");
			mLblHeartNum = UnityHelper.GetLabel (topLeft, "heartNum");
			UIEventListener.Get(mLblHeartNum.gameObject).onClick = ClickShowReward0;
			mLblName = UnityHelper.GetLabel (transform, "AnchorTopLeft/name");
			mLblNum = UnityHelper.GetLabel (transform, "AnchorTopLeft/num");
			mLblReward1= UnityHelper.GetLabel (topLeft, "gold/num");
			UIEventListener.Get(mLblReward1.gameObject).onClick = ClickShowReward1;
			mLblReward2= UnityHelper.GetLabel (topLeft, "yellow/num");
			UIEventListener.Get(mLblReward2.gameObject).onClick = ClickShowReward2;
			mLblReward3= UnityHelper.GetLabel (topLeft, "white/num");
			UIEventListener.Get(mLblReward3.gameObject).onClick = ClickShowReward3;
			mLblReward4= UnityHelper.GetLabel (topLeft, "jin/num");
			UIEventListener.Get(mLblReward4.gameObject).onClick = ClickShowReward4;
			mLblCost = UnityHelper.GetLabel (buttomRight, "costNum");
			mSpReward1 = UnityHelper.GetSprite (topLeft, "gold/icon");
			mSpReward2 = UnityHelper.GetSprite (topLeft, "yellow/icon");
			mSpReward3 = UnityHelper.GetSprite (topLeft, "white/icon");
			mSpReward4 = UnityHelper.GetSprite (topLeft, "jin/icon");
			mHeartTween = UnityHelper.Get<TweenScale> (topLeft, "heart");
			mZhanBao = UnityHelper.Get<UIListContent> (buttomRight, "ScrollView/ListContent");
			mZhanBao.ItemRenderer = AssetManager.LoadAtModule("UnderPalaceLabelItemRenderer", "UnderPalace");

			// The player prefab loads asynchronously; mPlayerAnim is only set once CreatePlayer
			// runs.
			LoadPlayer ("bossx0004");

			// Auto resumes only when the map is flagged auto and underWinFlag is between 1 and 3.
			// An underWinFlag of 0 turns auto off through SetStopAuto, which sets the flag to 4 so
			// these range checks fail later too.
			isAutoBattle = (mMapValue.is_auto == 1 && global.underWinFlag > 0 && global.underWinFlag<4);
			if (global.underWinFlag == 0) {
				SetStopAuto ();
			}
		}
		string[] STRLOAD=new string[]{"","." ,".." ,"..."};
		/// <summary>
		/// Cycles the dots label through four states, for example mCount 5 gives index 1 and shows
		/// ".".
		/// </summary>
		void LoadingAnimation(){
			int index=mCount%STRLOAD.Length;
			mLbAutoPoint.text=STRLOAD[index];
			mCount++;
		}
		/// <summary>
		/// Each model reference is null-checked because they are only assigned in Start.
		/// </summary>
		protected override void OnDestroy(){
			if (mModel != null) {
				mModel.RemoveObserver("Enter_palace", OpenViewCallBack);
				mModel.RemoveObserver("Reset_back", ResetCallBack);
				mModel.RemoveObserver("Relive_back", RelifeCallBack);
				mModel.RemoveObserver("StarAutoBattle", SetAutoBattle);
				mModel.RemoveObserver("StopAutoBattle", StopAutoBattle);
			}
			if (mBattleModel != null) {
				mBattleModel.RemoveObserver ("Close", BattleFinishCallBack);
				mBattleModel.RemoveObserver ("Result", BattleViewCallBack);
				mBattleModel.RemoveObserver ("Error", BattleLoseCallBack);
			}
			if (global != null) {
				global.needDelay = false;
				global.isInUnderBattleView = false;
				// Tells listeners to refresh resources once the view closes, since rewards may
				// have changed counts during the session.
				global.NotifyAnObserver ("UpdateResource", null);
				global.RemoveObserver ("AutoBattleSuc", AutoBattleViewCallBack);
				global.RemoveObserver ("AutoBattleLose", AutoBattleLoseCallBack);
			}
			UpdateManager.GetInstance().RemoveTimerHandler(LoadingAnimation);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
		}
		public void SetMapValue(object data){
			mMapValue = data as PalaceMapValue;
		}
		/// <summary>
		/// Receives a bool win flag. On a win at a multiple of 10 it fades the background to 0.5
		/// alpha and back and parks the player off-screen. When max reaches 100 or underWinFlag is
		/// 2, it also opens the win popup. In every case it requests the palace again, which ends
		/// in SetViewData.
		/// </summary>
		private void BattleFinishCallBack(object data){
			if (!data.Equals (null)) {
				bool isWin = (bool)data;
				if (isWin) {
					if (max % 10 == 0) {
						TweenAlpha anim = TweenAlpha.Begin((mSpBg.gameObject), 1f, 0.5f);
						mPlayerAnim.transform.localPosition = new Vector3 (-700, -450, 0);
						EventDelegate.Callback callback = null;
						// The trailing true registers the callback as one-shot on the tween's
						// onFinished list.
						EventDelegate.Add (anim.onFinished, callback = () => {
							TweenAlpha.Begin ((mSpBg.gameObject), 1f, 1f);
							return;
						}
						, true);
						if (max >= 100||global.underWinFlag==2) {
							var mDungeon = XmlModel.Get ("XmlMausolenumDungeon", mValue.mausoleum_id) as XmlMausolenumDungeon;
							OpenWinView (mDungeon != null ? mDungeon.name : "",false);
							
						}
					}
					// Storing the old current NPC lets changeArrowPos animate the move, and
					// isPlayRewardAnim lets the next SetViewData animate changed rewards.
					mUpValue = mCurValue;
					isPlayRewardAnim = true;
				}else {
					// The lose tip is formatted with one less than the current Reborn, then the
					// view drops to manual mode.
					Alert.Show (string.Format (XmlModel.GetLanguage ("under_loseTip").Replace ("\\n", "\n"), mValue.Reborn - 1), "", 1,null, null, "com_confirm", "com_cancel");
					SetShouDong ();
				}
				mModel.RequestEnterPalace (mMapValue.mausoleum_id);
			}
			// Clearing isFirstClick lets the next NPC click start a battle.
			isFirstClick = false;

		AudioManager.GetInstance().PlayMusic("lingmu", true, true);
		}
		/// <summary>
		/// Called after a paid or free reset succeeds. It parks the player off-screen, reloads the
		/// palace and fades the background to 0.5 and back over one second each way.
		/// </summary>
		private void ResetCallBack(object data){

			mPlayerAnim.transform.localPosition = new Vector3 (-700, -450, 0);
			mModel.RequestEnterPalace (mMapValue.mausoleum_id);
			LabelAlert.Show (XmlModel.GetLanguage ("under_reset"),null);
			TweenAlpha anim = TweenAlpha.Begin((mSpBg.gameObject), 1f, 0.5f);
			EventDelegate.Callback callback = null;
			EventDelegate.Add (anim.onFinished,callback=() => {
				TweenAlpha.Begin((mSpBg.gameObject), 1f, 1f);
				return;
			}
				, true);
		}
		/// <summary>
		/// Called after a revive succeeds; reloading the palace refreshes the heart count and NPC
		/// state.
		/// </summary>
		private void RelifeCallBack(object data){
			LabelAlert.Show (XmlModel.GetLanguage ("under_relifesuc"),null);
			mModel.RequestEnterPalace (mMapValue.mausoleum_id);
		}
		private void SetAutoBattle(object data){
			isAutoBattle = true;
		}
		private void StopAutoBattle(object data){
			isAutoBattle = false;
		}
		//切换到手动打怪状态
		private void SetShouDong(){
			// Clears both auto flags, restores the idle arrow and button label, hides the
			// countdown label and makes the player stand.
			isAutoBattle = false;
			isClickAuto = false;
			mSpArrow1.gameObject.SetActive(true);
			mSpArrow2.gameObject.SetActive(false);
			mLblAuto.text = XmlModel.GetLanguage ("under_auto");
			mAutoLabel.gameObject.SetActive(false);
			mPlayerAnim.PlayStandAction (UIActionAnimation.Dire.LEFTUP);
			SetStopAuto ();
		}

		/// <summary>
		/// Clears is_auto on the first AllPalaceMap entry with this map id. Setting underWinFlag to
		/// 4 puts it outside the 1 to 3 range that the auto checks require.
		/// </summary>
		private void SetStopAuto(){
			if (mMapValue.is_auto != 0) {
				for (int i = 0; i < mModel.AllPalaceMap.Count; i++) {
					if (mModel.AllPalaceMap [i].mausoleum_id == mMapValue.mausoleum_id) {
						mModel.AllPalaceMap [i].is_auto = 0;
						break;
					}
				}
			}
			global.underWinFlag = 4;
		}

		/// <summary>
		/// Replaces mValue with the new palace data. It enqueues each npcImg only once thanks to
		/// the Contains check and skips NPCs with no XmlMausoleumStrong row.
		/// </summary>
		private void OpenViewCallBack(object data){
			mValue = data as PalaceNpcValue;
			//处理准备加载prefab队列
			foreach (PalaceNpcInfoValue val in mValue.npcinfo) {
				var strong = XmlModel.Get ("XmlMausoleumStrong", val.npc_id) as XmlMausoleumStrong;
				if (strong != null) {
					if (!mNeedLoadPrefabs.Contains(strong.npcImg)){
						mNeedLoadPrefabs.Enqueue(strong.npcImg);
					}
				}
			}
			// Captured before any dequeue so StartLoadHero can compute progress against the
			// original total.
			mHeroPrefabCount = mNeedLoadPrefabs.Count;
			CloudAlert.SetText ("0%");
			StartLoadHero ();
			// Restores the auto button and arrow state when the map is still in auto mode after a
			// reload.
			if (mMapValue.is_auto == 1 && global.underWinFlag >0 && global.underWinFlag <4) {
				isClickAuto = true;
				mLblAuto.text = XmlModel.GetLanguage (isClickAuto ? "under_stop" : "under_auto");
				mAutoLabel.gameObject.SetActive(isClickAuto);
				mSpArrow1.gameObject.SetActive (false);
				mSpArrow2.gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// Loads one prefab per call and passes itself as the load callback, so the queue drains
		/// one item at a time. With 4 queued, the first call shows 0 and the callback after the
		/// first load shows 25 for (4-3)/4*100. An empty queue, including zero NPCs, skips the
		/// division and goes straight to SetViewData.
		/// </summary>
		protected void StartLoadHero(object data=null){
			if (mNeedLoadPrefabs.Count <= 0) {
				CloudAlert.SetText ("100%");
				SetViewData ();
			} else {
				CloudAlert.SetText ((((float)(mHeroPrefabCount - mNeedLoadPrefabs.Count) / (float)mHeroPrefabCount) * 100.0f).ToString ("0.") + "%");
				AssetManager.LoadHeroPrefab (mNeedLoadPrefabs.Dequeue (), StartLoadHero, UIActionAnimation.Dire.LEFTDOWN);
			}
		}
		/// <summary>
		/// Order matters here. SetCurNpcData must run before SetAllNpcData because changeArrowPos
		/// compares mCurValue with mUpValue, and RewardAnimation must run before SetRewardData
		/// because it detects changes by comparing the old label text.
		/// </summary>
		private void SetViewData(){
			SetCurNpcData (mValue.npcinfo);
			SetAllNpcData (mValue);
			CloudAlert.Hide (null, 0.7f);
			// Subtracts a base per map id, for example map 16020002 with npc_id 16000115 gives max
			// 15. Any other map id leaves max unchanged.
			switch (mValue.mausoleum_id) {
			case 16020001:
				max=mCurValue.npc_id-16000000;
				break;
			case 16020002:
				max=mCurValue.npc_id-16000100;
				break;
			case 16020003:
				max=mCurValue.npc_id-16000200;
				break;
			case 16020004:
				max=mCurValue.npc_id-16000300;
				break;
			}
			var mDungeon = XmlModel.Get ("XmlMausolenumDungeon", mValue.mausoleum_id) as XmlMausolenumDungeon;
			// The floor number is (lay_id-16000000)%10, with 0 shown as 10, so lay_id 16000020
			// shows 10 and 16000013 shows 3.
			mLblName.text = mDungeon.name + string.Format (XmlModel.GetLanguage ("under_num"), ((mValue.lay_id-16000000) % 10 != 0 ? (mValue.lay_id-16000000) % 10 : 10)).Replace ("\\n", "\n");
			// Position within the floor uses the same mapping, for example max 15 shows 5 and max
			// 20 shows 10, over the count of NPCs in the data.
			mLblNum.text = (max % 10 == 0 ? 10 : max % 10) + "/" + mValue.npcinfo.Length;
			mLblHeartNum.text = "x " + mValue.Reborn;
			SetHeartSpeed (mValue.Reborn);
			var list = new ListCollection ();
			// The battle log is replaced only when result_record is present; otherwise the
			// previous list stays.
			if (mValue.result_record != null) {
				for (int i = 0; i < mValue.result_record.Length; i++) {
					list.Add (mValue.result_record [i]);
				}
				mZhanBao.DataProvider = list;
				mZhanBao.InvalidAnimateNow (3);
			}
			if (mValue.Reborn <= 0) {
//				全部复活次数耗尽,界面输了
				CheckIsLose();
			}
			// Same cost rule as ClickReset: free while free_time is positive, otherwise the price
			// from the XmlMausolenumBuy row buy_proc+1.
			if (mValue.free_time > 0) {
				mLblCost.text = "0";
			} else {
				var mBuy = XmlModel.Get ("XmlMausolenumBuy", mValue.buy_proc + 1) as XmlMausolenumBuy;
				mLblCost.text = mBuy.buy_price.ToString ();
			}
			// When the previous reward list is empty or null, the current list is used to choose
			// which bids to check.
			if (isPlayRewardAnim) {
				if(lastReward!=null&&lastReward.Length>0)
				{
					RewardAnimation (lastReward);

				}else{
					RewardAnimation (mValue.reward_record);					
				}
				isPlayRewardAnim = false;
			}
			
			lastReward = mValue.reward_record;
			SetRewardData (mValue);
		}
		
		/// <summary>
		/// Opens the lose popup as a child of this view. Its message uses the dungeon name and the
		/// same floor and position formulas as SetViewData, and it shows the last battle's
		/// rewardinfo when a result exists. The popup's choice is routed to ClosePalace.
		/// </summary>
		private void CheckIsLose(){
			var mDungeion = XmlModel.Get ("XmlMausolenumDungeon", mValue.mausoleum_id) as XmlMausolenumDungeon;
			var prefab=AssetManager.LoadAtModule("UnderPalaceLosePopup", "UnderPalace");
			var go = GameObject.Instantiate (prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UnderPalaceLosePopup mLose = go.GetComponent<UnderPalaceLosePopup> ();
			UnderPalaceLoseData mData = new UnderPalaceLoseData ();
			mData.lose = string.Format (XmlModel.GetLanguage("under_loseShow"), mDungeion.name, ((mValue.lay_id-16000000) % 10 != 0 ? (mValue.lay_id-16000000) % 10 : 10), max % 10 == 0 ? 10 : max % 10);
			if (mBattleModel.battleResult != null) {
				mData.rewardValue = mBattleModel.battleResult.rewardinfo;
			}
			mLose.SetData (mData);
			mLose.eventHandler = ClosePalace;
		}

		/// <summary>
		/// For each bid in data that is 2, 13, 14 or 15, it finds the first matching entry in
		/// mValue.reward_record whose number differs from the label. It pings the icon and tweens
		/// the label to the new number. Bids 13, 14 and 15 also add the difference into the
		/// matching CampModel medal count.
		/// </summary>
		private void RewardAnimation(CommonRewardValue[] data){
			for (int i = 0; i < data.Length; i++) {
				switch (data [i].bid) {
				case 2:
					if (mValue.reward_record == null) {
						break;
					}
					for (int j = 0; j < mValue.reward_record.Length; j++) {
						if (mValue.reward_record [j].bid == 2 && mLblReward1.text != mValue.reward_record [j].num.ToString ()) {
							//播放动画.
							PingAnimation (mSpReward1.gameObject);
							UITweenNumber.Begin (mLblReward1, mValue.reward_record [j].num);
							break;
						}
					}
					break;

				case 13:
					if (mValue.reward_record == null) {
						break;
					}
					for (int j = 0; j < mValue.reward_record.Length; j++) {
						if (mValue.reward_record [j].bid == 13 && mLblReward2.text != mValue.reward_record [j].num.ToString ()) {
							//播放动画.
							PingAnimation (mSpReward2.gameObject);
							// An empty label counts as 0. For example, a label of "3" and a new
							// num of 5 gives a change of 2 added to copper_medal.
							int change=mValue.reward_record [j].num - int.Parse(mLblReward2.text==""?"0":mLblReward2.text);
							if(mCampModel.MedalData!=null)
							{
								mCampModel.MedalData.copper_medal+=change;
							}
							UITweenNumber.Begin (mLblReward2, mValue.reward_record [j].num);
							break;
						}
					}
					break;

				case 14:
					if (mValue.reward_record == null) {
						break;
					}
					for (int j = 0; j < mValue.reward_record.Length; j++) {
						if (mValue.reward_record [j].bid == 14 && mLblReward3.text != mValue.reward_record [j].num.ToString ()) {
							//播放动画.
							PingAnimation (mSpReward3.gameObject);
							int change=mValue.reward_record [j].num - int.Parse(mLblReward3.text==""?"0":mLblReward3.text);
							if(mCampModel.MedalData!=null)
							{
								mCampModel.MedalData.sliver_medal+=change;
							}
							UITweenNumber.Begin (mLblReward3, mValue.reward_record [j].num);
							break;
						}
					}
					break;

				case 15:
					if (mValue.reward_record == null) {
						break;
					}
					for (int j = 0; j < mValue.reward_record.Length; j++) {
						if (mValue.reward_record [j].bid == 15 && mLblReward4.text != mValue.reward_record [j].num.ToString ()) {
							//播放动画.
							PingAnimation (mSpReward4.gameObject);
							int change=mValue.reward_record [j].num - int.Parse(mLblReward4.text==""?"0":mLblReward4.text);
							if(mCampModel.MedalData!=null)
							{
								mCampModel.MedalData.gold_medal+=change;
							}
							UITweenNumber.Begin (mLblReward4, mValue.reward_record [j].num);
							break;
						}
					}
					break;
				}
			}
		}

		private void PingAnimation(GameObject go){
			// Grows the icon to 1.5 scale over 0.5 seconds, then a one-shot callback shrinks it
			// back to 1 over 0.3 seconds.
			TweenScale anim = TweenScale.Begin (go, 0.5f, new Vector3 (1.5f, 1.5f, 1.5f));
			EventDelegate.Callback callback = null;
			EventDelegate.Add (anim.onFinished, callback = () => {
				TweenScale.Begin (go, 0.3f, Vector3.one);
				return;}
			, true);
		}
		/// <summary>
		/// In auto mode a Result notification is treated as a win, so the palace reloads without
		/// waiting for a Close.
		/// </summary>
		private void BattleViewCallBack(object data){
			if (isAutoBattle) {
				BattleFinishCallBack (true);
			}
			isFirstClick = false;
		}
		/// <summary>
		/// An auto win also restarts the 20 second countdown.
		/// </summary>
		private void AutoBattleViewCallBack(object data){
			BattleViewCallBack (data);
			SetColdTime();
		}
		int cTime=-1;
		private void SetColdTime(){
			// The countdown timer only starts when the auto label is visible; otherwise cTime just
			// stays at 20.
			cTime = 20;
			if(mAutoLabel.activeSelf){
				StartServerTime();
			}
		}
		private void StartServerTime(){
			// Shows the first value at once and then ticks every second. From 20 the label shows
			// 20 down to 0, and the handler is removed once cTime reaches -1.
			if (cTime > 0) {
				UpdateServerTime();
				UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
				UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1.0f, -1);
			}else{
				mLbTime.text="";
			}
		}
		private void UpdateServerTime(){
			mLbTime.text=cTime.ToString();
			cTime--;
		}
		private void UpdataCountDownTime()
		{
			UpdateServerTime();
			if (cTime < 0) {
				UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			}
		}
		/// <summary>
		/// A BattleModel Error drops to manual mode and re-enables clicking.
		/// </summary>
		private void BattleLoseCallBack(object data){
			SetShouDong ();
			isFirstClick = false;
		}
		/// <summary>
		/// Decrements Reborn locally because no reload follows. At zero it opens the lose popup;
		/// otherwise the tip shows the remaining count.
		/// </summary>
		private void AutoBattleLoseCallBack(object data){
			SetShouDong ();
			mValue.Reborn--;
			mLblHeartNum.text = "x " + mValue.Reborn;
			if (mValue.Reborn <= 0) {
				CheckIsLose();
			} else {
				Alert.Show (string.Format (XmlModel.GetLanguage ("under_loseTip").Replace ("\\n", "\n"), mValue.Reborn), "", 1,null, null, "com_confirm", "com_cancel");
			}
		}
		/// <summary>
		/// The ids passed here match the reward bids used in RewardAnimation; the heart label uses
		/// 24.
		/// </summary>
		private void ClickShowReward0(GameObject go){
			ItemDescPopup.Show (24,  null,1);
		}
		private void ClickShowReward1(GameObject go){
			ItemDescPopup.Show (2,  null,1);
		}
		private void ClickShowReward2(GameObject go){
			ItemDescPopup.Show (13,  null,1);
		}
		private void ClickShowReward3(GameObject go){
			ItemDescPopup.Show (14,  null,1);
		}
		private void ClickShowReward4(GameObject go){
			ItemDescPopup.Show (15,  null,1);
		}
		private void SetCurNpcData(PalaceNpcInfoValue[] data){
			for (int i = 0; i < data.Length; i++) {
				// The last NPC with can_beat 1 wins. If none qualifies, mCurValue keeps its
				// previous value.
				if (data [i].can_beat == 1) {
					mCurValue = data [i];
				}
			}
		}
		/// <summary>
		/// Destroys the previous "builds" container and creates a new one under the background.
		/// Only NPCs with is_beat 0 get a marker, so mAllNpc has null entries for beaten ones. The
		/// arrow stays hidden unless some NPC is beatable.
		/// </summary>
		private void SetAllNpcData(PalaceNpcValue mValueData){
			if (builds != null) {
				GameObject.Destroy (builds.gameObject);
			}
			builds = new GameObject ("builds").GetComponent<Transform> ();
			builds.parent = mSpBg.transform;
			builds.localPosition = Vector3.zero;
			builds.localScale = Vector3.one;
			mArrow.gameObject.SetActive (false);
			int allItemCount = mValueData.npcinfo.Length;
			var prefab=AssetManager.LoadAtModule("UnderBattleNpcItemRenderer", "UnderPalace");
			mAllNpc = new GameObject[allItemCount];
			for (int i = 0; i < allItemCount; i++) {
				if (mValueData.npcinfo[i].is_beat == 0) {
					mAllNpc [i] = GameObject.Instantiate (prefab) as GameObject;
					mAllNpc [i].transform.parent = builds;
					mAllNpc [i].transform.localScale = Vector3.one;
					mAllNpc [i].transform.localPosition = GetMapPositionByID (mValueData.npcinfo[i].npc_id);
					mAllNpc [i].GetComponent<UnderBattleNpcItem> ().Data = mValueData.npcinfo [i];
					mAllNpc [i].GetComponent<UnderBattleNpcItem> ().eventHandler = OnClickEnterBattle;
				}
				if (mValueData.npcinfo [i].can_beat == 1) {
					mArrow.gameObject.SetActive (true);
					mSpArrow1.gameObject.SetActive(!isClickAuto);
					mSpArrow2.gameObject.SetActive(isClickAuto);
					changeArrowPos (mValueData.npcinfo [i].npc_id);
				}
			}
		}
		/// <summary>
		/// Reads x and y from the NPC's XmlMausoleumStrong row and leaves z at 0.
		/// </summary>
		private Vector3 GetMapPositionByID(int npc_id){
			Vector3 pos = Vector3.zero;
			pos.x=(XmlModel.Get ("XmlMausoleumStrong", npc_id) as XmlMausoleumStrong).xPos;
			pos.y=(XmlModel.Get ("XmlMausoleumStrong", npc_id) as XmlMausoleumStrong).yPos;
			return pos;
		}
		//设置飘动速度
		private void SetHeartSpeed(int num){
			// Fewer lives give a faster pulse: 0 or 1 use 0.3 seconds, 2 uses 0.5, and 3 or more,
			// or a negative count, use 0.7.
			switch (num) {
			case 0:
				mHeartTween.duration = 0.3f;
				break;

			case 1:
				mHeartTween.duration = 0.3f;
				break;
			
			case 2:
				mHeartTween.duration = 0.5f;
				break;

			case 3:
			default:
				mHeartTween.duration = 0.7f;
				break;
			}
		}
		private void SetRewardData(PalaceNpcValue mValueData){
			ClearAwardData ();
			// A null current NPC or an npc_id of 0 is taken to mean no target is left, and the win
			// popup opens instead of filling labels.
			if (mCurValue != null && mCurValue.npc_id != 0) {
				if (mValueData.reward_record != null) {
					for (int i = 0; i < mValueData.reward_record.Length; i++) {
						switch (mValueData.reward_record [i].bid) {
						case 2:
							mLblReward1.text = mValueData.reward_record [i].num.ToString ();
							break;
						case 13:
							mLblReward2.text = mValueData.reward_record [i].num.ToString ();
							break;
						case 14:
							mLblReward3.text = mValueData.reward_record [i].num.ToString ();
							break;
						case 15:
							mLblReward4.text = mValueData.reward_record [i].num.ToString ();
							break;
						}
					}
				}
			} else {
				var mDungeion = XmlModel.Get ("XmlMausolenumDungeon", mValue.mausoleum_id) as XmlMausolenumDungeon;
				OpenWinView (mDungeion != null ? mDungeion.name : "",true);
			}
		}
		private void ClearAwardData(){
			mLblReward1.text = "0";
			mLblReward2.text = "0";
			mLblReward3.text = "0";
			mLblReward4.text = "0";
		}
		private void LoadPlayer(string img){
			AssetManager.LoadHeroPrefab (img, (data)=>{
				CreatePlayer (data as GameObject);
			}, UIActionAnimation.Dire.LEFTDOWN);
		}
		/// <summary>
		/// The player stays hidden until changeArrowPos shows it. If a move after a win is pending,
		/// it starts at the previous NPC's position.
		/// </summary>
		private void CreatePlayer(GameObject prefab){
			
			GameObject player = GameObject.Instantiate (prefab) as GameObject;
			player.transform.parent = transform;
			player.transform.localScale = new Vector3 (1f, 1f, 1f);
			player.SetActive (false);
			mPlayerAnim = player.GetComponent<UIActionAnimation> ();
			if (!mUpValue.Equals(mCurValue) && mUpValue.npc_id != 0) {
				Vector3 mPos = GetMapPositionByID (mUpValue.npc_id);
				player.transform.localPosition = new Vector3 (mPos.x, mPos.y, mPos.z);
			}
		}
		private void changeArrowPos(int npc_id){
			var pos = GetMapPositionByID (npc_id);
			// The arrow sits 150 above the NPC. The player target is 130 left of and 150 below the
			// arrow, so an NPC at (200,100) gives the arrow (200,250) and the player (70,100).
			mArrow.transform.localPosition = new Vector3 (pos.x, pos.y + 150, pos.z);
			//判断是否是当前位置方向动物， 如果在下一个位置方向， 则播放动画.
			if (!mUpValue.Equals(mCurValue) && mUpValue.npc_id != 0) {
				mPlayerAnim.gameObject.SetActive(true);
				// Walks the player over 1.5 seconds with ease-out. When it finishes, a one-shot
				// callback starts a looping attack in auto mode or a single attack otherwise.
				TweenPosition tween = TweenPosition.Begin (mPlayerAnim.gameObject, 1.5f, new Vector3 (mArrow.transform.localPosition.x - 130, mArrow.transform.localPosition.y-150, mArrow.transform.localPosition.z));
				mPlayerAnim.PlayMoveAction (UIActionAnimation.Dire.LEFTUP);
				tween.method=UITweener.Method.EaseOut;
				EventDelegate.Callback callback = null;
				EventDelegate.Add (tween.onFinished, callback = () => {
					if (isClickAuto) {
						mPlayerAnim.PlayAttackLoop (UIActionAnimation.Dire.LEFTUP);
					} else {
						mPlayerAnim.PlayAttackAction (UIActionAnimation.Dire.LEFTUP);
					}
					return;}
				, true);
			} else {
				mPlayerAnim.gameObject.SetActive(true);
				mPlayerAnim.transform.localPosition = new Vector3 (mArrow.transform.localPosition.x - 130, mArrow.transform.localPosition.y-150, mArrow.transform.localPosition.z);
				// With no pending move, the player is placed directly, and the attack loop depends
				// on the map's saved auto state rather than isClickAuto.
				if (mMapValue.is_auto == 1&&global.underWinFlag>0&&global.underWinFlag<4) {
					mPlayerAnim.PlayAttackLoop (UIActionAnimation.Dire.LEFTUP);
				} else {
					mPlayerAnim.PlayAttackAction (UIActionAnimation.Dire.LEFTUP);
				}
			}
		}

		/// <summary>
		/// Set when a battle request is sent and cleared by the Close, Result and Error handlers,
		/// so repeated clicks cannot send a second request meanwhile.
		/// </summary>
		private bool isFirstClick;
		private void OnClickEnterBattle(string type, object data){
			if (isAutoBattle) {
				return;
			}
			PalaceNpcInfoValue value = data as PalaceNpcInfoValue;
			// Only the NPC marked can_beat starts a battle; clicks during auto mode are ignored
			// above.
			if (value.can_beat == 1) {
				if (!isFirstClick){
					GoToBattle (value, true);
				}
			}
		}
		/// <summary>
		/// Opens the win popup as a child of this view. Before showing rewards, it adds each
		/// last-battle rewardinfo num into the first reward_record entry with the same bid. For
		/// example, a recorded 100 plus a battle reward of 20 becomes 120, and this changes mValue
		/// itself.
		/// </summary>
		private void OpenWinView(string name,bool isShowHasReward){
			var prefab=AssetManager.LoadAtModule("UnderPalaceWinPopup", "UnderPalace");
			var go = GameObject.Instantiate (prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UnderPalaceWinPopup mWin = go.GetComponent<UnderPalaceWinPopup> ();
			UnderPalaceLoseData mData = new UnderPalaceLoseData ();
			mData.lose = string.Format (XmlModel.GetLanguage ("under_win"), name);
			if (mValue != null) {
				mData.mausoleum_id = mValue.mausoleum_id;
				if (mBattleModel != null && mBattleModel.battleResult != null) {
					if(mValue.reward_record!=null&&mBattleModel.battleResult.rewardinfo!=null&&mBattleModel.battleResult.rewardinfo.Length>0)
					{
						for(int i=0;i<mValue.reward_record.Length;i++)
						{
							for(int j=0;j<mBattleModel.battleResult.rewardinfo.Length;j++)
							{
								if(mValue.reward_record[i].bid==mBattleModel.battleResult.rewardinfo[j].bid)
								{
									mValue.reward_record[i].num+=mBattleModel.battleResult.rewardinfo[j].num;
									break;
								}
							}
						}
					}
				}

				mData.rewardValue = mValue.reward_record;
			}
			mWin.SetData (mData);
		}
		private void GoToBattle(PalaceNpcInfoValue value,bool isShow){
			// A battle needs at least one life left. Without one, the "19_7" message shows and
			// auto mode is turned off.
			if (mValue.Reborn > 0) {
				mBattleModel.RequestBattleFight("palacebattle", new object[]{ mValue.mausoleum_id, mValue.lay_id, value.npc_id }, isShow,isShow,false);
				isFirstClick = true;
			}
			else{
				LabelAlert.Show (XmlModel.GetLanguage ("19_7"),null);
				if(isAutoBattle){
					SetShouDong();
				}
			}
		}
		/// <summary>
		/// Plays the close sound, shows the city again, removes this popup and hands the latest
		/// palace data to the owner's eventHandler if one is set.
		/// </summary>
		private void Close(){
			AudioManager.PlayCloseSound ();
			ModuleManager.City.SetActive (true);
			PopupManager.RemovePopup (gameObject,true);
			if (mMain.eventHandler != null) {
				mMain.eventHandler(mValue);
			}
		}
		/// <summary>
		/// Handles the lose popup's choice: 0 closes and finishes the map, and 1 offers a revive
		/// priced from the XmlMausolenumBuy row Buy_life+1. Confirming checks gold, and cancelling
		/// reopens the lose popup.
		/// </summary>
		private void ClosePalace(int detail){
			var mBuy =  XmlModel.Get ("XmlMausolenumBuy", mValue.Buy_life + 1) as XmlMausolenumBuy;
			if (detail == 0) {
				isClickAuto=false;
				Close();
				mModel.FinishThisBattle (mMapValue.mausoleum_id);
				}
			if (detail == 1) {
				string tip=string.Format (XmlModel.GetLanguage ("under_reLife"), mBuy.resurrection_price);
				CloseEventHandler callback =null;
				Alert.Show (tip,null,3,null,callback=(int delait)=>{
					if(delait==1){
						CheckResume(mBuy.resurrection_price);
					}
					if(delait==0){
						CheckIsLose();
					}
				}, "com_confirm", "com_cancel");
			}
		}
		private void CheckResume(int cost){
			// Not enough gold opens a prompt whose confirm hides modules, shows "Pay" and closes
			// this view. Otherwise the revive request is sent, and its reply arrives through
			// Relive_back.
			if(cost>global.User.gold){
				string tip=XmlModel.GetLanguage("under_payTip");
				CloseEventHandler callback =null;
				var alert= Alert.Show(tip, null, 2, null, callback=( int  Detail)=>{
					if(Detail==1){
						ModuleManager.Hide();
						ModuleManager.Show("Pay", false);
						Close();
					}
				}, "com_confirm", "com_cancel");
				alert.LabelYes=XmlModel.GetLanguage("under_pay");
			}else{
				//发送复活协议
				mModel.RequstReLive (mMapValue.mausoleum_id);
			}
		}
		private void ClickReset(){
			AudioManager.PlayButtonSound ();
			int costNum = 0;
			if (mValue.free_time > 0) {
				costNum = 0;
			} else {
				var mBuy = XmlModel.Get ("XmlMausolenumBuy", mValue.buy_proc + 1) as XmlMausolenumBuy;
				costNum = mBuy.buy_price;
			}
			// With the gold-confirm setting on, the reset waits for GoldAlert's confirm; otherwise
			// it goes straight to the gold check.
			if (SettingConfig.isGoldReUnderPalace) {
				bool isChecked = SettingConfig.isGoldReUnderPalace;
				string label = string.Format (XmlModel.GetLanguage ("under_resetTip"), costNum);
				int closeTpye = 3;
				CloseEventHandler callback = null;
				callback = (int delait) => {
					if (delait == 1) {
						CheckReset (costNum);
					}
				};
				GoldAlert.Show (isChecked, label, null, closeTpye, null, callback);
			} else {
				CheckReset(costNum);
			}

		}
		private void CheckReset(int costNum){
			//如果钻石数量不够, 提示去充值界面
			if(costNum>global.User.gold){
				string tip=XmlModel.GetLanguage("under_payTip");
				CloseEventHandler callback =null;
				var alert= Alert.Show(tip, null, 2, null, callback=( int detail)=>{
					if(detail==1){
						ModuleManager.Hide();
						ModuleManager.Show("Pay", false);
						Close();
					}
				}, "com_confirm", "com_cancel");
				alert.LabelYes=XmlModel.GetLanguage("under_pay");
			}else{
				//ReSet
				mModel.RequstReset (mMapValue.mausoleum_id);
			}
		}
		
		/// <summary>
		/// Toggles the auto button, label and arrows. The server is only told to start or stop when
		/// the map's is_auto differs from the new state. Stopping also clears the countdown and its
		/// timer.
		/// </summary>
		private void OnClickAuto(){
			AudioManager.PlayButtonSound ();
			isClickAuto = !isClickAuto;
			mLblAuto.text = XmlModel.GetLanguage (isClickAuto ? "under_stop" : "under_auto");
			mAutoLabel.gameObject.SetActive(isClickAuto);
			mSpArrow1.gameObject.SetActive (!isClickAuto);
			mSpArrow2.gameObject.SetActive (isClickAuto);
			if (isClickAuto) {
				if (mMapValue.is_auto != 1) {
					mModel.SetAutoBreak (mMapValue.mausoleum_id);
				}
				mPlayerAnim.PlayAttackLoop (UIActionAnimation.Dire.LEFTUP);
			} else {
				if (mMapValue.is_auto != 0) {
					mModel.StopAutoBreak (mMapValue.mausoleum_id);
				}
				mPlayerAnim.PlayStandAction (UIActionAnimation.Dire.LEFTUP);
				cTime = -1;
				
				mLbTime.text="";
				UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			}
		}
	}
}
