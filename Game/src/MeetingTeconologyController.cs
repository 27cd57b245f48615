/*
 * Drives the meeting building's technology list. Invalidate wires up the scroll list and
 * subscribes to TrainingModel, whose TeconologyView notification makes UpdateViewInfo build one
 * MilitaryViewData per MilitaryData entry. A head click checks the build queue, then opens
 * ProductionUpgradePopup; its UPGRADE_TECHNOLOGY reply records the item in mUpValue and sends
 * UpdateMilitary, and UpCallBack handles the answer by raising the level, starting the queue
 * cooldown and redrawing the row. Every row's isFlag follows one rule: the open building's clv
 * must be at least the third colon-separated field of the row's upgrade_limit, and the level must
 * be below mMaxLevel. Table rows are looked up by tech_id_level, so tech 7 at level 3 reads "7_3".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class MeetingTeconologyController : Script 
{
	private bool mInvalidate = false;	
	private TrainingModel mModel = null;
	private CityModel mCityModel = null;
	private GlobalModel mGlobalModel = null;
	private UIScrollView mListScrollView = null;
	private UIListContent mScrollView = null;
	/// <summary>
	/// The item last clicked or selected. UpdateViewInfo resets it to the first row, and the
	/// popup's reply and updateLabelData act on it.
	/// </summary>
	private MilitaryViewData mCurValue = null;
	private MilitaryViewData mUpValue = null;//the item whose upgrade request is out
	private ListCollection mListCollection = null;
	private UISprite mSpLeft = null;
	private UISprite mSpRight = null;
	private bool mIsInit = false;//是否初始化过 主要用于enbale调用的刷新基础
	
	/// <summary>
	/// Read once in Invalidate from the language table. A level at or above it clears isFlag, and
	/// going past it in UpCallBack opens the busy view instead of starting a cooldown.
	/// </summary>
	private int mMaxLevel = 0;
	
	/// <summary>
	/// One reusable popup payload, refilled on every head click. UpCallBack later reads its stength
	/// to size the cooldown.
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
			// Unity runs OnEnable before Start on first activation, so mIsInit stays false until
			// setup ends here, and OnEnable only refreshes on later re-enables.
			mIsInit = true;
		}
	}
	
	private void OnEnable ()
	{
		// Recomputes each row's isFlag in place with the same rule as UpdateViewInfo, because the
		// building level may have changed while the panel was hidden. A row with no table row
		// keeps its old flag.
		if (mIsInit && mListCollection != null && mListCollection.Count > 0) {
			foreach (MilitaryViewData item in mListCollection) {
				//需要保证mListCollection里的数据被引用
				XmlTechnology tXmlTechnology = XmlModel.Get<XmlTechnology> (item.militaryValue.tech_id + "_" + item.militaryValue.cur_level);
				if (tXmlTechnology != null) {
					string[] limits = tXmlTechnology.upgrade_limit.Split (new char[]{':'});
					// upgrade_limit is split on ':' and its third field is the building level
					// needed. With a third field of 12, a clv of 12 or more plus a level below
					// mMaxLevel sets the flag.
					item.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) && item.militaryValue.cur_level < mMaxLevel;
					mListCollection.UpdateItem (item);
				}
			}
		}
	}

	private void Invalidate ()
	{
		// The cap arrives as text, so a value that is not a whole number makes int.Parse throw
		// here.
		mMaxLevel = int.Parse (XmlModel.GetLanguage ("meeting_teconology_maxlevel"));
        mModel = ModelManager.GetModel<TrainingModel>();
		mModel.AddObserver ("UpdateMilitary", new NotificationObserver (UpCallBack));//升级
		mModel.OpenMilitaryView ();
		mModel.AddObserver ("TeconologyView", new NotificationObserver (UpdateViewInfo));
		mCityModel = ModelManager.GetModel<CityModel> ();
		mGlobalModel = ModelManager.GetModel<GlobalModel> ();
        mSpLeft = UnityHelper.GetSprite(transform, "ArrowPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "ArrowPanel/right");
		// The list starts at its left edge, so only the right arrow can apply. UpdateViewInfo
		// decides it once the item count is known.
		mSpLeft.gameObject.SetActive (false);
        mListScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mListScrollView.onStoppedMoving = new UIScrollView.OnDragNotification (DragScrollView);
		mScrollView = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
		mScrollView.eventHandler = OnClickHead;
		mListCollection = new ListCollection ();
		mNowProductionItem = new ProductItemValue ();
	}

	private void OnClickHead (string type, object data) {
		AudioManager.PlaySound ("other");
		MilitaryViewData tVaule = data as MilitaryViewData;
		// While the queue bar is still counting down, no upgrade popup opens. The alert offers a
		// speed-up instead, which runs when the choice is 1.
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
		string id = tVaule.militaryValue.tech_id + "_" + tVaule.militaryValue.cur_level;
		string nid = tVaule.militaryValue.tech_id + "_" + (tVaule.militaryValue.cur_level + 1);
		XmlTechnology tXmlTechnologyN = XmlModel.Get<XmlTechnology> (id);
		XmlTechnology tXmlTechnologyC = XmlModel.Get<XmlTechnology> (nid);
		// xmlNow is only replaced when the current row exists, so a missing row leaves the
		// previous click's row in the payload. xmlNext is always overwritten, possibly with null.
		if (tXmlTechnologyN != null) {
			mNowProductionItem.xmlNow = tXmlTechnologyN;
		}
		mNowProductionItem.xmlNext = tXmlTechnologyC;
		mCurValue = tVaule;
		// A current row with no next-level row means the item is at the top of the table, so a
		// notice is shown instead of the popup.
		if (tXmlTechnologyN != null && tXmlTechnologyC == null) {
			LabelAlert.Show (XmlModel.GetLanguage ("meeting_zuigaoji"), null, 1.5f, 888);
			return;
		}
		ProductionUpgradePopup.Show (mNowProductionItem, handler);
	}

	private void handler (string type, object data) {
		if (type == "UPGRADE_TECHNOLOGY") {
			//耗费资源
				mUpValue = mCurValue;
				mModel.UpdateMilitary(mCurValue.militaryValue.tech_id);
		} if (type == "UpdateResource") {

		}
	}

	private void DragScrollView ()
	{
		// Offset -365 marks the start of the list. The left arrow shows once the panel has
		// scrolled past it, and the right arrow shows while the far end is still beyond the view.
		// With 5 items of size 200 in an 800-wide view, the limit is -365 - 1000 + 800 = -565, so
		// the right arrow hides once x reaches -565.
		mSpLeft.gameObject.SetActive (mScrollView.transform.parent.localPosition.x < -365);
		mSpRight.gameObject.SetActive (mScrollView.transform.parent.localPosition.x > (-365 - (mScrollView.DataProvider.Count) * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel> ().GetViewSize ().x));
	}

	//升级
	private void UpCallBack (object data) {
		// The level is bumped locally before the new row is read, so every lookup below uses the
		// level just reached; mUpValue is the item the request was sent for, even if another item
		// was picked since.
		mUpValue.militaryValue.cur_level++;
		string id = mUpValue.militaryValue.tech_id + "_" + mUpValue.militaryValue.cur_level;
		XmlTechnology tXmlTechnology = XmlModel.Get<XmlTechnology> (id);
		// A new level with no table row shows no gift animation.
		if (tXmlTechnology != null && tXmlTechnology.lvup_gift != string.Empty) {
			List<Vector3> postion = new List<Vector3> ();
			List<CommonRewardValue> reward = new List<CommonRewardValue> ();
			CommonRewardValue cv = new CommonRewardValue ();
			cv.bid = 16;
			reward.Add (cv);
			postion.Add (Vector3.zero);
			RewardAnimationPopup.Show (reward, postion);
		}
		string preId = mUpValue.militaryValue.tech_id + "_" + (mUpValue.militaryValue.cur_level - 1);
		XmlTechnology preXmlTechnology = XmlModel.Get<XmlTechnology> (preId);
		if(null != preXmlTechnology && null != tXmlTechnology){
			if(tXmlTechnology.prosperity_value - preXmlTechnology.prosperity_value > 0){
				TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (tXmlTechnology.prosperity_value - preXmlTechnology.prosperity_value), Color.green, 45, null);
			}
		}

		// Going past mMaxLevel hands over to the busy view. Otherwise the MilitaryData entry with
		// the same tech_id takes the new level and, when both rows exist, a cooldown.
		if (mUpValue.militaryValue.cur_level > mMaxLevel) {
			mModel.OpenBusyView();
		} else {
			updateLabelData (mCurValue);
			for (int i = 0; i < mModel.MilitaryData.Length; i++) {
				if (mModel.MilitaryData [i].tech_id == mUpValue.militaryValue.tech_id) {
					if (tXmlTechnology != null && preXmlTechnology != null) {
						mGlobalModel.FormCold.tid = mUpValue.militaryValue.tech_id;
						mGlobalModel.FormCold.btype = 3;
						mGlobalModel.FormCold.stype = 2;
						// The cooldown is the previous level's time_required shortened by the
						// speed bonus and rounded up: 600 with a stength of 200 gives 600 / 1.2 =
						// 500.
						mGlobalModel.FormCold.ctime = Mathf.CeilToInt (preXmlTechnology.time_required / (1 + mNowProductionItem.stength / 1000.0f));
						mGlobalModel.FormCold.lv = mUpValue.militaryValue.cur_level;
						mGlobalModel.FormCold.quick = 1;
						MeetingQueueBarController.coolTime = mGlobalModel.FormCold;
					}
					// Copies the level back into the model array, so a later TeconologyView
					// rebuild starts from it.
					mModel.MilitaryData [i].cur_level = mUpValue.militaryValue.cur_level;
					break;
				}
			}
		}
		// Reapplies the flag rule at the new level; with no row, the old flag stays.
		if (tXmlTechnology != null) {
			string[] limits = tXmlTechnology.upgrade_limit.Split (new char[]{':'});
			mUpValue.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) && mUpValue.militaryValue.cur_level < mMaxLevel;
		}
		mListCollection.UpdateItem (mUpValue);
		AudioManager.PlaySound ("item_up");
	}

	private void updateLabelData (MilitaryViewData value)
	{
		// Applies the isFlag rule to the given item's current row. It calls CheckAddFlag when the
		// rule holds and RemoveCurFlag when it fails or the row is missing.
		string id = value.militaryValue.tech_id + "_" + value.militaryValue.cur_level;
		string[] limits = new string[6];
		XmlTechnology tXmlTechnology = XmlModel.Get<XmlTechnology> (id);
		if(tXmlTechnology != null){
			limits = tXmlTechnology.upgrade_limit.Split (new char[]{':'});
			if (mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) && value.militaryValue.cur_level < mMaxLevel) {
				CheckAddFlag ();
			} else {
				RemoveCurFlag ();
			}
		} else {
			RemoveCurFlag ();
		}
	}

	private void UpdateViewInfo (object data)
	{
		ResultMilitaryValue result = data as ResultMilitaryValue;
		UIHomeBuild assembly = HomeController.GetBuildByName ("Meeting");
		// The Meeting building's idle marker is cleared only while isMeetingTeconology is set, and
		// the flag is then reset so later refreshes skip this step.
		if (mGlobalModel.isMeetingTeconology && assembly != null) {
			CityController.RemoveIdle(assembly);
			mGlobalModel.isMeetingTeconology = false;
		}

		// Rows are recreated from MilitaryData in model order, and the first one becomes
		// mCurValue.
		mListCollection.Clear ();
		for (int i = 0; i < mModel.MilitaryData.Length; i++) {
			MilitaryViewData tMilitaryViewData = new MilitaryViewData ();
			tMilitaryViewData.militaryValue = mModel.MilitaryData [i];
			if (i == 0) {
				mCurValue = tMilitaryViewData;
			}
			string id = tMilitaryViewData.militaryValue.tech_id + "_" + tMilitaryViewData.militaryValue.cur_level;
			XmlTechnology tXmlTechnology = XmlModel.Get<XmlTechnology> (id);
			// As in OnEnable, an item with no table row keeps its marker unset.
			if (tXmlTechnology != null) {
				string[] limits = tXmlTechnology.upgrade_limit.Split (new char[]{':'});
				tMilitaryViewData.isFlag = mCityModel.GetBuildDataById (mCityModel.openBuildID).clv >= int.Parse (limits [2]) && tMilitaryViewData.militaryValue.cur_level < mMaxLevel;
			}

			mListCollection.Add (tMilitaryViewData);
		}

		mScrollView.DataProvider = mListCollection;
		mScrollView.InvalidAnimateNow (1);
		// The right arrow shows only when the rows together are wider than the panel: 5 × 200 =
		// 1000 against a width of 800 shows it.
		mSpRight.gameObject.SetActive (mScrollView.DataProvider.Count * mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel> ().GetViewSize ().x);
		// The reply's coldteam replaces the queue bar's cooldown.
		MeetingQueueBarController.coolTime = result.coldteam;
	}

	//升级
	private void ClickUp ()
	{
		// Follows the same request path as handler, but refuses at or above mMaxLevel before
		// sending.
		if (mCurValue.militaryValue.cur_level >= mMaxLevel) {
			LabelAlert.Show (XmlModel.GetLanguage ("8_8"), null, 1.5f, 888);
			return;
		}
		mUpValue = mCurValue;
		mModel.UpdateMilitary (mCurValue.militaryValue.tech_id);
	}

	public void UpdateSelected (MilitaryViewData value) {
		// Picking the already selected item does nothing. Otherwise the old row is unmarked and
		// redrawn before the new one is marked.
		if (mCurValue != value) {
			AudioManager.PlaySound ("switch_interface");
			if (mCurValue != null) {
				mCurValue.isSelect = false;
				mListCollection.UpdateItem (mCurValue);//防止未重新刷新列表数据
			}
			mCurValue = value;
			mCurValue.isSelect = true;
			mListCollection.UpdateItem (mCurValue);
		}
	}

	private void OnDestroy ()
	{
		// Drops the two subscriptions made in Invalidate; mModel is null only if Invalidate never
		// ran.
		if (mModel != null) {
			mModel.RemoveObserver ("TeconologyView", new NotificationObserver (UpdateViewInfo));
			mModel.RemoveObserver ("UpdateMilitary", new NotificationObserver (UpCallBack));//升级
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
