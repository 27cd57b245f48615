/*
 * Singleton month-card reward popup. Show creates the instance once, then stores the data and
 * handler and calls InvalidNow. If Show was given no data, Start requests it from the model, and
 * the reply stores it and calls CommitData. The claim button requests the award. Success shows the
 * reward, calls the handler with "GetMonthCardRewardSucceed" and removes the popup.
 */
using UnityEngine;

public class ActivityMonthCardRewardPopup : Popup
{
	/// <summary>
	/// Lets Show reuse an open popup; OnClickClose clears it.
	/// </summary>
	private static ActivityMonthCardRewardPopup mInstance;
	private UIButton mBtnGet;
	private UILabel mLblGet;
	private UIListLayoutTiled mListContent;
	private UIButton mBtnClose;
	private MonthCardValue mData;
	private ListCollection mListCollection;
	private TypeEventHandler mHandler;
	private ActivityModel mModel;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<ActivityModel>();
		mModel.AddObserver("OpenMonthCard", OnOpenMonthCard);
		mModel.AddObserver("GetMonthCardAward", OnGetMonthCardAward);

		mBtnGet = UnityHelper.GetButton(transform, "Get");
		mLblGet = UnityHelper.GetLabel(mBtnGet, "Label");
		mLblGet.text = XmlModel.GetLanguage("activity_monthCard_lingqu");
		mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		mListContent.DataProvider = null;
		UnityHelper.GetLabel(transform, "Background/Title/Label").text = XmlModel.GetLanguage("activity_monthCard_yuekajiangli");
		mBtnClose = UnityHelper.GetButton(transform, "Background/Close");

		EventDelegate.Add(mBtnGet.onClick, OnClickGetReward);
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

		mListCollection = new ListCollection();

		// Show assigns mData right after instantiating, before Unity runs Start, so a request is
		// made only when Show had no data.
		if (mData == null)
		{
			mModel.RequestOpenMonthCard();
		}
		base.Start();
	}
	protected void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("OpenMonthCard", OnOpenMonthCard);
			mModel.RemoveObserver("GetMonthCardAward", OnGetMonthCardAward);
		}
	}
	private void OnClickGetReward()
	{
		mModel.RequestGetMonthCardAward();
	}

	private void OnClickClose()
	{
		// Cleared so the next Show builds a new popup.
		mInstance = null;
		PopupManager.RemovePopup(gameObject);
	}

	private void OnOpenMonthCard(object data)
	{
		MonthCardValue value = data as MonthCardValue;
		if (value != null)
		{
			mData = value;
			CommitData();
		}
	}

	private void OnGetMonthCardAward(object data)
	{

		RewardPopup.Show(mData.Comm_reward, XmlModel.GetLanguage("activity_monthCard_yuekajiangli"), true);

		if (mHandler != null)
		{
			mHandler("GetMonthCardRewardSucceed", null);
		}

		PopupManager.RemovePopup(gameObject);
	}

	protected override void CommitData()
	{
		// Does nothing until the data and its reward array exist.
		if (mData != null && mData.Comm_reward != null)
		{
			mListCollection.Clear();
			foreach (var item in mData.Comm_reward)
			{
				mListCollection.Add(item);
			}
			mListContent.DataProvider = mListCollection;
			// Claiming is enabled only when the buy status is BUYED.
			mBtnGet.isEnabled =  mData.Buy_status == (int)EMONTH_CARD_BUY_STATUS.BUYED;
		}
	}

	public static void Show(MonthCardValue data = null, TypeEventHandler handler = null, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject res = AssetManager.LoadAtModule("ActivityMonthCardRewardPopup", "Activity");
			GameObject go = GameObject.Instantiate(res) as GameObject;
			PopupManager.AddPopup(go, true, true, parent);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mInstance = go.GetComponent<ActivityMonthCardRewardPopup>();
		}
		// These are overwritten on every Show, even when the popup already exists.
		mInstance.mData = data;
		mInstance.mHandler = handler;
		mInstance.InvalidNow();
	}
}
