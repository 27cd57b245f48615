/// <summary>
/// Shows a scouting popup for any map tile in mData. CommitData fills in the position, the travel
/// time, a message and a gold cost chosen by the tile's belong_type. OnClickScout asks for
/// confirmation while the user's main city is still protected, then DoScout sends a scout request
/// whose target fields depend on the tile kind. The "AddScoutQueueSucceed" notification closes the
/// popup, and closing destroys it, so OnDestroy also drops that subscription.
/// </summary>
public class BigMapScoutPopup : UIScriptBehaviour
{
	//================================================================================
	// UIScript
	//================================================================================
	UILabel mPosition;
	UILabel mText;
	UILabel mCostTime;
	UILabel mCostGold;
	
	BigMapModel mModel;
	//================================================================================
	protected override void Start ()
	{
		mPosition = UnityHelper.GetLabel (transform, "Position");
		mText = UnityHelper.GetLabel (transform, "Text");
		mCostTime = UnityHelper.GetLabel (transform, "CostTime/Label");
		mCostGold = UnityHelper.GetLabel (transform, "Scout/Cost");
		
		mModel = ModelManager.GetModel<BigMapModel> ();
		mModel.AddObserver ("AddScoutQueueSucceed", OnAddScoutSucceed);
		
		UIButton scoutButton = UnityHelper.GetButton (transform, "Scout");
		UIButton closeButton = UnityHelper.GetButton (transform, "Close");
		UIButton collectButton = UnityHelper.GetButton (transform, "Collect");
		UIButton chatButton = UnityHelper.GetButton (mPosition, "Chat");
		
		EventDelegate.Add (collectButton.onClick, OnClickCollect);
		EventDelegate.Add (chatButton.onClick, OnClickChat);
		EventDelegate.Add (closeButton.onClick, OnClickClose);
		
		EventDelegate.Add (scoutButton.onClick, OnClickScout);
		EventDelegate.Add (closeButton.onClick, OnClickClose);
		
		UnityHelper.SetLabelText (scoutButton.transform, "Label", "bigmap_zhencha");
		
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		var info = mData as BigMapInfoListValue;
		// Gets the travel time for these coordinates from the map helper and formats it without an
		// hour part.
		int cost = BigMapHelper.GetMoveTime (info.x, info.y, 1);
		mPosition.text = string.Format (XmlModel.GetLanguage ("bigmap_zuobiao"), info.x, info.y);
		mCostTime.text = TimeHelper.GetStringWithoutHour (cost);
		
		if (info.belong_type == BigMapBelongType.User)
		{
			mText.text = XmlModel.GetLanguage ("bigmap_tips10");
			// The cost scales with the target: town_level 7 gives 700. Resource tiles use res_lv
			// the same way, while borderland and temples cost a flat 1,000.
			mCostGold.text = (info.userInfo.town_level * 100).ToString ("N0");
		}
		else if (info.belong_type == BigMapBelongType.Resource)
		{
			mText.text = XmlModel.GetLanguage ("bigmap_tips10");
			XmlResources resource = XmlModel.Get<XmlResources> (info.resourcesInfo.res_id);
			mCostGold.text = (resource.res_lv * 100).ToString ("N0");
		}
		else if (info.belong_type == BigMapBelongType.Borderland)
		{
			mText.text = XmlModel.GetLanguage ("bigmap_tips15");
			mCostGold.text = "1,000";
		}
		else if (info.belong_type >= BigMapBelongType.TempleWest && info.belong_type <= BigMapBelongType.TempleHorth)
		{
			var temple = XmlModel.Get<XmlLittleWonder> ((info.belong_type - BigMapBelongType.TempleWest) + 1);
			mText.text = string.Format (XmlModel.GetLanguage ("bigmap_zhenchaqiguan"), temple.lwonder_name);
			mCostGold.text = "1,000";
		}
	}
	
	void OnDestroy ()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver ("AddScoutQueueSucceed", OnAddScoutSucceed);
		}
	}
	
	void OnAddScoutSucceed (object data)
	{
		OnClickClose ();
	}

	void OnClickScout ()
	{
		AudioManager.PlayButtonSound ();

		var home = mModel.GetMainCityCell ();
		if (home != null && home.userInfo != null)
		{
			// A protectTime later than the current tick means the user's city is still protected,
			// so the alert asks for Ok before scouting, and cancelling sends nothing. With no main
			// city or no user info, the request goes out directly.
			if (home.userInfo.protectTime > TimeHelper.ticks)
			{
				Alert.Show (XmlModel.GetLanguage ("bigmap_tips13"),
					XmlModel.GetLanguage ("com_tips"), Alert.eAlertType.OkCancel, null, 
					(detail) =>
					{
					if (detail == Alert.eCloseDetail.Ok) DoScout();
					});
			}
			else
			{
				DoScout();
			}
		}
		else
		{
			DoScout();
		}
	}
	
	void OnClickCollect ()
	{
		AudioManager.PlayButtonSound ();
		
		var prefab = AssetManager.LoadAtModule ("BigMapMarkCreatePopup", "BigMap");
		var popup = NGUITools.AddChild (gameObject, prefab);
		var markCreatePopup = popup.GetComponent<BigMapMarkCreatePopup> ();
		markCreatePopup.Data = mData;
	}

	void OnClickChat ()
	{
		AudioManager.PlayButtonSound ();

		var info = mData as BigMapInfoListValue;
		// Player tiles use the player's nickname and other tiles use the resource occupant's
		// nickname, falling back to an empty name when there is no resource info.
		string targetName = (info.belong_type == BigMapBelongType.User) ?
			info.userInfo.nickname : (info.resourcesInfo != null ? info.resourcesInfo.nickname : string.Empty);
		BigMapHelper.ShowChat (targetName, info.x, info.y);
		
		OnClickClose ();
	}

	void DoScout ()
	{
		// User and resource tiles send their occupant's id, and resource tiles also add res_id.
		// Any other tile needs wangchengInfo, and without it no request is sent.
		var info = mData as BigMapInfoListValue;
		if (info.belong_type == BigMapBelongType.User)
		{
			mModel.DoAddScoutQueue (info.userInfo.userId, info.x, info.y, info.belong_type);
		}
		else if (info.belong_type == BigMapBelongType.Resource)
		{
			mModel.DoAddScoutQueue (info.resourcesInfo.userId, info.x, info.y, info.belong_type, info.resourcesInfo.res_id);
		}
		else if (info.wangchengInfo != null)
		{
			mModel.DoAddScoutQueue (info.wangchengInfo.userId, info.x, info.y, info.belong_type);
		}
	}
	
	void OnClickClose ()
	{
		// Destroying rather than hiding means OnDestroy removes the observer as soon as the popup
		// closes.
		Destroy (gameObject);
	}
} // BigMapScoutPopup
