/*
 * Drives a building-upgrade panel. It shows the base and strength-reduced upgrade times, the
 * resource costs, and a prerequisite-building condition; when every build queue is busy it shows a
 * countdown with a help, free or speed-up control instead. Start finds the widgets, subscribes to
 * model notifications and seeds the cost list. Setting Data stores the building and calls
 * InvalidNow, and CommitData (also run on resource updates and when the resource popup closes)
 * rebuilds the whole view. Cooldown state in mCoolTime and mColdListValue is shared by CommitData,
 * the once-per-tick UpdateCoolTime, SetQuickType and the click handlers. Upgrade and close
 * requests leave through Handler, and OnDestroy removes the timer and every observer.
 */
using UnityEngine;
using System;

public class BuildDecsUpgradeController : Controller
{
	UILabel mLblTitle;
	UILabel mLblTime;
    UILabel mLblTrueTime;
    UILabel mLblTimeTitle;
    UILabel mLblTrueTimeTitle;
	UIListContent mListContent;
	/// <summary>
	/// Holds exactly five cost entries in a fixed order, created in Start. CommitData zeroes them
	/// and refills their cost values in place; entries are never added or removed afterwards.
	/// </summary>
	ListCollection mListCost;
	/// <summary>
	/// Receives "DoBuildDescUpgrade" and "CloseBuildDescUpgrade"; while it is null, upgrade and
	/// close clicks only play their sounds.
	/// </summary>
	TypeEventHandler mHandler;
	BuildInfoData mData;
	GlobalModel mGlobalModel;
	CityModel mCityModel;

	UISprite mSprIcon;
	UILabel mLblCondition;
	UIButton mBtnStatus;

	TweenScale mTweenScale;
	/// <summary>
	/// Id of the prerequisite building, taken from lvup_limit in CommitData and used by
	/// OnClickUpgrade and OnClickStatus to open that building's window; a level with no limit
	/// leaves the previous value in place.
	/// </summary>
	int mBuildId;


	GameObject mGoCondition;
	GameObject mGoCoolTime;
	UILabel mLblCoolTime;
	/// <summary>
	/// Seconds left on the tracked queue timer. Any value above zero blocks upgrading,
	/// UpdateCoolTime lowers it by one per tick, and CommitData resets it to 0 when the queues are
	/// not full.
	/// </summary>
	int mCoolTime;

	UIButton mBtnControl;
    UIButton mBtnSpeedUp;
	UILabel mLblControl;
    FamilyModel mFamilyModel;


    /// <summary>
    /// Copy of the qid, ctime and quick flag of the cold-list entry that CommitData chose to track.
    /// </summary>
    ColdListValue mColdListValue;
	/// <summary>
	/// Both mListCost and mColdListValue must exist before CommitData runs, since it iterates the
	/// one and writes the other without null checks.
	/// </summary>
	protected override void Start ()
	{
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateResource",OnUpdateUser);
        mGlobalModel.AddObserver("FastClearCD",OnFastClearCD);
		mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("Speedqueue", OnClearTime);
		mListContent = UnityHelper.Get<UIListContent>(transform,"ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ProdutionCenterUpgradeCostItemRenderer","ProductionCenter");
		// The cost list raises its events into eventHandler, which reacts to
		// "ON_CLICK_BIG_MAP_RESOURCE" and "OnCloseBigMapResourceUse".
		mListContent.eventHandler = eventHandler;
		UIButton btnClose = UnityHelper.GetButton(transform,"CancelBtn");
		EventDelegate.Add(btnClose.onClick,OnClickClose);
		mLblTitle = UnityHelper.GetLabel(transform,"Background/Title");
		UIButton btnUpgrade = UnityHelper.GetButton(transform,"UpgradeBtn");
		EventDelegate.Add(btnUpgrade.onClick,OnClickUpgrade);
		mLblTime = UnityHelper.GetLabel(transform,"UpgradeTime/Label");
        mLblTrueTime = UnityHelper.GetLabel(transform, "UpgradeTrueTime/Label");
        mLblTimeTitle = UnityHelper.GetLabel(transform, "UpgradeTime/Title");
        mLblTimeTitle.text = XmlModel.GetLanguage("metting_yuanshishijian");
        mLblTrueTimeTitle = UnityHelper.GetLabel(transform, "UpgradeTrueTime/Title");
        mLblTrueTimeTitle.text = XmlModel.GetLanguage("metting_shijishijian");
		UnityHelper.GetLabel(transform,"Title").text = XmlModel.GetLanguage("productionCenter_xiaohao");
		UnityHelper.GetLabel(btnUpgrade.transform,"Label").text = XmlModel.GetLanguage("productionCenter_upgrade");
		UnityHelper.GetLabel(btnClose.transform,"Label").text = XmlModel.GetLanguage("com_cancel");

		mGoCondition =UnityHelper.GetObject(transform,"Condition");
		mGoCoolTime = UnityHelper.GetObject(transform,"CoolTime");
		mLblCoolTime = UnityHelper.GetLabel(mGoCoolTime,"Desc");
		mSprIcon = UnityHelper.GetSprite(transform,"Condition/Icon");
		mBtnStatus = UnityHelper.GetButton(transform,"Condition/Status");
		mLblCondition = UnityHelper.GetLabel(transform,"Condition/Label");
		mTweenScale = mBtnStatus.GetComponent<TweenScale>();

		mBtnControl = UnityHelper.GetButton(mGoCoolTime,"Control");
        mBtnSpeedUp = UnityHelper.GetButton(mGoCoolTime, "SpeedUp");
        mLblControl = UnityHelper.GetLabel(mBtnControl,"Label");
        EventDelegate.Add(mBtnControl.onClick, OnClickControl);
        // Control and SpeedUp share OnClickControl; SetQuickType only decides which button is
        // visible, and OnClickControl re-decides the action from mCoolTime and quick at click
        // time.
        EventDelegate.Add(mBtnSpeedUp.onClick, OnClickControl);
        EventDelegate.Add(mBtnStatus.onClick,OnClickStatus);
        // A click on the panel's root object closes it the same way as the Cancel button.
        UIEventListener.Get(gameObject).onClick = (go) => {
			OnClickClose();
		};
		mListCost = new ListCollection();
        mColdListValue = new ColdListValue();

		// Seeds type 2 first, then types 27 to 30. These are the only types CommitData can price
		// and the ones eventHandler maps to Gold, Grain, Wood, Iron and Mithral.
		UpgradeCostItemValue item =new UpgradeCostItemValue();
        item.type = 2;
		item.cost = 0;
		mListCost.Add(item);
		for(var i=0;i<4;i++)
		{
			UpgradeCostItemValue tmpitem =new UpgradeCostItemValue();
            tmpitem.type = 27 + i;
			tmpitem.cost = 0;
			mListCost.Add(tmpitem);
		}
		base.Start();
	}

    /// <summary>
    /// Runs after a speed-up, re-reading ctime for the tracked qid. It passes the new value to any
    /// open FastPopup through "UpdateFastPopup" and restarts the countdown; if no cached entry has
    /// that qid, nothing changes.
    /// </summary>
    private void OnClearTime(object data)
    {

        if (mCityModel.buildsCache != null )
        {
            if (mCityModel.buildsCache.coldlist != null)
            {
                 
                foreach (var c in mCityModel.buildsCache.coldlist)
                {
                    if (c.qid == mColdListValue.qid )
                    {
                        mCoolTime = c.ctime;
                        mGlobalModel.NotifyAnObserver("UpdateFastPopup",mCoolTime);

                        StartColdTime();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removing the handler before adding it keeps UpdateCoolTime registered once. The direct call
    /// then ticks at once, so a fresh ctime of 120 shows 119 and the buttons are refreshed straight
    /// away.
    /// </summary>
    private void StartColdTime()
    {
        if (mCoolTime > 0)
        {
            mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime, 1, -1);
        UpdateCoolTime();
    }

    /// <summary>
    /// The payload is the qid as an int. When any cached cold entry has that qid, its quick flag
    /// and the tracked copy's flag drop to 0, so SetQuickType stops offering help and above 300
    /// seconds shows SpeedUp.
    /// </summary>
    void GetSendFamilyAssistSucceed(object data)
    {
        int qid = (int)data;
        if (mCityModel.buildsCache != null)
        {
            if (mCityModel.buildsCache.coldlist != null)
            {
                foreach (var c in mCityModel.buildsCache.coldlist)
                {
                    if (c.qid == qid)
                    {
                        c.quick = 0;
                        mColdListValue.quick = 0;
                        SetQuickType(mColdListValue.quick);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Acts only while the panel is active in the hierarchy. It forwards the item id, count and buy
    /// flag from the SFastClearCD payload as a speed-queue request for the tracked qid.
    /// </summary>
    void OnFastClearCD(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        SFastClearCD fastClearCD = (SFastClearCD)obj;
        if (gameObject.activeInHierarchy)
        {
            mCityModel.RequestSpeedqueue(mColdListValue.qid, 1, fastClearCD.itemID, fastClearCD.number, fastClearCD.buyFlag, 0);
        }
    }

    /// <summary>
    /// The tracked qid is used as an XmlBuild id to find the building in the scene. Above 300
    /// seconds with quick 1 and a family it asks for assistance; from 1 to 300 it sends a
    /// speed-queue request whose last argument is 1; anything else opens FastPopup. For example,
    /// 250 seconds sends the request, while 400 with quick 0, or 0 itself, opens the popup.
    /// </summary>
    void OnClickControl()
    {
        XmlBuild build = XmlModel.Get<XmlBuild>(mColdListValue.qid);
        UIHomeBuild buildObject = HomeController.GetBuildByName(build.key);
        if (buildObject != null && buildObject.buildData != null)
        {
            if (mCoolTime > 300 && mColdListValue.quick == 1 && GlobalModel.GetUser().family_id > 0)
            {
                mFamilyModel.DoSendFamilyAssist(1, 1, buildObject.buildData.bid);
            }
            else if (mCoolTime > 0 && mCoolTime <= 300)
            {
                mCityModel.RequestSpeedqueue(buildObject.buildData.bid, 1, 0, 0, 0, 1);
            }
            else
            {

                FastPopup.Show(mCoolTime, build.name, buildObject.buildData.clv, 300, true, EFastType.Normal);
            }
        }
    }



	/// <summary>
	/// For "ON_CLICK_BIG_MAP_RESOURCE", data must be an UpgradeCostItemValue, and its type selects
	/// the resource shown in BigMapResourceUsePopup with the item's cost. Closing that popup
	/// re-runs CommitData to rebuild the panel.
	/// </summary>
	void eventHandler(string type , object data)
	{
		if(type == "ON_CLICK_BIG_MAP_RESOURCE")
		{
			UpgradeCostItemValue itemData = data as UpgradeCostItemValue;
			if(itemData.type == 27)
			{
                BigMapResourceUsePopup.Show(OpenType.Grain, null, 19, itemData.cost, 1);
			}
			else if(itemData.type == 28)
			{
                BigMapResourceUsePopup.Show(OpenType.Wood, null, 19, itemData.cost, 1);
			}
			else if(itemData.type == 29)
			{
                BigMapResourceUsePopup.Show(OpenType.Iron, null, 19, itemData.cost, 1);
			}
			else if(itemData.type == 30)
			{
                BigMapResourceUsePopup.Show(OpenType.Mithral, null, 19, itemData.cost, 1);
			}
			else if(itemData.type == 2)
			{
                BigMapResourceUsePopup.Show(OpenType.Gold , null , 19 , itemData.cost, 1);
			}
		}
		else if (type == "OnCloseBigMapResourceUse")
		{
			CommitData();
		}
	}

	/// <summary>
	/// A running countdown rejects the upgrade with a short alert. Otherwise the "check" sprite
	/// name, which CommitData writes when the prerequisite is met, decides between sending the
	/// upgrade request and an alert whose confirm button (detail 1) opens the prerequisite
	/// building's window.
	/// </summary>
	void OnClickUpgrade()
	{
		AudioManager.PlayButtonSound();
		if(mCoolTime>0)
		{
			LabelAlert.Show(XmlModel.GetLanguage("city_shengjizhong"),null,1.5F,888);
			return;
		}
		if(mBtnStatus.normalSprite == "check")
		{
			if(mHandler != null)
			{
				mHandler.Invoke("DoBuildDescUpgrade" , null);
			}
		}
		else
		{
			XmlBuild xml = XmlModel.Get<XmlBuild>(mBuildId);
			Alert.Show(string.Format(XmlModel.GetLanguage("city_jianzhudengzhibuzu"),xml.name),XmlModel.GetLanguage("com_tips"),2,null,delegate(int detail) {
				if(detail == 1)
				{
					Window.Show(xml.key);
				}
			},string.Format(XmlModel.GetLanguage("city_goto"),xml.name));
			
		}
	}


	/// <summary>
	/// Only plays the sound and notifies Handler; the owner of Handler performs the actual close.
	/// </summary>
	void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		if(mHandler != null)
		{
			mHandler.Invoke("CloseBuildDescUpgrade" , null);
		}
	}


    /// <summary>
    /// The branch order sets the result. For example, 400 seconds with quick 1 and family_id &gt; 0
    /// gives the orange help button; 0 or less hides the countdown and shows the condition; 200
    /// gives the purple free button; and 400 with quick 0 or no family shows SpeedUp. The parameter
    /// defaults to 1.
    /// </summary>
    public void SetQuickType(int quick = 1)
    {
        if (mCoolTime > 300 && quick == 1 && GlobalModel.GetUser().family_id > 0)
        {
            mLblControl.text = XmlModel.GetLanguage("city_queue_help");
            mBtnControl.normalSprite = "btn_orange";
            mBtnControl.gameObject.SetActive(true);
            mBtnSpeedUp.gameObject.SetActive(false);
        }
        else if (mCoolTime <= 0)
        {
            mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
            // Inside this branch mCoolTime is at most 0, so these two lines always hide the
            // countdown and show the condition block.
            mGoCoolTime.SetActive(mCoolTime > 0);
            mGoCondition.SetActive(mCoolTime <= 0);
        }
        else if (mCoolTime <= 300)
        {
            mLblControl.text = XmlModel.GetLanguage("city_queue_free");
            mBtnControl.normalSprite = "btn_purple";
            mBtnControl.gameObject.SetActive(true);
            mBtnSpeedUp.gameObject.SetActive(false);
        }
        else if (!(quick == 1 && GlobalModel.GetUser().family_id > 0))
        {
            mBtnControl.gameObject.SetActive(false);
            mBtnSpeedUp.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Decrements first and then formats. From 2 the first tick shows 1, and the second reaches 0,
	/// unregisters the timer and lets SetQuickType switch the panel back to the condition view.
	/// </summary>
	void UpdateCoolTime()
	{
        mCoolTime--;
		mLblCoolTime.text = XmlModel.GetLanguage("city_duilieyiman")+TimeHelper.GetStringAllHour(mCoolTime);
		if(mCoolTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
		}
        SetQuickType(mColdListValue.quick);


	}
	/// <summary>
	/// Does nothing until Data has been set, and otherwise rebuilds the cooldown state, time
	/// labels, cost list and condition from the current caches on every call.
	/// </summary>
	protected override void CommitData ()
	{

		if(mData!=null)
		{
            bool isHaveCoolTime = false;
			int count = 0;
            // The cost multiplier comes from the construction record keyed "id_level" for the
            // business level of 19000014. A value of 50 gives a factor of 0.05, so a cost of 1000
            // becomes 1050; a missing record leaves the factor at 0 and costs unchanged.
            int citydescTransportLev = mGlobalModel.GetBusinessLevel(19000014);
            float citydescTransport = 0f;
            XmlConstruction citydescFixFactor = XmlModel.Get<XmlConstruction>(19000014 + "_" + citydescTransportLev);
            if (citydescFixFactor != null)
            {
                citydescTransport = citydescFixFactor.value / 1000f;
            }
			if(mCityModel.buildsCache != null )
			{
                if (mCityModel.buildsCache.coldlist != null)
				{
					
					// Counts entries whose ctime is still running and keeps the one with the
					// largest ctime seen; the comparison also uses mCoolTime left from earlier
					// calls. With mCoolTime 0 and ctimes 100 then 300, it picks 100 and then 300.
					foreach(var c in mCityModel.buildsCache.coldlist)
					{
						if(c.ctime>0)
						{
							count++;
                            if ((mCoolTime == 0) || (mCoolTime <= c.ctime) )
							{
                                mCoolTime = c.ctime;
                                mColdListValue.ctime = c.ctime;
                                mColdListValue.quick = c.quick;
                                mColdListValue.qid = c.qid;
							}
							// The countdown starts only when the number of running timers reaches
							// maxTimeCount, and the break stops scanning there. With maxTimeCount
							// 2 and ctimes 100, 300, 50, it stops on 300 and never looks at 50.
							if(count == mCityModel.maxTimeCount)
							{
								mLblCoolTime.text = XmlModel.GetLanguage("city_duilieyiman")+TimeHelper.GetStringAllHour(mCoolTime);
								
								UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
								UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime,1,-1);
                                isHaveCoolTime = true;
								SetQuickType(mColdListValue.quick);
								break;
							}
						}
					}
				}
			}
            // When the queues are not full, the condition block shows and mCoolTime returns to 0,
            // which lets OnClickUpgrade go ahead.
            mGoCoolTime.SetActive(isHaveCoolTime);
            mGoCondition.SetActive(isHaveCoolTime == false);
            if (!isHaveCoolTime)
            {
                mCoolTime = 0;
            }
			// Zeroing first makes every resource this level does not require show a cost of 0.
			ClearCost();
			// Above Config.MaxLevel the time labels, the list's data provider and the condition
			// are left as they were.
			if (mData.level <= Config.MaxLevel)
            {
                string lvup_required = string.Empty;
				string lvup_limit    = string.Empty;
				// Each module reads its own level table to fill both time labels, lvup_required
				// and lvup_limit. An unknown module leaves both strings empty, which gives zero
				// costs and the no-requirement condition.
				switch(mData.module)
				{
					// 兵营
					case "Camp":
                        XmlBarracks data0 = XmlModel.Get<XmlBarracks>(mData.level);
						lvup_required = data0.lvup_required;
                        // The day-or-hour format is chosen by time_required alone at 86400
                        // seconds. The integer parsed from the "city_add_cd" language entry is
                        // added only to the value being formatted.
                        if (data0.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data0.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data0.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}

                        // Strength shortens the time by dividing by 1 + stength/1000. For example,
                        // 3600 seconds with stength 200 gives 3000 seconds before the added value.
                        if (Mathf.FloorToInt(data0.time_required / (1+mData.stength/1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data0.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data0.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						XmlBarracks xml0 = XmlModel.Get<XmlBarracks>(mData.level);
						if(xml0 != null)
						{
							lvup_limit = xml0.lvup_limit;
						}
						
						break;
					// 城镇中心
					case "Town":
                        XmlCastle data1 = XmlModel.Get<XmlCastle>(mData.level);
                        if (data1.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data1.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data1.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data1.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data1.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data1.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data1.lvup_required;
						XmlCastle xml1= XmlModel.Get<XmlCastle>(mData.level);
						if(xml1 != null)
						{
							lvup_limit = xml1.lvup_limit;
						}
						break;
					// 仓库
					case "Storage":
                        // This module reads the record for the next level (level + 1) instead of
                        // the current one.
                        XmlWarehouse data2 = XmlModel.Get<XmlWarehouse>(mData.level + 1);
                        if (data2.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data2.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data2.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (data2.time_required >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data2.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data2.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data2.lvup_required;
						XmlWarehouse xml2= XmlModel.Get<XmlWarehouse>(mData.level + 1);
						if(xml2 != null)
						{
							lvup_limit = xml2.lvup_limit;
						}
						break;
					// 民居
					case "House":
					case "House1":
					case "House2":
					case "House3":
                        XmlResidence data3 = XmlModel.Get<XmlResidence>(mData.level);
                        if (data3.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data3.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data3.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data3.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data3.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data3.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data3.lvup_required;
						XmlResidence xml3= XmlModel.Get<XmlResidence>(mData.level);
						if(xml3 != null)
						{
							lvup_limit = xml3.lvup_limit;
						}
						break;
					// 演武场
					case "Training":
                        XmlArena data4 = XmlModel.Get<XmlArena>(mData.level);
                        if (data4.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data4.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data4.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data4.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data4.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data4.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data4.lvup_required;
						XmlArena xml4= XmlModel.Get<XmlArena>(mData.level);
						if(xml4 != null)
						{
							lvup_limit = xml4.lvup_limit;
						}
						break;
					// 议政大厅
					case "Meeting":
                        XmlMeeting data5 = XmlModel.Get<XmlMeeting>(mData.level);
                        if (data5.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data5.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data5.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data5.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data5.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data5.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data5.lvup_required;
						XmlMeeting xml5= XmlModel.Get<XmlMeeting>(mData.level);
						if(xml5 != null)
						{
							lvup_limit = xml5.lvup_limit;
						}
						break;
					// 军机大厅
					case "WarHall":
                        XmlWarhall data6 = XmlModel.Get<XmlWarhall>(mData.level);
                        if (data6.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data6.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data6.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data6.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data6.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data6.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data6.lvup_required;
						XmlMeeting xml6= XmlModel.Get<XmlMeeting>(mData.level);
						if(xml6 != null)
						{
							lvup_limit = xml6.lvup_limit;
						}
						break;
					// 锻造坊
					case "Smithy":
                        XmlSmithy data7 = XmlModel.Get<XmlSmithy>(mData.level);
                        if (data7.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data7.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data7.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data7.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data7.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data7.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data7.lvup_required;
						XmlSmithy xml7= XmlModel.Get<XmlSmithy>(mData.level);
						if(xml7 != null)
						{
							lvup_limit = xml7.lvup_limit;
						}
						break;
					// 城墙
					case "Wall":
                        XmlWall data8 = XmlModel.Get<XmlWall>(mData.level);
                        if (data8.time_required >= 24 * 60 * 60)
						{
							mLblTime.text = TimeHelper.GetStringAllDay(data8.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
						else
						{
							mLblTime.text = TimeHelper.GetStringAllHour(data8.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
						}
                        if (Mathf.FloorToInt(data8.time_required / (1 + mData.stength / 1000f)) >= 24 * 60 * 60)
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllDay(Mathf.FloorToInt(data8.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
                        else
                        {
                            mLblTrueTime.text = TimeHelper.GetStringAllHour(Mathf.FloorToInt(data8.time_required / (1 + mData.stength / 1000f) + int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        }
						lvup_required = data8.lvup_required;
						XmlWall xml8= XmlModel.Get<XmlWall>(mData.level);
						if(xml8 != null)
						{
							lvup_limit = xml8.lvup_limit;
						}
						break;
				}
				// Entries are split on '|' and fields on ','. Field 0 is the cost type and field 2
				// the amount, which is scaled by the factor and rounded up; field 1 is not read.
				// Types not in mListCost are skipped.
				if(lvup_required != string.Empty)
				{
					string[] requireds = lvup_required.Split('|');
					foreach(string required in requireds)
					{
						string[] data = required.Split(',');
						foreach(UpgradeCostItemValue item in mListCost)
						{
							if(item.type == int.Parse(data[0]))
							{
                                item.cost = Mathf.CeilToInt(float.Parse(data[2]) * (1+citydescTransport));
								mListCost.UpdateItem(item);
								break;
							}
						}
					}
					
				}
				// A new ListCollection built from mListCost is assigned on each commit.
				mListContent.DataProvider = new ListCollection(mListCost);
				// The limit has the form "buildingId_level", where limits[0] is the required
				// building and limits[1] its minimum level.
				if(lvup_limit != string.Empty)
				{
					string[] limits = lvup_limit.Split('_');
					XmlBuild xml = XmlModel.Get<XmlBuild>(limits[0]);
					// For 22000004 the requirement is met if any of 22000004, 22000010, 22000011
					// or 22000012 reaches the level, and they are checked in that order. The label
					// still names the XmlBuild of limits[0].
					if(int.Parse(limits[0]) == 22000004)
					{
						bool isHasBaizhanyuan = false;
						var requireBuild =mCityModel.GetBuildDataById(22000004);
						if(requireBuild!=null)
						{
							if(requireBuild.clv>=int.Parse(limits[1]))
							{
								isHasBaizhanyuan = true;
							}
						}
						if(!isHasBaizhanyuan)
						{
							requireBuild = mCityModel.GetBuildDataById(22000010);
							if(requireBuild!=null)
							{
								if(requireBuild.clv>=int.Parse(limits[1]))
								{
									isHasBaizhanyuan = true;
								}
							}
						}
						if(!isHasBaizhanyuan)
						{
							requireBuild = mCityModel.GetBuildDataById(22000011);
							if(requireBuild!=null)
							{
								if(requireBuild.clv>=int.Parse(limits[1]))
								{
									isHasBaizhanyuan = true;
								}
							}
						}
						if(!isHasBaizhanyuan)
						{
							requireBuild = mCityModel.GetBuildDataById(22000012);
							if(requireBuild!=null)
							{
								if(requireBuild.clv>=int.Parse(limits[1]))
								{
									isHasBaizhanyuan = true;
								}
							}
						}
						// A met requirement shows green text and the "check" sprite, which
						// OnClickUpgrade and OnClickStatus test. It also stops the pulse and
						// resets the scale to one, so the icon does not stay at a partial scale;
						// an unmet one shows red with the "tanhao" sprite and a pulse.
						if(isHasBaizhanyuan)
						{
							mLblCondition.text = "[00ff00]"+string.Format(XmlModel.GetLanguage("city_jianzhushengjixuqiu"),xml.name,limits[1]);
							mBtnStatus.normalSprite = "check";
							mTweenScale.enabled = false;
							mBtnStatus.transform.localScale = Vector3.one;
						}
						else
						{
							mLblCondition.text = "[ff0000]"+string.Format(XmlModel.GetLanguage("city_jianzhushengjixuqiu"),xml.name,limits[1]);
							mBtnStatus.normalSprite = "tanhao";
							mTweenScale.enabled = true;
						}
					}
					else
					{
						var requireBuild =mCityModel.GetBuildDataById(int.Parse(limits[0]));
						if(requireBuild!=null && requireBuild.clv>=int.Parse(limits[1]))
						{	
							mLblCondition.text = "[00ff00]"+string.Format(XmlModel.GetLanguage("city_jianzhushengjixuqiu"),xml.name,limits[1]);
							mBtnStatus.normalSprite = "check";
							mTweenScale.enabled = false;
							mBtnStatus.transform.localScale = Vector3.one;
						}
						else
						{
							mLblCondition.text = "[ff0000]"+string.Format(XmlModel.GetLanguage("city_jianzhushengjixuqiu"),xml.name,limits[1]);
							mBtnStatus.normalSprite = "tanhao";
							mTweenScale.enabled = true;
						}
					}
					
					// The icon is taken from the required building's XmlBuild at the required
					// level.
					mBuildId = int.Parse(limits[0]);
					mSprIcon.gameObject.SetActive(true);
					mSprIcon.spriteName = xml.GetSpriteByLevel(int.Parse(limits[1]));

				}
				else
				{
					mSprIcon.gameObject.SetActive(false); 
					mLblCondition.text = "[00ff00]"+XmlModel.GetLanguage("city_wuxuqiu");
					mBtnStatus.normalSprite = "check";
				}

                // Centers each value label under its title and then shifts it 35 units left.
                // Widths are ints, so a 200-wide title and a 100-wide label give (200 - 100) / 2 -
                // 35 = 15.
                mLblTime.transform.localPosition =new Vector3((mLblTimeTitle.width - mLblTime.width) / 2 - 35, 0, 0);
                mLblTrueTime.transform.localPosition = new Vector3((mLblTrueTimeTitle.width - mLblTrueTime.width) / 2 - 35, 0, 0);
			}
		}
	}

	/// <summary>
	/// Only an unmet requirement opens the prerequisite building's window; with "check" the click
	/// is ignored.
	/// </summary>
	void OnClickStatus()
	{

		if(mBtnStatus.normalSprite == "check")
		{
			return;
		}
		XmlBuild xml = XmlModel.Get<XmlBuild>(mBuildId);
		Window.Show(xml.key);
	}

	/// <summary>
	/// Changes the existing items in place, so the later DataProvider assignment picks up the new
	/// costs.
	/// </summary>
	void ClearCost()
	{
		foreach(UpgradeCostItemValue item  in mListCost)
		{
			item.cost = 0;
		}
	}

	/// <summary>
	/// Write-only; storing the record and calling InvalidNow is how a caller asks for a rebuild.
	/// </summary>
	public BuildInfoData Data
	{
		set{
			mData = value;
			InvalidNow();
		}
	}

	public TypeEventHandler Handler
	{
		get{ return mHandler; }
		set{mHandler = value;}
	}

	/// <summary>
	/// Every "UpdateResource" notification rebuilds the panel, whether or not it is visible.
	/// </summary>
	void OnUpdateUser(object data)
	{
		CommitData();
	}

	/// <summary>
	/// Unregisters the timer and all four observers. The null checks cover the case where Start
	/// never ran.
	/// </summary>
	void OnDestroy()
	{

		UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
		if(mGlobalModel!=null)
		{
			mGlobalModel.RemoveObserver("UpdateResource",OnUpdateUser);
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
		}
		if(mCityModel!=null)
		{
			mCityModel.RemoveObserver("Speedqueue",OnClearTime);
		}
        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);
        }
	}
}
