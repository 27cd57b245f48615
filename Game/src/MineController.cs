/*
 * Drives the mine map screen. Start wires the buttons and model observers, creates the map
 * buildings, then asks for area 1 of the user's place. When the model raises "GetFarmInfo",
 * RefreshBuild binds each returned farmland to the building whose key equals its pos, hides the
 * rest and updates the page label. A one-second timer then counts down the model's shared
 * farmList. The Back/Next buttons and battle completion request the list again, which re-enters
 * the same refresh path, and OnDestroy removes the observers and timer that Start and GetFarmInfo
 * registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class MineController : Controller {
	private Transform			mBuildTransform;						//地图建筑父节点列表
	/// <summary>
	/// Keys are 1-based in creation order; they are matched against FarmlandValue.pos and, minus
	/// one, index the area's place string.
	/// </summary>
	private Dictionary<int, UIMineBuild> 	mBuilds;				//地图建筑
	private GameObject			mBuildPrefab;							//建筑预设
	private GameObject			mChange;
	private UIButton			mBtnBack;
	private UIButton			mBtnNext;
	private UILabel				mLbInfo;
	private GameObject			mHistoryPanel;
	private UIButton			mBtnHistory;
	private UILabel				mLbGold;
	private UILabel				mLbWheat;

	/// <summary>
	/// Size of the map's BoxCollider, used by OnDragMap as the pan bounds.
	/// </summary>
	private Vector3				mMapSize;

	private UserValue			mUser;
	private BattleModel			mBattleModel;
	private MineModel			mModel;

	protected void OnEnable()
	{
		AudioManager.GetInstance().PlayMusic("city", true, true);
	}

	protected override void Start()
	{
		CityController.SwitchHome(1);
		mModel = ModelManager.GetModel<MineModel>();
		mModel.AddObserver("GetFarmInfo", GetFarmInfo);
		mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver("Finish", OnBattleFinish);
		
		mUser = GlobalModel.GetUser();

		mBuildTransform = UnityHelper.Get<Transform>(transform, "BuildScalePanel/BuildTransform");
		mMapSize = mBuildTransform.GetComponent<BoxCollider>().size;
		// Clicking empty map only closes an open build menu.
		UIEventListener.Get(mBuildTransform.gameObject).onClick = OnClickMap;
		mBuildPrefab = this.Load("MineBuild");

		mHistoryPanel = UnityHelper.GetObject(transform, "UIPanel/RightPanel/HistoryPanel");
		mBtnHistory = UnityHelper.GetButton(transform, "UIPanel/RightPanel/btnHistory");
		EventDelegate.Add(mBtnHistory.onClick, delegate()
		{
			mHistoryPanel.SetActive(!mHistoryPanel.activeSelf);
		});
		mLbGold = UnityHelper.GetLabel(mHistoryPanel.transform, "lbGold");
		mLbWheat = UnityHelper.GetLabel(mHistoryPanel.transform, "lbWheat");
		UIEventListener.Get(UnityHelper.GetObject(mHistoryPanel.transform, "Box")).onClick = delegate(GameObject go)
		{
			mHistoryPanel.SetActive(false);
		};
		
		mChange = UnityHelper.GetObject(transform, "UIPanel/Change");
		mBtnBack = UnityHelper.GetButton(mChange, "Back");
		EventDelegate.Add(mBtnBack.onClick, delegate()
		{
			ChangePage(-1);
		});
		mBtnNext = UnityHelper.GetButton(mChange, "Next");
		EventDelegate.Add(mBtnNext.onClick, delegate()
		{
			ChangePage(1);
		});
		mLbInfo = UnityHelper.GetLabel(mChange, "Info");

		CreatBuilds();

		// The reply arrives through the "GetFarmInfo" observer, so CreatBuilds must have run first
		// for RefreshBuild to find buildings.
		mModel.RequestFarmlandList(mUser.place_id, 1);

		base.Start();
	}

	protected override void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("GetFarmInfo", GetFarmInfo);
		}
		if(mBattleModel != null)
		{
			mBattleModel.RemoveObserver("Finish", OnBattleFinish);
		}
		
		// The countdown is added only after a reply arrives, so it is removed here regardless.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
	}
	
	private void CreatBuilds()
	{
		// Only ids strictly between 11000000 and 12000000 become buildings; keys count up from 1
		// in the order GetAll returns, so the third matching entry gets key 3.
		mBuilds = new Dictionary<int, UIMineBuild>();
		List<XmlBuild> builds = XmlModel.GetAll<XmlBuild>();
		int index = 0;
		foreach (XmlBuild xml in builds)
		{
			if(xml.id > 11000000 && xml.id < 12000000)
			{
				index++;
				mBuilds.Add(index, CreateBuild(xml));
			}
		}
	}

	private UIMineBuild CreateBuild(XmlBuild xml)
	{
		GameObject buildObject = (GameObject)Instantiate(mBuildPrefab);
		buildObject.transform.parent = mBuildTransform;
		buildObject.transform.localScale = Vector3.one;
		buildObject.transform.localPosition = new Vector3(xml.x, xml.y);
		buildObject.name = xml.key;
		
		UIMineBuild build = buildObject.GetComponent<UIMineBuild>();
		build.xml = xml;

		return build;
	}

	private void RefreshBuild(FarmlandValue[] list)
	{
		bool hide;
		// The "placeId_area" entry is split on '|'; building key 2 reads the second segment as its
		// output id.
		string[] buildIDs = XmlModel.Get<XmlPlaceResource>(mUser.place_id + "_" + mModel.curArea).place.Split('|');
		foreach (int key in mBuilds.Keys)
		{
			hide = true;
			foreach (FarmlandValue value in list)
			{
				if(key == value.pos)
				{
					// Writing type here is what lets MineDescPopup later look up the farmland's
					// XmlPlaceOutput.
					value.type = buildIDs[key-1];
					mBuilds[key].Data = value;
					hide = false;
					break;
				}
			}
			// Buildings with no farmland at their pos are hidden, not removed.
			mBuilds[key].gameObject.SetActive(!hide);
		}
		
		RefreshPage();
	}
	
	private void StartUpdateTime()
	{
		// Each reply calls this, so the handler is removed before being added again.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
		UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1f);
	}
	
	/// <summary>
	/// Decrements the model's FarmlandValue objects in place once per tick, clamped at 0: end_time
	/// 1 becomes 0 and stays there.
	/// </summary>
	private void UpdateTime()
	{
		foreach (FarmlandValue value in mModel.farmList)
		{
			value.end_time--;
			if(value.end_time <= 0)
			{
				value.end_time = 0;
			}
			value.protect_time--;
			if(value.protect_time <= 0)
			{
				value.protect_time = 0;
			}
		}
	}

	private void OnClickMap(GameObject go)
	{
		BuildMenuPopup.Close();
	}

	private void OnDragMap(GameObject go, Vector2 delta)
	{
		Vector3 local = mBuildTransform.localPosition;
		float x = local.x + delta.x;
		float y = mBuildTransform.localPosition.y + delta.y;
		// Bounds are half the overflow of the map beyond the screen: map width 2000 on a 1000-wide
		// screen gives limitX 500.
		float limitX = (mMapSize.x - Config.RealWidth) / 2f;
		float limitY = (mMapSize.y - Config.RealHeight) / 2f;
		// If the moved position would leave the bounds on an axis, that axis's delta is dropped,
		// so the map stops at its edge.
		if(x < -limitX || x > limitX)
		{
			delta.x = 0f;
		}
		if(y < -limitY || y > limitY)
		{
			delta.y = 0f;
		}
		mBuildTransform.localPosition += (Vector3)delta;
	}

	private void GetFarmInfo(object data)
	{
		RefreshBuild(mModel.farmList);
		StartUpdateTime();

		CloudAlert.Hide(null, 0.7f);

		SetSelfProductionData();
	}

	/// <summary>
	/// Sums the hourly output of the player's own farmlands: type "G" counts as gold, any other
	/// type as wheat, and entries with no XmlPlaceOutput are skipped.
	/// </summary>
	private void SetSelfProductionData()
	{
		int goldOutput = 0;
		int wheatOutput = 0;
		if(mModel.mySelfList != null)
		{
			for (int i = 0; i < mModel.mySelfList.Length; i++) 
			{
				// farmland_pos is 1-based, hence the -1 into the place segments.
				string[] resources = XmlModel.Get<XmlPlaceResource>(mModel.mySelfList[i].place_id + "_" + mModel.mySelfList[i].region_id).place.Split('|');
				XmlPlaceOutput place = XmlModel.Get<XmlPlaceOutput>(resources[mModel.mySelfList[i].farmland_pos - 1]);
				if(place != null)
				{
					if(place.output_type == "G")
					{
						// Hourly rate is quantity scaled to one hour of seize_time. For example,
						// quantity 600 with seize_time 7200 gives 600*3600/7200 = 300/h.
						goldOutput += (int)((long)place.output_quantity * 3600 / place.seize_time);
					}else
					{
						wheatOutput += (int)((long)place.output_quantity * 3600 / place.seize_time);
					}
				}
			}
		}
		// NGUI colour tags [ffff00]...[-] show the rate in yellow.
		mLbGold.text = XmlModel.GetLanguage("place_output") + "[ffff00]" + goldOutput + "/h[-]";
		mLbWheat.text = XmlModel.GetLanguage("place_output") + "[ffff00]" + wheatOutput + "/h[-]";
	}
	
	/*
	 * 战斗完成刷新这一区域资源数据
	 */
	private void OnBattleFinish(object data)
	{
		mModel.RequestFarmlandList(mUser.place_id, mModel.curArea);
	}

	private void ChangePage(int num)
	{
		// Areas run 1 to 5: Next from area 5 gives 6 and returns with no request. curArea itself
		// is changed only by the model.
		int page = mModel.curArea + num;
		if(page < 1 || page > 5)
		{
			return;
		}
		mModel.RequestFarmlandList(mUser.place_id, page);
	}
	
	private void RefreshPage()
	{
		XmlBuild build = XmlModel.Get<XmlBuild>(mUser.place_id);
		// Shows the place building's name and "area/5".
		mLbInfo.text = build.name + "\n" + mModel.curArea + "/" + 5;
	}
}
