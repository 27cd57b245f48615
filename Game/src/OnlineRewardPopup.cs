/*
 * Runs a timed reward chest: a countdown while locked, then a claim button and a reward list once
 * the time reaches zero. Start subscribes to the ActivityModel's list and open replies, finds the
 * widgets and requests the state unless Show supplied data. Each reply goes into mData, and
 * CommitData redraws from it, starting a once-per-second UpdateTimer while time remains. Claiming
 * sends an open request, and its reply shows the claimed rewards and redraws with the next state.
 * Both close paths drop the subscriptions and the timer before removing the popup.
 */
using System;
using UnityEngine;
public class OnlineRewardPopup : Popup
{
	private static OnlineRewardPopup mInstance;
	private GameObject mGoLock;
	private GameObject mGoUnLock;
	private UIButton mBtnGet;
	private UILabel mLblGet;
	private UILabel mLblTimer;
	private UISprite mSprReward;
	private UILabel mLblTips;
	private UIButton mBtnClose;
	private UILabel mLblFive;
	private UILabel mLblRewardText;
	/// <summary>
	/// Remaining seconds taken from ctime; UpdateTimer subtracts one per tick.
	/// </summary>
	private int mTime;
	private object mData;
	private TypeEventHandler mHandler;
	private ActivityModel mModel;
	private UIListContent mListContent;
	private ListCollection mListCollection;
	private UIItemRenderer[] mItems;
	/// <summary>
	/// Rewards of the state currently shown, kept so the open reply can display what was just
	/// claimed.
	/// </summary>
	private CommonRewardValue[] mRewards;
	protected override void Start()
	{
		this.mModel = ModelManager.GetModel<ActivityModel>();
		this.mModel.AddObserver("GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED", new NotificationObserver(this.GetActivityOnlineRewardListSucceed));
		this.mModel.AddObserver("GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED", new NotificationObserver(this.GetOpenActivityOnlineRewardSucceed));
		this.mGoLock = UnityHelper.GetObject(base.transform, "Lock");
		this.mGoUnLock = UnityHelper.GetObject(base.transform, "UnLock");
		this.mLblRewardText = UnityHelper.GetLabel(base.transform, "RewardText");
		UnityHelper.GetLabel(base.transform, "Background/Title/Label").text = XmlModel.GetLanguage("activity_shenmibaoxiang");
		this.mBtnGet = UnityHelper.GetButton(base.transform, "Get");
		this.mLblGet = UnityHelper.GetLabel(this.mBtnGet, "Label");
		this.mLblTimer = UnityHelper.GetLabel(base.transform, "Timer");
		this.mSprReward = UnityHelper.GetSprite(this.mGoLock, "Reward");
		this.mLblTips = UnityHelper.GetLabel(base.transform, "Tips");
		this.mBtnClose = UnityHelper.GetButton(base.transform, "Background/Close");
		this.mLblFive = UnityHelper.GetLabel(this.mGoLock, "Five");
		EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickCloseNoParam));
		EventDelegate.Add(this.mBtnGet.onClick, new EventDelegate.Callback(this.OnClickGet));
		this.mListContent = UnityHelper.Get<UIListContent>(this.mGoUnLock, "ScrollView/ListContent");
		this.mListContent.ItemRenderer = AssetManager.LoadAtModule("OnlineRewardItemRender", "Activity");
		// A click on the popup's own object closes it, the same way the close button does.
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
		if (this.mData == null)
		{
			this.mModel.DoGetActivityOnlineReward();
		}
		base.Start();
	}
	private void GetActivityOnlineRewardListSucceed(object data)
	{
		this.mData = data;
		this.CommitData();
	}
	private void GetOpenActivityOnlineRewardSucceed(object data)
	{
		// mRewards still holds the rewards just opened, so they are shown before CommitData
		// replaces them with the next state's rewards.
		RewardPopup.Show(this.mRewards, XmlModel.GetLanguage("activity_huodejiangli"), true, null, false, true);
		this.mData = data;
		this.CommitData();
	}
	protected override void CommitData()
	{
		if (this.mData != null)
		{
			ActivityGetOnlineAwardListValue activityGetOnlineAwardListValue = this.mData as ActivityGetOnlineAwardListValue;
			this.mTime = activityGetOnlineAwardListValue.listvo.ctime;
			this.mLblTimer.text = TimeHelper.GetStringAllHour(this.mTime);
			// The tip shows the remaining opens, max_num minus num; for example, 5 and 2 give 3.
			this.mLblTips.text = string.Format(XmlModel.GetLanguage("activity_kaiqiTips"), activityGetOnlineAwardListValue.listvo.max_num - activityGetOnlineAwardListValue.listvo.num);
			this.mGoLock.SetActive(this.mTime > 0);
			this.mGoUnLock.SetActive(this.mTime <= 0);
			if (this.mTime > 0)
			{
				this.mLblRewardText.text = XmlModel.GetLanguage("activity_lingjiangTips");
				this.mLblGet.text = XmlModel.GetLanguage("com_confirm");
				// The timer handler is removed before it is added, so repeated CommitData calls
				// leave a single registration.
				UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
				UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdateTimer), 1f, -1);
			}
			else
			{
				// At zero no countdown runs, and the button becomes a claim button.
				this.mLblRewardText.text = XmlModel.GetLanguage("activity_kelingjiangTips");
				this.mLblGet.text = XmlModel.GetLanguage("activity_lingqu");
				UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
			}
			if (this.mListCollection == null)
			{
				this.mListCollection = new ListCollection();
			}
			this.mListCollection.Clear();
			this.mRewards = activityGetOnlineAwardListValue.listvo.reward;
			if (activityGetOnlineAwardListValue.listvo.reward != null)
			{
				CommonRewardValue[] reward = activityGetOnlineAwardListValue.listvo.reward;
				for (int i = 0; i < reward.Length; i++)
				{
					CommonRewardValue reward2 = reward[i];
					OnlineRewardItemValue onlineRewardItemValue = new OnlineRewardItemValue();
					onlineRewardItemValue.reward = reward2;
					onlineRewardItemValue.isFive = (activityGetOnlineAwardListValue.listvo.fflag == 1);
					this.mListCollection.Add(onlineRewardItemValue);
					// When unlocked, the reward label is rebuilt from the rewards: it is cleared
					// at the first one, then each name and count is appended. With no rewards it
					// keeps the claimable tip text.
					if (this.mTime <= 0)
					{
						if (i == 0)
						{
							this.mLblRewardText.text = string.Empty;
						}
						// bid 7 names the item by reward.id; other rewards use bid as the
						// equipment id.
						this.mLblRewardText.text += ((onlineRewardItemValue.reward.bid != 7) ? this.SetAwardText(onlineRewardItemValue.reward.bid, onlineRewardItemValue.reward.num) : this.SetAwardText(onlineRewardItemValue.reward.id, onlineRewardItemValue.reward.num));
					}
				}
			}
			this.mListContent.DataProvider = this.mListCollection;
			this.mLblFive.gameObject.SetActive(activityGetOnlineAwardListValue.listvo.fflag == 1);
			this.mLblTimer.gameObject.SetActive(this.mTime > 0);
		}
	}
	private string SetAwardText(int id, int num)
	{
		string result = string.Empty;
		// Ids of 0 or below add nothing. A space is put before the entry once the label has text,
		// so 'A x 2' followed by 'B x 1' reads 'A x 2 B x 1'.
		if (id > 0)
		{
			XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(id);
			if (this.mLblRewardText.text == string.Empty)
			{
				result = xmlEquip.item_name + " x " + num;
			}
			else
			{
				result = string.Concat(new object[]
				{
					" ",
					xmlEquip.item_name,
					" x ",
					num
				});
			}
		}
		return result;
	}
	private void UpdateTimer()
	{
		// From 1 this tick reaches 0, which swaps lock for unlock, relabels the button and stops
		// the timer.
		this.mTime--;
		this.mGoLock.SetActive(this.mTime > 0);
		this.mGoUnLock.SetActive(this.mTime <= 0);
		this.mLblTimer.text = TimeHelper.GetStringAllHour(this.mTime);
		if (this.mTime > 0)
		{
			this.mLblGet.text = XmlModel.GetLanguage("com_confirm");
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdateTimer), 1f, -1);
		}
		else
		{
			this.mLblGet.text = XmlModel.GetLanguage("activity_lingqu");
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
		}
		this.mLblTimer.gameObject.SetActive(this.mTime > 0);
	}
	private void OnClickGet()
	{
		// The button sends a claim only at zero; before that it closes the popup.
		if (this.mTime <= 0)
		{
			this.mModel.DoOpenActivityOnlineReward();
		}
		else
		{
			this.OnClickCloseNoParam();
		}
	}
	private void OnClickCloseNoParam()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED", new NotificationObserver(this.GetActivityOnlineRewardListSucceed));
			this.mModel.RemoveObserver("GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED", new NotificationObserver(this.GetOpenActivityOnlineRewardSucceed));
		}
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
		PopupManager.RemovePopup(base.gameObject, true);
	}
	private void OnClickClose(GameObject go)
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED", new NotificationObserver(this.GetActivityOnlineRewardListSucceed));
			this.mModel.RemoveObserver("GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED", new NotificationObserver(this.GetOpenActivityOnlineRewardSucceed));
		}
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
		PopupManager.RemovePopup(base.gameObject, true);
	}
	public static void Show(object data = null, TypeEventHandler handler = null, Transform parent = null)
	{
		// One instance is kept; later calls reuse it and overwrite its data and handler.
		if (OnlineRewardPopup.mInstance == null)
		{
			GameObject original = AssetManager.LoadAtModule("OnlineRewardPopup", "Activity");
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
			PopupManager.AddPopup(gameObject, true, true, parent);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			OnlineRewardPopup.mInstance = gameObject.GetComponent<OnlineRewardPopup>();
		}
		// The data set here is what Start checks, so passing data skips the request.
		OnlineRewardPopup.mInstance.mData = data;
		OnlineRewardPopup.mInstance.mHandler = handler;
		OnlineRewardPopup.mInstance.InvalidNow();
	}
}
