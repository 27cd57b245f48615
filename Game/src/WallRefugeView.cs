/*
 * Lets the player shelter soldiers from their army for a chosen duration and later recall them.
 * Start resolves widgets, hooks events, creates one selection row per soldier type the player
 * owns, and asks WallModel for the current shelter state. Both the state fetch and the set-shelter
 * success run OnGetRefugeSoliderInfo, which sets type to 1 (nothing sheltered, selection panels)
 * or 2 (soldiers sheltered, shelter panel) and marks the view dirty; CommitData then redraws that
 * state. Row edits, fast select and fast clear keep the running total mCurrentSolider within
 * mMaxSoldier, and confirm or recall sends soldiers as "id:count" pairs joined by "|".
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WallRefugeView : Controller
{
	private GameObject mInfoView;
	private UILabel mSoldierDen;
	private UILabel mSoldierNum;
	private UIButton mFastSelect;
	private UIButton mFastClear;
	private UIButton mConfirm;
	private UIButton mDesc;

	private UIToggle mRefugeTime1;
	private UIToggle mRefugeTime2;
	private UIToggle mRefugeTime3;

	private GameObject mSoldierSelectView;
	private GameObject mScrollView;
	private UIListContent mListContent;

	private GameObject mRefugeView;
	private UILabel mRefugeNum;
	private UIButton mCallBack;

	private UIListLayoutTiled mRefugeListContent;

	private UIProgressBar mTimeBar;
	private UILabel mTimeLabel;

    /// <summary>
    /// Full shelter durations in seconds for time types 1, 2 and 3 (1, 4 and 12 hours), indexed by
    /// type minus one.
    /// </summary>
    private float[] timeList = { 3600, (4 * 3600), (12 * 3600) };
    private UILabel mNoArmyLabel;

	private int mCitySoldier;
	/// <summary>
	/// Shelter capacity taken from the wall config of the open building, set by UpdateInfo; row
	/// edits and fast select clamp the selection to it.
	/// </summary>
	private int mMaxSoldier;
	private int mAdditionSoldier;
	/// <summary>
	/// Sum of the row values currently selected.
	/// </summary>
	private int mCurrentSolider;

	private List<UIWallRefugeSoilderRender> mListRender;
	private List<BigMapHeroValue> mListSelectHeroes;
	private UIWallExpeditionSelectHero mSelectHero;
	private WallFriendDetailPopup mDetailPopup;

	private BigMapModel mBigMapModel;
	private WallModel mWallModel;

	private bool isOnChangeInit = false;

	/// <summary>
	/// 1 shows the selection panels, 2 the sheltered-soldier panel; chosen in
	/// OnGetRefugeSoliderInfo.
	/// </summary>
	private int type;
	/// <summary>
	/// Time type picked by the toggles; it stays 0 until one is switched on, and DoExpedtion sends
	/// nothing while it is 0.
	/// </summary>
	private int curTimetype;

	/// <summary>
	/// Built in CommitData for the sheltered state and read by OnCallBack to name the soldiers to
	/// recall.
	/// </summary>
	private ListCollection mRefugeSoliderCollection;

	override protected void Start()
	{
		base.Start();
		mWallModel = ModelManager.GetModel<WallModel>();
	
		InitView();
		InitEvent();
		// InitData runs last because it fills labels and rows through references resolved in
		// InitView and ends with the request whose answer the InitEvent observers handle.
		InitData();
	}

	private void InitView()
	{
		mInfoView = UnityHelper.GetObject(transform, "InfoView");
		mSoldierSelectView = UnityHelper.GetObject(transform, "SoldierSelectView");

		mSoldierNum = UnityHelper.GetLabel(mInfoView, "Solider/SoldierNum");
        mNoArmyLabel = UnityHelper.GetLabel(mSoldierSelectView, "Label");
		mFastSelect = UnityHelper.GetButton(mInfoView, "FastSelect");
		mFastClear = UnityHelper.GetButton(mInfoView, "FastClear");
		mConfirm = UnityHelper.GetButton(mInfoView, "Confirm");
		mDesc = UnityHelper.GetButton(mInfoView, "Desc");

		mRefugeTime1 = UnityHelper.Get<UIToggle>(mInfoView, "RefugeTime1");
        mRefugeTime2 = UnityHelper.Get<UIToggle>(mInfoView, "RefugeTime2");
        mRefugeTime3 = UnityHelper.Get<UIToggle>(mInfoView, "RefugeTime3");
		mRefugeView = UnityHelper.GetObject(transform, "RefugeView");
		mRefugeNum = UnityHelper.GetLabel(mRefugeView, "Bg/RefugeNum");
		mCallBack = UnityHelper.GetButton(mRefugeView, "Bg/Callback");

		mRefugeListContent = UnityHelper.GetObject(mRefugeView, "ScrollView/ListContent").
			GetComponent<UIListLayoutTiled>();
        mRefugeListContent.ItemRenderer = AssetManager.LoadAtModule("WallRefugeSoldierItemRenderer", "Wall");

        mTimeBar = UnityHelper.Get<UIProgressBar>(mRefugeView, "Bg/TimeBar");
        mTimeLabel = UnityHelper.GetLabel(mRefugeView, "Bg/TimeBar/Label");
	}

	private void InitEvent()
	{
		if (mWallModel != null)
		{
			mWallModel.AddObserver("Wall_Refuge_Solider_Info_Succ", OnGetRefugeSoliderInfo);
			mWallModel.AddObserver("Set_Refuge_Solider_Succ", OnGetRefugeSoliderInfo);

            mWallModel.AddObserver("Update_Wall_Refue_Time", OnUpdateWallRefugeTime);
		}

		EventDelegate.Add(mFastSelect.onClick, OnFastSelect);
		EventDelegate.Add(mFastClear.onClick, OnFastClear);
		EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(mDesc.onClick, OnDesc);
		EventDelegate.Add(mCallBack.onClick, OnCallBack);
		EventDelegate.Add(mRefugeTime1.onChange, OnTabTime1);
        EventDelegate.Add(mRefugeTime2.onChange, OnTabTime2);
        EventDelegate.Add(mRefugeTime3.onChange, OnTabTime3);
	}

	private void InitData()
	{
        UnityHelper.GetLabel(mInfoView, "Solider/SoldierDen").text = XmlModel.GetLanguage("wall_refugemaxlabel");
		UnityHelper.GetLabel(mInfoView, "FastSelect/Label").text = XmlModel.GetLanguage("wall_refugequickmax");
		UnityHelper.GetLabel(mInfoView, "FastClear/Label").text = XmlModel.GetLanguage("wall_refugequickclean");
		UnityHelper.GetLabel(mInfoView, "Confirm/Label").text = XmlModel.GetLanguage("com_confirm");
		UnityHelper.GetLabel(mInfoView, "RefugeTime1/Label").text = XmlModel.GetLanguage("wall_refugetime1");
        UnityHelper.GetLabel(mInfoView, "RefugeTime2/Label").text = XmlModel.GetLanguage("wall_refugetime2");
        UnityHelper.GetLabel(mInfoView, "RefugeTime3/Label").text = XmlModel.GetLanguage("wall_refugetime3");
		UnityHelper.GetLabel(mRefugeView, "Bg/Callback/Label").text = XmlModel.GetLanguage("wall_refugecallback");
        mNoArmyLabel.text = XmlModel.GetLanguage("wall_refugenoarmylabel");

		mListRender = new List<UIWallRefugeSoilderRender>();
		UIGrid infoGrid = UnityHelper.Get<UIGrid>(transform, "SoldierSelectView/ScrollView/Grid");
        GameObject soilderRender = AssetManager.LoadAtModule("WallRefugeSoilderRender", "Wall");
		ArenaOpenSoldierValue mSoliderValue = GlobalModel.GetInstance().ArmyValue;
		List<ArenaSoldierValue> _data = new List<ArenaSoldierValue>();
		// Only soldier types with a positive count get a row.
		for (int i = 0; i < mSoliderValue.soldierList.Length; i++)
		{
			if (mSoliderValue.soldierList[i].num > 0)
			{
				_data.Add(mSoliderValue.soldierList[i]);
			}
		}
		// Starts at the current row count so only missing rows are instantiated; rows beyond the
		// data are hidden by the next loop.
		for (int i = mListRender.Count; i < _data.Count; i++)
		{
			GameObject _obj = NGUITools.AddChild(infoGrid.gameObject, soilderRender);
			UIWallRefugeSoilderRender _render = _obj.GetComponent<UIWallRefugeSoilderRender>();
			_render.eventHandler = OnChangeSoldier;
			mListRender.Add(_render);
		}
		for (int i = 0; i < mListRender.Count; i++)
		{
			mListRender[i].gameObject.SetActive(i < _data.Count);

			if (i < _data.Count)
			{
				mListRender[i].Data = _data[i];
			}
		}

		if (_data.Count <= 0)
		{
			mNoArmyLabel.gameObject.SetActive(true);
		}
		else
		{
			mNoArmyLabel.gameObject.SetActive(false);
		}	

		mBigMapModel = ModelManager.GetModel<BigMapModel>();

		// The answer arrives through the observers and decides which panel is shown.
		mWallModel.ResquetGetRefugeInfo();
	}

	private void OnGetRefugeSoliderInfo(object data)
	{
		if (mWallModel.mRefugeListVO == null)  
		{
			type = 1;
			mRefugeView.SetActive(false);
			mInfoView.SetActive(true);
			mSoldierSelectView.SetActive(true);
		}
		else 
		{
			type = 2;
			mInfoView.SetActive(false);
			mSoldierSelectView.SetActive(false);
			mRefugeView.SetActive(true);
		}

		InvalidNow();
	}

	private void OnChangeSoldier(string type, object data)
	{
		UIWallRefugeSoilderRender _render = data as UIWallRefugeSoilderRender;
		mCurrentSolider = 0;
		int _newValue = _render.Value;
		// Sums every other row's positive value, then clamps this row to the remaining capacity.
		// Example: capacity 1000, other rows 700, this row set to 500: the room is 300, so the row
		// is reset to 300 and the total becomes 1000.
		for (int i = 0; i < mListRender.Count; i++)
		{
			if (mListRender[i] != _render && mListRender[i].Value > 0)
			{
				mCurrentSolider = mCurrentSolider + mListRender[i].Value;
			}
		}
		int _diff = mMaxSoldier - mCurrentSolider;
        if (_newValue > _diff)
        {
            // The max with 0 keeps the row from going negative if the other rows already reach or
            // exceed capacity.
            _newValue = Mathf.Max(0, _diff);
            _render.Value = _newValue;
        }
        mCurrentSolider = mCurrentSolider + _newValue;
		UpdateInfo();
	}

    private void OnUpdateWallRefugeTime(object data)
    {
        // Refreshes only the countdown text and bar; CommitData sets the same widgets on a full
        // redraw.
        if (mWallModel.mRefugeTime > 0)
        {
            mTimeLabel.text = XmlModel.GetLanguage("wall_refugetimelabel") + TimeHelper.GetStringAllHour(mWallModel.mRefugeTime);

            if (mWallModel.mRefugeTimetype > 0)
            {
                // The bar shows the elapsed fraction of the full duration. Example: type 2 lasts
                // 14400 s; with 3600 s left the bar is (14400 - 3600) / 14400 = 0.75.
                mTimeBar.value = (timeList[mWallModel.mRefugeTimetype - 1] - mWallModel.mRefugeTime) / timeList[mWallModel.mRefugeTimetype - 1];
            }
        }
    }

	private void UpdateInfo()
	{
		CityModel model = ModelManager.GetModel<CityModel>();
		// Capacity comes from the XmlWall entry for the level (clv) of the building currently open
		// in the city.
		BuildingValue _buildingValue = model.GetBuildDataById(model.openBuildID);
        XmlWall _xmlConfig = XmlModel.Get<XmlWall>(_buildingValue.clv);
		// Below capacity the count is red and fast select is offered; at capacity it is green and
		// fast clear is offered instead.
		if (mCurrentSolider < mMaxSoldier)
		{
			mSoldierNum.text =  "[ff0000]" + mCurrentSolider + "[ffffff]/" + _xmlConfig.save_soldier.ToString();
			mFastSelect.gameObject.SetActive(true);
			mFastClear.gameObject.SetActive(false);
		}
		else 
		{
			mSoldierNum.text = "[00ff00]" + mCurrentSolider + "/" + _xmlConfig.save_soldier.ToString();
			mFastClear.gameObject.SetActive(true);
			mFastSelect.gameObject.SetActive(false);
		}
        // Stored after the label is drawn; OnChangeSoldier and OnFastSelect clamp against this
        // configured capacity.
        mMaxSoldier = _xmlConfig.save_soldier;
	}

	private void OnFastSelect()
	{
		AudioManager.PlayButtonSound();

		ArenaOpenSoldierValue _value = GlobalModel.GetInstance().ArmyValue;
		List<ArenaSoldierValue> _listValues = new List<ArenaSoldierValue>(_value.soldierList);
		// Soldier types are filled in the order given by ArmyValueComparer1, each taking as many
		// as still fit.
		_listValues.Sort(BigMapHelper.ArmyValueComparer1.Instance);

		Dictionary<object, UIWallRefugeSoilderRender> _dictRender = new Dictionary<object, UIWallRefugeSoilderRender>();		
		// All rows are zeroed first, and rows are indexed by their data object so the sorted
		// soldier list can find its row.
		for (int i = 0; i < mListRender.Count; i++)
		{
			mListRender[i].Value = 0;
			_dictRender.Add(mListRender[i].Data, mListRender[i]);
		}

		int _totalArmyNum = 0;
		int _addArmyNum = 0;
		for (int i = 0; i < _listValues.Count; i++)
		{
			// Example: capacity 1000 and sorted counts 600 then 500: the first gets 600, the
			// second min(400, 500) = 400, and the loop stops at 1000. Types with a zero count give
			// no positive amount, so they are never looked up in the dictionary, which only holds
			// rows for positive counts.
			_addArmyNum = Mathf.Min(mMaxSoldier - _totalArmyNum, _listValues[i].num);
			if (_addArmyNum > 0)
			{
				_dictRender[_listValues[i]].Value = _addArmyNum;
			}

			_totalArmyNum = _totalArmyNum + _addArmyNum;

			if (_totalArmyNum >= mMaxSoldier)
			{
				break;
			}
		}
	}

	private void OnFastClear()
	{
		AudioManager.PlayButtonSound();
		// With nothing selected there is nothing to reset.
		if (mCurrentSolider == 0)
		{
			return;
		}
		for (int i = 0; i < mListRender.Count; i++)
		{
			mListRender[i].Value = 0;
		}
	}

	private void OnClickConfirm()
	{
		AudioManager.PlayButtonSound();
		if (mCurrentSolider == 0)
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_nosoliderdefend"), null, 1.5f, 888);
			return;
		}
		DoExpedtion();
	}

	private void DoExpedtion()
	{
		string _armyStr = string.Empty;
		for (int i = 0; i < mListRender.Count; i++)
		{
			// Only rows with a positive value are sent; each pair uses the training config's s_id
			// and the row value, e.g. "101:300|102:200".
			if (mListRender[i].Value > 0)
			{
				ArenaSoldierValue _value = mListRender[i].Data as ArenaSoldierValue;
				XmlSTrain _train = XmlModel.Get<XmlSTrain>(_value.id);
				if (_armyStr != string.Empty)
				{
					_armyStr = _armyStr + "|";
				}
                _armyStr = _armyStr + _train.s_id + ":" + mListRender[i].Value;
			}
		}
        // Nothing is sent until a duration toggle has been chosen. The second argument is 1 here
        // and 2 in OnCallBack.
        if (curTimetype > 0)
        {
            mWallModel.ResquetSetRefuge(_armyStr, 1, curTimetype);
        }
	}

	private void OnDesc()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("wall_wallrefutedesclabel"), XmlModel.GetLanguage("com_shuoming"));
	}

	private void OnCallBack()
	{
		string _armyStr = string.Empty;
		// Recalls every sheltered type with a positive count, using the ids and counts built in
		// CommitData, and passes the shelter's current time type back.
		foreach (ArenaSoldierValue value in mRefugeSoliderCollection)
		{
			if (value.num > 0)
			{
				if (_armyStr != string.Empty)
				{
					_armyStr = _armyStr + "|";
				}
				_armyStr = _armyStr + value.id + ":" + value.num;
			}
		}

        mWallModel.ResquetSetRefuge(_armyStr, 2, mWallModel.mRefugeTimetype);
	}

	private void OnTabTime1()
	{
        // The change event fires when a toggle turns on or off; only the toggle turning on updates
        // curTimetype.
        if (mRefugeTime1.value)
        {
            curTimetype = 1;
        }
	}

	private void OnTabTime2()
	{
        if (mRefugeTime2.value)
        {
            curTimetype = 2;
        }
	}

    private void OnTabTime3()
    {
        if (mRefugeTime3.value)
        {
            curTimetype = 3;
        }
    }

	protected override void CommitData() 
	{
		// UpdateInfo runs before OnFastSelect so mMaxSoldier holds the configured capacity when
		// the rows are pre-filled.
		if (type == 1)  //军队调派
		{
			UpdateInfo();
			OnFastSelect();
		}
		else if (type == 2 && mWallModel.mRefugeListVO != null)
		{
            int totalSoldier = 0;
            // A new collection is built on each redraw from the model's shelter list, summing the
            // counts for the header label.
            mRefugeSoliderCollection = new ListCollection();
			for (int i = 0; i < mWallModel.mRefugeListVO.Length; i++)
			{
				totalSoldier = totalSoldier + mWallModel.mRefugeListVO[i].num;
				ArenaSoldierValue value = new ArenaSoldierValue();
				value.id = mWallModel.mRefugeListVO[i].sid;
				value.num = mWallModel.mRefugeListVO[i].num;
				mRefugeSoliderCollection.Add(value);
			}
            mRefugeSoliderCollection.Sort(BigMapHelper.ArmyValueComparer1.Instance);
			mRefugeListContent.DataProvider = mRefugeSoliderCollection;
			mRefugeNum.text = XmlModel.GetLanguage("wall_refugenumlabel") + totalSoldier.ToString();

            if (mWallModel.mRefugeTime > 0)
            {
                mTimeLabel.text = XmlModel.GetLanguage("wall_refugetimelabel") + TimeHelper.GetStringAllHour(mWallModel.mRefugeTime);

                if (mWallModel.mRefugeTimetype > 0)
                {
                    mTimeBar.value = (timeList[mWallModel.mRefugeTimetype - 1] - mWallModel.mRefugeTime) / timeList[mWallModel.mRefugeTimetype - 1];
                }
            }
		}
	}

	override protected void OnDestroy()
	{
		if (mWallModel != null)
		{
			mWallModel.Clear();
			mWallModel.RemoveObserver("Wall_Refuge_Solider_Info_Succ", OnGetRefugeSoliderInfo);
			mWallModel.RemoveObserver("Set_Refuge_Solider_Succ", OnGetRefugeSoliderInfo);

            mWallModel.RemoveObserver("Update_Wall_Refue_Time", OnUpdateWallRefugeTime);
		}
	}
}
