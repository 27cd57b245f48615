/*
 * Renders one family chest row from an AllUserBoxValue. Start builds a child item icon and finds
 * the labels and button; CommitData then fills the name, status, timer and rewards, and UpdateTime
 * counts the timer down while it is registered with UpdateManager. ctype selects the mode: 1 shows
 * an open button with a countdown, and 0 shows the claimed status, a delete button and the parsed
 * rewards. Clicks and timer expiry go out through eventHandler as string-keyed events. OnDestroy
 * unregisters the timer so UpdateManager stops calling UpdateTime for a destroyed row.
 */
using System;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyChestItemRenderer : UIItemRenderer
{
	private UIButton mBtnOperation;
	private UILabel mLblOperation;
	private UILabel mLblTimer;
	private UILabel mLblName;
	private UILabel mLblStatus;
	private UILabel mLblRewardGet;
	private UILabel mLblKeyGet;
	private UISprite mSprKey;

	/// <summary>
	/// Remaining time, set from data.mtime in CommitData and lowered by one on each UpdateTime
	/// call.
	/// </summary>
	private int mTime;

	private UIItemItemRenderer mItem;

	protected override void Start()
	{
		// The icon is a separate prefab parented under this row at a fixed offset and 0.8 scale;
		// CommitData assigns its Data, so it must exist first.
		GameObject objItem = AssetManager.LoadAtControls("ItemItemRender");
		GameObject go = GameObject.Instantiate(objItem) as GameObject;
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = new Vector3(-204f, 2f, 0f);
		go.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

		mItem = go.GetComponent<UIItemItemRenderer>();

		mBtnOperation = UnityHelper.GetButton(transform, "Operation");
		
		mLblOperation = UnityHelper.GetLabel(mBtnOperation, "Label");
		
		mLblTimer = UnityHelper.GetLabel(transform, "Timer");
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblStatus = UnityHelper.GetLabel(transform, "Status");
		mLblRewardGet = UnityHelper.GetLabel(transform, "RewardGet");
		mLblKeyGet = UnityHelper.GetLabel(transform, "KeyGet");
		mSprKey = UnityHelper.GetSprite(transform, "KeyGet/Key");

		// The status text is set only once here; CommitData only toggles whether it is visible.
		mLblStatus.text = XmlModel.GetLanguage("family_yilingqu");

		EventDelegate.Add(mBtnOperation.onClick, OnClickOperation);

		base.Start();
	}

	protected override void CommitData ()
	{
		// Both reward labels are cleared first because the loop below appends to mLblRewardGet and
		// the closing SetActive calls test for empty text; without this, a reused row would keep
		// text from its previous data.
		mLblKeyGet.text = string.Empty;
		mLblRewardGet.text = string.Empty;
		AllUserBoxValue data = mData as AllUserBoxValue;
		if (data != null)
		{
			// By default the icon shows the chest itself (bid 32, count 1); for ctype 0 the first
			// parsed reward replaces it.
			CommonRewardValue reward = new CommonRewardValue();
			reward.bid = 32;
			reward.id = data.item_id;
			reward.num = 1;
			mItem.Data = reward;

			// Ids below 41000001 come from the XmlGuildBox table and higher ones from
			// XmlBigBoxOpen; either way the name is prefixed with the colour string indexed by its
			// quality id.
			if(data.item_id < 41000001)
			{
				XmlGuildBox xml = XmlModel.Get<XmlGuildBox>(data.item_id);
				mLblName.text = ColorConfig.QulityStr[xml.quality_id] + xml.box_name;
			}else{
				XmlBigBoxOpen xml = XmlModel.Get<XmlBigBoxOpen>(data.item_id);
				mLblName.text = ColorConfig.QulityStr[xml.bquality_id] + xml.box_name;
			}

			mLblStatus.gameObject.SetActive(data.ctype == 0);
			mLblOperation.text = data.ctype == 1 ? XmlModel.GetLanguage("family_dakai") : XmlModel.GetLanguage("family_shanchu");
			mBtnOperation.normalSprite = data.ctype == 1 ? "btn_green_45" : "btn_orange_45";

			mTime = data.mtime;
			mLblTimer.text = TimeHelper.GetStringAllHour(data.mtime);
			if (mTime > 0 && data.ctype == 1)
			{
				// Removing before adding keeps one registration when CommitData runs again on the
				// same row.
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
				UpdateManager.GetInstance().AddTimerHandler(UpdateTime);
			}
			mLblTimer.gameObject.SetActive(mTime > 0 && data.ctype == 1);
			if (data.ctype == 0)
			{
				// open_chest holds entries of the form bid_id_num joined by '|', e.g.
				// "7_1001_2|33_5_1" gives two rewards, the first with bid 7, id 1001, num 2; an
				// entry with fewer than three integer parts throws here.
				string[] arrayReward = data.open_chest.Split('|');
				for (int i = 0; i < arrayReward.Length; i++)
				{
					string strItem = string.Empty;
					string[] array = arrayReward[i].Split('_');
					CommonRewardValue rewardValue = new CommonRewardValue();
					rewardValue.bid = int.Parse(array[0]);
					rewardValue.id = int.Parse(array[1]);
					rewardValue.num = int.Parse(array[2]);
					if (i == 0)
					{
						mItem.Data = rewardValue;
					}
					// The equipment row is looked up by id when bid is 7 and by bid otherwise; if
					// no row is found, strItem stays empty but the reward is still placed in the
					// icon when it is first.
					XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(rewardValue.bid == 7 ? rewardValue.id : rewardValue.bid);
					if (xmlEquip != null)
					{
						strItem += xmlEquip.item_name + " x" + rewardValue.num;
					}
					// Bids 33 and 34 go to the key label, and it is assigned rather than appended,
					// so the last key entry wins; 33 shows the key sprite with the label at x
					// -134, and 34 hides it and moves the label to x -155.
					if (rewardValue.bid == 33 || rewardValue.bid == 34)
					{
						if (rewardValue.bid == 34)
						{
							mLblKeyGet.transform.localPosition = new Vector3(-155f, -26f);
							mSprKey.gameObject.SetActive(false);
						}else{
							mLblKeyGet.transform.localPosition = new Vector3(-134f, -26f);
							mSprKey.gameObject.SetActive(true);
						}
						mLblKeyGet.text = strItem + " ";
					}
					else
					{
						mLblRewardGet.text += strItem + " ";
					}
				}
			}

			// Each label is shown only if the loop put text in it.
			mLblKeyGet.gameObject.SetActive(mLblKeyGet.text != string.Empty);
			mLblRewardGet.gameObject.SetActive(mLblRewardGet.text != string.Empty);
		}
	}

	protected virtual void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
	}

	private void UpdateTime()
	{
		AllUserBoxValue data = mData as AllUserBoxValue;
		// The count drops before it is formatted, so the first tick shows mtime minus one.
		mTime--;
		mLblTimer.text = TimeHelper.GetStringAllHour(mTime);
		// Once the count reaches zero, the handler unregisters, hides the timer and raises
		// HideSelfChest with the chest id.
		if (mTime <= 0 && data.ctype == 1)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
			mLblTimer.gameObject.SetActive(false);
			if (eventHandler != null)
			{
				eventHandler("HideSelfChest", data.id);
			}
		}
	}

	private void OnClickOperation()
	{
		AudioManager.PlayButtonSound();
		AllUserBoxValue data = mData as AllUserBoxValue;
		if (data != null)
		{
			// For an openable chest, the icon's world position and the row's local y are sent
			// first, in that order, and then GetSelfChestReward; any other ctype raises
			// DeleteSelfChest.
			if (data.ctype == 1)
			{
				if (eventHandler != null)
				{
					eventHandler("MarkWorldPosition", mItem.transform.position);
					eventHandler("MarkPosition", gameObject.transform.localPosition.y);
					eventHandler("GetSelfChestReward", data.id);
				}
			}
			else if (eventHandler != null)
			{
				eventHandler("DeleteSelfChest", data.id);
			}
		}
	}
}
