/*
 * Shows a popup for one resource tile on the big map, filled by CommitData from a
 * BigMapInfoListValue held in mData and from the resource's XML config. CommitData picks one of
 * four layouts by who holds the tile: nobody, the current user, a member of the user's family, or
 * anyone else. Only the user's own tile switches the component on. While it is on, Update calls
 * UpdateProgress once per accumulated second to move the gathering bar, and SwapProgress cycles
 * the bar label between remaining time and gathered amount. Button handlers open follow-up popups
 * or send model requests, and a "ReturnHomeSucceed" notification, subscribed in Start and dropped
 * in OnDestroy, hides the popup.
 */
using UnityEngine;

public class BigMapResourcePopup : UIScriptBehaviour
{
	//================================================================================
	// UIScript
	//================================================================================
	UISprite mResource;
	UILabel  mName;
	UILabel  mPosition;
	UILabel  mCapacityLabel;
	UISprite mCapacitySprite;
	UILabel  mCapacity;
	UILabel  mOccupant;
	UILabel  mSpeed;
	UILabel  mProgressLabel;
	UIProgressBar mProgressBar;
	
	/// <summary>
	/// CommitData toggles these button groups for each occupant case, and at most one of mGather,
	/// mProgress or mEnemy is active at a time.
	/// </summary>
	UnityEngine.GameObject mDetail;
	UnityEngine.GameObject mGather;
	UnityEngine.GameObject mProgress;
	UnityEngine.GameObject mEnemy;
	
	/// <summary>
	/// Created on the first detail click for a player-held tile and reused afterwards, so repeated
	/// clicks don't stack copies.
	/// </summary>
	BigMapUserDetailPopup mDetailPopup;
	
	/// <summary>
	/// Selects the progress label text: 1 shows remaining time, -1 shows gathered/total, and 0
	/// means no progress is shown. SwapProgress flips the sign on each cycle.
	/// </summary>
	int mProgressType;
	/// <summary>
	/// Seconds that Update has accumulated since the last progress refresh; any remainder below one
	/// carries over between ticks.
	/// </summary>
	float deltaTime;
	
	BigMapModel mModel;
	//================================================================================
	protected override void Start()
	{
		mResource    = UnityHelper.GetSprite (transform, "Sprite");
		mName        = UnityHelper.GetLabel (transform, "Title");
		mPosition    = UnityHelper.GetLabel (transform, "Position");
		mCapacityLabel  = UnityHelper.GetLabel (transform, "Capacity");
		mCapacitySprite = UnityHelper.GetSprite (transform, "Capacity/Value/Sprite");
		mCapacity       = UnityHelper.GetLabel (transform, "Capacity/Value/Label");
		mOccupant    = UnityHelper.GetLabel (transform, "Occupant");
		mSpeed       = UnityHelper.GetLabel (transform, "Speed");
		
		mProgress       = UnityHelper.GetObject (transform, "Progress");
		mProgressBar    = UnityHelper.Get<UIProgressBar> (mProgress, "ProgressBar");
		mProgressLabel  = UnityHelper.GetLabel (mProgressBar, "Label");

		mEnemy       = UnityHelper.GetObject (transform, "Enemy");
		
		mDetail      = UnityHelper.GetObject (transform, "Detail");
		
		// The detail button is the Detail object itself, while the other buttons are children
		// found by path. The return, scout and attack buttons live under group objects that
		// CommitData toggles, so hiding a group also hides its buttons.
		UIButton detailButton = mDetail.GetComponent<UIButton>();
		UIButton collectButton = UnityHelper.GetButton (transform, "Collect");
		UIButton gatherButton = UnityHelper.GetButton (transform, "Gather");
		UIButton returnButton = UnityHelper.GetButton (mProgress, "Return");
		UIButton scoutButton  = UnityHelper.GetButton (mEnemy, "Scout");
		UIButton attackButto  = UnityHelper.GetButton (mEnemy, "Attack");
		UIButton chatButton   = UnityHelper.GetButton (mPosition, "Chat");
		UIButton closeButton  = UnityHelper.GetButton (transform, "Close");
		
		EventDelegate.Add (collectButton.onClick, OnClickCollect);
		EventDelegate.Add (detailButton.onClick, OnClickDetail);
		EventDelegate.Add (gatherButton.onClick, OnClickGather);
		EventDelegate.Add (returnButton.onClick, OnClickReturn);
		EventDelegate.Add (scoutButton.onClick, OnClickScout);
		EventDelegate.Add (attackButto.onClick, OnClickAttack);
		EventDelegate.Add (chatButton.onClick, OnClickChat);
		EventDelegate.Add (closeButton.onClick, OnClickClose);
		
		// Kept as a GameObject so CommitData can show or hide the gather button along with the
		// other groups.
		mGather         = gatherButton.gameObject;
		
		UnityHelper.SetLabelText (gatherButton.transform,  "Label", "bigmap_caiji");
		UnityHelper.SetLabelText (returnButton.transform,  "Label", "bigmap_huicheng");
		UnityHelper.SetLabelText (scoutButton.transform,   "Label", "bigmap_zhencha");
		UnityHelper.SetLabelText (attackButto.transform,   "Label", "bigmap_gongji");
		
		mModel = ModelManager.GetModel<BigMapModel> ();
		mModel.AddObserver ("ReturnHomeSucceed", OnReturnHomeSucceed);
		
		// base.Start runs last, after every field that CommitData reads has been looked up.
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		// If mData is null or of another type, every widget stays unchanged.
		var info = mData as BigMapInfoListValue;
		if (info != null)
		{
			// The res_type of the tile's resource entry keys a second lookup in XmlResourcesId,
			// whose item_name fills the capacity caption.
			XmlResources resource = XmlModel.Get<XmlResources> (info.resourcesInfo.res_id);
			XmlResourcesId resourcesId = XmlModel.Get<XmlResourcesId> (resource.res_type);

			mResource.spriteName = resource.res_photo;
			mResource.MakePixelPerfect ();
			mName.text = resource.res_name;
			mPosition.text = string.Format (XmlModel.GetLanguage ("bigmap_zuobiao"), info.x, info.y);
			// N0 adds group separators and no decimals, e.g. 12345 shows as "12,345" in an English
			// culture.
			mCapacity.text = info.resourcesInfo.res_num.ToString ("N0");
			mCapacityLabel.text = string.Format (XmlModel.GetLanguage ("bigmap_chanliang"), resourcesId.item_name);
			mCapacitySprite.spriteName = GetCapacitySprite (resource.res_type);
			// res_output is multiplied by 3600 before formatting, so an output of 0.5 shows as
			// 1800.
			mSpeed.text = string.Format (XmlModel.GetLanguage ("bigmap_caijisudu"), resource.res_output * 3600);
			
			// These are reset before the occupant checks so a popup reused for another tile starts
			// with no progress cycle and Update switched off. Only the own-tile branch turns them
			// back on.
			mProgressType = 0;
			enabled = false;
			
			UserValue user = GlobalModel.GetUser ();
			// A userId of 0 marks an unoccupied tile, which offers only the gather button.
			if (info.resourcesInfo.userId == 0)
			{
				mOccupant.text = XmlModel.GetLanguage ("bigmap_zhanyougzhe") + XmlModel.GetLanguage ("bigmap_wurenzhanling");
				mProgress.SetActive (false);
				mGather.SetActive (true);
				mEnemy.SetActive (false);
				mDetail.SetActive (false);
			}
			else if (info.resourcesInfo.userId == user.id)
			{
				mOccupant.text = XmlModel.GetLanguage ("bigmap_zhanyougzhe") + "[ffffaa]" + info.resourcesInfo.nickname;
				mProgress.SetActive (true);
				mGather.SetActive (false);
				mEnemy.SetActive (false);
				mDetail.SetActive (true);
				
				mProgressType = 1;
				mProgressLabel.alpha = 0;
				SwapProgress (mProgressType);
				
				enabled = true;
			}
			else if (user.family_id != 0 && user.family_id == info.resourcesInfo.familyId)
			{
				mOccupant.text = XmlModel.GetLanguage ("bigmap_zhanyougzhe") + "[00ffff]" + info.resourcesInfo.nickname;
				mProgress.SetActive (false);
				mGather.SetActive (false);
				mEnemy.SetActive (false);
				mDetail.SetActive (false);
			}
			else
			{
				mOccupant.text = XmlModel.GetLanguage ("bigmap_zhanyougzhe") + "[ff0000]" + info.resourcesInfo.nickname;
				mProgress.SetActive (false);
				mGather.SetActive (false);
				mEnemy.SetActive (true);
				mDetail.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Maps a res_type to the sprite name shown beside the capacity; any other type yields an empty
	/// name.
	/// </summary>
	string GetCapacitySprite (int type)
	{
		switch (type)
		{
		case 27: return "grain";
		case 28: return "wood";
		case 29: return "iron";
		case 30: return "mithral";
		case 2: return "gold";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// mModel is null if Start never ran, in which case there is nothing to unsubscribe.
	/// </summary>
	void OnDestroy ()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver ("ReturnHomeSucceed", OnReturnHomeSucceed);
		}
	}
	
	/// <summary>
	/// Accumulates frame time and refreshes once per whole second. Subtracting 1 instead of zeroing
	/// keeps the leftover, so 1.02 leaves 0.02 toward the next tick. After a long frame the surplus
	/// is worked off at one refresh per frame.
	/// </summary>
	void Update ()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime >= 1)
		{
			deltaTime --;
			UpdateProgress (true);
		}
	}
	
	/// <summary>
	/// Progress is elapsed time over total collect time, capped at 1. Example: start 1000, end 4600
	/// and now 2800 give total 3600, time 1800 and progress 0.5. With res_num 500 and collectTotal
	/// 400, count is 400, current is ceil(400 × 0.5) = 200 and timer is 1800. When tween is true
	/// the bar animates over one second; when false it is set at once.
	/// </summary>
	void UpdateProgress (bool tween)
	{
		var info = mData as BigMapInfoListValue;
		if (info.resourcesInfo == null)
		{
			enabled = false;
			return;
		}
		
		int total = info.resourcesInfo.collectEndTime - info.resourcesInfo.collectStartTime;
		int time = (int) TimeHelper.ticks - info.resourcesInfo.collectStartTime;
		float progress = Mathf.Min (1, time / (float) total);
		int count = Mathf.Min (info.resourcesInfo.res_num, info.resourcesInfo.collectTotal);
		float current = Mathf.Ceil (count * progress);
		int timer = Mathf.Max (0, total - time);
		
		if (tween)
		{
			UITweenBar.Begin (mProgressBar, progress, 1.0f);
		}
		else
		{
			mProgressBar.value = progress;
		}
		
		if (mProgressType == 1)
		{
			mProgressLabel.text = TimeHelper.GetStringAllHour (timer);
		}
		else
		{
			mProgressLabel.text = current + "/" + count;
		}
		
		// Once no time is left, the popup announces completion and destroys itself, which also
		// ends Update and runs OnDestroy to drop the observer.
		if (timer == 0)
		{
			LabelAlert.Show (XmlModel.GetLanguage("bigmap_caijiwancheng"), null, 1.5f);
			Object.Destroy (gameObject);
		}
	}
	
	void OnReturnHomeSucceed (object data)
	{
		OnClickClose ();
	}
	
	/// <summary>
	/// Starts a repeating label cycle: refresh the text for the given type, fade in over 2 seconds,
	/// wait 1 second, fade out over 2 seconds, then call itself with the negated type. This makes 1
	/// and -1 alternate between remaining time and gathered amount, and type 0 ends the cycle. The
	/// true argument registers each callback to fire only once.
	/// </summary>
	void SwapProgress (int type)
	{
		if (type == 0) return;
		
		mProgressType = type;
		UpdateProgress (false);
		
		TweenAlpha tween = TweenAlpha.Begin (mProgressLabel.gameObject, 2.0f, 1.0f);
		tween.delay = 0;
		EventDelegate.Add (tween.onFinished, delegate ()
		                   {
			tween = TweenAlpha.Begin (mProgressLabel.gameObject, 2.0f, 0.0f);
			tween.delay = 1;
			EventDelegate.Add (tween.onFinished, () =>
			                   {
				SwapProgress (-type);
			}, true);
		}, true);
	}
	
	//================================================================================
	// UIEvent
	//================================================================================
	void OnClickCollect ()
	{
		// Opens the mark-creation popup as a child of this one, passing the same tile data; hiding
		// this popup hides it too.
		AudioManager.PlayButtonSound ();
		
		var prefab = AssetManager.LoadAtModule ("BigMapMarkCreatePopup", "BigMap");
		var popup = NGUITools.AddChild (gameObject, prefab);
		var markCreatePopup = popup.GetComponent<BigMapMarkCreatePopup> ();
		markCreatePopup.Data = mData;
	}
	
	void OnClickDetail ()
	{
		// Player-held tiles show their heroes and soldiers in the cached detail popup. A userId of
		// 0 or less opens a fresh NPC detail popup that receives the whole tile data.
		AudioManager.PlayButtonSound ();
		
		var info = mData as BigMapInfoListValue;
		if (info.resourcesInfo.userId > 0)
		{
			if (mDetailPopup == null)
			{
				var prefab = AssetManager.LoadAtModule ("BigMapUserDetailPopup", "BigMap");
				var popup = NGUITools.AddChild (gameObject, prefab);
				mDetailPopup = popup.GetComponent<BigMapUserDetailPopup> ();
			}
			
			var value = new BigMapUserDetailValue ();
			value.heroes = info.resourcesInfo.heros;
			value.soldiers = info.resourcesInfo.soldiers;
			
			mDetailPopup.gameObject.SetActive (true);
			mDetailPopup.Data = value;
		}
		else
		{
			var prefab = AssetManager.LoadAtModule ("BigMapNPCDetailPopup", "BigMap");
			var popup = NGUITools.AddChild (gameObject, prefab);
			var npcDetailPopup = popup.GetComponent<BigMapNPCDetailPopup> ();
			npcDetailPopup.Data = mData;
		}
	}
	
	void OnClickGather ()
	{
		// The expedition popup is added to this popup's parent so it stays visible after
		// OnClickClose hides this one.
		AudioManager.PlayButtonSound ();
		
		var prefab = AssetManager.LoadAtModule ("BigMapExpedition", "BigMap");
		var popup = NGUITools.AddChild (transform.parent.gameObject, prefab);
		var expedition = popup.GetComponent<UIBigMapExpedition> ();
		expedition.type = UIBigMapExpedition.Type.Resource;
		expedition.Data = mData;
		
		OnClickClose ();
	}
	
	void OnClickReturn ()
	{
		// Sends the return request for the gathering event; the popup hides only when the model
		// reports "ReturnHomeSucceed".
		AudioManager.PlayButtonSound ();
		
		var info = mData as BigMapInfoListValue;
		mModel.DoReturnHome (info.resourcesInfo.eventid);
	}
	
	void OnClickScout ()
	{
		AudioManager.PlayButtonSound ();
		
		var prefab = AssetManager.LoadAtModule ("BigMapScoutPopup", "BigMap");
		var popup = NGUITools.AddChild (transform.parent.gameObject, prefab);
		var scoutPopup = popup.GetComponent<BigMapScoutPopup> ();
		scoutPopup.Data = mData;
		
		OnClickClose ();
	}
	
	void OnClickAttack ()
	{
		AudioManager.PlayButtonSound ();
		
		var prefab = AssetManager.LoadAtModule ("BigMapExpedition", "BigMap");
		var popup = NGUITools.AddChild (transform.parent.gameObject, prefab);
		var expedition = popup.GetComponent<UIBigMapExpedition> ();
		expedition.type = UIBigMapExpedition.Type.Resource;
		expedition.Data = mData;
		
		OnClickClose ();
	}
	
	void OnClickChat ()
	{
		// Passes the tile's title and coordinates to BigMapHelper.ShowChat, then hides the popup.
		AudioManager.PlayButtonSound ();
		
		var info = mData as BigMapInfoListValue;
		BigMapHelper.ShowChat (mName.text, info.x, info.y);
		
		OnClickClose ();
	}
	
	void OnClickClose ()
	{
		// Hides the popup rather than destroying it, so the object and its "ReturnHomeSucceed"
		// subscription stay alive until the object is destroyed.
		gameObject.SetActive (false);
	}
} // BigMapResourcePopup
