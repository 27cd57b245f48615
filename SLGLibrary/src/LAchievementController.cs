/*
 * Shows the achievement list and handles claiming rewards. InitView registers three model
 * observers and then asks the model to open the view; the reply reaches UpdateData, which orders
 * the rows by status. A "Complete" click stores the row in mReceiveItem and requests its reward,
 * and the later success event reads that field to build the popup and advance the row. The star
 * effect copies an item's sprite onto a shared overlay and shrinks it on a timer, and mEffectTime
 * tells OnDestroy whether that timer is still registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	internal class LAchievementController : LSharpBehaviour
	{
		private AchievementModel mModel;
		private UIListContent mListContent;
		private ListCollection mAchievementCollection;
		private UILabel mLblInfo;
		private UISprite mStar;
		private UISprite mStarItem;

		private AchievementValue[] mValue;
		/// <summary>
		/// Row last chosen by a "Select" click, kept so the next selection can redraw it too.
		/// </summary>
		private AchievementValue mSelectItem;
		/// <summary>
		/// Row whose reward was last requested. UpdateAchievementItem reads it, so a "Complete"
		/// click must come before the success event.
		/// </summary>
		private AchievementValue mReceiveItem;

		/// <summary>
		/// Holds -1 while no star effect is running; during an effect it counts timer ticks from 0
		/// to 8.
		/// </summary>
		private int mEffectTime = -1;

		/// <summary>
		/// Status values in display order: rows with status 1 come first, then 0, then 2.
		/// </summary>
		static int[] SortType = {1,0,2};

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}

		public void InitView() 
		{
			mModel = ModelManager.GetModel<AchievementModel> ();
			mModel.AddObserver ("Get_achievement_view_info", UpdateData);
			mModel.AddObserver ("Receive_reward_success", UpdateAchievementItem);
			mModel.AddObserver ("Star_Effect", Effect);
			mListContent = UnityHelper.GetObject (transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent> ();
			mListContent.ItemRenderer = AssetManager.LoadAtModule ("AchievementItemRender", "Achievement");
			mListContent.eventHandler = OnChickItem;
			mLblInfo = UnityHelper.GetLabel (transform, "Panel/Bottom/LblInfo");
			mLblInfo.text = XmlModel.GetLanguage ("achievement_info");
			mStar = UnityHelper.GetSprite (transform, "Panel/Panel/Star");
			// Observers are added before this request so that the model's reply reaches
			// UpdateData.
			mModel.OpenAchievementView ();
			CityController.RemoveFlag ("Achievement");
		}

		protected override void OnDestroy() {
			base.OnDestroy ();
			if (mModel != null) {
				mModel.RemoveObserver ("Get_achievement_view_info", UpdateData);
				mModel.RemoveObserver ("Receive_reward_success", UpdateAchievementItem);
				mModel.RemoveObserver ("Star_Effect", Effect);
			}
			// UpdateEffect is still registered only while an effect is running, so the removal is
			// skipped otherwise.
			if (mEffectTime != -1) {
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
			}
		}

		//第一个是已经成功，第二个没达成，第三个已领取
		private void UpdateData(object data) {
			mValue = data as AchievementValue[];
			mAchievementCollection = new ListCollection ();

			// One pass over mValue for each status keeps server order within each group. For
			// example, statuses [0,2,1,0] give rows 2, 0, 3, 1. A row whose status is not in
			// SortType is left out of the list.
			for (int i = 0; i < SortType.Length; i++) {
				for (int j = 0; j < mValue.Length; j++) {
					if (mValue[j].status == SortType[i]) {
						mAchievementCollection.Add (mValue [j]);
					}
				}
			}

			mListContent.DataProvider = mAchievementCollection;
			mListContent.InvalidAnimateNow (1);
		}


		private void OnChickItem(string type, object data) {
			if (type.Equals ("Select")) {
				// Both the previous row and the new row are refreshed. On the first selection
				// there is no previous row to refresh.
				if (mSelectItem != null) {
					mListContent.DataProvider.UpdateItem (mSelectItem);
				}
				mSelectItem = data as AchievementValue;
				mListContent.DataProvider.UpdateItem (mSelectItem);
			}

			if (type.Equals ("Complete")) {
				mReceiveItem = data as AchievementValue;
				mModel.ReceiveAchievement (mReceiveItem.aid);
			}
		}

		private void UpdateAchievementItem(object data) {
			// The reward comes from the static entry of the row just claimed, looked up by its aid
			// before the aid is changed below.
			XmlAchievement mAchievement = XmlModel.Get ("XmlAchievement", mReceiveItem.aid) as XmlAchievement;
			List<CommonRewardValue> mList = new List<CommonRewardValue> ();
			// Each drop gets its own CommonRewardValue instance, so every list entry keeps its
			// own drop.
			CommonRewardValue value = new CommonRewardValue ();
			string[] drops = mAchievement.drop.Split ('|');
			// At most the first two '|' entries become rewards. Further entries are ignored, and a
			// single entry yields one reward.
			for (int i = 0; i < 2; i++) {
				if (i < drops.Length) {
					// Each entry is split on '_' and fields 1 and 2 are parsed as bid and count,
					// so an entry such as a_101_5 gives bid 101 and num 5. Field 0 is not read,
					// and an entry with fewer than three fields or non-numeric text throws.
					string[] parts = drops [i].Split ('_');
					value = new CommonRewardValue ();
					value.bid = int.Parse (parts [1]);
					value.num = int.Parse (parts [2]);
					mList.Add (value);
				}
			}
			RewardPopup.Show (mList, XmlModel.GetLanguage ("achievement_receive_success"), true);
			//如果此成就有下一个成就，那么开启他
			if (mAchievement.unlock != 0) {
				// The same row object is reused for the follow-up achievement and reset to status
				// 0.
				mReceiveItem.aid = mAchievement.unlock;
				mReceiveItem.status = 0;
			} else {	//如果已经不再提升
				mReceiveItem.status = 2;
			}

			// isEffect is set on the row in both branches before the row is redrawn.
			mReceiveItem.isEffect = true;
			mListContent.DataProvider.UpdateItem (mReceiveItem);
		}

		//如果有成就首次达成，则此处播放动效
		private void Effect(object data) {
			// data is the item's star sprite. The overlay mStar takes its position and sprite name
			// and starts at five times scale, and the item sprite stays hidden until the effect
			// ends.
			mStarItem = data as UISprite;
			mStar.transform.position = mStarItem.transform.position;
			mStar.transform.localScale = new Vector3 (5, 5, 1);
			mStar.spriteName = mStarItem.spriteName;
			mStar.gameObject.SetActive (true);
			mEffectTime = 0;
			mStarItem.gameObject.SetActive (false);

			// Eight ticks, 0.03 seconds apart, drive UpdateEffect.
			UpdateManager.GetInstance ().AddTimerHandler (UpdateEffect, 0.03f, 8);
		}

		private void UpdateEffect() {
			mEffectTime++;
			// Scale drops by 0.5 per tick from 5, so tick 4 gives 3 and tick 8 reaches 1.
			mStar.transform.localScale = new Vector3 (5 - 0.5f * mEffectTime, 5 - 0.5f * mEffectTime, 1);

			// On the last tick the item sprite reappears and the overlay hides. mEffectTime goes
			// back to -1 so that OnDestroy skips the timer removal.
			if (mEffectTime == 8) {
				//显示成就
				mStarItem.gameObject.SetActive (true);
				mStar.gameObject.SetActive (false);
				mEffectTime = -1;
			}
		}
	}
}
