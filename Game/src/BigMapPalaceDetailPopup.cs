/*
 * Popup for the palace cell. Commit receives the cell's wangchengInfo: it shows the war panel when
 * cityStatus is 1 and the peace panel otherwise, then redraws the countdown to timeEnd every
 * second. PushUpdatePalace notifications for city type 1 replace the stored info and run Commit
 * again. A mass attack takes two steps. OnClickMass sets check and requests the assembly list, and
 * only a reply that arrives while check is set opens either the launch popup or the Family window.
 * Most actions destroy the popup, and OnDestroy removes the model observers.
 */
using UnityEngine;

public class BigMapPalaceDetailPopup : UIScriptBehaviour
{
	private GameObject mPeace;
	private UITexture mKingTexture;
	private UILabel mKingName;
	private UILabel mKingPosition;
	private UIFamilyEM mKingFamily;
	private UILabel mPeaceTime;
	private GameObject mWar;
	private UIFamilyEM mOppFamily;
	private UILabel mOppTime;
	private UIButton mScout;
	private UIButton mDefense;
	private UIButton mMass;
	private GameObject mDescription;
	
	private float mDeltaTime;
	/// <summary>
	/// Set by OnClickMass and cleared by the first reply handled, so assembly lists requested
	/// elsewhere do not open anything here.
	/// </summary>
	private bool check;
	
	private BigMapModel mModel;
	
	protected override void Start()
	{
		GameObject canvas = UnityHelper.GetObject(transform, "Canvas");
		
		mPeace = UnityHelper.GetObject(canvas, "Peace");
		mKingTexture = UnityHelper.Get<UITexture>(mPeace, "King/Body");
		mKingName = UnityHelper.GetLabel(mPeace, "King/Title/Name");
		mKingPosition = UnityHelper.GetLabel(mPeace, "King/Position");
		mKingFamily = UnityHelper.Get<UIFamilyEM>(mPeace, "Family/FamilyEM");
		mPeaceTime = UnityHelper.GetLabel(mPeace, "Time");
		
		mWar = UnityHelper.GetObject(canvas, "War");
		mOppFamily = UnityHelper.Get<UIFamilyEM>(mWar, "Family/FamilyEM");
		mOppTime = UnityHelper.GetLabel(mWar, "Time/Label");
		mScout = UnityHelper.GetButton(mWar, "Scout");
		mDefense = UnityHelper.GetButton(mWar, "Defense");
		mMass = UnityHelper.GetButton(mWar, "Mass");
		
		UnityHelper.GetLabel(canvas, "Title/Label").text = BigMapHelper.GetGroundName(1);
		UnityHelper.SetLabelText(canvas.transform, "Peace/Family/Title/Label", "bigmap_wangchengzhanling");
		UnityHelper.SetLabelText(canvas.transform, "Peace/Button/Title/Label", "bigmap_chakanchenghao");
		UnityHelper.SetLabelText(canvas.transform, "Peace/Button/Notice/Label", "bigmap_guowanggonggao");
		UnityHelper.SetLabelText(canvas.transform, "Peace/King/Title/Label", "bigmap_guowang");
		UnityHelper.SetLabelText(canvas.transform, "Peace/Label", "bigmap_hepingzhuangtai");
		UnityHelper.SetLabelText(canvas.transform, "War/Family/Label", "bigmap_dangqianzhanling");
		UnityHelper.SetLabelText(canvas.transform, "War/Title/Label", "bigmap_chakanchenghao");
		UnityHelper.SetLabelText(canvas.transform, "War/Scout/Label", "bigmap_zhencha");
		UnityHelper.SetLabelText(canvas.transform, "War/Defense/Label", "bigmap_fangshou");
		UnityHelper.SetLabelText(canvas.transform, "War/Mass/Label", "bigmap_jijiejingong");
		
		UIButton notice = UnityHelper.GetButton(mPeace, "Button/Notice");
		UIButton title1 = UnityHelper.GetButton(mPeace, "Button/Title");
		UIButton title2 = UnityHelper.GetButton(mWar, "Title");
		UIButton close = UnityHelper.GetButton(canvas, "btnClose");
		UIButton quest = UnityHelper.GetButton(canvas, "Quest");
		
		EventDelegate.Add(notice.onClick, new EventDelegate.Callback(OnClickNotice));
		EventDelegate.Add(title1.onClick, new EventDelegate.Callback(OnClickTitle));
		EventDelegate.Add(title2.onClick, new EventDelegate.Callback(OnClickTitle));
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClickClose));
		EventDelegate.Add(mScout.onClick, new EventDelegate.Callback(OnClickScout));
		EventDelegate.Add(mDefense.onClick, new EventDelegate.Callback(OnClickDefense));
		EventDelegate.Add(mMass.onClick, new EventDelegate.Callback(OnClickMass));
		EventDelegate.Add(quest.onClick, new EventDelegate.Callback(OnClickQuest));

		// The king's position label moves the map to the king. The family borders in both panels
		// open the occupying family's details.
		UIEventListener.Get(mKingPosition.gameObject).onClick = OnClickKingPosition;
		UIEventListener.Get(UnityHelper.GetObject(mWar, "Family/Border")).onClick = OnClickFamily;
		UIEventListener.Get(UnityHelper.GetObject(mPeace, "Family/Border")).onClick = OnClickFamily;
		
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
		mModel.AddObserver("PushUpdatePalace", OnUpdatePalace);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		
		if (infoValue != null)
		{
			Commit(infoValue.wangchengInfo);
		}
	}
	
	private void Commit(BigMapWangChengInfoValue value)
	{
	 	// A cityStatus of 1 selects the war panel; any other value selects the peace panel.
	 	if (value.cityStatus == 1)
		{
			mPeace.SetActive(false);
			mWar.SetActive(true);
			
			mOppFamily.gameObject.SetActive(value.familyId != 0);
			if (value.familyId != 0)
			{
				// The family label reads "[pname]familyName"; for example, "AB" and "Lions" give
				// "[AB]Lions".
				mOppFamily.SetData(value.huid, string.Format("[{0}]{1}", value.pname, value.familyName));
			}
			
			// If the palace has no occupier (familyId 0) and the user's family_id is also 0, self
			// is true.
			bool self = value.familyId == GlobalModel.GetUser().family_id;
			// Scout appears only when another family occupies the palace, Defense only for the
			// user's own family, and Mass for any other case.
			mScout.gameObject.SetActive(!self && value.familyId != 0);
			mDefense.gameObject.SetActive(self);
			mMass.gameObject.SetActive(!self);
		}
		else
		{
			mPeace.SetActive(true);
			mWar.SetActive(false);
			
			mKingFamily.gameObject.SetActive(value.familyId != 0);
			if (value.familyId != 0)
			{
				mKingName.text = value.nickname;
				mKingFamily.SetData(value.huid, string.Format("[{0}]{1}", value.pname, value.familyName));
				mKingPosition.text = string.Format("[u]X:{0},Y:{1}", value.x, value.y);
				mKingTexture.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath("b" + value.avatarID));
				mKingTexture.MakePixelPerfect();
			}
			else
			{
				// With no occupier, every king field is cleared, so data from an earlier occupier
				// does not remain after a push update.
				mKingName.text = string.Empty;
				mKingFamily.SetData(string.Empty, string.Empty);
				mKingPosition.text = string.Empty;
				mKingTexture.mainTexture = null;
			}
		}
		
		// The countdown is drawn at once, and enabling the component restarts Update, which
		// UpdateTime switches off when a countdown reaches zero.
		UpdateTime();
		enabled = true;
	}
	
	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
			mModel.RemoveObserver("PushUpdatePalace", OnUpdatePalace);
		}
	}
	
	private void Update()
	{
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1.0f) {
			// Subtracting one keeps the leftover fraction, so the one-second steps do not drift.
			mDeltaTime--;
			UpdateTime();
		}
	}
	
	private void UpdateTime()
	{
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		// The remaining time is timeEnd minus the current ticks, never below zero. For example,
		// timeEnd 1000 and ticks 940 give 60, and ticks 1010 give 0.
		int countdown = Mathf.Max(0, infoValue.wangchengInfo.timeEnd - (int)TimeHelper.ticks);
		
		if (infoValue.wangchengInfo.cityStatus == 1)
		{
			// A war with no occupying family shows a waiting text instead of a timer.
			if (infoValue.wangchengInfo.familyId == 0)
			{
				mOppTime.text = XmlModel.GetLanguage("bigmap_dengdaizhanling");
			}
			else
			{
				mOppTime.text = XmlModel.GetLanguage("bigmap_suoxushijian") + TimeHelper.GetStringAllHour(countdown);
			}
		}
		else
		{
			mPeaceTime.text = XmlModel.GetLanguage("bigmap_daojishi") + TimeHelper.GetStringAllDay2(countdown);
		}
		
		// At zero the per-second updates stop. Only Commit turns them back on, for example after a
		// push update.
		if (countdown == 0)
		{
			enabled = false;
		}
	}
	
	private void OnGetAssemblyListSucceed(object data)
	{
		if (!check)
		{
			return;
		}
		
		check = false;
		
		BigMapWangChengAssemblyValue[] assemblys = data as BigMapWangChengAssemblyValue[];
		BigMapWangChengAssemblyValue assembly = null;
		
		// The first entry with cityType 1 is taken as the palace's assembly.
		for (int i = 0; i < assemblys.Length; i++)
		{
			if (assemblys[i].cityType == 1)
			{
				assembly = assemblys[i];
				break;
			}
		}
		
		// If there is no palace assembly, or its akUserId is 0, the launch popup opens with Stype
		// 1 and the same mData. Otherwise the Family window opens on page 3.
		if (assembly == null || assembly.akUserId == 0)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceLaunchMassExpedition", "BigMap");
			GameObject obj = NGUITools.AddChild(transform.parent.gameObject, prefab);
			UIBigMapPalaceLaunchMassExpedition expedition = obj.GetComponent<UIBigMapPalaceLaunchMassExpedition>();
			
			expedition.Stype = 1;
			expedition.Data = mData;
		}
		else
		{
			Window.Show("Family", 3, null);
		}
		
		OnClickClose();
	}
	
	private void OnUpdatePalace(object data)
	{
		BigMapWangChengInfoValue value = data as BigMapWangChengInfoValue;
		// Updates for other city types are ignored. Storing the value in mData lets UpdateTime and
		// the click handlers read the new info.
		if (value.cityType != 1) {
			return;
		}
		
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		infoValue.wangchengInfo = value;
		Commit(value);
	}

	#region UI Events
	
	private void OnClickScout()
	{
		AudioManager.PlayButtonSound();
		
		GameObject prefab = AssetManager.LoadAtModule("BigMapScoutPopup", "BigMap");
		GameObject scout = NGUITools.AddChild(transform.parent.gameObject, prefab);
		BigMapScoutPopup popup = scout.GetComponent<BigMapScoutPopup>();
		popup.Data = mData;
		
		OnClickClose();
	}
	
	private void OnClickDefense()
	{
		AudioManager.PlayButtonSound();
		
		FamilyMassController.index = 1;
		Window.Show("Family", 3, null);
		OnClickClose();
	}
	
	private void OnClickMass()
	{
		AudioManager.PlayButtonSound();
		// The flag is set before the request so that OnGetAssemblyListSucceed acts on the reply.
		check = true;
		mModel.DoGetAssembly();
	}
	
	private void OnClickNotice()
	{
		AudioManager.PlayButtonSound();
		
		GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceNoticePopup", "BigMap");
		NGUITools.AddChild(transform.parent.gameObject, prefab);
	}
	
	private void OnClickTitle()
	{
		AudioManager.PlayButtonSound();
		
		GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceTitlePopup", "BigMap");
		NGUITools.AddChild(transform.parent.gameObject, prefab);
	}
	
	private void OnClickQuest()
	{
		AudioManager.PlayButtonSound();
		
		// The description popup is created once as a child. Its close button only deactivates it,
		// so later clicks reactivate the same instance.
		if (mDescription == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceDescriptionPopup", "BigMap");
			mDescription = NGUITools.AddChild(gameObject, prefab);
		}
		
		mDescription.SetActive(true);
	}
	
	private void OnClickKingPosition(GameObject go)
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		
		// The map moves only when a user holds the palace; otherwise the click does nothing.
		if (infoValue.wangchengInfo.userId != 0)
		{
			mModel.MoveToCell(infoValue.wangchengInfo.x, infoValue.wangchengInfo.y);
			OnClickClose();
		}
	}
	
	private void OnClickFamily(GameObject go)
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		
		if (infoValue.wangchengInfo.familyId != 0)
		{
			// This popup is hidden while the family information is shown. It is reactivated when
			// that popup reports "ClosePopup".
			gameObject.SetActive(false);
			FamilyPublicInformationPopup.Show(null, delegate(string t, object d) {
				if (t == "ClosePopup")
				{
					gameObject.SetActive(true);
				}
			}, 2, infoValue.wangchengInfo.familyId, null);
		}
	}
	
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		// Destroying the object runs OnDestroy, which removes both model observers.
		Destroy(gameObject);
	}
	
	#endregion
}
