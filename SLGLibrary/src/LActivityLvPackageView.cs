/*
 * Lists level-up reward packages. Start subscribes to the list and claim notifications and
 * requests the level info. The list reply fills one row per info entry, and a row button click
 * requests that level's award. The clicked row is remembered so that the success notification can
 * mark it claimed and show its rewards.
 */
namespace SLGLibrary
{
	class LActivityLvPackageView : LActivityCommonView
	{
		private LevelAwardListValue mValue;
		/// <summary>
		/// OnClickButton sets this and ReceivedSuccess reads it, so a success reply applies to the
		/// most recently clicked row.
		/// </summary>
		private LevelAwardValue mItemValue;
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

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
			base.OnDestroy();
		}

		private void UpdateData(object data)
		{
			mListCollection = new ListCollection();
			mValue = data as LevelAwardListValue;
			mLbTips.text = mValue.time_str;
			for (int i = 0; i < mValue.info.Length; i++)
			{
				mListCollection.Add(mValue.info[i]);
			}
			mList.DataProvider = mListCollection;
		}

		private void ReceivedSuccess(object data = null)
		{
			// Flag 2 marks the row as claimed, and UpdateItem redraws that row with the new flag.
			mItemValue.flag = 2;
			mList.DataProvider.UpdateItem(mItemValue);
			RewardPopup.Show(mItemValue.award, XmlModel.GetLanguage("com_getreward"), true);
			TavernHolyWaterController.UpdataCrystalNum(mItemValue.award);
		}

		protected override void OnClickButton(string type,object data)
		{
			mItemValue = data as LevelAwardValue;
			mModel.GetLevelAward(mItemValue.level);
		}
	}
}
