/*
 * Victory popup for a room battle: it lists the rewards, animates the banner and reward panel in,
 * and reports which button closed it. Show instantiates it and calls SetData at once, so
 * Invalidate builds the UI references there and Start skips it. CommitData then fills the list
 * from either a BattleMapResultValue or a '|' separated string and schedules the timed reveal.
 * Close hands 0 for confirm or 1 for play again to eventHandler, then removes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomBattleWinPopup : Script {
	public static bool isPlay = false;

	public EventHandler eventHandler;

	private object mData;

	private GameObject mVictory;
	private UILabel mLbMineReward;
	private GameObject mRewardPanel;
	private UIListContent mItemList;
	private GameObject mButtons;
	private UIButton mBtnConfirm;
	private UIButton mBtnAgain;
	private bool mHasSound;

	private BattleModel mBattleModel;
	private bool mInvalidate;

	protected override void Start() {
		AudioManager.GetInstance().PlayMusic("battle_victory", false, false);
		// Show has already run Invalidate through SetData before Start, so this runs only when the
		// popup got no data.
		if (!mInvalidate) {
			Invalidate();
		}
	}
	
	void Invalidate() {
		mVictory = UnityHelper.GetObject(transform, "Victory/Sprite");
		mRewardPanel = UnityHelper.GetObject(transform, "Reward");
		mLbMineReward = UnityHelper.GetLabel(mRewardPanel.transform, "lbMineReward");
		mLbMineReward.text = XmlModel.GetLanguage ("battle_roomwin");

		mItemList = UnityHelper.Get<UIListContent>(mRewardPanel.transform, "ItemScrollView/ListContent");
		mItemList.ItemRenderer = AssetManager.LoadAtControls("ItemNameRender");
		mItemList.eventHandler = OnClickItem;

		mButtons = UnityHelper.GetObject(transform, "Buttons");
		mBtnConfirm = UnityHelper.GetButton(transform, "Buttons/btnConfirm");
		EventDelegate.Add(mBtnConfirm.onClick, delegate() {
			AudioManager.PlayButtonSound();
			Close(0);
		});
		UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage ("com_confirm");
		mBtnAgain = UnityHelper.GetButton(transform, "Buttons/btnAgain");
		// During the guide the replay button is hidden and gets no handler, so only 0 can reach
		// eventHandler.
		if (GlobalModel.GetInstance().isInGuide) {
			mBtnAgain.gameObject.SetActive(false);
		} else {
			EventDelegate.Add(mBtnAgain.onClick, delegate() {
				AudioManager.PlayButtonSound();
				Close(1);
			});
			UnityHelper.GetLabel(mBtnAgain.transform, "Label").text = XmlModel.GetLanguage ("battle_replay");
		}

		mInvalidate = true;

		mBattleModel = ModelManager.GetModel<BattleModel>();
	}
	protected void OnDestroy()   {
		mBattleModel.battleResult = null;
		BattleWinPopup.isPlay = false;
	}

	private void CommitData() {
		if (mData != null) {
			ListCollection collection = new ListCollection();
			List<HeroValue> upSkillHeros = new List<HeroValue>();
			if (mData is BattleMapResultValue) {
				 BattleMapResultValue map = mData as BattleMapResultValue;
				 if(map.rewardinfo!=null){
				 	for(int j = 0;j<map.rewardinfo.Length;j++){
						// Rewards with bid 16, 17 or 18 are left out of the list; a bid 2 reward
						// turns on the get_gold sound.
						if(  map.rewardinfo[j].bid>15 && map.rewardinfo[j].bid<19){
						continue;
						}
						if(map.rewardinfo[j].bid == 2){
							mHasSound = true;
						}
						collection.Add(map.rewardinfo[j]);
				 	}
				
				}
				if(map.extrewardinfo!=null){
					for(int j = 0;j<map.extrewardinfo.Length;j++){
						if(  map.extrewardinfo[j].bid>15 && map.extrewardinfo[j].bid<19){
						continue;
						}
						if(map.extrewardinfo[j].bid == 2){
							mHasSound = true;
						}
						collection.Add(map.extrewardinfo[j]);
				 	}
				}

				mItemList.DataProvider = collection;
			}else if (mData is string) {
				// String data has no replay, so that button is hidden; "a|b|c" becomes three
				// items.
				mBtnAgain.gameObject.SetActive(false);

				string[] items = mData.ToString().Split('|');
				for(int i=0; i<items.Length; i++) {
					collection.Add(items[i]);
				}
				mItemList.DataProvider = collection;
			}

			// The panel starts moving after 1.5 s and takes 0.5 s, so it arrives at 2.0 s. That is
			// when the next delayed call shows the buttons and notifies ShowWin.
			TweenPosition rewardPos = TweenPosition.Begin(mRewardPanel, 0.5f, new Vector3(0, -80));
			rewardPos.method = UITweener.Method.EaseOut;
			rewardPos.delay = 1.5f;

			UpdateManager.GetInstance().DelayCall(delegate() {
				if(mHasSound){
					AudioManager.PlaySound("get_gold");
				}
				mButtons.SetActive(true);
				mBattleModel.NotifyAnObserver("ShowWin");
				BattleWinPopup.isPlay = true;
				
				// Skill alerts are staggered 1.2 s apart, so the third appears 2.4 s after the
				// buttons.
				for(int i=0; i<upSkillHeros.Count; i++) {
					UpdateManager.GetInstance().DelayCall(delegate(object de) {
						SkillAlert.Show(de);
					}, i*1.2f, upSkillHeros[i]);
				}
			}, 1.5f + 0.5f);
			
			UpdateManager.GetInstance().DelayCall(delegate() {
				// At 1 s the banner's parent slides to y 260.
				TweenPosition.Begin(mVictory.transform.parent.gameObject, 0.5f, new Vector3(0, 260, 0));
			}, 1);
		}else{
			// With no data, the banner is placed at y 200 at full scale, the reward panel is
			// hidden and the buttons appear at once.
			mVictory.transform.parent.transform.localScale = Vector3.one;
			mVictory.transform.parent.transform.localPosition = new Vector3(0, 200, 0);
			mRewardPanel.gameObject.SetActive(false);
			mButtons.SetActive(true);
		}
	}
	
	void OnClickItem(string type, object data) {
		if (type == "Select") {
			ItemDescPopup.Show(data, null, 1);
		}
	}

	public void SetData(object data) {
		mData = data;
		if (!mInvalidate) {
			Invalidate();
		}
		CommitData();
	}

	void Close(int type) {
		if(eventHandler!=null){
			eventHandler(type);
		}
		PopupManager.RemovePopup(gameObject);
		AudioManager.PlayCloseSound();
	}

	public static void Show(object data, EventHandler eventHandler = null, Transform parent = null) {
		GameObject pre = AssetManager.LoadAtModule("RoomBattleWinPopup", "RoomBattle");
		GameObject go = (GameObject) Instantiate(pre);
		PopupManager.AddPopup(go,true,false,parent);
		RoomBattleWinPopup popup = go.GetComponent<RoomBattleWinPopup>();
		popup.SetData(data);
		// eventHandler is set after SetData; it is only read by Close, after a button press.
		popup.eventHandler = eventHandler;
	}	
	
}
