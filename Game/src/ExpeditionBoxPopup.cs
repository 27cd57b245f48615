/*
 * Single-instance popup that shows one expedition star box's rewards and required stars, and lets
 * the player claim it. Show sets the box level and whether the get button is enabled, then calls
 * InvalidNow. CommitData reads both values to fill the required-star label, the reward list and
 * the button state. Getting the reward sends that level's star threshold to the model and closes
 * the popup. Clicking a reward opens its item description.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpeditionBoxPopup : UIAutoCommitBehaviour
{
	public static ExpeditionBoxPopup mInstance;
	private ExpeditionModel mModel;

	/// <summary>
	/// Values 1 to 3 pick the first, second or third reward columns. At 0, CommitData does nothing.
	/// </summary>
	private int boxLevel;
	private bool isEnable;
	private UIListContent mList;
	private UILabel mLblTitle;
	private UILabel mLblStar1;
	private UILabel mLblStar2;
	private UILabel mLblNum;
	private UILabel mLblGet;
	private UIButton mBtnClose;
	private UIButton mBtnGet;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<ExpeditionModel>();

		mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblStar1 = UnityHelper.GetLabel(transform, "Label1");
		mLblStar2 = UnityHelper.GetLabel(transform, "Label2");
		mLblNum = UnityHelper.GetLabel(transform, "Num");
		mLblGet = UnityHelper.GetLabel(transform, "Btn_get/Label");
		
		mLblTitle.text = XmlModel.GetLanguage("expedition_boxStarTitle");
		mLblStar1.text = XmlModel.GetLanguage("expedition_boxStarDesc1");
		mLblStar2.text = XmlModel.GetLanguage("expedition_boxStarDesc2");
		mLblGet.text = XmlModel.GetLanguage("expedition_boxGetReward");
		
		mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
		mBtnGet = UnityHelper.GetButton(transform, "Btn_get");
		EventDelegate.Add(mBtnClose.onClick, Close);
		EventDelegate.Add(mBtnGet.onClick, OnClickGet);
		
		mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtControls("ItemNameRender");
		mList.eventHandler = OnClickItem;

		base.Start();
	}
	
	private void OnClickItem(string type, object data)
	{
		ItemDescPopup.Show(data, null, 1);
	}

	private void OnClickGet()
	{
		AudioManager.PlayButtonSound ();

		// Stays 0 when boxLevel is outside 1 to 3, and RequestStar then receives 0.
		int starNum = 0;
		XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);
		if(boxLevel == 1)
		{
			starNum = xmlStarReward.first_need_star;
		}
		else if(boxLevel == 2)
		{
			starNum = xmlStarReward.second_need_star;
		}
		else if(boxLevel == 3)
		{
			starNum = xmlStarReward.third_need_star;
		}
		
		// The model receives the star threshold, not the box level; e.g. a second box that needs
		// 20 stars sends 20.
		mModel.RequestStar(starNum);
		
		Close ();
	}

	protected override void CommitData()
	{
		if(boxLevel != 0)
		{
			XmlChapterStarRewards xmlStarReward = XmlModel.Get<XmlChapterStarRewards>(mModel.nowMapID - 24000000);
			string rewards = string.Empty;
			
			switch(boxLevel)
			{
			case 1:
				mLblNum.text = xmlStarReward.first_need_star.ToString();
				rewards = xmlStarReward.first_rewards;
				break;
			case 2:
				mLblNum.text = xmlStarReward.second_need_star.ToString();
				rewards = xmlStarReward.second_rewards;
				break;
			case 3:
				mLblNum.text = xmlStarReward.third_need_star.ToString();
				rewards = xmlStarReward.third_rewards;
				break;
			}
			
			// Rewards are '|'-separated entries. A two-part entry gets a middle 0, so "101,5"
			// becomes "101,0,5", while entries of any other length are added unchanged.
			string[] arrRewards = rewards.Split('|');
			for(int i=0; i<arrRewards.Length; i++)
			{
				if(arrRewards[i].Split(',').Length == 2)
				{
					string strItem = arrRewards[i].Split(',')[0] + ",0," + arrRewards[i].Split(',')[1];
					arrRewards[i] = strItem;
				}

				mList.DataProvider.Add(arrRewards[i]);
			}

			// isEnable comes from Show. ExpeditionBoxController passes true only when the player's
			// stars reach this box's threshold.
			mBtnGet.isEnabled = isEnable;
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject, true, true, parent);
	}
	
	private void Close()
	{
		AudioManager.PlayCloseSound ();

		// Clearing the static first lets the next Show build a new instance.
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	public static void Show(int boxLevel,bool isEnable = false, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExpeditionBoxPopup", "Expedition");
			GameObject go = GameObject.Instantiate<GameObject>(prefab);

			mInstance = go.GetComponent<ExpeditionBoxPopup>();
			mInstance.Open(parent);
		}

		mInstance.boxLevel = boxLevel;
		mInstance.isEnable = isEnable;
		mInstance.InvalidNow();
	}
	
	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}

	protected void OnDestroy()
	{
	}
}
