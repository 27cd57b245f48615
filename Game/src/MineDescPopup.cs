/*
 * Popup for one farmland building. Show instantiates it, passes the clicked UIBuild to SetData,
 * then calls InvalidNow; CommitData fills the description rows once SetData has stored the
 * farmland, its build config and the XmlPlaceOutput named by its type. The left button buys
 * protection (build index 1) or starts a fight; the right one gives the farmland up. While the
 * farmland is held, a one-second timer counts down a local copy of end_time. A refresh from the
 * left button comes back through "GetFarmInfo", which finds the same farmland and fights, asking
 * first when it is occupied.
 */
using UnityEngine;

public class MineDescPopup : Popup {
	/// <summary>
	/// Rows: 0 output, 1 seize or remaining time, 2 holder name, 3 holder level, 4 family, 5
	/// protection state.
	/// </summary>
	public UIItemDescLabel[] descs;
	
	private UIButton 		mBtnLeft;
	private UILabel			mLbLeft;
	private UIButton 		mBtnRight;
	
	private UIBuild			mBuild;
	private FarmlandValue	mData;
	private XmlBuild		mBuildXml;
	private XmlPlaceOutput	mPlaceXml;
	
	public MineModel		mMineModel;
	
	/// <summary>
	/// Seconds left, copied from end_time and counted down locally.
	/// </summary>
	private int				mHoldTime;

	protected override void Start ()
	{
		mMineModel = ModelManager.GetModel<MineModel>();
		mMineModel.AddObserver("GetFarmInfo", GetFarmInfo);
		mBtnLeft = UnityHelper.GetButton(transform, "View/Buttons/btnLeft");
		mLbLeft = UnityHelper.GetLabel(mBtnLeft.transform, "Label");
		mLbLeft.text = XmlModel.GetLanguage("place_protect");
		EventDelegate.Add(mBtnLeft.onClick, OnClickLeft);
		mBtnRight = UnityHelper.GetButton(transform, "View/Buttons/btnRight");
		EventDelegate.Add(mBtnRight.onClick, OnClickRight);
		UnityHelper.GetLabel(mBtnRight.transform, "Label").text = XmlModel.GetLanguage("place_giveup");
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
		{
			OnClose();
		};

		base.Start();
	}

	protected void OnDestroy()
	{
		if(mMineModel != null)
		{
			mMineModel.RemoveObserver("GetFarmInfo", GetFarmInfo);
		}
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
	}
	
	protected override void CommitData ()
	{
		// Returns until SetData has supplied all three values.
		if(mBuildXml == null || mData == null || mPlaceXml == null)
		{
			return;
		}
		// Integer hourly rate, scaled from the seize time in seconds.
		descs[0].SetData("[404040]" + XmlModel.GetLanguage("place_output") + "[-]", "#" + mPlaceXml.output_type + "#  " + mPlaceXml.output_quantity * 3600 / mPlaceXml.seize_time + "/h");

		// A positive end_time means the farmland is held, so the holder rows and the countdown are
		// filled.
		if(mData.end_time > 0)
		{
			mHoldTime = mData.end_time;
			StartUpdateFarmTime();
			
			descs[2].SetData("[404040]" + XmlModel.GetLanguage("place_user") + "[-]", mData.nickname);
			descs[3].SetData("[404040]" + XmlModel.GetLanguage("place_userlevel") + "[-]", mData.level);
			descs[4].SetData("[404040]" + XmlModel.GetLanguage("place_userfamily") + "[-]", string.Empty);
			if(!string.IsNullOrEmpty(mData.huid))
			{
				UIFamilyEM em = UnityHelper.Get<UIFamilyEM>(descs[4].transform, "FamilyEM");
				em.gameObject.SetActive(true);
				em.SetData(mData.huid, mData.family_name);
			}
			descs[5].SetData("[404040]" + XmlModel.GetLanguage("place_state") + "[-]", XmlModel.GetLanguage(mData.protect_time <= 0 ? "place_no" : "place_yes"));
		}else
		{
			descs[1].SetData("[404040]" + XmlModel.GetLanguage("place_zhanlingcd") + "[-]", "[ffff00]" + TimeHelper.GetString(mPlaceXml.seize_time) + "[-]");
		}
		
		// Index 0 has no give-up; its left button becomes fight.
		if(mBuildXml.index == 0)
		{
			mBtnRight.gameObject.SetActive(false);
			mLbLeft.text = XmlModel.GetLanguage("place_fight");
		}
		// Any action is offered only while unprotected: protect_time 30 hides the left button.
		mBtnLeft.gameObject.SetActive(mData.protect_time <= 0);
	}
	
	private void OnClickLeft()
	{
		AudioManager.PlayButtonSound();
		// Protection costs 20 gold; with isGoldMine a confirmation comes first, and the popup
		// closes whether or not it is accepted.
		if(mBuildXml.index == 1)
		{
			if(SettingConfig.isGoldMine)
			{
				GoldAlert.Show(SettingConfig.isGoldMine, string.Format(XmlModel.GetLanguage("place_buyprotect"), 20), XmlModel.GetLanguage("com_tips"), 3,null,delegate(int delait){
					if(delait==1)
					{
						CheckHasGoldToProtect(20);
					}
					OnClose();
				});
			}else
			{
				CheckHasGoldToProtect(20);
				OnClose();
			}
		}else
		{
			if(mData.user_id != 0)
			{
				Alert.Show(XmlModel.GetLanguage("place_shifougongda"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int de) {
					if(de == 1)
					{
						Fight();
					}
				});
			}else
			{
				// An empty farmland is fetched again; GetFarmInfo then continues to the fight.
				mMineModel.RequestFarmlandList(int.Parse(mData.place_id), mData.area_id);
			}
		}
	}

	private void CheckHasGoldToProtect(int cost)
	{
		// Checks local gold first; when short, the yes button of the alert opens the "Pay" module.
		if(GlobalModel.GetUser().gold >= cost)
		{
			mMineModel.RequestProtectFarm(int.Parse(mData.place_id), mData.area_id, mData.pos, 1);
		}else
		{
			Alert alert=Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail) {
				if(detail == 1)
				{
					ModuleManager.Show("Pay",false);
				}
			});
			alert.LabelYes=XmlModel.GetLanguage("under_pay");
		}
	}
	
	private void OnClickRight()
	{
		AudioManager.PlayButtonSound();
		// Closes at once, without waiting for the give-up reply.
		mMineModel.RequestGiveupFarm(int.Parse(mData.place_id), mData.area_id, mData.pos);
		OnClose();
	}
	
	private void Fight()
	{
		// Summary of seize text, hourly rate and seize time, passed as the fourth battle argument
		// after place, area and pos.
		string about = XmlModel.GetLanguage("place_zhanlingcg") + "\n" + 
			XmlModel.GetLanguage("place_output") + "#" + mPlaceXml.output_type + "#  " + mPlaceXml.output_quantity * 3600 / mPlaceXml.seize_time + "/h\n" + 
				XmlModel.GetLanguage("place_zhanlingcd") + TimeHelper.GetString(mPlaceXml.seize_time);
		ModelManager.GetModel<BattleModel>().RequestBattleFight(
			"farmlangbattle",
			new object[] {	mData.place_id,
							mData.area_id,
							mData.pos,
							about	}, 
			true, true, true
		);
		OnClose();
	}
	
	private void GetFarmInfo(object data)
	{
		FarmlandValue[] value = data as FarmlandValue[];
		foreach (FarmlandValue fv in value) 
		{
			// Acts only on the entry matching place, area and pos, and stops at the first match.
			if(fv.place_id == mData.place_id && fv.area_id == mData.area_id && fv.pos == mData.pos)
			{
				if(fv.user_id == 0)
				{
					Fight();
				}else
				{
					Alert.Show(XmlModel.GetLanguage("place_shifougongda"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int de) {
						if(de == 1)
						{
							Fight();
						}
					});
				}
				break;
			}
		}
	}
	
	protected override void OnClose()
	{
		base.OnClose();
		// Ends the highlight that Show switched on.
		mBuild.SetTweenColor(false);
	}
	
	public void SetData(UIBuild build)
	{
		mBuild = build;
		mData = build.data as FarmlandValue;
		mBuildXml = build.xml;
		mPlaceXml = XmlModel.Get<XmlPlaceOutput>(mData.type);
	}
	
	private void StartUpdateFarmTime()
	{
		// Runs once right away so row 1 is filled before the first tick.
		UpdateFarmTime();
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
		UpdateManager.GetInstance().AddTimerHandler(UpdateFarmTime, 1f);
	}
	
	private void UpdateFarmTime()
	{
		// At zero the timer stops, give-up is hidden and the left button is offered as fight.
		if(mHoldTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
			descs[1].SetData("[404040]" + XmlModel.GetLanguage("place_shengyucd") + "[-]", "[ffff00]00:00:00[-]");
			mBtnRight.gameObject.SetActive(false);
			mBtnLeft.gameObject.SetActive(true);
			mLbLeft.text = XmlModel.GetLanguage("place_fight");
		}
		// Remaining time is red while unprotected and green while protected, then counts down one
		// second.
		descs[1].SetData("[404040]" + XmlModel.GetLanguage("place_shengyucd") + "[-]", (mData.protect_time <= 0 ? "[ff0000]" : "[00ff00]") + TimeHelper.GetString(mHoldTime) + "[-]");
		mHoldTime--;
	}

	public static void Show(UIBuild build)
	{
		GameObject go = (GameObject)Instantiate(AssetManager.LoadAtModule("MineDescPopup", "Mine"));
		PopupManager.AddPopup(go);
		
		MineDescPopup popup = go.GetComponent<MineDescPopup>();
		popup.SetData(build);
		popup.InvalidNow();
		build.SetTweenColor(true);
	}
}
