/*
 * Renders one player's place as a building on the region map. CommitData reads the PlaceValue to
 * show ownership, the box and a name coloured by the hostility title, and it picks either a
 * protection countdown or a fight marker. While cold_time is positive, a timer counts down once
 * per tick and switches to the fight state when it reaches zero. ShowMemo briefly shows the
 * place's message, or a random default one, and then fades it out.
 */
using UnityEngine;

public class UIPlaceBuild : UIBuild
{
	GameObject mSelect;
	GameObject mBox;
	UILabel mProtect;
	UISprite mProtectIcon;
	UISprite mFight;
	UIFamilyEM mFamilyEM;
	UILabel mLbMemo;

	XmlRegionTitle mXmlTitle;
	/// <summary>
	/// Protection seconds left, counted down by UpdateTime.
	/// </summary>
	int mTime;
	bool mIsOwn;

	public PlaceValue placeData
	{
		get
		{
			return mData as PlaceValue;
		}
	}

	protected override void Start()
	{
		mSelect = UnityHelper.GetObject(transform, "Select");
		mBox = UnityHelper.GetObject(transform, "Box");
		mProtect = UnityHelper.GetLabel(transform, "Protect");
		mProtectIcon = UnityHelper.GetSprite(mProtect.transform, "Sprite");
		mFight = UnityHelper.GetSprite(transform, "Fight");
		mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM");
		mLbMemo = UnityHelper.GetLabel(transform, "lbMemo");

		base.Start();
	}

	protected void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
	}
	
	protected override void CommitData()
	{
		UserValue user = GlobalModel.GetUser();
		if (mData != null)
		{
			mXmlTitle = XmlModel.Get<XmlRegionTitle>(placeData.hostile);
			mIsOwn = user.id == placeData.user_id;
			mSelect.SetActive(mIsOwn);
			mBox.SetActive(placeData.trbox == 1);
			if (placeData.cold_time > 0)
			{
				mFight.gameObject.SetActive(false);
				mProtect.gameObject.SetActive(true);
				// Green unless invin is 1, which shows red; UpdateTime uses the same colour rule
				// for the countdown text.
				mProtectIcon.spriteName = placeData.invin != 1 ? "state_green" : "state_red";
				StartUpdateTime();
			}
			else
			{
				if (placeData.trbox == 0)
				{
					ShowFightState();
				}
				else
				{
					mFight.gameObject.SetActive(false);
					mProtect.gameObject.SetActive(false);
				}
			}
			mXml.index = mIsOwn ? 1 : 0;
			if (placeData.family_name != string.Empty)
			{
				mFamilyEM.gameObject.SetActive(true);
				mFamilyEM.SetData(placeData.huid, string.Empty);
				// NGUI colour tags: the family name in yellow on the first line, and the nickname
				// in the title colour below it.
				mLbName.text = "[ffff00]" + placeData.family_name + "[-]\n" + 
					ColorConfig.HexToStr(mXmlTitle.title_color_id) + placeData.nickname + "[-]";
			}
			else
			{
				mFamilyEM.gameObject.SetActive(false);
				mLbName.text = ColorConfig.HexToStr(mXmlTitle.title_color_id) + placeData.nickname + "[-]";
			}
			mBuild.spriteName = mXml.skin;
			mBuild.MakePixelPerfect();
		}
	}

	private void ShowFightState()
	{
		mFight.gameObject.SetActive(!mIsOwn);
		mProtect.gameObject.SetActive(false);
		mFight.color = ColorConfig.HexToRgb(mXmlTitle.title_color_id);
	}

	void StartUpdateTime()
	{
		mTime = placeData.cold_time;
		// Shows the starting value at once, then drops any earlier registration before adding a
		// new one, so that repeated commits don't stack timers.
		UpdateTime();
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
		UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
	}

	void UpdateTime()
	{
		// With cold_time 3, successive calls show 3, 2 and 1, and the fourth call switches to the
		// fight marker and stops the timer.
		if (mTime <= 0)
		{
			ShowFightState();
			// Clears the flag once the countdown ends, so a later commit uses the green colour.
			placeData.invin = 0;
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
		}
		else
		{
			mProtect.text = (placeData.invin != 1 ? "[00ff00]" : "[ff0000]") + TimeHelper.GetString(mTime) + "[-]";
			mTime --;
		}
	}

	protected override void OnClickBuild(GameObject go)
	{
		// Only buildings whose id lies strictly between Place and Center check the level gate; the
		// base handler runs for every click.
		if (mXml.id < (int)BuildId.Center && mXml.id > (int)BuildId.Place)
		{
			if (GlobalModel.GetUser().level < mXml.open_point)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("com_playeropen"), mXml.open_point));
			}
			else
			{
				BuildMenuPopup.Show(this);
			}
		}

		base.OnClickBuild(go);
	}

	public void ShowMemo()
	{
		string memo = placeData.place_words;
		if (string.IsNullOrEmpty(memo))
			memo = XmlModel.GetLanguage("place_memo" + Random.Range(1, 5));
		mLbMemo.text = memo;
		mLbMemo.gameObject.SetActive(true);
		mLbMemo.alpha = 1;
		// The label stays fully visible for the 4-second delay, fades over 0.5 s, and is then
		// hidden; the one-shot delegate is removed after it runs.
		TweenAlpha tween = TweenAlpha.Begin(mLbMemo.gameObject, 0.5f, 0);
		tween.delay = 4;
		EventDelegate.Add(tween.onFinished, delegate{
			mLbMemo.gameObject.SetActive(false);
		}, true);
	}
}
