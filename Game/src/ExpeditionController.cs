/*
 * Runs the expedition map screen: Start subscribes to notifications from several models, and the
 * handlers turn model changes into markers, guide arrows, a star box, a dialogue overlay and
 * popups. Map switches are requested through mModel.ChangeMap, and the expedition model's
 * "openMap" notification is handled by OnOpenMap, which rebuilds one marker per NPC and re-aims
 * the arrows and the view. The guide arrow blinks on UpdateManager timers: StartUpdateArrowTime
 * starts UpdateArrowTime, which hands over to UpdateArrowHiddenTime, which restarts the cycle.
 * Dialogue progress is kept on the model in talk, talkIndex and talkNum, which OnShowTalk,
 * OnClickFightHandler and OnClickNextTalk share; OnDestroy removes every observer and timer and
 * resets those fields.
 */
using UnityEngine;
using System;

public class ExpeditionController : Controller
{
	/// <summary>
	/// Width of the background texture's BoxCollider, read once in Start; ChangeMapPos uses half of
	/// (MapWidth - Config.RealWidth) as the furthest the map may be shifted either way.
	/// </summary>
	float MapWidth;

	ExpeditionModel mModel;
	BattleModel mBattleModel;
	GeneralsModel mGeneralsModel;
	GlobalModel mGlobalModel;
	LoginModel mLoginModel;
	CityModel mCityModel;

	Transform map;
	UITexture mTexMap;
	/// <summary>
	/// Container made fresh in each OnOpenMap call so that destroying it removes every marker of
	/// the previous map at once.
	/// </summary>
	Transform builds;
	/// <summary>
	/// Same "BackGround" transform as map; ChangeMapPos moves this one and shifts its UIPanel clip
	/// offset to match.
	/// </summary>
	Transform mMapTransform;
	/// <summary>
	/// One marker per npc_info entry, in list order; the star, fight-count, boom and buy-times
	/// handlers find a marker by comparing its Data npc_id.
	/// </summary>
	GameObject[] buildPoints;
	GameObject arrow;
	GameObject arrow2;
	GameObject arrow3;
	
	UIButton mBtnChangeMap;
	UILabel mLblMapNum;
	UILabel mLblMapName;
	UIButton mBtnLeft;
	UIButton mBtnRight;

	GameObject popUpWin;

	GameObject talkView;
	GameObject talkMiddle;
	UILabel mLblTalkMiddle;
	UIExpeditionTalkItemRenderer talkLeft;
	UIExpeditionTalkItemRenderer talkRight;

	ExpeditionBoxController mBox;

	Transform mPanelTransform;

	/// <summary>
	/// Countdowns in timer ticks for the arrow's visible phase (reset to 4) and hidden phase (reset
	/// to 8) by StartUpdateArrowTime.
	/// </summary>
	int arrowPlayTime;
	int arrowHiddenTime;

	/// <summary>
	/// Set by global model pushes while a battle runs and consumed only after a won map battle in
	/// OnBattleFinish, so the guide check and task tip appear back on the map.
	/// </summary>
	bool isLevelup = false;
	bool isFinishTask = false;
    protected void OnEnable()
    {
        AudioManager.GetInstance().PlayMusic("city", true, true);
    }
	/// <summary>
	/// Model lookups and UI lookups all come before mModel.ChangeMap at the end, because the
	/// "openMap" handler uses the arrows, labels, popup and box found here.
	/// </summary>
	protected override void Start ()
	{
        CityController.SwitchHome((int)HomeType.EXPEDITION_CONTROLLER);
        mModel = ModelManager.GetModel <ExpeditionModel>();

		mPanelTransform = UnityHelper.GetObject (this.transform, "ModulePanel").transform;

        mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver ("Close", OnBattleFinish);
		mBattleModel.AddObserver ("Result", OnBattleResult);
		mBattleModel.AddObserver ("Error", OnBattleResult);

        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
		mGeneralsModel.AddObserver ("close", OnGetHeroPower);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver ("LEVEL_UP", OnLevelup);
		mGlobalModel.AddObserver ("UpdateResource", OnPushResource);
        mCityModel = ModelManager.GetModel<CityModel>();

		mLoginModel = ModelManager.GetModel<LoginModel>();
		mLoginModel.AddObserver ("EnterSucceed", OnRefreshBuild);

		map = UnityHelper.Get<Transform> (this.transform, "BackGround");
		mTexMap = UnityHelper.Get<UITexture> (this.transform, "BackGround/Back");
		mMapTransform = UnityHelper.Get<Transform>(this.transform,"BackGround");
		arrow = UnityHelper.GetObject (this.transform, "BackGround/arrow");
		arrow2 = UnityHelper.GetObject (this.transform, "BackGround/arrow2");
		arrow3 = UnityHelper.GetObject (this.transform, "BackGround/arrow3");
        // The map panel's clip region is resized to the real screen size, so only one screen-width
        // of the wider background texture shows at a time.
        Vector4 region = map.GetComponent<UIPanel>().baseClipRegion;
        region.z = Config.RealWidth;
        region.w = Config.RealHeight;
        map.GetComponent<UIPanel>().baseClipRegion = region;
        MapWidth = mTexMap.GetComponent<BoxCollider>().size.x;

		mBtnChangeMap = UnityHelper.GetButton (this.transform, "Bottom/Btn_change");
		EventDelegate.Add (mBtnChangeMap.onClick, OnClickChangeMap);
		mLblMapName = UnityHelper.GetLabel(this.transform, "Bottom/Name");
		mLblMapNum= UnityHelper.GetLabel(this.transform, "Bottom/Label");

		popUpWin = UnityHelper.GetObject (this.transform, "ExpeditionPopup");
		popUpWin.GetComponent<ExpeditionPopup>().Handler = OnClickFightHandler;

		mBtnLeft = UnityHelper.GetButton (this.transform, "Bottom/Btn_left");
		mBtnRight = UnityHelper.GetButton (this.transform, "Bottom/Btn_right");
		EventDelegate.Add (mBtnLeft.onClick, OnClickLeft);
		EventDelegate.Add (mBtnRight.onClick, OnClickRight);

		talkView = UnityHelper.GetObject(this.transform, "ExpeditionTalk");
		talkMiddle = UnityHelper.GetObject(this.transform, "ExpeditionTalk/TalkMiddle");
		mLblTalkMiddle = UnityHelper.GetLabel (this.transform, "ExpeditionTalk/TalkMiddle/Label");
		talkLeft = UnityHelper.Get<UIExpeditionTalkItemRenderer> (this.transform, "ExpeditionTalk/TalkLeft");
		talkRight = UnityHelper.Get<UIExpeditionTalkItemRenderer> (this.transform, "ExpeditionTalk/TalkRight");
        // A tap anywhere on the dialogue overlay moves to the next line.
        UIEventListener.Get(talkView).onClick = OnClickNextTalk;
		talkView.SetActive (false);
		talkMiddle.SetActive (false);
		talkLeft.gameObject.SetActive (false);
		talkRight.gameObject.SetActive (false);

		mBox = UnityHelper.Get<ExpeditionBoxController> (this.transform, "Box");

		mModel.AddObserver("openMap", OnOpenMap);
		mModel.AddObserver("changeBuildStar", OnChangeBuildStar);
		mModel.AddObserver("changeBuildFightNum", OnChangeBuildFightNum);
		mModel.AddObserver ("showNewBuild", OnShowNewBuild);
		mModel.AddObserver ("changeBuildArrow", OnChangeBuildArrow);
		mModel.AddObserver ("setArrowFalse", OnSetArrowFalse);
		mModel.AddObserver ("buyTimesSuccess", OnBuyTimesSuccess);
		mModel.AddObserver ("showTalk", OnShowTalk);
		mModel.AddObserver ("refreshBox", OnRefreshBox);
		mModel.AddObserver ("getStarAward", OnGetStarAward);
		mModel.AddObserver ("openCollection", OnOpenCollection);
		mModel.AddObserver ("refreshCollection", OnRefreshCollection);
        mModel.AddObserver("openReport", OnOpenReport);

		// Set before the first ChangeMap so that the first map opened is checked once for an
		// automatic move to the next map.
		mModel.isNeedCheckGoNext = true;
		mModel.ChangeMap(mGlobalModel.User.map_id);

		mModel.isGetStarNum = true;
		mModel.RequestOpenCollection();
	}

    void OnCloseGuide(System.Object data = null)
    {

    }

	/// <summary>
	/// Removing each observer stops the models from calling handlers on this destroyed controller;
	/// clearing nowMapID and the dialogue fields means the next visit starts from a clean state,
	/// and removing the arrow timers stops ticks that would touch destroyed arrows.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy ();

		if (mModel != null) {
			mModel.RemoveObserver("openMap", OnOpenMap);
			mModel.RemoveObserver("changeBuildStar", OnChangeBuildStar);
			mModel.RemoveObserver("changeBuildFightNum", OnChangeBuildFightNum);
			mModel.RemoveObserver ("showNewBuild", OnShowNewBuild);
			mModel.RemoveObserver ("changeBuildArrow", OnChangeBuildArrow);
			mModel.RemoveObserver ("setArrowFalse", OnSetArrowFalse);
			mModel.RemoveObserver ("buyTimesSuccess", OnBuyTimesSuccess);
			mModel.RemoveObserver ("showTalk", OnShowTalk);
			mModel.RemoveObserver ("refreshBox", OnRefreshBox);
			mModel.RemoveObserver ("getStarAward", OnGetStarAward);
			mModel.RemoveObserver ("openCollection", OnOpenCollection);
			mModel.RemoveObserver ("refreshCollection", OnRefreshCollection);
            mModel.RemoveObserver("openReport", OnOpenReport);
			mModel.nowMapID = 0;
			mModel.talkNum = 0;
			mModel.talkIndex = 0;
			mModel.talk = null;
			mModel.isClicking = false;
		}
		if (mGlobalModel != null) {
			mGlobalModel.RemoveObserver ("LEVEL_UP", OnLevelup);
			mGlobalModel.RemoveObserver ("UpdateResource", OnPushResource);
		}
		if (mBattleModel != null) {
			mBattleModel.RemoveObserver ("Close", OnBattleFinish);
			mBattleModel.RemoveObserver ("Result", OnBattleResult);
			mBattleModel.RemoveObserver ("Error", OnBattleResult);
		}
		if (mGeneralsModel != null) {
			mGeneralsModel.RemoveObserver ("close", OnGetHeroPower);
		}
		if (mLoginModel != null) {
			mLoginModel.RemoveObserver ("EnterSucceed", OnRefreshBuild);
		}

		UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
	}

	/// <summary>
	/// Registered for both the "Result" and "Error" battle notifications, so the popup's buttons
	/// are refreshed either way.
	/// </summary>
	void OnBattleResult(System.Object data) {
		popUpWin.GetComponent<ExpeditionPopup>().SetBtnState();
	}

	/// <summary>
	/// Markers take their position and Data from mModel.mapValue, while the arrow decision reads
	/// show and is_beat from the passed OpenMapListValue with the same index i, so the two npc
	/// lists must line up entry for entry.
	/// </summary>
	void OnOpenMap(System.Object data)
	{
		OpenMapListValue openMapListValue = data as OpenMapListValue;

		// Arrows are hidden and both timers removed first; they come back only if the loop below
		// finds a shown, unbeaten NPC.
		arrow.SetActive (false);
		arrow2.SetActive (false);
        arrow3.SetActive(false);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
		UpdateManager.GetInstance ().RemoveTimerHandler (UpdateArrowTime);

		if(builds != null) {
			UnityEngine.Object.Destroy(builds.gameObject);
		}

		// A new GameObject always has a Transform, which becomes the parent of this map's markers.
		builds = new GameObject().GetComponent<Transform>();
		builds.name = "builds";
		builds.parent = this.map;
		builds.localPosition = Vector3.zero;
		builds.localScale = Vector3.one;

		int length = openMapListValue.listVO.npc_info.Length;
		GameObject go = AssetManager.LoadAtModule ("ExpeditionItemRenderer", "Expedition");
		buildPoints = new GameObject[length];
		for (int i = 0; i < length; i ++) {
			buildPoints[i] = UnityEngine.Object.Instantiate(go) as GameObject;
			buildPoints[i].name = "build" + i;
			buildPoints[i].transform.parent = builds;
			buildPoints[i].transform.localScale = Vector3.one;
			buildPoints[i].transform.localPosition = GetMapPositionByID(mModel.mapValue.listVO.npc_info[i].npc_id);
			buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = mModel.mapValue.listVO.npc_info[i];
			buildPoints[i].GetComponent<UIExpeditionItemRenderer>().eventHandler = OnClickMapBuild;
			// Every shown, unbeaten NPC re-aims the arrows and restarts the timer, so when several
			// qualify the last one in the list is the one pointed at.
			if (openMapListValue.listVO.npc_info[i].is_beat == 0 && openMapListValue.listVO.npc_info[i].show == 1) {
				arrow.SetActive(true);
				changeArrowPos(openMapListValue.listVO.npc_info[i].npc_id, false);
				arrow3.SetActive(true);
				changeArrow3Pos(openMapListValue.listVO.npc_info[i].npc_id);
                StartUpdateArrowTime();
			}
		}

		XmlExpeditionChapter xmlChapter = XmlModel.Get<XmlExpeditionChapter>(openMapListValue.listVO.map_id);
		// The chapter name holds a number and a title split by '|': part 0 goes to the number
		// label and part 1 to the name label, so a name with no '|' fails at index 1.
		mLblMapName.text = xmlChapter.name.Split('|')[1];
		mLblMapNum.text = xmlChapter.name.Split('|')[0];
		mTexMap.mainTexture = AssetManager.LoadTexture (AssetURI.GetBackgroundPath (string.Format ("map{0}", xmlChapter.chapter_pic)));
		// Brings the map back to full alpha after the navigation handlers faded it to 0.5.
		TweenAlpha.Begin (map.gameObject, 0.5f, 1.0f);
		// Clearing isClicking lets OnClickLeft and OnClickRight start another fade-and-change.
		mModel.isClicking = false;

		mBox.SetData (openMapListValue.listVO.cur_star, openMapListValue.listVO.star_num, openMapListValue.listVO.change);

		// The flag is cleared right after the check, so later "openMap" notifications never jump
		// maps on their own.
		if (mModel.isNeedCheckGoNext) {
			CheckIfCanNext (openMapListValue);
			mModel.isNeedCheckGoNext = false;
		}

		ChangeMapPos (openMapListValue.listVO.npc_info);

		// The fight popup stays invisible until a marker is clicked.
		popUpWin.GetComponent<UIPanel>().alpha = 0;

		CloudAlert.Hide (null, 0.7f);
	}

	/// <summary>
	/// Centres the view on the first shown, unbeaten NPC whose mission_type is not 3, clamped to
	/// the scroll limit L = (int)(MapWidth - RealWidth) / 2. Example: MapWidth 2000 and RealWidth
	/// 1136 give L = 432; an NPC at xPos 300 gives pos.x = -300, one at 600 is clamped to -432, and
	/// with no match pos.x = +432. An xPos exactly equal to +L or -L matches no branch and leaves
	/// pos at zero. An empty list changes nothing.
	/// </summary>
	void ChangeMapPos(NpcListValue[] data) {
		if (data.Length > 0) {
			Vector3 pos = Vector3.zero;
			int i = 0;
			for (i = 0; i < data.Length; i ++) {
				if(data[i].show == 1 && data[i].is_beat == 0 && XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).mission_type != 3) {
					if (XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).xPos < (int)(MapWidth - Config.RealWidth) / 2 && XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).xPos > -(int)(MapWidth - Config.RealWidth) / 2)
					{
						pos = new Vector3(-XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).xPos, 0);
					}else if (XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).xPos > (int)(MapWidth - Config.RealWidth) / 2) {
						pos = new Vector3(-(MapWidth - Config.RealWidth) / 2, 0);
					}else if (XmlModel.Get<XmlExpeditionMapPos>(data[i].npc_id).xPos < -(int)(MapWidth - Config.RealWidth) / 2) {
						pos = new Vector3((MapWidth - Config.RealWidth) / 2, 0);
					}
					break;
				}
			}
			if (i >= data.Length) {
				pos = new Vector3((MapWidth - Config.RealWidth) / 2, 0);
			}
			mMapTransform.localPosition = pos;
			UIPanel panel = mMapTransform.GetComponent<UIPanel>();
			// The clip offset moves opposite to the transform, so the visible window stays on
			// screen while the content underneath shifts.
			Vector2 offset = panel.clipOffset;
			offset.x = -pos.x;
			offset.y = pos.y;
			panel.clipOffset = offset;
		}
	}

	/// <summary>
	/// If any shown NPC marked isLast in its map is beaten, this moves to the next map, but only
	/// when the map being shown is the user's map_id (and map_id is below 24000030) or the one just
	/// before it. The fade to half alpha and the ChangeMap call start together, not one after the
	/// other.
	/// </summary>
	void CheckIfCanNext(OpenMapListValue data) {
		bool isCanNext = false;
		for (int i = 0; i < data.listVO.npc_info.Length; i ++) {
			XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(data.listVO.npc_info[i].npc_id);
			if(data.listVO.npc_info[i].show == 1 && data.listVO.npc_info[i].is_beat == 1 && xml.isLast == 1){
				isCanNext = true;
			}
		}
		if (isCanNext) {
			if(mModel.isNeedCheckGoNext && mModel.nowMapID == mGlobalModel.User.map_id && mGlobalModel.User.map_id < 24000030) {
				TweenAlpha.Begin (map.gameObject, 0.5f, 0.5f);
				mModel.ChangeMap(mModel.nowMapID + 1);
			} else if (mModel.isNeedCheckGoNext && mModel.nowMapID == mGlobalModel.User.map_id - 1) {
				TweenAlpha.Begin (map.gameObject, 0.5f, 0.5f);
				mModel.ChangeMap(mModel.nowMapID + 1);
			}
		}
	}

	/// <summary>
	/// The arrow first jumps to y = 400 or -400 at the NPC's x, then moves to a point near the NPC;
	/// it is flipped vertically and placed below the NPC when the NPC sits high. Example:
	/// mission_type 1 and y = 300 (above 240) give target y = 230, start y = -400 and scale y = -1;
	/// with y = 100 the target is 200, start 400, no flip. Without animation it snaps straight to
	/// the target.
	/// </summary>
	void changeArrowPos(int npc_id, bool isAnimate = true) {
		Vector3 npcpos = GetMapPositionByID(npc_id);
		XmlExpeditionMapPos xmlBetary = XmlModel.Get<XmlExpeditionMapPos>(npc_id);
		if (xmlBetary.mission_type == 1) {
			if (npcpos.y > 240) {
				npcpos.y = npcpos.y - 70;
				arrow.transform.localScale = new Vector3(1, -1, 1);
				arrow.transform.localPosition = new Vector3(npcpos.x, -400);
			}else {
				npcpos.y = npcpos.y + 100;
				arrow.transform.localScale = new Vector3(1, 1, 1);
				arrow.transform.localPosition = new Vector3(npcpos.x, 400);
			}
		} else {
			if (npcpos.y > 230f) {
				npcpos.y = npcpos.y - 90;
				arrow.transform.localScale = new Vector3(1, -1, 1);
				arrow.transform.localPosition = new Vector3(npcpos.x, -400);
			}else {
				npcpos.y = npcpos.y + 100;
				arrow.transform.localScale = new Vector3(1, 1, 1);
				arrow.transform.localPosition = new Vector3(npcpos.x, 400);
			}
		}
		if(isAnimate) {
			TweenPosition.Begin(arrow, 0.7f, npcpos);
		}else {
			arrow.transform.localPosition = npcpos;
		}
	}

	/// <summary>
	/// Horizontal counterpart of changeArrowPos: the arrow sits 80 (mission_type 1) or 110 to the
	/// side facing the centre, starts 640 further out and is mirrored when the NPC is at or right
	/// of x = 0.
	/// </summary>
	void changeArrow2Pos(int npc_id, bool isAnimate = true) {
		Vector3 npcpos = GetMapPositionByID (npc_id);
		XmlExpeditionMapPos xmlBetary = XmlModel.Get<XmlExpeditionMapPos>(npc_id);
		if (xmlBetary.mission_type == 1) {
			if (npcpos.x >= 0) {
				npcpos.x = npcpos.x - 80;
				arrow2.transform.localScale = new Vector3(-1, 1, 1);
				arrow2.transform.localPosition = new Vector3(npcpos.x - 640, npcpos.y);
			} else {
				npcpos.x = npcpos.x + 80;
				arrow2.transform.localScale = new Vector3(1, 1, 1);
				arrow2.transform.localPosition = new Vector3(npcpos.x + 640, npcpos.y);
			}
		} else {
			if (npcpos.x >= 0) {
				npcpos.x = npcpos.x - 110;
				arrow2.transform.localScale = new Vector3(-1, 1, 1);
				arrow2.transform.localPosition = new Vector3(npcpos.x - 640, npcpos.y);
			} else {
				npcpos.x = npcpos.x + 110;
				arrow2.transform.localScale = new Vector3(1, 1, 1);
				arrow2.transform.localPosition = new Vector3(npcpos.x + 640, npcpos.y);
			}
		}
		if(isAnimate) {
			TweenPosition.Begin(arrow2, 0.7f, npcpos);
		}else {
			arrow2.transform.localPosition = npcpos;
		}
	}

	/// <summary>
	/// arrow3 sits straight above the NPC, 70 up for mission_type 1 and 50 up otherwise, with no
	/// animation.
	/// </summary>
	void changeArrow3Pos(int npc_id) {
		Vector3 npcpos = GetMapPositionByID(npc_id);
		XmlExpeditionMapPos xmlBetary = XmlModel.Get<XmlExpeditionMapPos>(npc_id);
		if (xmlBetary.mission_type == 1) {
			arrow3.transform.localPosition = new Vector3(npcpos.x, npcpos.y + 70);
		} else {
			arrow3.transform.localPosition = new Vector3(npcpos.x, npcpos.y + 50);
		}
	}

	Vector3 GetMapPositionByID (int npc_id) {
		Vector3 pos = Vector3.zero;
		pos.x = XmlModel.Get<XmlExpeditionMapPos>(npc_id).xPos;
		pos.y = XmlModel.Get<XmlExpeditionMapPos>(npc_id).yPos;
		return pos;
	}

	void OnGetHeroPower(System.Object data) {
		popUpWin.GetComponent<ExpeditionPopup>().RefreshPower();
	}

	/// <summary>
	/// After the login model reports "EnterSucceed", the map being shown is requested again so the
	/// markers match the server.
	/// </summary>
	void OnRefreshBuild(System.Object data) {
		mModel.ChangeMap(mModel.nowMapID);
		popUpWin.GetComponent<ExpeditionPopup>().SetBtnState();
	}

	void OnLevelup(System.Object data) {
		isLevelup = true;
	}

	/// <summary>
	/// The data is expected to be a PushResourceValue array; the first entry with type "task" sets
	/// the flag and ends the scan.
	/// </summary>
	void OnPushResource(System.Object data) {
		PushResourceValue[] pushResourceValueList = data as PushResourceValue[];
		foreach(PushResourceValue pushResourceValue in pushResourceValueList) {
			if(pushResourceValue.type == "task") {
				isFinishTask = true;
				return;
			}
		}
	}

	/// <summary>
	/// Does nothing for the map already shown and refuses chapters above the user's map_id.
	/// Otherwise the map fades to half alpha and the change is requested only when the fade ends;
	/// the true argument makes the finish callback run once.
	/// </summary>
	void OnClickChapter(System.Object data) {
		XmlExpeditionChapter xmlChapter = data as XmlExpeditionChapter;
		
		if(xmlChapter.id == mModel.nowMapID)
			return;
		if (xmlChapter.id > mGlobalModel.User.map_id) {
			Alert.Show(XmlModel.GetLanguage("expedition_cannotGoto"));
			return;
		}
		TweenAlpha tween = TweenAlpha.Begin (map.gameObject, 0.5f, 0.5f);
		EventDelegate.Add (tween.onFinished, delegate() {
			mModel.ChangeMap(xmlChapter.id);
		}, true);
	}

	void OnClickMapBuild (string type, System.Object data)
	{
        AudioManager.PlayButtonSound();
		NpcListValue npcListValue = data as NpcListValue;
		mModel.nowNpcValue = npcListValue;
		// A degree of 0 or less is stored as difficulty 1.
		int tdm = Mathf.Max (1, npcListValue.degree);
        mModel.Difficulty = tdm;   //difficult

		popUpWin.GetComponent<UIPanel>().alpha = 1;
		popUpWin.GetComponent<ExpeditionPopup>().SetData(npcListValue);
		// The current map id follows the clicked NPC's mission_id, so later star, talk and battle
		// handling use that map.
		mModel.nowMapID = XmlModel.Get<XmlExpeditionMapPos>(npcListValue.npc_id).mission_id;

	}

	void OnClickChangeMap () {
		ExpeditionChapterPopup.Show (OnClickChapter);
	}

	/// <summary>
	/// nowMapID is decremented before the isClicking check, so a second click during a pending fade
	/// still moves the target, and the pending delegate reads the latest value when the fade ends.
	/// Example: two quick clicks from id 5 leave nowMapID at 3 and one ChangeMap(3) call. Map id
	/// 24000001 is the lowest this button will go.
	/// </summary>
	void OnClickLeft () {
		if(mModel.nowMapID == 24000001) {
			return;
		}
		mModel.nowMapID --;

		if(mModel.isClicking) {
			return;
		}
		mModel.isClicking = true;
		TweenAlpha tween = TweenAlpha.Begin (map.gameObject, 0.5f, 0.5f);
		EventDelegate.Add (tween.onFinished, delegate() {
			mModel.ChangeMap(mModel.nowMapID);
		}, true);
	}

	/// <summary>
	/// Same as OnClickLeft but moving up, and refused with an alert once nowMapID reaches the
	/// user's map_id.
	/// </summary>
	void OnClickRight () {
		if(mModel.nowMapID >= mGlobalModel.User.map_id) {
			Alert.Show(XmlModel.GetLanguage("expedition_cannotGoto"));
		} else {
			mModel.nowMapID ++;

			if(mModel.isClicking) {
				return;
			}
			mModel.isClicking = true;
			TweenAlpha tween = TweenAlpha.Begin (map.gameObject, 0.5f, 0.5f);
			EventDelegate.Add (tween.onFinished, delegate() {
				mModel.ChangeMap(mModel.nowMapID);
			}, true);
		}
	}

	/// <summary>
	/// The data must be a boxed bool. Only won map battles are handled. If the beaten NPC is the
	/// map's last one, a nowMapID at or above 24000030 calls ChangeNpc and returns before the
	/// level-up, task and hero checks; otherwise the next map is opened when it is beyond the
	/// user's map_id.
	/// </summary>
	void OnBattleFinish(System.Object data) {
		bool isWin = (bool)data;
		if (isWin) {
			if(mBattleModel.battleType == BattleType.BATTLE_MAP) {
				XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mModel.nowNpcValue.npc_id);
				if(xml.isLast == 1) {
					if(mModel.nowMapID >= 24000030) {
						mModel.ChangeNpc();
						return;
					}
					if(mModel.nowMapID + 1 > mGlobalModel.User.map_id)
					{
						mModel.ChangeMap(mModel.nowMapID + 1);
					}
				}
				mModel.ChangeNpc();
				if (isLevelup) {
					isLevelup = false;
					ModelManager.GetModel<GuideModel>().CheckUserLevel();
				}
				if (isFinishTask) {
					isFinishTask = false;
					TextAlert.Show(XmlModel.GetLanguage("task_finishTip"), ColorConfig.Green);
				}

				// Because && binds tighter than ||, the test is (quality_id below 5 and level at
				// least need_lv) or (isGeneralsFlag and isHasNotLevelUp()). The loop stops at the
				// first hero that passes, but the Generals flag is added only when the second part
				// is false; isHeroUp is reset to false on each pass.
				for( int i = 0 ; i < mGlobalModel.mHeroCollection.Count; i++ )
				{
					XmlProgressive xmlProgressive = XmlModel.Get<XmlProgressive>( (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.quality_id );
					mGlobalModel.isHeroUp = false;
					if( (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.quality_id < 5 && 
					    (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.level >= xmlProgressive.need_lv ||
					    mGlobalModel.isGeneralsFlag && mGlobalModel.isHasNotLevelUp() )
					{
						mGlobalModel.isHeroUp = !( mGlobalModel.isGeneralsFlag && mGlobalModel.isHasNotLevelUp() );
						if( mGlobalModel.isHeroUp )
							CityController.AddFlag ("Generals",0,30,30,false);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// For the matching marker, a mission_type 2 NPC gains a star: a last NPC at degree 1 calls
	/// ChangeStar at once, and any other gets the flying-star animation, which calls ChangeStar
	/// too. Every other type only has its animation removed.
	/// </summary>
	void OnChangeBuildStar(System.Object data) {
		NpcListValue npcListValue = data as NpcListValue;
		XmlExpeditionMapPos xmlBetary = XmlModel.Get<XmlExpeditionMapPos>(npcListValue.npc_id);
		for (int i = 0; i < buildPoints.Length; i ++) {
			UIExpeditionItemRenderer buildPoint = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
			if ((buildPoint.Data as NpcListValue).npc_id == npcListValue.npc_id) {
				if (xmlBetary.mission_type == 2) {
					buildPoints[i].GetComponent<UIExpeditionItemRenderer>().addStar(npcListValue);
					if (xmlBetary.isLast == 1 && npcListValue.degree == 1) {
						mModel.ChangeStar();
					}else {
						CreateStarAnimate(buildPoints[i], npcListValue);
					}
				} else {
					buildPoints[i].GetComponent<UIExpeditionItemRenderer>().removeAnimation(npcListValue);
				}
			}
		}
	}

	/// <summary>
	/// ChangeStar runs at once; after a delay of 1 a coin prefab is made at the marker's position
	/// (converted from world space into the panel's local space) and flown to the box's AllStar
	/// icon, and RefreshStar runs when it arrives.
	/// </summary>
	void CreateStarAnimate (GameObject go, NpcListValue value) {
		mModel.ChangeStar ();
		UIDelayCall.Begin (this.gameObject, 1, delegate() {
				GameObject tweenObj = UnityEngine.Object.Instantiate(AssetManager.LoadAtModule ("Coin", "City")) as GameObject;
				tweenObj.transform.parent = mPanelTransform;
				tweenObj.transform.localScale = Vector3.one;
				tweenObj.transform.localPosition = mPanelTransform.InverseTransformPoint(go.transform.position);
				UICoin tween = tweenObj.GetComponent<UICoin>();
				Transform target = UnityHelper.GetObject(this.transform ,"Box/Animate/AllStar").transform;
				tween.Move (target, UICoin.Type.STAR, delegate() {
						mModel.RefreshStar();
				});
		});
	}

	void OnChangeBuildFightNum(System.Object data) {
		NpcListValue npcListValue = data as NpcListValue;
		for (int i = 0; i < buildPoints.Length; i ++) {
			UIExpeditionItemRenderer buildPoint = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
			if ((buildPoint.Data as NpcListValue).npc_id == npcListValue.npc_id) {
				// Rebinding Data is how the marker shows the changed fight count.
				buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = npcListValue;
			}
		}
	}

	void OnShowNewBuild(System.Object data) {
		NpcListValue npcListValue = data as NpcListValue;
		for (int i = 0; i < buildPoints.Length; i ++) {
			UIExpeditionItemRenderer buildPoint = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
			if ((buildPoint.Data as NpcListValue).npc_id == npcListValue.npc_id) {
				buildPoints[i].GetComponent<UIExpeditionItemRenderer>().playBoom(npcListValue);
			}
		}
	}

	/// <summary>
	/// Points both arrows at the given NPC and re-centres the view, using the npc list in
	/// mModel.mapValue rather than the data passed in.
	/// </summary>
	void OnChangeBuildArrow (System.Object data) {
		NpcListValue npcListValue = data as NpcListValue;
		arrow.SetActive (true);
		changeArrowPos (npcListValue.npc_id, true);
        StartUpdateArrowTime();
		arrow3.SetActive (true);
		changeArrow3Pos (npcListValue.npc_id);
		ChangeMapPos (mModel.mapValue.listVO.npc_info);
    }

    /// <summary>
    /// Both handlers are removed before the tick handler is added, so restarting never leaves two
    /// countdowns running; the handler is registered with arguments 1 and -1.
    /// </summary>
    void StartUpdateArrowTime()
    {
        arrowPlayTime = 4;
        arrowHiddenTime = 8;
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdateArrowTime, 1, -1);
    }

    /// <summary>
    /// Starting from 4, ticks 1 to 3 keep the arrow shown and the fourth tick (count 0) swaps this
    /// handler for the hidden-phase one.
    /// </summary>
    void UpdateArrowTime()
    {
        arrowPlayTime -= 1;
        if (arrowPlayTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateArrowHiddenTime, 1, -1);
        }
        else
        {
            arrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starting from 8, ticks 1 to 7 hide the arrow; the eighth re-aims it at each shown, unbeaten
    /// NPC (the last one wins), shows it and starts a new visible phase.
    /// </summary>
    void UpdateArrowHiddenTime()
    {
        arrowHiddenTime -= 1;
        if (arrowHiddenTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
            for (int i = 0; i < mModel.mapValue.listVO.npc_info.Length; i++)
            {
                if (mModel.mapValue.listVO.npc_info[i].show == 1 && mModel.mapValue.listVO.npc_info[i].is_beat == 0)
                {
                    changeArrowPos(mModel.mapValue.listVO.npc_info[i].npc_id, true);
                }
            }
            arrow.gameObject.SetActive(true);
            StartUpdateArrowTime();
        }
        else
        {
            arrow.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Both timers are stopped first, since a pending tick would otherwise turn the arrow back on.
	/// </summary>
	void OnSetArrowFalse (System.Object data) {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
        arrow.SetActive (false);
		arrow2.SetActive (false);
		arrow3.SetActive (false);
	}

	/// <summary>
	/// The model's current NPC has its fight count set to 0 and is rebound to its marker, then the
	/// popup and a confirmation label are updated.
	/// </summary>
	void OnBuyTimesSuccess (System.Object data) {
		for (int i = 0; i < buildPoints.Length; i ++) {
			UIExpeditionItemRenderer buildPoint = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
			if ((buildPoint.Data as NpcListValue).npc_id == mModel.nowNpcValue.npc_id) {
				mModel.nowNpcValue.fight = 0;
				buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = mModel.nowNpcValue;
			}
		}
		popUpWin.GetComponent<ExpeditionPopup>().buyTimesSuccess();
		LabelAlert.Show (XmlModel.GetLanguage("expedition_buyTimeSuccess"));
	}

	/// <summary>
	/// The chapter's talk text holds lines split by '|', and each line has fields split by '#',
	/// whose first field picks the speaker: "1" is left and "2" is right. The overlay's collider is
	/// off during the 2-second fade-in and 2-second fade-out of the chapter title, so taps cannot
	/// skip it; the first line is then shown and taps are allowed again.
	/// </summary>
	void OnShowTalk (System.Object data) {
		XmlExpeditionChapter xmlChapter = XmlModel.Get<XmlExpeditionChapter>(mModel.nowMapID);
		mModel.talk = xmlChapter.talk.Split( '|' );
		mModel.talkNum = mModel.talk.Length;
		mModel.talkIndex = 0;
		talkView.SetActive (true);
		talkMiddle.SetActive (true);
		mLblTalkMiddle.text = xmlChapter.name.Replace("|", string.Empty);
		talkView.GetComponent<BoxCollider>().enabled = false;
		TweenAlpha alpha = TweenAlpha.Begin (talkMiddle, 2.0f, 1.0f);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, delegate() {
			TweenAlpha alpha1 = TweenAlpha.Begin (talkMiddle, 2.0f, 0f);
			EventDelegate.Add(alpha1.onFinished, delegate() {
				OnClickNextTalk(null);
                talkView.GetComponent<BoxCollider>().enabled = true;
			}, true);
		}, true);
	}

	/// <summary>
	/// Each click shows line talkIndex and counts talkNum down; once talkNum is 0 the next click
	/// closes the overlay and starts the battle if isNpcTalk is set. Example: "1#a|2#b" shows a on
	/// the left, then b on the right, and the third click closes. A line whose first field is
	/// neither "1" nor "2" closes the overlay without starting a battle.
	/// </summary>
	void OnClickNextTalk(GameObject go) {
		if (mModel.talkNum <= 0) {
			talkView.SetActive(false);
            talkLeft.gameObject.SetActive(false);
            talkRight.gameObject.SetActive(false);
			mModel.talkNum = 0;
            mModel.talkIndex = 0;
            if(mModel.isNpcTalk) {
                mModel.isNpcTalk = false;
                gotoBattle();
            }
        }
		else {
			talkView.SetActive(true);
			string[] singleTalks = mModel.talk[mModel.talkIndex].Split('#');
			if (singleTalks[0] == "1") {
				talkLeft.gameObject.SetActive(true);
				talkRight.gameObject.SetActive(false);
				talkLeft.Data = singleTalks;
				mModel.talkNum -= 1;
				mModel.talkIndex += 1;
	    	} else if(singleTalks[0] == "2") {
				talkRight.gameObject.SetActive(true);
				talkLeft.gameObject.SetActive(false);
				talkRight.Data = singleTalks;
				mModel.talkNum -= 1;
				mModel.talkIndex += 1;
			} else {
				talkView.SetActive(false);
				talkRight.gameObject.SetActive(false);
				talkLeft.gameObject.SetActive(false);
				mModel.talkNum = 0;
				mModel.talkIndex = 0;
			}
		}
	}

	/// <summary>
	/// For "showTalk", the first line is shown at once from the data's text; talkIndex is
	/// incremented from its current value, which the closing path and OnDestroy reset to 0.
	/// string.Split returns at least one element, so an empty text gives one empty line that
	/// matches neither speaker: the overlay opens with no speaker, and the next click closes it
	/// without starting the battle.
	/// </summary>
	void OnClickFightHandler(string type, System.Object data) {
		if (type == "showTalk") {
			popUpWin.GetComponent<UIPanel>().alpha = 0;
			string saveTalkStr = data.ToString();
			mModel.talk = saveTalkStr.Split( '|' );
			mModel.talkNum = mModel.talk.Length;

			if (mModel.talk.Length > 0) {
				talkView.SetActive (true);
				string[] singleTalks = mModel.talk[0].Split('#');
				if (singleTalks[0] == "1") {
					talkLeft.gameObject.SetActive(true);
					talkRight.gameObject.SetActive(false);
					talkLeft.Data = singleTalks;
					mModel.talkNum -= 1;
					mModel.talkIndex += 1;
				} else if(singleTalks[0] == "2") {
					talkRight.gameObject.SetActive(true);
					talkLeft.gameObject.SetActive(false);
					talkRight.Data = singleTalks;
					mModel.talkNum -= 1;
					mModel.talkIndex += 1;
				}
			}
		} else if (type == "buyTimes") {
			mModel.RequestBuyTimes();
		}
	}

    /// <summary>
    /// mission_type 4 opens the siege module; every other type hands back to the popup through
    /// buyTimesSuccess.
    /// </summary>
    void gotoBattle()
    {
        NpcListValue npcListValue = mModel.nowNpcValue;
        XmlExpeditionMapPos xml2 = XmlModel.Get<XmlExpeditionMapPos>(npcListValue.npc_id);
        if (xml2.mission_type == 4)
        {
            ModuleManager.Show(ModuleType.SIEGE_MODULE);
        }
        else
        {
            popUpWin.GetComponent<ExpeditionPopup>().buyTimesSuccess();
        }
    }

	/// <summary>
	/// The box's star count, total and change value come from the FubenMapListValue that the model
	/// pushes.
	/// </summary>
	void OnRefreshBox(System.Object data) {
		FubenMapListValue fubenMapListValue = data as FubenMapListValue;
		mBox.SetData (fubenMapListValue.cur_star, fubenMapListValue.star_num, fubenMapListValue.change);
	}

	/// <summary>
	/// The rewards are shown with the box-reward title text.
	/// </summary>
	void OnGetStarAward(System.Object data) {
		CommonRewardValue[] commonRewardValue = data as CommonRewardValue[];
		RewardPopup.Show (commonRewardValue, XmlModel.GetLanguage("expedition_boxWonReward"), true);
	}

	void OnOpenCollection(System.Object data) {
		CollectionRewardValue collectionRewardValue = data as CollectionRewardValue;
		ExpeditionAllStarPopup.Show (collectionRewardValue);
	}

	/// <summary>
	/// The raw data is passed straight to the box's collection icon.
	/// </summary>
	void OnRefreshCollection (System.Object data) {
		mBox.SetCollectIcon (data);
	}

    void OnOpenReport(System.Object data)
    {
        ExpeditionReportPopup.Show(data, base.gameObject.transform);
    }
}
