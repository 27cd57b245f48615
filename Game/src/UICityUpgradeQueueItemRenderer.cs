/*
 * Shows one slot of the city upgrade queue. Start wires up the widgets and clicks, and CommitData
 * fills the slot from an UpgradeColdListValue in mData, or shows an empty or locked slot when
 * there is none. For a running item, CommitData registers UpdateTime as a one-second timer on
 * UpdateManager and works out the full duration mMax per build type from config tables and
 * CityModel speed bonuses. It then lets SetQuickType choose between the help, free and speed-up
 * buttons. Each tick counts mTime down, writes it back into ctime and moves the progress bar, and
 * when mTime reaches zero the timer is removed and Data is cleared.
 */
using System;
using UnityEngine;

public class UICityUpgradeQueueItemRenderer : UIItemRenderer
{
    public int Index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    public int Btype
    {
        get
        {
            return mBtype;
        }
        set
        {
            mBtype = value;
        }
    }

    /// <summary>
    /// Level and name of the queued item, taken from its config row in CommitData and reset to 0
    /// and empty for an empty slot.
    /// </summary>
    public int SpeedUpLevel
    {
        get
        {
            return mSpeedUpLevel;
        }
    }

    public string SpeedUpName
    {
        get
        {
            return mSpeedUpName;
        }
    }

    private UIButton mBtnControl;
    private UIButton mBtnSpeedUp;
    private UILabel mLblControl;
    /// <summary>
    /// Remaining seconds of the current item. CommitData starts it at ctime - 1 and UpdateTime
    /// lowers it by one on each tick.
    /// </summary>
    private int mTime;
    private UIProgressBar mProgressBar;
    private UILabel mLblTips;
    private UILabel mLblTime;
    private UILabel mLblName;
    private UISprite mIcon;
    private int mIndex;
    /// <summary>
    /// Set only through the Btype setter and never from the data. OnClickGo reports this value, not
    /// data.btype.
    /// </summary>
    private int mBtype = 1;
    private CityModel mCityModel;
    /// <summary>
    /// Full duration in seconds of the current item, used as the progress denominator. It keeps its
    /// previous value if no config row matches.
    /// </summary>
    private int mMax;
    private int mSpeedUpLevel;
    private string mSpeedUpName = string.Empty;
    private UISprite mSprLock;
    private UISprite mSprProgressBar;

    protected override void Start()
    {
        mCityModel = ModelManager.GetModel<CityModel>();
        mBtnControl = UnityHelper.GetButton(transform, "Control");
        EventDelegate.Add(mBtnControl.onClick, OnClickControl);

        mBtnSpeedUp = UnityHelper.GetButton(transform, "SpeedUp");
        // Both buttons raise the same "OnClickControl" event with mData, so help, free and
        // speed-up are not told apart here.
        EventDelegate.Add(mBtnSpeedUp.onClick, OnClickControl);
        mLblControl = UnityHelper.GetLabel(mBtnControl.transform, "Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mSprProgressBar = UnityHelper.GetSprite(mProgressBar.transform, "Foreground");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");
        mLblTime = UnityHelper.GetLabel(transform, "Timer");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mSprLock = UnityHelper.GetSprite(transform, "Lock");
        // Clicking the slot itself raises "OnJumpToModule" only while no countdown is running
        // (mTime <= 0).
        UIEventListener.Get(gameObject).onClick = OnClickGo;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            UpgradeColdListValue data = mData as UpgradeColdListValue;
            // The first second is taken off at once, so for example ctime 1 gives 0 and the slot
            // is cleared right away, while ctime 120 gives 119 and the timer starts.
            mTime = data.ctime - 1;
            if (mTime > 0)
            {
                // Removing before adding keeps a single registration of UpdateTime when CommitData
                // runs again on the same renderer.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1); //每秒钟
            }
            else
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                mLblTime.text = string.Empty;
                // A finished item clears the renderer's data and skips the name, button and icon
                // layout.
                Data = null;
                return;
            }
            // mTime must already be set here, because SetQuickType picks the buttons from it.
            SetQuickType(data.quick);
            mLblTips.gameObject.SetActive(false);
            // The name comes from the row for the current level and the duration from the row for
            // the previous level, for example qid 100 at lv 5 gives "100_5" and "100_4".
            string key = data.qid + "_" + data.lv;
            string key2 = data.qid + "_" + (data.lv - 1);
            if (data.btype == 1)
            {
                // The speed bonus sums every num in the matching mapStrength list: bt for btype 1,
                // pc for btype 2 and kt for btype 3. It stays 0 when the list is missing.
                int speed = 0;
                if (mCityModel.mapStrength != null)
                {
                    TownAllTechSpeedValue[] vs = mCityModel.mapStrength.bt;
                    if (vs != null)
                    {
                        foreach (TownAllTechSpeedValue v in vs)
                        {
                            speed += v.num;
                        }
                    }
                }


                XmlBuild xml = XmlModel.Get<XmlBuild>(data.qid);
                if (xml != null)
                {
                    mLblName.text = "Lv." + data.lv + " " + xml.name;
                    mSpeedUpName = xml.name;
                    mSpeedUpLevel = data.lv;
                    mMax = mCityModel.GetBuildMaxTime(data.qid, data.lv - 1, speed);
                }
            }
            else if (data.btype == 2)
            {
                int speed = 0;
                if (mCityModel.mapStrength != null)
                {
                    TownAllTechSpeedValue[] vs = mCityModel.mapStrength.pc;
                    if (vs != null)
                    {
                        foreach (TownAllTechSpeedValue v in vs)
                        {
                            speed += v.num;
                        }
                    }
                }

                // This qid reads its rows from the XmlCenter table, and all other btype 2 items
                // read from XmlProductionCenter.
                if (data.qid == 19000201)
                {
                    XmlCenter xmlCur = XmlModel.Get<XmlCenter>(key);
                    if (xmlCur != null)
                    {
                        mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlCenter xmlPrevious = XmlModel.Get<XmlCenter>(key2);
                    if (xmlPrevious != null)
                    {
                        // The speed is per mille, for example time_required 3600 with speed 200
                        // gives ceil(3600 / 1.2) = 3000 seconds.
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }
                }
                else
                {
                    XmlProductionCenter xmlCur = XmlModel.Get<XmlProductionCenter>(key);
                    if (xmlCur != null)
                    {
                        mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlProductionCenter xmlPrevious = XmlModel.Get<XmlProductionCenter>(key2);
                    if (xmlPrevious != null)
                    {
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }
                }
            }
            else if (data.btype == 3)
            {
                int speed = 0;
                if (mCityModel.mapStrength != null)
                {
                    TownAllTechSpeedValue[] vs = mCityModel.mapStrength.kt;
                    if (vs != null)
                    {
                        foreach (TownAllTechSpeedValue v in vs)
                        {
                            speed += v.num;
                        }
                    }
                }

                // stype only picks the config table, and all four tables use the same name and
                // duration rules.
                if (data.stype == 1)
                {
                    XmlConstruction xmlCur = XmlModel.Get<XmlConstruction>(key);
                    if (xmlCur != null)
                    {
                        mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlConstruction xmlPrevious = XmlModel.Get<XmlConstruction>(key2);
                    if (xmlPrevious != null)
                    {
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }

                }
                else if (data.stype == 2)
                {
                    XmlTechnology xmlCur = XmlModel.Get<XmlTechnology>(key);
                    if (xmlCur != null)
                    {
                        mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlTechnology xmlPrevious = XmlModel.Get<XmlTechnology>(key2);
                    if (xmlPrevious != null)
                    {
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }
                }
                else if (data.stype == 3)
                {
                    XmlUpdateFormation xmlCur = XmlModel.Get<XmlUpdateFormation>(key);
                    if (xmlCur != null)
                    {
                        mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlUpdateFormation xmlPrevious = XmlModel.Get<XmlUpdateFormation>(key2);
                    if (xmlPrevious != null)
                    {
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }

                }
                else if (data.stype == 4)
                {
                    XmlWorldSoldier xmlCur = XmlModel.Get<XmlWorldSoldier>(key);
                    if (xmlCur != null)
                    {
                        // Rows with this technology_id show the name without the "Lv." prefix.
                        if (xmlCur.technology_id == 19000035)
                        {
                            mLblName.text = xmlCur.name;
                        }
                        else
                        {
                            mLblName.text = "Lv." + data.lv + " " + xmlCur.name;
                        }

                        mSpeedUpName = xmlCur.name;
                        mSpeedUpLevel = data.lv;
                    }
                    XmlWorldSoldier xmlPrevious = XmlModel.Get<XmlWorldSoldier>(key2);
                    if (xmlPrevious != null)
                    {
                        mMax = Mathf.CeilToInt(xmlPrevious.time_required / (1 + (float)speed / 1000));
                    }
                }
            }
            else if (data.btype == 4)
            {
                // Training rows are found by qid alone, and the duration has no speed bonus, for
                // example teainning_cd 30 with num 10 gives 300 seconds.
                XmlSTrain xmlCur = XmlModel.Get<XmlSTrain>(data.qid);
                if (xmlCur != null)
                {
                    mLblName.text = "Lv." + xmlCur.s_lv + " " + XmlModel.GetLanguage("city_queue_soldier_type_" + xmlCur.s_type);
                    mSpeedUpName = XmlModel.GetLanguage("city_queue_soldier_type_" + xmlCur.s_type);
                    mSpeedUpLevel = xmlCur.s_lv;
                    mMax = xmlCur.teainning_cd * data.num;
                }
            }
            // The icon sprite follows the build type, for example btype 3 gives "type_3".
            mIcon.spriteName = "type_" + data.btype;
            mIcon.gameObject.SetActive(true);
        }
        else
        {
            mTime = 0;
            mLblTime.text = string.Empty;
            mLblTips.gameObject.SetActive(true);
            // Only slot index 2 can show as locked, and only when it is above nowTimeCount. In
            // that case the tip moves right to make room for the lock sprite.
            if (mIndex == 2 && mIndex > mCityModel.nowTimeCount)
            {
                mSprLock.gameObject.SetActive(true);
                mLblTips.transform.localPosition = new Vector3(10, 0, 0);
                mLblTips.text = XmlModel.GetLanguage("city_queue_empty_type_0");
            }
            else
            {
                mSprLock.gameObject.SetActive(false);
                mLblTips.transform.localPosition = Vector3.zero;
                // Empty-slot tips are keyed by slot index, for example index 1 uses
                // "city_queue_empty_type_1".
                mLblTips.text = XmlModel.GetLanguage("city_queue_empty_type_" + mIndex);
            }
            mBtnControl.gameObject.SetActive(false);
            mBtnSpeedUp.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);

            mLblName.text = string.Empty;
            mIcon.gameObject.SetActive(false);
            mSpeedUpLevel = 0;
            mSpeedUpName = string.Empty;
            mProgressBar.value = 0;
            mSprProgressBar.gameObject.SetActive(false);
        }
    }

    private void UpdateTime()
    {
        // Once the countdown is over, the timer is removed and the data cleared, so no further
        // ticks arrive.
        if (mTime <= 0)
        {
            mSprProgressBar.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            Data = null;
        }
        else
        {
            mTime--;
            mLblTips.gameObject.SetActive(false);
            mLblTime.text = GetStringAllHour(mTime);
            mSprProgressBar.gameObject.SetActive(true);
            // The target fill is the elapsed fraction, for example mMax 3000 and mTime 1500 give
            // 0.5.
            UITweenBar.Begin(mProgressBar, (float)(mMax - mTime) / mMax, 1f, 0, null);
        }
        if (mData != null)
        {
            // The buttons are checked again every tick so they switch as mTime crosses 300. ctime
            // gets the remaining seconds so the data object carries the current countdown.
            SetQuickType((mData as UpgradeColdListValue).quick);
            (mData as UpgradeColdListValue).ctime = mTime;
        }
    }

    private void OnDestroy()
    {
        if (mCityModel != null)
        {
            mCityModel = null;
        }
        // Removing the handler stops UpdateManager from calling into a destroyed renderer.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    private void OnClickControl()
    {
        if (eventHandler != null)
        {
            eventHandler("OnClickControl", mData);
        }
    }

    private void OnClickGo(GameObject go = null)
    {
        if (eventHandler != null && mTime <= 0)
        {
            eventHandler("OnJumpToModule", mBtype);
        }
    }

    /// <summary>
    /// Writes quick into the data, then checks in order. Over 300 seconds left with quick 1 and a
    /// family shows help, for example mTime 600. Otherwise a non-training item with 300 or fewer
    /// seconds shows free. Otherwise quick other than 1 or no family shows speed-up. In the last
    /// case, quick 1 with a family for a training item, only mTime &lt;= 0 clears the data. mData
    /// must be an UpgradeColdListValue.
    /// </summary>
    public void SetQuickType(int quick = 1)
    {
        (mData as UpgradeColdListValue).quick = quick;
        if (mTime > 300 && quick == 1 && GlobalModel.GetUser().family_id > 0)
        {
            mLblControl.text = XmlModel.GetLanguage("city_queue_help");
            mBtnControl.normalSprite = "btn_orange";
            mBtnControl.gameObject.SetActive(true);
            mBtnSpeedUp.gameObject.SetActive(false);
        }
        else if ((mData as UpgradeColdListValue).btype != 4 && mTime <= 300)
        {
            mLblControl.text = XmlModel.GetLanguage("city_queue_free");
            mBtnControl.normalSprite = "btn_purple";
            mBtnControl.gameObject.SetActive(true);
            mBtnSpeedUp.gameObject.SetActive(false);
        }
        else if (quick != 1 || GlobalModel.GetUser().family_id <= 0)
        {
            mBtnControl.gameObject.SetActive(false);
            mBtnSpeedUp.gameObject.SetActive(true);
        }
        else if (mTime <= 0)
        {
            Data = null;
        }
    }

    /// <summary>
    /// From 24 hours up, only whole days are shown, for example 90000 gives "1d". Below that the
    /// format is HH:MM:SS, for example 3725 gives "01:02:05".
    /// </summary>
    public string GetStringAllHour(int second)
    {
        if (second / 3600 >= 24)
        {
            return (second / 3600 / 24) + "d";
        }
        return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, (second % 3600) / 60,
    (second % 3600) % 60);
    }
}
