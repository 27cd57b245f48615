/*
 * Shows the wall's durability, its repair progress and the countdown until a free city move. Start
 * resolves widgets, subscribes to WallModel notifications and the global FastClearCD event, sets
 * up the move tip and requests wall info. The fetch-success notification marks the view dirty so
 * CommitData draws durability and picks the intact or repair panel; repair-progress notifications
 * update bar and timer directly, and a finished repair triggers another redraw. A speed-up goes
 * out through FastPopup, comes back as FastClearCD, becomes a speed-repair request, and its
 * success refreshes the repair display and forwards the remaining time to the popup.
 */
using System;
using UnityEngine;

public class WallStateViewController : Controller {

    private UILabel mWallNum;

    private UIProgressBar mDurabilityBar;
    private UILabel mDurabilityLabel;
    private UILabel mWallLevel;
    private UIButton mDesc;

    private UILabel mIntactLabel;
    private GameObject mRepair;
    private UISlider mRepairTime;
    private UILabel mRepairTimeLabel;
    private UIButton mFastConfirm;
    private UILabel mFastConfirmLabel;
    private UILabel mDamageLabel;

    private UILabel mMoveTips;
    private GameObject mItemLocker;
    private UIButton mMoveUse;

    private GlobalModel mGlobalModel;
    private WallModel mWallModel;
    
    /// <summary>
    /// Seconds left until the free move becomes available, counted down once per second by
    /// UpdateTime.
    /// </summary>
    private long mLessTime;
    /// <summary>
    /// Accumulates frame time so UpdateTime runs once per whole second.
    /// </summary>
    private float mDeltaTime;

    override protected void Start()
	{
        base.Start();
        mGlobalModel = GlobalModel.GetInstance();
        mWallModel = ModelManager.GetModel<WallModel>();

        InitView();
        InitEvent();
        InitData();
    }

    private void InitView()
    {
        mWallNum = UnityHelper.GetLabel(transform, "Desc");
        mDurabilityBar = UnityHelper.Get<UIProgressBar>(transform, "Durability/DurabilityBar");
        mDurabilityLabel = UnityHelper.GetLabel(transform, "Durability/DurabilityBar/Label");
        mWallLevel = UnityHelper.GetLabel(transform, "Durability/LevelLabel");
        mDesc = UnityHelper.GetButton(transform, "Durability/Desc");

        mIntactLabel = UnityHelper.GetLabel(transform, "WallDesc/IntactLabel");
        mRepair = UnityHelper.GetObject(transform, "WallDesc/Repair");
        mRepairTime = UnityHelper.Get<UISlider>(mRepair, "RepairTime");
        mRepairTimeLabel = UnityHelper.GetLabel(mRepair, "Label");
        mFastConfirm = UnityHelper.GetButton(mRepair, "FastConfirm");
        mFastConfirmLabel = UnityHelper.GetLabel(mRepair, "FastConfirm/Label");
        mDamageLabel = UnityHelper.GetLabel(mRepair, "DamageLabel");

        GameObject moveTips = UnityHelper.GetObject(transform, "WallDesc/MoveTips");
        mMoveTips = UnityHelper.GetLabel(moveTips, "Label");
        mItemLocker = UnityHelper.GetObject(moveTips, "ItemItemRender/Locker");
        mMoveUse = UnityHelper.GetButton(moveTips, "Use");
        UnityHelper.GetLabel(mMoveUse, "Label").text = XmlModel.GetLanguage("com_use");
        UIButton moveQuest = UnityHelper.GetButton(moveTips, "Quest");
        EventDelegate.Add(mMoveUse.onClick, OnClickUseMove);
        EventDelegate.Add(moveQuest.onClick, OnClickQuestMove);
    }

    private void InitEvent()
    {
        if (mWallModel != null)
        {
            mWallModel.AddObserver("Get_Wall_Defend_List_Succ", OnInitWallDefendListData);
            mWallModel.AddObserver("Update_Wall_Repair_Data", OnUpdateWallRepairData);
            mWallModel.AddObserver("Wall_Speed_Repari_Succ", OnSpeedRepairWallData);

            // The global observer is registered only when the wall model exists, matching the
            // guarded removal in OnDestroy.
            mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
        }

        EventDelegate.Add(mFastConfirm.onClick, OnFastRepair);
        EventDelegate.Add(mDesc.onClick, OnDesc);
    }

    private void InitData()
    {
        mWallNum.text = XmlModel.GetLanguage("wall_walldesc");
        mIntactLabel.text = XmlModel.GetLanguage("wall_intact");

        mFastConfirmLabel.text = XmlModel.GetLanguage("wall_fastconfirm");
        mDamageLabel.text = XmlModel.GetLanguage("wall_damage");

        // When a free move is already available the tip shows the free text with the use button,
        // and Update is disabled because there is no countdown.
        if (GlobalModel.GetUser().is_free == 1)
        {
            Vector3 v = mMoveTips.transform.localPosition;
            v.x = -35;
            mMoveTips.transform.localPosition = v;
            mMoveTips.text = XmlModel.GetLanguage("wall_move_free");
            mItemLocker.SetActive(false);
            mMoveUse.gameObject.SetActive(true);
            enabled = false;
        }
        else
        {
            Vector3 v = mMoveTips.transform.localPosition;
            v.x = 15;
            mMoveTips.transform.localPosition = v;

            mItemLocker.SetActive(true);
            mMoveUse.gameObject.SetActive(false);

            DateTime now = TimeHelper.GetServerTime();
            // The countdown targets 23:59:59 of the current server day. Example: at 23:00:00
            // mLessTime is 3599.
            DateTime lessDay = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
            mLessTime = TimeHelper.ConvertDateTimeInt(lessDay) - TimeHelper.ConvertDateTimeInt(now);
            UpdateTime();
            // Enabling the component lets Update drive the countdown.
            enabled = true;
        }

        mWallModel.ResquetGetWallInfo(0);     
    }

    void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1)
        {
            // Subtracting 1 instead of resetting keeps the leftover fraction, so the tick rate
            // does not drift with frame timing.
            mDeltaTime -= 1;
            UpdateTime();
        }
    }

    private void UpdateTime()
    {
        // The label shows the value before the decrement; when the decrement reaches 0 the label
        // switches straight to the free text, Update stops and the user is marked as having a free
        // move.
        mMoveTips.text = XmlModel.GetLanguage("wall_move_time") + TimeHelper.GetString((int)mLessTime);
        mLessTime--;
        if (mLessTime == 0)
        {
            enabled = false;
            mMoveTips.text = XmlModel.GetLanguage("wall_move_free");
            GlobalModel.GetUser().is_free = 1;
        }
    }

    private void OnInitWallDefendListData(object data = null)
    {
        // Redraws only once wall info exists, because CommitData reads it.
        if (mWallModel.mWallDataInfoVO != null)
        {
            InvalidNow();
        }
    }

    private void OnUpdateWallRepairData(object data = null)
    {
        CityModel model = ModelManager.GetModel<CityModel>();
        BuildingValue _buildingValue = model.GetBuildDataById(model.openBuildID);
        XmlWall _xmlConfig = XmlModel.Get<XmlWall>(_buildingValue.clv);

        mDurabilityLabel.text = ((int)mWallModel.durability).ToString() + "/" + _xmlConfig.wall_durable.ToString();
        mDurabilityBar.value = (float)mWallModel.mWallDataInfoVO.durability / (float)_xmlConfig.wall_durable;

        // The bar shows the elapsed fraction of the repair. Example: an upper bound of 600 s with
        // 150 s left gives (600 - 150) / 600 = 0.75.
        mRepairTime.value = ((float)mWallModel.mRepairTimeUpper - (float)mWallModel.mRepairTime) / (float)mWallModel.mRepairTimeUpper;
        mRepairTimeLabel.text = TimeHelper.GetStringAllHour(mWallModel.mRepairTime);
		
        // Once the repair time runs out, the full redraw picks between the intact and repair
        // panels again.
        if (mWallModel.mRepairTime <= 0)
        {
            OnInitWallDefendListData();
        }
    }

    private void OnSpeedRepairWallData(object data = null)
    {
        OnUpdateWallRepairData();

        // Passes the new remaining time to an open speed-up popup.
        mGlobalModel.NotifyAnObserver("UpdateFastPopup", mWallModel.mRepairTime);
    }

    private void OnFastRepair()
    {
        AudioManager.PlayButtonSound();
        CityModel model = ModelManager.GetModel<CityModel>();
        BuildingValue _buildingValue = model.GetBuildDataById(model.openBuildID);
        XmlBuild _xmlTmplate = XmlModel.Get<XmlBuild>(model.openBuildID);

        // The popup gets the remaining repair time and the name and level of the open building.
        FastPopup.Show(mWallModel.mRepairTime, _xmlTmplate.name, _buildingValue.clv, int.MinValue, true, EFastType.Normal);
    }

    private void OnFastClearCD(object obj)
    {
        // FastClearCD is a global event; only a view that is active in the hierarchy turns it into
        // a speed-repair request.
        if (!gameObject.activeInHierarchy)
            return;

        SFastClearCD conf = (SFastClearCD)obj;
        mWallModel.ResquetSpeedWallRepair(conf.itemID, conf.number, conf.buyFlag);
    }

    private void OnDesc()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("wall_walldesclabel"), XmlModel.GetLanguage("com_shuoming"));
    }

    private void OnClickUseMove()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("BigMap");
    }

    private void OnClickQuestMove()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("wall_move_desc"), XmlModel.GetLanguage("com_shuoming"));
    }

    override protected void CommitData()
    {
        if (mWallModel.mWallDataInfoVO != null)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            BuildingValue _buildingValue = model.GetBuildDataById(model.openBuildID);
            XmlWall _xmlConfig = XmlModel.Get<XmlWall>(_buildingValue.clv);

            mWallLevel.text = _buildingValue.clv.ToString();
            mDurabilityLabel.text = mWallModel.mWallDataInfoVO.durability.ToString() + "/" + _xmlConfig.wall_durable.ToString();
            mDurabilityBar.value = (float)mWallModel.mWallDataInfoVO.durability / (float)_xmlConfig.wall_durable;

            // Any durability below the configured maximum shows the repair panel; full durability
            // shows the intact label.
            if (mWallModel.mWallDataInfoVO.durability < _xmlConfig.wall_durable)
            {
                mIntactLabel.gameObject.SetActive(false);
                mRepair.SetActive(true);
            }
            else 
            {
                mIntactLabel.gameObject.SetActive(true);
                mRepair.SetActive(false);
            }
        }
    }

    override protected void OnDestroy()
    {
        if (mWallModel != null)
        {
            mWallModel.Clear();
            mWallModel.RemoveObserver("Get_Wall_Defend_List_Succ", OnInitWallDefendListData);
            mWallModel.RemoveObserver("Update_Wall_Repair_Data", OnUpdateWallRepairData);
            mWallModel.RemoveObserver("Wall_Speed_Repari_Succ", OnSpeedRepairWallData);
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }
    }
}
