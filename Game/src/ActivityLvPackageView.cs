/*
 * Level-package tab. Start reuses the common item renderer, subscribes to the list and success
 * notifications and requests the level info. Each info entry becomes a row. A click remembers the
 * entry and requests its award by level. Success marks that entry as flag 2, redraws it and shows
 * the reward.
 */
using UnityEngine;

public class ActivityLvPackageView : ActivityCommonView
{
	private LevelAwardListValue mValue;
	/// <summary>
	/// Set in OnClickButton. ReceivedSuccess needs it to know which row was claimed.
	/// </summary>
	private LevelAwardValue mItemValue;

	protected override void Start()
	{
		base.Start();
		mModel.AddObserver("Get_lv_package_view", UpdateData);
		mModel.AddObserver("Received_award_success", ReceivedSuccess);

		mList.ItemRenderer = LoadItem("ActivityCommonItemRenderer");
		mList.eventHandler = OnClickButton;
		mList.DataProvider = null;

		mModel.OpenLevelInfoView();

	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("Get_lv_package_view", UpdateData);
			mModel.RemoveObserver("Received_award_success", ReceivedSuccess);
		}
	}

	private void UpdateData(object data)
	{
		mListCollection = new ListCollection();
		// time_str goes to the tips label, and each info entry becomes one row.
		mValue = data as LevelAwardListValue;
		mLbTips.text = mValue.time_str;

		for (int i = 0; i < mValue.info.Length; ++i)
		{
			mListCollection.Add(mValue.info[i]);
		}

		mList.DataProvider = mListCollection;
	}

	private void ReceivedSuccess(object data = null)
	{
		// Flag 2 marks the row as claimed before it is redrawn.
		mItemValue.flag = 2;
		mList.DataProvider.UpdateItem(mItemValue);

		RewardPopup.Show(mItemValue.award, XmlModel.GetLanguage("com_getreward"), true);
		TavernHolyWaterController.UpdataCrystalNum(mItemValue.award);
	}

	protected override void OnClickButton(string type, object data)
	{
		mItemValue = data as LevelAwardValue;
		mModel.GetLevelAward(mItemValue.level);
	}

}
