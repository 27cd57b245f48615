/*
 * Renders one achievement row. Start looks up the child widgets and routes a click on the row as
 * "Select" and a click on the receive button as "Complete" to eventHandler. CommitData draws the
 * bound AchievementValue by status: a progress bar and disabled button while in progress, an
 * enabled button when claimable, and a completed label otherwise. Stars and up to two reward icons
 * come from the config entry. If isEffect is set, the row asks the model for the star effect once
 * and then clears the flag.
 */
using UnityEngine;

public class UIAchievementItemRender : UIItemRenderer
{
	private AchievementModel mModel;

	private UISprite mSprIcon;

	private UILabel mLblName;

	private UILabel mLblInfo;

	private UIButton mBtnReceive;

	private UILabel mLblBtnReceive;

	private UIProgressBar mSlider;

	private UILabel mLblSlider;

	private UILabel mLblComplete;

	private UILabel mLblReward;

	private UIItemItemRenderer[] mEquipItem;

	private UILabel[] mLblEquipNum;

	private UISprite[] Star;

	/// <summary>
	/// Local x positions of the stars, one table per star total from 5 down to 2; SetStar picks the
	/// table that matches num_max.
	/// </summary>
	private readonly int[] NumX5 = new int[5]
	{
		-426,
		-388,
		-340,
		-292,
		-253
	};

	private readonly int[] NumX4 = new int[4]
	{
		-424,
		-377,
		-323,
		-274
	};

	private readonly int[] NumX3 = new int[3]
	{
		-423,
		-375,
		-327
	};

	private readonly int[] NumX2 = new int[2]
	{
		-423,
		-370
	};

	private UISprite mStarEffect;

	private UISprite mBg;

	/// <summary>
	/// Width and height of each star sprite variant, indexed by the number in its sprite name; for
	/// totals up to 5, SetStar uses entries 1 to 5.
	/// </summary>
	private readonly Vector2[] STAR = new Vector2[6]
	{
		new Vector2(0f, 0f),
		new Vector2(45f, 46f),
		new Vector2(57f, 59f),
		new Vector2(60f, 61f),
		new Vector2(56f, 58f),
		new Vector2(45f, 46f)
	};

	private AchievementValue mValue;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<AchievementModel>();
		mSprIcon = UnityHelper.GetSprite(base.transform, "Icon");
		mLblName = UnityHelper.GetLabel(base.transform, "LblName");
		mLblInfo = UnityHelper.GetLabel(base.transform, "LblInfo");
		mBtnReceive = UnityHelper.GetButton(base.transform, "BtnReceive");
		EventDelegate.Add(mBtnReceive.onClick, OnBtnReceive);
		mLblBtnReceive = UnityHelper.GetLabel(mBtnReceive, "Lbl");
		mLblBtnReceive.text = XmlModel.GetLanguage("achievement_receive");
		mSlider = UnityHelper.Get<UIProgressBar>(base.transform, "ProgressBar");
		mLblSlider = UnityHelper.GetLabel(mSlider, "Lbl");
		mLblReward = UnityHelper.GetLabel(base.transform, "LblReward");
		mLblReward.text = XmlModel.GetLanguage("achievement_reward");
		mLblComplete = UnityHelper.GetLabel(base.transform, "LblComplete");
		mLblComplete.text = XmlModel.GetLanguage("achievement_complete");
		mEquipItem = new UIItemItemRenderer[2];
		mLblEquipNum = new UILabel[2];
		Star = new UISprite[5];
		// All five star sprites are looked up; only the first two iterations also fetch the two
		// reward slots.
		for (int i = 0; i < 5; i++)
		{
			Star[i] = UnityHelper.GetSprite(base.transform, "Panel/Star" + (i + 1));
			if (i <= 1)
			{
				mEquipItem[i] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "Reward" + (i + 1) + "/ItemItemRender");
				mLblEquipNum[i] = UnityHelper.GetLabel(base.transform, "Reward" + (i + 1) + "/Lbl");
			}
		}

		UIEventListener.Get(base.gameObject).onClick = OnClickItem;
		mBg = UnityHelper.GetSprite(base.transform, "bg");
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			mValue = (mData as AchievementValue);
			ItemType(mValue.status, mValue.aid);
		}
	}

	private void ItemType(int type, int id)
	{
		XmlAchievement xmlAchievement = XmlModel.Get<XmlAchievement>(id);
		mLblName.text = xmlAchievement.mission_name;
		mLblInfo.text = xmlAchievement.description;
		mLblInfo.gameObject.SetActive(true);
		// A status 0 row whose progress has reached the target is promoted to 1, and for the one
		// icon id tested here the comparison is reversed. A promoted row runs both blocks, and the
		// type 1 block then overrides the button state, the button position and the slider.
		if (type == 0)
		{
			if (xmlAchievement.mission_icon != 33000044)
			{
				if (xmlAchievement.number <= mValue.num)
				{
					type = 1;
				}
			}
			else if (xmlAchievement.number >= mValue.num)
			{
				type = 1;
			}
			mBtnReceive.gameObject.SetActive(true);
			mBtnReceive.isEnabled = false;
			mBtnReceive.transform.localPosition = new Vector3(353f, -21f);
			mSlider.gameObject.SetActive(true);
			SetSlider(mValue.num, xmlAchievement.number);
			SetReward(xmlAchievement.drop);
			mLblReward.gameObject.SetActive(true);
			mLblComplete.gameObject.SetActive(false);
			mBg.spriteName = "panel32";
		}

		if (type == 1)
		{
			mBtnReceive.gameObject.SetActive(true);
			mBtnReceive.isEnabled = true;
			mBtnReceive.transform.localPosition = new Vector3(353f, 0f);
			mSlider.gameObject.SetActive(false);
			SetSlider(mValue.num, xmlAchievement.number);
			SetReward(xmlAchievement.drop);
			mLblReward.gameObject.SetActive(true);
			mLblComplete.gameObject.SetActive(false);
			mBg.spriteName = "panel32";
		}

		if (type == 2)
		{
			mBtnReceive.gameObject.SetActive(false);
			mSlider.gameObject.SetActive(false);
			SetSlider(mValue.num, xmlAchievement.number);
			mLblComplete.gameObject.SetActive(true);
			mLblReward.gameObject.SetActive(false);
			mEquipItem[0].gameObject.SetActive(false);
			mLblEquipNum[0].gameObject.SetActive(false);
			mEquipItem[1].gameObject.SetActive(false);
			mLblEquipNum[1].gameObject.SetActive(false);
			// Completed rows show every star filled because star_total is written into star_now on
			// the config object.
			xmlAchievement.star_now = xmlAchievement.star_total;
			mBg.spriteName = "panel33";
		}

		SetStar(xmlAchievement.star_now, xmlAchievement.star_total);
		// Plays the effect on the last filled star, then clears the flag so a later redraw of the
		// same row does not replay it.
		if (mValue.isEffect)
		{
			mModel.StarEffect(Star[xmlAchievement.star_now - 1]);
			mValue.isEffect = false;
		}
	}

	private void SetStar(int num, int num_max)
	{
		// Half the star count rounded up, e.g. 5 gives 3 and 4 gives 2. Index halfCount - 1 is the
		// middle or left-middle star.
		int halfCount = (num_max % 2 <= 0) ? (num_max / 2) : (num_max / 2 + 1);
		int centreSprite = 3;
		int centreX = 0;
		// Works outward from the middle: variant 3 goes to the middle star or stars, and step i
		// puts variants 3-i and 3+i on the stars i places to either side. A star is filled ("1")
		// when num exceeds its index. Example with num_max 5 and num 3: halfCount is 3, star 2
		// gets Star31, stars 1 and 0 get Star21 and Star11, and stars 3 and 4 get Star40 and
		// Star50.
		for (int i = 0; i < halfCount; i++)
		{
			if (i == 0 && num_max % 2 == 1)
			{
				SetStarValue(halfCount - 1, centreSprite, (num <= halfCount - 1) ? "0" : "1");
				Vector3 localPosition = mSprIcon.transform.localPosition;
				centreX = (int)localPosition.x - 30;
				Star[halfCount - 1].transform.localPosition = new Vector3(centreX, Star[halfCount - 1].transform.localPosition.y, 0f);
			}
			else if (i == 0)
			{
				SetStarValue(halfCount - 1, centreSprite, (num <= halfCount - 1) ? "0" : "1");
				SetStarValue(halfCount, centreSprite, (num <= halfCount) ? "0" : "1");
				Vector3 localPosition = mSprIcon.transform.localPosition;
				centreX = (int)localPosition.x - 30;
				Star[halfCount - 1].transform.localPosition = new Vector3((float)centreX - STAR[centreSprite].x / 2f, Star[halfCount - 1].transform.localPosition.y, 0f);
				Star[halfCount].transform.localPosition = new Vector3((float)centreX + STAR[centreSprite].x / 2f, Star[halfCount - 1].transform.localPosition.y, 0f);
			}
			else if (num_max % 2 == 1)
			{
				SetStarValue(halfCount - 1 - i, centreSprite - i, (num <= halfCount - 1 - i) ? "0" : "1");
				SetStarValue(halfCount - 1 + i, centreSprite + i, (num <= halfCount - 1 + i) ? "0" : "1");
			}
			else
			{
				SetStarValue(halfCount - 1 - i, centreSprite - i, (num <= halfCount - 1 - i) ? "0" : "1");
				SetStarValue(halfCount + i, centreSprite + i, (num <= halfCount + i) ? "0" : "1");
			}
		}

		// The final x comes from the table for num_max, with NumX2 used for totals below 3, and it
		// replaces the positions set above; stars past num_max are hidden.
		for (int j = 0; j < 5; j++)
		{
			if (j < num_max)
			{
				Star[j].transform.localPosition = new Vector3((num_max == 5) ? NumX5[j] : ((num_max == 4) ? NumX4[j] : ((num_max == 3) ? NumX3[j] : NumX2[j])), Star[j].transform.localPosition.y, 0f);
			}
			else
			{
				Star[j].gameObject.SetActive(false);
			}
		}
	}

	private void SetStarValue(int StarNum, int StarSprNameNum, string num)
	{
		// The sprite name is Star, then the variant number, then 0 or 1, as in Star31; the size
		// comes from the STAR entry for that variant.
		Star[StarNum].spriteName = "Star" + StarSprNameNum + num;
		Star[StarNum].gameObject.SetActive(true);
		Star[StarNum].SetDimensions((int)STAR[StarSprNameNum].x, (int)STAR[StarSprNameNum].y);
	}

	private void SetReward(string reward)
	{
		string[] rewards = reward.Split('|');
		for (int i = 0; i < 2; i++)
		{
			if (i < rewards.Length)
			{
				string[] parts = rewards[i].Split('_');
				// Entries split as in the controller: field 1 fills the item slot and field 2 the
				// count label, so A_B_C shows "xC"; slots with no entry are hidden.
				mEquipItem[i].Data = "7," + parts[1] + ",1";
				mLblEquipNum[i].text = "x" + parts[2];
				mEquipItem[i].gameObject.SetActive(true);
				mLblEquipNum[i].gameObject.SetActive(true);
			}
			else
			{
				mEquipItem[i].gameObject.SetActive(false);
				mLblEquipNum[i].gameObject.SetActive(false);
			}
		}
	}

	private void SetSlider(int num, int num_Max)
	{
		// Float division, so 3 of 10 gives 0.3 and the label reads 3/10.
		mSlider.value = (float)num / (float)num_Max;
		mLblSlider.text = num + "/" + num_Max;
	}

	private void OnBtnReceive()
	{
		AudioManager.PlayButtonSound();
		if (eventHandler != null)
		{
			eventHandler("Complete", mValue);
		}
	}

	private void OnClickItem(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler("Select", mValue);
		}
	}
}
