/*
 * Drives the meeting building's world-soldier technology list, built from
 * TrainingModel.PworldSoldierData. Invalidate subscribes to WORLD_SOLDIER_TECONOLOGY_VIEW and
 * UPDATE_WORLD_SOLDIER_TECHNOLOGY, then calls DoOpenMapTech. UpdateViewInfo lists only items whose
 * XmlWorldSoldier row exists, with tech_id 19000035 first. A head click opens
 * ProductionUpgradePopup; its UPGRADE_TECHNOLOGY reply sends LevelUpMapTech, and UpCallBack raises
 * mCurValue's level, sets the cooldown and redraws the row. In UpdateViewInfo, updateLabelData and
 * UpCallBack, tech_id 19000035 is capped by mAllMaxLevel and every other id by mMaxLevel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MeetingWorldSoldlierController : Script {

	private bool mInvalidate = false;
	private TrainingModel mModel = null;
	private GlobalModel mGlobalModel = null;
	private TrainingModel mTrainingModel = null;
	private CityModel mCityModel = null;
	
	private UIScrollView mListScrollView = null;
	private UIListContent mScrollView = null;
	/// <summary>
	/// The clicked item. UpCallBack raises the level of whichever item this holds when the reply
	/// arrives.
	/// </summary>
	private PworldSoldierViewValue mCurValue = null;
	private ListCollection mListCollection = null;
	private UISprite mSpLeft = null;
	private UISprite mSpRight = null;
	private bool mIsInit = false;//是否初始化过 主要用于enbale调用的刷新基础
	
	/// <summary>
	/// Caps every tech_id except 19000035, which mAllMaxLevel caps instead; both caps are read from
	/// the language table in Invalidate.
	/// </summary>
	private int mMaxLevel = 0;
	private int mAllMaxLevel = 0;
	
	/// <summary>
	/// One reusable popup payload, refilled on each head click. Its stength later sizes the
	/// cooldown in UpCallBack.
	/// </summary>
	private ProductItemValue mNowProductionItem;

	/// <summary>
	/// 主要用于刷新列表按钮是否触发
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		if (!mInvalidate) {
			Invalidate();
			// OnEnable runs before Start on first activation, so it only refreshes on re-enables
			// that come after this setup.
			mIsInit = true;
		}
	}
	
	private void OnEnable ()
	{
		// On re-enable, recomputes isFlag for every listed row from its current table row and
		// mMaxLevel. Rows with no table row keep their flag.
		if (mIsInit && mListCollection != null && mListCollection.Count > 0) {
			foreach (PworldSoldierViewValue item in mListCollection) {
				//需要保证mListCollection里的数据被引用
				XmlWorldSoldier tXmlTechnology = XmlModel.Get<XmlWorldSoldier> (item.pWorldSoldierValue.tech_id + "_" + item.pWorldSoldierValue.cur_level);
				if (tXmlTechnology != null) {
					string[] limits = tXmlTechnology.upgrade_limit.Split (new char[]{':'});
					// The third ':'-separated field of upgrade_limit is the building level needed.
					// With 12 there, a clv of 12 or more plus a level below mMaxLevel sets the
					// flag.
					item.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) && item.pWorldSoldierValue.cur_level < mMaxLevel;
					mListCollection.UpdateItem (item);
				}
			}
		}
	}

	private void Invalidate ()
	{
		mMaxLevel = int.Parse (XmlModel.GetLanguage ("meeting_worldSoldlier_maxlevel"));
		// Both caps are parsed as whole numbers, so text that is not numeric throws here.
		mAllMaxLevel = int.Parse (XmlModel.GetLanguage ("meeting_worldSoldlier_all_maxlevel"));
        mModel = ModelManager.GetModel<TrainingModel>();
		mModel.AddObserver ("UPDATE_WORLD_SOLDIER_TECHNOLOGY", UpCallBack);//升级
		mModel.AddObserver ("WORLD_SOLDIER_TECONOLOGY_VIEW", UpdateViewInfo);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Fetched the same way as mModel; in the code shown, it is used only to send
		// DoOpenMapTech.
		mTrainingModel = ModelManager.GetModel<TrainingModel>();
		mCityModel = ModelManager.GetModel<CityModel>();
        mSpLeft = UnityHelper.GetSprite(transform, "ArrowPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "ArrowPanel/right");
		mSpLeft.gameObject.SetActive (false);
        mListScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mListScrollView.onStoppedMoving = new UIScrollView.OnDragNotification (DragScrollView);
		mScrollView = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
		mScrollView.eventHandler = OnClickHead;
		mListCollection = new ListCollection ();
		mNowProductionItem = new ProductItemValue ();
		// Requested last, after every field that UpdateViewInfo reads has been set.
		mTrainingModel.DoOpenMapTech ();
	}

	private void OnClickHead (string type, object data) {
		AudioManager.PlaySound ("other");
		PworldSoldierViewValue tVaule = data as PworldSoldierViewValue;
		// While the queue bar is still counting down, no popup opens. The alert offers a speed-up
		// instead, which runs when the choice is 1.
		if (MeetingQueueBarController.Time > 0) {
			Alert.Show (XmlModel.GetLanguage ("productionCenter_duiliezhanyongzhong"), XmlModel.GetLanguage ("productionCenter_tishi"), 2, null, delegate(int detail) {
				if (detail == 1) {
					MeetingQueueBarController.OnClickSpeedUp ();
				}
			}, XmlModel.GetLanguage ("productionCenter_jiasuwancheng"), XmlModel.GetLanguage ("productionCenter_fanhui"), false);
			return;
		}
		// The speed bonus is the sum of num over every entry of mapStrength.kt, or 0 when either
		// of them is missing.
		int stren = 0;
		if (mCityModel.mapStrength != null) {
			TownAllTechSpeedValue[] kts = mCityModel.mapStrength.kt;
			if (kts != null) {
				foreach (TownAllTechSpeedValue t in kts) {
					stren += t.num;
				}
			}
		}
		mNowProductionItem.stength = stren;
		mNowProductionItem.productListValue = tVaule;
		string id = tVaule.pWorldSoldierValue.tech_id + "_" + tVaule.pWorldSoldierValue.cur_level;
		string nid = tVaule.pWorldSoldierValue.tech_id + "_" + (tVaule.pWorldSoldierValue.cur_level + 1);
		XmlWorldSoldier tXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (id);
		XmlWorldSoldier tXmlWorldSoldierC = XmlModel.Get<XmlWorldSoldier> (nid);
		// xmlNow is only replaced when the current row exists, so otherwise the previous click's
		// row stays. xmlNext is always overwritten, possibly with null.
		if (tXmlWorldSoldier != null) {
			mNowProductionItem.xmlNow = tXmlWorldSoldier;
		}
		mNowProductionItem.xmlNext = tXmlWorldSoldierC;
		mCurValue = tVaule;
		// A current row with no next-level row means the item has reached the end of the table, so
		// a notice is shown instead of the popup.
		if (tXmlWorldSoldier != null && tXmlWorldSoldierC == null) {
			LabelAlert.Show (XmlModel.GetLanguage ("meeting_zuigaoji"), null, 1.5f, 888);
			return;
		}
		ProductionUpgradePopup.Show (mNowProductionItem, handler);
	}

	private void handler (string type, object data) {
		if (type == "UPGRADE_TECHNOLOGY") {
			// No separate item is pinned here, so the reply is applied to mCurValue as it stands
			// when UpCallBack runs.
			mModel.LevelUpMapTech(mCurValue.pWorldSoldierValue.tech_id);
		} if (type == "UpdateResource") {

		}
	}

	private void DragScrollView ()
	{
		// Offset -365 marks the start of the list. The left arrow shows once the panel has
		// scrolled past it, and the right arrow shows while the far end lies beyond the view. With
		// 4 items of 200 and an 800-wide view, the limit is -365 - 800 + 800 = -365.
		mSpLeft.gameObject.SetActive (mScrollView.transform.parent.localPosition.x < -365);
		mSpRight.gameObject.SetActive (mScrollView.transform.parent.localPosition.x > (-365 - (mScrollView.DataProvider.Count) * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel> ().GetViewSize ().x));
	}


	private void UpCallBack (object data)
	{
		// The level is raised locally first, so the lookup reads the new level's row and preId
		// reads the row it came from. Going from level 4 to 5 reads "<tech_id>_5" and
		// "<tech_id>_4".
		mCurValue.pWorldSoldierValue.cur_level++;
		string id = mCurValue.pWorldSoldierValue.tech_id + "_" + mCurValue.pWorldSoldierValue.cur_level;
		XmlWorldSoldier tXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (id);
		// The gift animation and the prosperity text are shown only when the new level's row exists.
		if (tXmlWorldSoldier != null && tXmlWorldSoldier.lvup_gift != string.Empty) {
			List<Vector3> postion = new List<Vector3> ();
			List<CommonRewardValue> reward = new List<CommonRewardValue> ();
			CommonRewardValue cv = new CommonRewardValue ();
			cv.bid = 16;
			reward.Add (cv);
			postion.Add (Vector3.zero);
			RewardAnimationPopup.Show (reward, postion);
		}

		string preId = mCurValue.pWorldSoldierValue.tech_id + "_" + (mCurValue.pWorldSoldierValue.cur_level - 1);
		XmlWorldSoldier preTXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (preId);
		if(null != preTXmlWorldSoldier && null != tXmlWorldSoldier){
			if(tXmlWorldSoldier.prosperity_value - preTXmlWorldSoldier.prosperity_value > 0){
				TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (tXmlWorldSoldier.prosperity_value - preTXmlWorldSoldier.prosperity_value), Color.green, 45, null);
			}
		}

		// Going past the cap for its tech_id opens the busy view. Otherwise the model entry with
		// the same tech_id takes the new level and, when both rows exist, a cooldown.
		if ((mCurValue.pWorldSoldierValue.tech_id != 19000035 && mCurValue.pWorldSoldierValue.cur_level > mMaxLevel) || (mCurValue.pWorldSoldierValue.tech_id == 19000035 && mCurValue.pWorldSoldierValue.cur_level > mAllMaxLevel)) {
			mModel.OpenBusyView();
		} else {
			updateLabelData (mCurValue);
			for (int i = 0; i < mModel.PworldSoldierData.Length; i++) {
				if (mModel.PworldSoldierData [i].tech_id == mCurValue.pWorldSoldierValue.tech_id) {
					if (tXmlWorldSoldier != null && preTXmlWorldSoldier != null) {
						mGlobalModel.FormCold.tid = mCurValue.pWorldSoldierValue.tech_id;
						mGlobalModel.FormCold.btype = 3;
						mGlobalModel.FormCold.stype = 4;
						// Same cooldown rule as the technology screen, with stype 4; a missing
						// previous-level row skips the cooldown.
						mGlobalModel.FormCold.ctime = Mathf.CeilToInt (preTXmlWorldSoldier.time_required / (1 + mNowProductionItem.stength / 1000.0f));
						mGlobalModel.FormCold.lv = mCurValue.pWorldSoldierValue.cur_level;
						mGlobalModel.FormCold.quick = 1;
						MeetingQueueBarController.coolTime = mGlobalModel.FormCold;
					}
					// Copies the new level into the model array, so the next view rebuild starts
					// from it.
					mModel.PworldSoldierData [i].cur_level = mCurValue.pWorldSoldierValue.cur_level;
					break;
				}
			}
		}
		// Only the row is redrawn; isFlag is not recomputed here, so it keeps the value from the
		// last rebuild or re-enable.
		mListCollection.UpdateItem (mCurValue);
		AudioManager.PlaySound ("item_up");
	}

	private void updateLabelData (PworldSoldierViewValue value)
	{
		// Runs the same check as the list's isFlag, with the cap chosen by tech_id. A missing row
		// or a building level that is too low goes to RemoveCurFlag.
		string id = value.pWorldSoldierValue.tech_id + "_" + value.pWorldSoldierValue.cur_level;
		string[] limits = new string[6];
		XmlWorldSoldier tXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (id);
		if (tXmlWorldSoldier != null) {
			limits = tXmlWorldSoldier.upgrade_limit.Split (new char[]{':'});
			if (mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2])) {
				if((value.pWorldSoldierValue.tech_id != 19000035 && value.pWorldSoldierValue.cur_level < mMaxLevel)
				   ||(value.pWorldSoldierValue.tech_id == 19000035 && value.pWorldSoldierValue.cur_level < mAllMaxLevel)) {
					CheckAddFlag ();
				}else{
					RemoveCurFlag ();
				}
			} else {
				RemoveCurFlag ();
			}
		} else {
			RemoveCurFlag ();
		}
	}
	
	//界面刷新动态
	private void UpdateViewInfo (object data)
	{
		PresultWorldSoldierListValue result = data as PresultWorldSoldierListValue;
		UIHomeBuild assembly = HomeController.GetBuildByName ("Meeting");
		if (mGlobalModel.isMeetingTeconology && assembly != null) {
			CityController.RemoveIdle(assembly);
			mGlobalModel.isMeetingTeconology = false;
		}

		// Two passes over the same array put tech_id 19000035 at the head of the list and the
		// other items after it in model order. Items with no row at their current level are left
		// out.
		mListCollection.Clear ();
		for (int i = 0; i < mModel.PworldSoldierData.Length; i++) {
			if(mModel.PworldSoldierData[i].tech_id != 19000035){
				continue;
			}
			PworldSoldierViewValue tVaule = new PworldSoldierViewValue ();
			tVaule.pWorldSoldierValue = mModel.PworldSoldierData [i];
			// mCurValue becomes the item built for model entry 0, in whichever pass builds it. It
			// is set before the row check, so it is set even when that item is left out of the
			// list.
			if (i == 0) {
				mCurValue = tVaule;
			}
			string id = tVaule.pWorldSoldierValue.tech_id + "_" + tVaule.pWorldSoldierValue.cur_level;
			XmlWorldSoldier tXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (id);
			if (tXmlWorldSoldier != null) {
				string[] limits = tXmlWorldSoldier.upgrade_limit.Split (new char[]{':'});
				tVaule.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) &&
					((tVaule.pWorldSoldierValue.tech_id != 19000035 && tVaule.pWorldSoldierValue.cur_level < mMaxLevel)
					 || (tVaule.pWorldSoldierValue.tech_id == 19000035 && tVaule.pWorldSoldierValue.cur_level < mAllMaxLevel));
				mListCollection.Add (tVaule);
			}
		}
		for (int i = 0; i < mModel.PworldSoldierData.Length; i++) {
			if(mModel.PworldSoldierData[i].tech_id == 19000035){
				continue;
			}
			PworldSoldierViewValue tVaule = new PworldSoldierViewValue ();
			tVaule.pWorldSoldierValue = mModel.PworldSoldierData [i];
			if (i == 0) {
				mCurValue = tVaule;
			}
			string id = tVaule.pWorldSoldierValue.tech_id + "_" + tVaule.pWorldSoldierValue.cur_level;
			XmlWorldSoldier tXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier> (id);
			if (tXmlWorldSoldier != null) {
				string[] limits = tXmlWorldSoldier.upgrade_limit.Split (new char[]{':'});
				tVaule.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) &&
					((tVaule.pWorldSoldierValue.tech_id != 19000035 && tVaule.pWorldSoldierValue.cur_level < mMaxLevel)
					 || (tVaule.pWorldSoldierValue.tech_id == 19000035 && tVaule.pWorldSoldierValue.cur_level < mAllMaxLevel));
				mListCollection.Add (tVaule);
			}
		}
		mScrollView.DataProvider = mListCollection;
		mScrollView.InvalidAnimateNow (1);
		// The right arrow shows only when the rows together are wider than the panel: 5 × 200 =
		// 1000 against a width of 800 shows it.
		mSpRight.gameObject.SetActive (mScrollView.DataProvider.Count * mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel> ().GetViewSize ().x);
		// The queue bar's cooldown is replaced only when the reply carries one.
		if(result.coldteam != null){
			MeetingQueueBarController.coolTime = result.coldteam;
		}
	}

	private void OnDestroy ()
	{
		// Drops the two subscriptions made in Invalidate; mModel is null only if Invalidate never
		// ran.
		if (mModel != null) {
			mModel.RemoveObserver ("UPDATE_WORLD_SOLDIER_TECHNOLOGY", UpCallBack);//升级
			mModel.RemoveObserver ("WORLD_SOLDIER_TECONOLOGY_VIEW", UpdateViewInfo);
		}
	}

	private void CheckAddFlag ()
	{
		RemoveCurFlag ();
	}
	
	private void RemoveCurFlag ()
	{
	}
}
