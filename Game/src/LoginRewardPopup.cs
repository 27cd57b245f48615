/*
 * Shows a month-login reward list and lets the player claim a day's reward. Start subscribes to
 * the ActivityModel's list and claim notifications, and requests the list when no data is held.
 * The list reply is stored, and CommitData builds one renderer per reward. Clicking a claimable
 * entry (has == 1) sends a claim for its nday, and the claim reply marks that entry claimed, shows
 * its reward and updates the right-hand tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class LoginRewardPopup : Controller
{
	public static LoginRewardPopup mInstance;
	private UIGrid mListContent;
	private UILabel mTipsRight;
	private object mData;
	private ActivityModel mModel;
	/// <summary>
	/// The entry last clicked, set even when it is not claimable.
	/// </summary>
	private MonthLoginRewardListValue mSelectedReward;
	/// <summary>
	/// Renderers from the latest CommitData, searched by nday when a claim succeeds.
	/// </summary>
	private List<UILoginRewardItemRenderer> mListReward;
	protected override void Start()
	{
		this.mModel = ModelManager.GetModel<ActivityModel>();
		this.mModel.AddObserver("GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED", new NotificationObserver(this.OnGetActivityOpenLoginListSucceed));
		this.mModel.AddObserver("GET_ACTIVITY_GET_LOGIN_AWARD_SUCCEED", new NotificationObserver(this.OnGetActivityGetLoginAwardSucceed));
		UnityHelper.GetLabel(base.transform, "Background/Title/Label").text = XmlModel.GetLanguage("activity_denglujiangli");
		UnityHelper.GetLabel(base.transform, "TipsLeft").text = XmlModel.GetLanguage("activity_denglu_tip1");
		this.mTipsRight = UnityHelper.GetLabel(base.transform, "TipsRight");
		this.mListContent = UnityHelper.Get<UIGrid>(base.transform, "ScrollView/ListContent");
		if (this.mData == null)
		{
			this.mModel.DoActivityOpenLoginList();
		}
		this.mListReward = new List<UILoginRewardItemRenderer>();
		base.Start();
	}
	protected override void CommitData()
	{
		if (this.mData != null)
		{
			this.mListReward.Clear();
			GameObject prefab = AssetManager.LoadAtModule("LoginRewardItemRender", "Activity");
			MonthLoginListValue monthLoginListValue = this.mData as MonthLoginListValue;
			bool hasClaimable = false;
			foreach (MonthLoginRewardListValue reward in monthLoginListValue.award)
			{
				// has == 1 marks a claimable day. The right tip is cleared while any such day
				// exists and shows the status_2 text otherwise.
				if (reward.has == 1)
				{
					hasClaimable = true;
				}
				// The instance is moved under the grid before its place and scale are set, so they
				// stay local to the grid; the grid reposition below sets the final layout.
				GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);
				go.transform.parent = this.mListContent.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				UILoginRewardItemRenderer render = go.GetComponent<UILoginRewardItemRenderer>();
				render.Data = reward;
				render.eventHandler = new TypeEventHandler(this.Handler);
				this.mListReward.Add(render);
			}
			this.mListContent.repositionNow = true;
			this.mTipsRight.text = ((!hasClaimable) ? XmlModel.GetLanguage("activity_denglu_status_2") : string.Empty);
		}
	}
	private void OnGetActivityOpenLoginListSucceed(object data)
	{
		// Only the reply's listvo is kept, and CommitData casts it to MonthLoginListValue.
		this.mData = (data as PresultMonthLoginValue).listvo;
		this.CommitData();
	}
	private void OnGetActivityGetLoginAwardSucceed(object data)
	{
		// data is the claimed nday as a boxed int.
		int nday = (int)data;
		bool hasClaimable = false;
		for (int i = 0; i < this.mListReward.Count; i++)
		{
			// The claimed entry gets has = 2 and is assigned back to its renderer. Because of the
			// else, it does not count as claimable.
			if ((this.mListReward[i].Data as MonthLoginRewardListValue).nday == nday)
			{
				(this.mListReward[i].Data as MonthLoginRewardListValue).has = 2;
				this.mListReward[i].Data = (this.mListReward[i].Data as MonthLoginRewardListValue);
				RewardPopup.Show((this.mListReward[i].Data as MonthLoginRewardListValue).reward, XmlModel.GetLanguage("activity_huodejiangli"), true, null, false, true);
			}
			else if ((this.mListReward[i].Data as MonthLoginRewardListValue).has == 1)
			{
				hasClaimable = true;
			}
		}
		this.mTipsRight.text = ((!hasClaimable) ? XmlModel.GetLanguage("activity_denglu_status_2") : string.Empty);
	}
	private void Handler(string name, object data)
	{
		if (name == "OnClickReward")
		{
			this.mSelectedReward = (data as MonthLoginRewardListValue);
			if (this.mSelectedReward.has == 1)
			{
				this.mModel.DoActivityGetLoginAward(this.mSelectedReward.nday);
			}
			else
			{
				// Non-claimable entries open the description of their first reward, so reward
				// needs at least one element.
				ItemDescPopup.Show((data as MonthLoginRewardListValue).reward[0], null, 1);
			}
		}
	}
	protected void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED", new NotificationObserver(this.OnGetActivityOpenLoginListSucceed));
			this.mModel.RemoveObserver("GET_ACTIVITY_GET_LOGIN_AWARD_SUCCEED", new NotificationObserver(this.OnGetActivityGetLoginAwardSucceed));
		}
	}
}
