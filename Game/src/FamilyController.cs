/*
 * Builds the alliance window's tabs from the current user's family id. A member gets four tabs:
 * own info, activities (carrying the global activity tip flag), assistance and mass. A non-member
 * gets only the alliance list. The window listens for the global model's "UpdateResource" pushes,
 * and a pushed "family_id" entry clears and rebuilds the tabs. Opening the window clears the
 * family tip and the flag on the city's "Family" building. Closing it unregisters the observers,
 * re-arms the model's four animation flags and updates the family flag.
 */
using UnityEngine;

/// <summary>
/// 联盟
/// </summary>
public class FamilyController : Window
{
    private FamilyModel mModel;
	private GlobalModel mGlobalModel;
	
	protected override void InitView()
	{
		// mModel is fetched here and used again in OnDestroy, where its animation flags are reset.
		mModel = ModelManager.GetModel<FamilyModel>();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// This registration is undone in OnDestroy; without that removal the handler would stay
		// attached to the global model after the window is gone.
		mGlobalModel.AddObserver("UpdateResource", OnChangeSelected);
		// The same member and non-member tab sets are rebuilt in OnChangeSelected after a family
		// id push, so changes to the tabs must be made in both places.
		if(GlobalModel.GetUser().family_id != 0) //表示已经加入联盟
		{
			AddView(XmlModel.GetLanguage("family_view2"), "menu_wodelianmeng", Load("FamilyOwnInfoView"));
			// The fourth argument passes the activity tip flag, so this tab can show a red dot.
			AddView(XmlModel.GetLanguage("family_view4"), "menu_lianmenghuodong", Load("FamilyActivityView"), mGlobalModel.isFamilyActivityTip);
			AddView(XmlModel.GetLanguage("family_view7"), "menu_family_assist", Load("FamilyHelpMainView"));
			AddView(XmlModel.GetLanguage("family_view8"), "menu_jijie", Load("FamilyMassView"));
		}
		else  //未加入联盟
		{
			AddView(XmlModel.GetLanguage("family_view1"), "menu_lianmengliebiao", Load("FamilyGroupView"));
		}
		// 刚进这个界面需要清理一下界面上的 TIP
		mGlobalModel.isFamilyTip = false;
		// When no "Family" building is found, no flag is removed.
		UIHomeBuild _build = HomeController.GetBuildByName("Family");
		if( _build != null ) 
		{
			CityController.RemoveFlag(HomeController.GetBuildByName("Family").transform);
		}
	}

	private void OnChangeSelected(object data)
	{
		// Only entries whose type is "family_id" matter, and each such entry clears and rebuilds
		// the tabs.
		PushResourceValue[] _values = data as PushResourceValue[];
		for (int i = 0; i < _values.Length; ++i)
		{
			if (_values[i].type == "family_id")
			{
				ClearView();
				// The stored user family id picks the branch, and within it the pushed value
				// decides whether the member tabs are rebuilt.
				if (GlobalModel.GetUser().family_id != 0)
				{
					if (_values[i].value != 0)
					{
						AddView(XmlModel.GetLanguage("family_view2"), "menu_wodelianmeng", Load("FamilyOwnInfoView"));
						AddView(XmlModel.GetLanguage("family_view4"), "menu_lianmenghuodong", Load("FamilyActivityView"), mGlobalModel.isFamilyActivityTip);
						AddView(XmlModel.GetLanguage("family_view7"), "menu_family_assist", Load("FamilyHelpMainView"));
						AddView(XmlModel.GetLanguage("family_view8"), "menu_jijie", Load("FamilyMassView"));
						
						RefreshView(0);
					}
					else
					{
						// Here the user record still has a family id but the pushed value is 0. No
						// tabs are added after ClearView, huid is emptied, and building info is
						// requested again with true.
						RefreshView(0);
						mGlobalModel.User.huid = string.Empty;
						ModelManager.GetModel<CityModel>().RequsetBuildingInfo(true);
					}
				}
				else
				{
					AddView(XmlModel.GetLanguage("family_view1"), "menu_lianmengliebiao", Load("FamilyGroupView"));
					RefreshView(0);
				}
			}
		}
	}

	/// <summary> 服务器推送添加联盟成功 </summary>
	private void OnOpenChangeIconWin(object data)
	{
	}

    private void OnChangeIcon(object data)
    {
        string _icon = data.ToString();
        mModel.RequestFamilyBadge(_icon);
    }


	/// <summary>
	/// 判断是否需要加宴会TAB
	/// </summary>
	private void CheckIfYanhui()
	{
		// Adds the banquet tab, with a red dot only when all of these hold: status is 1, the
		// banquet was not started by this user, the sign-up list is non-empty without this user,
		// and fewer than 31 have signed. For example, 30 sign-ups without the user give a dot,
		// while 31 give none.
		if (mModel.mFamilyBanquetValue != null)
		{
			FamilyBanquetValue _mBV = mModel.mFamilyBanquetValue;
			if (_mBV.Info.Status == 1 && _mBV.Info.Activate_id != mGlobalModel.User.id)//显示宴会按钮
			{
				bool _isSign = false;
				if (_mBV.Info.Sign_array != null && _mBV.Info.Sign_array.Length > 0)
				{
					// The loop does not stop at a match; any entry with the user's id sets
					// _isSign.
					for (int i=0; i < _mBV.Info.Sign_array.Length; ++i)
					{
						if (_mBV.Info.Sign_array[i].User_id == mGlobalModel.User.id)
						{
							_isSign = true;
						}						
					}
					if (!_isSign && _mBV.Info.Sign_array.Length < 31)//没报名的红点提示
					{
						AddView(XmlModel.GetLanguage("family_view6"),"menu_lianmengyanhui", Load("FamilyBanquetView"), true);
					}
					else//报名了的没有红点提示
					{
						AddView(XmlModel.GetLanguage("family_view6"),"menu_lianmengyanhui", Load("FamilyBanquetView"));
					}
				}
				else//宴会数据为空直接报名没有红点
				{
					AddView(XmlModel.GetLanguage("family_view6"),"menu_lianmengyanhui", Load("FamilyBanquetView"));
				}
			}
			else//没有宴会排除
			{
				AddView(XmlModel.GetLanguage("family_view6"),"menu_lianmengyanhui", Load("FamilyBanquetView"));
			}
		}
		else//没有宴会数据
		{
			AddView(XmlModel.GetLanguage("family_view6"),"menu_lianmengyanhui", Load("FamilyBanquetView"));
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Each observer is removed only when its model was fetched.
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateResource", OnChangeSelected);
		}
		if (mModel != null)
		{
			mModel.RemoveObserver("createFamilySucceed", OnOpenChangeIconWin);
		}
        // FamilyGroupController clears isAnimate1 after animating its first page, so resetting the
        // flags here lets the entry animation play again on the next opening.
        mModel.isAnimate1 = true; //联盟动画
		mModel.isAnimate2 = true;
		mModel.isAnimate3 = true;//联盟动画
		mModel.isAnimate4 = true;//联盟动画
		mGlobalModel.UpdateFamilyFlag();
	}

	protected override void ChangeSelect(TabData data)
	{
		base.ChangeSelect(data);
	}
}
