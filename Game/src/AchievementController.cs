/*
 * Achievement window: on init it subscribes to three AchievementModel notifications, sets up the
 * list and requests data, and the reply fills the list in UpdateData. Rows report clicks through
 * OnChickItem. A "Complete" click stores the row and asks the model to claim it, and the success
 * notification then shows the rewards and either advances or closes that row. A redrawn row
 * flagged for an effect triggers Effect, which shrinks a star over that row's star sprite across
 * eight timer ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementController : Window
{
	private AchievementModel mModel;

	private UIListContent mListContent;

	private ListCollection mAchievementCollection;

	private UILabel mLblInfo;

	private UISprite mStar;

	private UISprite mStarItem;

	/// <summary>
	/// Display order by status: claimable (1), then in progress (0), then completed (2); rows with
	/// any other status are not listed.
	/// </summary>
	private static int[] SortType = new int[3]
	{
		1,
		0,
		2
	};

	private AchievementValue[] mValue;

	private AchievementValue mSelectItem;

	private AchievementValue mReceiveItem;

	/// <summary>
	/// Tick count of the star animation; -1 means no timer is registered, which OnDestroy checks
	/// before removing the handler.
	/// </summary>
	private int mEffectTime = -1;

	protected override void InitView()
	{
		HideTab();
		title = XmlModel.GetLanguage("achievement_title");

		mModel = ModelManager.GetModel<AchievementModel>();
		mModel.AddObserver("Get_achievement_view_info", UpdateData);
		mModel.AddObserver("Receive_reward_success", UpdateAchievementItem);
		mModel.AddObserver("Star_Effect", Effect);

		mListContent = UnityHelper.GetObject(base.transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("AchievementItemRender", "Achievement");
		mListContent.eventHandler = OnChickItem;

		mLblInfo = UnityHelper.GetLabel(base.transform, "Panel/Bottom/LblInfo");
		mLblInfo.text = XmlModel.GetLanguage("achievement_info");

		mStar = UnityHelper.GetSprite(base.transform, "Panel/Panel/Star");

		mModel.OpenAchievementView();

		CityController.RemoveFlag("Achievement");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (mModel != null)
		{
			mModel.RemoveObserver("Get_achievement_view_info", UpdateData);
			mModel.RemoveObserver("Receive_reward_success", UpdateAchievementItem);
			mModel.RemoveObserver("Star_Effect", Effect);
		}

		if (mEffectTime != -1)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
		}
	}

	private void UpdateData(object data)
	{
		mValue = (data as AchievementValue[]);
		mAchievementCollection = new ListCollection();
		// One pass per SortType entry, so rows keep the server's order within each status group.
		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < mValue.Length; i++)
			{
				if (mValue[i].status == SortType[j])
				{
					mAchievementCollection.Add(mValue[i]);
				}
			}
		}

		mListContent.DataProvider = mAchievementCollection;
		mListContent.InvalidAnimateNow();
	}

	private void OnChickItem(string type, object data)
	{
		if (type.Equals("Select"))
		{
			if (mSelectItem != null)
			{
				// Redraws the previously selected row as well, so both the old and the new row
				// refresh.
				mListContent.DataProvider.UpdateItem(mSelectItem);
			}

			mSelectItem = (data as AchievementValue);
			mListContent.DataProvider.UpdateItem(mSelectItem);
		}

		if (type.Equals("Complete"))
		{
			mReceiveItem = (data as AchievementValue);
			mModel.ReceiveAchievement(mReceiveItem.aid);
		}
	}

	private void UpdateAchievementItem(object data)
	{
		// Reads mReceiveItem, which the last Complete click set; the notification payload is not
		// read.
		XmlAchievement xmlAchievement = XmlModel.Get("XmlAchievement", mReceiveItem.aid) as XmlAchievement;
		List<CommonRewardValue> list = new List<CommonRewardValue>();
		string[] drops = xmlAchievement.drop.Split('|');
		// Shows at most two drop entries; an entry A_B_C yields bid B and num C.
		for (int i = 0; i < 2; i++)
		{
			if (i < drops.Length)
			{
				CommonRewardValue commonRewardValue = new CommonRewardValue();
				string[] parts = drops[i].Split('_');
				commonRewardValue.bid = int.Parse(parts[1]);
				commonRewardValue.num = int.Parse(parts[2]);
				list.Add(commonRewardValue);
			}
		}

		RewardPopup.Show(list, XmlModel.GetLanguage("achievement_receive_success"), true);
		// A non-zero unlock turns the row into the next achievement at status 0; otherwise the row
		// becomes completed.
		if (xmlAchievement.unlock != 0)
		{
			mReceiveItem.aid = xmlAchievement.unlock;
			mReceiveItem.status = 0;
		}
		else
		{
			mReceiveItem.status = 2;
		}

		mReceiveItem.isEffect = true;
		mListContent.DataProvider.UpdateItem(mReceiveItem);
	}

	private void Effect(object data)
	{
		mStarItem = (data as UISprite);
		mStar.transform.position = mStarItem.transform.position;
		mStar.transform.localScale = new Vector3(5f, 5f, 1f);
		mStar.spriteName = mStarItem.spriteName;
		mStar.gameObject.SetActive(true);
		mEffectTime = 0;
		mStarItem.gameObject.SetActive(false);
		UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 0.03f, 8);
	}

	private void UpdateEffect()
	{
		mEffectTime++;
		// Scale drops by 0.5 per tick from 5: tick 1 gives 4.5 and tick 8 gives 1, at which point
		// the row's own sprite returns and the counter resets.
		mStar.transform.localScale = new Vector3(5f - 0.5f * (float)mEffectTime, 5f - 0.5f * (float)mEffectTime, 1f);
		if (mEffectTime == 8)
		{
			mStarItem.gameObject.SetActive(true);
			mStar.gameObject.SetActive(false);
			mEffectTime = -1;
		}
	}
}
