/*
 * Runs the expedition map screen. Start fetches the shared models, finds UI nodes under this
 * transform and subscribes handlers to model events. It then asks the expedition model to open a
 * map chosen from the user's map_id and the home building's chapter_last. Each "openMap" event
 * rebuilds one build point per npc_info entry, places the hint arrows, updates the labels, texture
 * and star box, and scrolls the map toward a pending target. Clicks write nowMapID, nowNpcValue or
 * Difficulty on the model and request ChangeMap, usually after a fade. Dialogue progress lives on
 * the model as talk, talkNum and talkIndex, and OnDestroy removes every observer and timer this
 * class added.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// Every model event handler here receives an untyped object and casts it, so a payload of the
    /// wrong type gives null and fails on first use.
    /// </summary>
    class LExpeditionController : LSharpBehaviour
    {
        #region Variables

        /// <summary>
        /// Width of the BackGround collider, read once in Start; ChangeMapPos uses it with
        /// Config.RealWidth to limit horizontal scrolling.
        /// </summary>
        private float MapWidth;
        private ExpeditionModel mModel;//战役模块
        private BattleModel mBattleModel;//战斗模块
        private GeneralsModel mGeneralsModel;//武将模块
        private GlobalModel mGlobalModel;
        private LoginModel mLoginModel;//登陆模块
        private CityModel mCityModel;//城市模块

        private Transform map;//地图
        private UITexture mTexMap;//地图
        private Transform builds;//建筑
        /// <summary>
        /// Points at the same BackGround transform as map; ChangeMapPos moves this one to scroll
        /// the map.
        /// </summary>
        private Transform mMapTransform;
        
        /// <summary>
        /// Rebuilt by OnOpenMap, with index i matching npc_info[i]; the handlers that loop over it
        /// need at least one openMap to have arrived first.
        /// </summary>
        private GameObject[] buildPoints;//建筑点
        /// <summary>
        /// arrow bounces onto the current target and blinks on a timer, arrow3 is set statically
        /// above the target, and arrow2 is hidden together with the others.
        /// </summary>
        private GameObject arrow;//建筑攻打提示箭头1
        private GameObject arrow2;//建筑攻打提示箭头2
        private GameObject arrow3;

        private UIButton mBtnChangeMap;//切换地图
        private UILabel mLblMapNum;//地图数量
        private UILabel mLblMapName;//地图名字

        private UIButton mBtnLeft;//左右箭头
        private UIButton mBtnRight;

        private GameObject popUpWin;//pop窗口
        private GameObject talkView;//对话框
        private GameObject talkMiddle;//对话框
        private UILabel mLblTalkMiddle;//对话框
        private UIExpeditionTalkItemRenderer talkLeft;
        private UIExpeditionTalkItemRenderer talkRight;
        private ExpeditionBoxController mBox;//宝箱
        private Transform mPanelTransform;

        /// <summary>
        /// Tick countdowns for the arrow blink cycle, reset to 4 and 8 by StartUpdateArrowTime.
        /// </summary>
        private int arrowPlayTime;
        private int arrowHiddenTime;
        #endregion

        protected override void InitLSharp(object data) { base.InitLSharp(data); }

        protected void OnEnable()
        {
            // Runs on every enable, not only the first, so the "city" track restarts whenever the
            // screen is shown again.
            AudioManager.GetInstance().PlayMusic( "city", true, true);
        }
        protected override void Start()
        {
            CityController.SwitchHome(2);
            mModel = ModelManager.GetModel<ExpeditionModel>();
            mPanelTransform = UnityHelper.GetObject(transform, "ModulePanel").transform;
            mBattleModel = ModelManager.GetModel<BattleModel>();
            // Result and Error share one handler, which only refreshes the popup's button state.
            mBattleModel.AddObserver("Close", OnBattleFinish);
            mBattleModel.AddObserver("Result", OnBattleResult);
            mBattleModel.AddObserver("Error", OnBattleResult);
            mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
            // Fires on the generals model's "close" event so the popup can recompute the shown
            // power.
            mGeneralsModel.AddObserver("close", OnGetHeroPower);

            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mCityModel = ModelManager.GetModel<CityModel>();
           
            mLoginModel = ModelManager.GetModel<LoginModel>();
            // After a re-login the current map is requested again (OnRefreshBuild) so build points
            // match the server.
            mLoginModel.AddObserver("EnterSucceed", OnRefreshBuild);

            map = UnityHelper.GetObject(transform, "BackGround").transform;
            mTexMap = UnityHelper.GetObject(transform, "BackGround/Back").GetComponent<UITexture>();
            MapWidth = map.GetComponent<BoxCollider>().size.x;
            mMapTransform = UnityHelper.GetObject(transform, "BackGround").transform;
            arrow = UnityHelper.GetObject(transform, "BackGround/arrow");
            arrow2 = UnityHelper.GetObject(transform, "BackGround/arrow2");
            arrow3 = UnityHelper.GetObject(transform, "BackGround/arrow3");
            mBtnChangeMap = UnityHelper.GetButton(transform, "Bottom/Btn_change");
            EventDelegate.Add(mBtnChangeMap.onClick, OnClickChangeMap);
            mLblMapName = UnityHelper.GetLabel(transform, "Bottom/Name");
            mLblMapNum = UnityHelper.GetLabel(transform, "Bottom/Label");
            popUpWin = UnityHelper.GetObject(transform, "ExpeditionPopup");
            // The popup reports its buttons through this callback with a type string, "showTalk"
            // or "buyTimes".
            popUpWin.GetComponent<ExpeditionPopup>().Handler = OnClickFightHandler;


            mBtnLeft = UnityHelper.GetButton(transform, "Bottom/Btn_left");
            mBtnRight = UnityHelper.GetButton(transform, "Bottom/Btn_right");
            EventDelegate.Add(mBtnLeft.onClick, OnClickLeft);
            EventDelegate.Add(mBtnRight.onClick, OnClickRight);
            talkView = UnityHelper.GetObject(transform, "ExpeditionTalk");
            talkMiddle = UnityHelper.GetObject(transform, "ExpeditionTalk/TalkMiddle");
            mLblTalkMiddle = UnityHelper.GetLabel(transform, "ExpeditionTalk/TalkMiddle/Label");
            talkLeft = UnityHelper.GetObject(transform, "ExpeditionTalk/TalkLeft").GetComponent<UIExpeditionTalkItemRenderer>();
            talkRight = UnityHelper.GetObject(transform, "ExpeditionTalk/TalkRight").GetComponent<UIExpeditionTalkItemRenderer>();
            // A click anywhere on the talk view advances the dialogue one line.
            UIEventListener.Get(talkView).onClick = OnClickNextTalk;
            // All dialogue nodes start hidden until OnShowTalk or a "showTalk" popup action opens
            // them.
            talkView.SetActive(false);
            talkMiddle.SetActive(false);
            talkLeft.gameObject.SetActive(false);
            talkRight.gameObject.SetActive(false);
            mBox = UnityHelper.GetObject(transform, "Box").GetComponent<ExpeditionBoxController>();

            // Observers must be in place before the ChangeMap call below, or the first openMap
            // answer would reach no handler.
            mModel.AddObserver("openMap", OnOpenMap);
            mModel.AddObserver("changeBuildStar", OnChangeBuildStar);
            mModel.AddObserver("changeBuildFightNum", OnChangeBuildFightNum);
            mModel.AddObserver("showNewBuild", OnShowNewBuild);
            mModel.AddObserver("changeBuildArrow", OnChangeBuildArrow);
            mModel.AddObserver("setArrowFalse", OnSetArrowFalse);
            mModel.AddObserver("buyTimesSuccess", OnBuyTimesSuccess);

            mModel.AddObserver("showTalk", OnShowTalk);
            mModel.AddObserver("refreshBox", OnRefreshBox);
            mModel.AddObserver("getStarAward", OnGetStarAward);

            mModel.AddObserver("openCollection", OnOpenCollection);
            mModel.AddObserver("refreshCollection", OnRefreshCollection);
            mModel.AddObserver("openReport", OnOpenReport);
            // Lets the first OnOpenMap after entering run CheckIfCanNext once; OnOpenMap clears it
            // again.
            mModel.isNeedCheckGoNext = true;
            // Opens map_id when the home building's chapter_last reaches it, otherwise one map
            // lower. Example: map_id 5 with chapter_last 4 opens map 4.
            XmlBuild xmlHome = (XmlBuild)XmlModel.Get("XmlBuild", mGlobalModel.User.place_id);
            //同步当前区域的解锁情况
            if (xmlHome.chapter_last >= mGlobalModel.User.map_id)
            {
                mModel.ChangeMap(mGlobalModel.User.map_id);
            }
            else
            {
                mModel.ChangeMap(mGlobalModel.User.map_id - 1);
            }
            mModel.isGetStarNum = true;
            // Its answer comes back through the "openCollection" event, handled by
            // OnOpenCollection.
            mModel.RequestOpenCollection();
        }
        protected override void OnDestroy()
        {
            // Each observer is removed under its own null check, because Start may not have run or
            // may have stopped before every model was fetched.
            base.OnDestroy();
            if (mModel != null)
            {
                mModel.RemoveObserver("openMap", OnOpenMap);
                mModel.RemoveObserver("changeBuildStar", OnChangeBuildStar);
                mModel.RemoveObserver("changeBuildFightNum", OnChangeBuildFightNum);
                mModel.RemoveObserver("showNewBuild", OnShowNewBuild);
                mModel.RemoveObserver("changeBuildArrow", OnChangeBuildArrow);
                mModel.RemoveObserver("setArrowFalse", OnSetArrowFalse);
                mModel.RemoveObserver("buyTimesSuccess", OnBuyTimesSuccess);
                mModel.RemoveObserver("showTalk", OnShowTalk);
                mModel.RemoveObserver("refreshBox", OnRefreshBox);
                mModel.RemoveObserver("getStarAward", OnGetStarAward);
                mModel.RemoveObserver("openCollection", OnOpenCollection);
                mModel.RemoveObserver("refreshCollection", OnRefreshCollection);
                mModel.RemoveObserver("openReport", OnOpenReport);
                // Clears the map id, dialogue state and click guard this screen kept on the model.
                mModel.nowMapID = 0;
                mModel.talkNum = 0;
                mModel.talkIndex = 0;
                mModel.talk = null;
                mModel.isClicking = false;
            }
            if (mBattleModel != null)
            {
                mBattleModel.RemoveObserver("Close", OnBattleFinish);
                mBattleModel.RemoveObserver("Result", OnBattleResult);
                mBattleModel.RemoveObserver("Error", OnBattleResult);
            }
            if (mGeneralsModel != null)
            {
                mGeneralsModel.RemoveObserver("close", OnGetHeroPower);
            }
            if (mLoginModel != null)
            {
                mLoginModel.RemoveObserver("EnterSucceed", OnRefreshBuild);
            }
            // Both blink timers call methods that touch this object's arrows, so they are removed
            // along with the observers.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
        }
        //战斗结果返回
        void OnBattleResult(object data)
        {
            popUpWin.GetComponent<ExpeditionPopup>().SetBtnState();
        }

        void OnOpenMap(object data)
        {
            // Both value and mModel.mapValue are read below for the same npc list, with one shared
            // index.
            OpenMapListValue value = data as OpenMapListValue;
            // Hides all arrows and stops the blink timers so an arrow reappears only if the new
            // map has a pending target.
            arrow.SetActive(false);
            arrow2.SetActive(false);
            arrow3.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
            // The old container and all its build points are destroyed; the new one sits under map
            // with identity local position and scale, so each build point uses map coordinates
            // from XmlExpeditionMapPos.
            if (builds != null) GameObject.Destroy(builds.gameObject);
            builds = new GameObject("builds").GetComponent<Transform>();
            builds.parent = map;
            builds.localPosition = Vector3.zero;
            builds.localScale = Vector3.one;

            int lenght = value.listVO.npc_info.Length;
            GameObject buildpoint = AssetManager.LoadAtModule("ExpeditionItemRenderer", "Expedition");
            buildPoints = new GameObject[lenght];
            //生成建筑
            for (int i = 0; i < lenght; i++)
            {
                //建筑
                buildPoints[i] = GameObject.Instantiate(buildpoint);
                buildPoints[i].name = "build" + i;
                buildPoints[i].transform.parent = builds;
                buildPoints[i].transform.localScale = Vector3.one;
                buildPoints[i].transform.localPosition = GetMapPositionByID(mModel.mapValue.listVO.npc_info[i].npc_id);
                buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = mModel.mapValue.listVO.npc_info[i];
                buildPoints[i].GetComponent<UIExpeditionItemRenderer>().eventHandler = OnClickMapBuild;
                // A shown, unbeaten npc takes arrow and arrow3 and restarts the blink; when
                // several match, the last in array order keeps them.
                if (value.listVO.npc_info[i].is_beat == 0 && value.listVO.npc_info[i].show == 1)
                {
                    arrow.SetActive(true);
                    changeArrowPos(value.listVO.npc_info[i].npc_id, false);
                    arrow3.SetActive(true);
                    changeArrow3Pos(value.listVO.npc_info[i].npc_id);
                    this.StartUpdateArrowTime();
                }
            }
            //Config
            XmlExpeditionChapter xmlMap = (XmlExpeditionChapter)XmlModel.Get("XmlExpeditionChapter", value.listVO.map_id);
            // The chapter name is split on '|': part 1 goes to the name label and part 0 to the
            // number label, so a name without '|' throws here.
            mLblMapName.text = xmlMap.name.Split('|')[1];
            mLblMapNum.text = xmlMap.name.Split('|')[0];
            mTexMap.mainTexture = AssetManager.LoadTexture(AssetURI.GetBackgroundPath("map" + xmlMap.chapter_pic));
            // Fades the map back to full alpha, undoing the 0.5 fade started by chapter, left,
            // right or auto-advance changes.
            TweenAlpha.Begin(map.gameObject, 0.5f, 1);
            // Releases the click guard set by OnClickLeft and OnClickRight once the requested map
            // has arrived.
            mModel.isClicking = false;

            mBox.SetData(value.listVO.cur_star, value.listVO.star_num, value.listVO.change);
            // On the first open only, CheckIfCanNext may request the following map, whose openMap
            // then runs with the flag already cleared.
            if (mModel.isNeedCheckGoNext)
            {
                CheckIfCanNext(value);
                mModel.isNeedCheckGoNext = false;
            }
            ChangeMapPos(value.listVO.npc_info);
            // The popup is hidden by zero alpha, not deactivated, so its component keeps its state
            // and callbacks.
            popUpWin.GetComponent<UIPanel>().alpha = 0;
            CloudAlert.Hide(null);
        }
        /// <summary>
        /// Scrolls so the first shown, unbeaten npc whose mission_type is not 3 sits at screen
        /// centre, clamped to plus or minus half of (MapWidth - RealWidth). Example: MapWidth 2000
        /// and RealWidth 1136 give a limit of 432; xPos 300 moves the map to -300 and xPos 600
        /// clamps to -432.
        /// </summary>
        void ChangeMapPos(NpcListValue[] data)
        {
            if (data.Length > 0)
            {
                int count = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", data[i].npc_id);
                    if (data[i].show == 1 && data[i].is_beat == 0 && xmlPos.mission_type != 3)
                    {
                        // The width difference is cast to int before halving, so an odd or
                        // fractional difference rounds down in these comparisons (865 gives 432),
                        // while the assignments below use the exact float.
                        if (xmlPos.xPos < (int)(MapWidth - Config.RealWidth) / 2 && xmlPos.xPos > -(int)(MapWidth - Config.RealWidth) / 2)
                        {
                            mMapTransform.localPosition = new Vector3(-xmlPos.xPos, 0);
                        }
                        else if (xmlPos.xPos > (int)(MapWidth - Config.RealWidth) / 2)
                        {
                            mMapTransform.localPosition = new Vector3(-(MapWidth - Config.RealWidth) / 2, 0);
                        }
                        else if (xmlPos.xPos < -(int)(MapWidth - Config.RealWidth) / 2)
                        {
                            mMapTransform.localPosition = new Vector3((MapWidth - Config.RealWidth) / 2, 0);
                        }
                        // Only the first matching npc decides the scroll; the loop stops here.
                        return;
                    }
                    else
                    {
                        count += 1;
                    }

                }
                // When no entry qualifies, the map moves to the positive limit, showing its left
                // end.
                if (count >= data.Length)
                {
                    mMapTransform.localPosition = new Vector3((MapWidth - Config.RealWidth) / 2, 0);
                }
            }
        }
        /// <summary>
        /// Auto-advances to the next map when the viewed map shows a beaten npc whose config has
        /// isLast 1.
        /// </summary>
        void CheckIfCanNext(OpenMapListValue data)
        {
            bool isPassed = false;
            for (int i = 0; i < data.listVO.npc_info.Length; i++)
            {
                XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", data.listVO.npc_info[i].npc_id);
                if (data.listVO.npc_info[i].show == 1 && data.listVO.npc_info[i].is_beat == 1 && xmlPos.isLast == 1)
                {
                    isPassed = true;
                }
            }

            if (isPassed)
            {
                XmlBuild xmlHome = (XmlBuild)XmlModel.Get("XmlBuild", mGlobalModel.User.place_id);
                //同步当前区域的解锁情况
                if (mModel.isNeedCheckGoNext && mModel.nowMapID == mGlobalModel.User.map_id && xmlHome.chapter_last >= mGlobalModel.User.map_id + 1 && mGlobalModel.User.map_id < 24000030)
                {
                    TweenAlpha.Begin(map.gameObject, 0.5f, 0.5f);
                    mModel.ChangeMap(mModel.nowMapID + 1);
                }
                else if (mModel.isNeedCheckGoNext && mModel.nowMapID == mGlobalModel.User.map_id - 1 && xmlHome.chapter_last >= mGlobalModel.User.map_id)
                {
                    TweenAlpha.Begin(map.gameObject, 0.5f, 0.5f);
                    mModel.ChangeMap(mModel.nowMapID + 1);
                }
            }
            
        }

        /// <summary>
        /// Places arrow on the npc's map position, pointing from above or below. Targets higher
        /// than the threshold (240 for mission_type 1, 230 otherwise) get a vertically flipped
        /// arrow offset downward, starting from y -400; lower targets get an upright arrow offset
        /// upward, starting from y 400.
        /// </summary>
        void changeArrowPos(int npc_id, bool isAnimate = true)
        {
            Vector3 pos = GetMapPositionByID(npc_id);
            XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", npc_id);
            if (xmlPos.mission_type == 1)//如果是关卡，箭头提示的高度再上升20个像素
            {
                // Example: mission_type 1 at (100, 250) passes 240, so the arrow flips, starts at
                // (100, -400) and tweens to (100, 180).
                if (pos.y > 240)
                {
                    pos.y = pos.y - 70;
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    arrow.transform.localPosition = new Vector3(pos.x, -400);
                }
                else
                {
                    pos.y = pos.y + 100;
                    arrow.transform.localScale = Vector3.one;
                    arrow.transform.localPosition = new Vector3(pos.x, 400);
                }
            }
            else
            {
                if (pos.y > 230)
                {
                    pos.y = pos.y - 90;
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    arrow.transform.localPosition = new Vector3(pos.x, -400);
                }
                else
                {
                    pos.y = pos.y + 100;
                    arrow.transform.localScale = Vector3.one;
                    arrow.transform.localPosition = new Vector3(pos.x, 400); ;
                }
            }
            // With animation the preset start point lets the tween slide in from that screen edge;
            // without it the arrow jumps straight to the target.
            if (isAnimate)
            {
                TweenPosition.Begin(arrow, 0.7f, pos);
                return;
            }
            arrow.transform.localPosition = pos;
        }
        /// <summary>
        /// Horizontal counterpart of changeArrowPos: targets at x &gt;= 0 get a mirrored arrow to
        /// their left, others an arrow to their right, offset 80 for mission_type 1 and 110
        /// otherwise, starting 640 units further out. Example: type 2 at (300, 50) starts at (-450,
        /// 50) and tweens to (190, 50).
        /// </summary>
        void changeArrow2Pos(int npc_id, bool isAnimate = true)
        {
            Vector3 pos = GetMapPositionByID(npc_id);
            XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", npc_id);
            if (xmlPos.mission_type == 1)//如果是关卡，箭头提示的宽度再增加30个像素
            {
                if (pos.x >= 0)
                {
                    pos.x = pos.x - 80;
                    arrow2.transform.localScale = new Vector3(-1, 1, 1);
                    arrow2.transform.localPosition = new Vector3(pos.x - 640, pos.y);
                }
                else
                {
                    pos.x = pos.x + 80;
                    arrow2.transform.localScale = new Vector3(1, 1, 1);
                    arrow2.transform.localPosition = new Vector3(pos.x + 640, pos.y);
                }

            }
            else
            {
                if (pos.x >= 0)
                {
                    pos.x = pos.x - 110;
                    arrow2.transform.localScale = new Vector3(-1, 1, 1);
                    arrow2.transform.localPosition = new Vector3(pos.x - 640, pos.y);
                }
                else
                {
                    pos.x = pos.x + 110;
                    arrow2.transform.localScale = new Vector3(1, 1, 1);
                    arrow2.transform.localPosition = new Vector3(pos.x + 640, pos.y);
                }
            }
            if (isAnimate)
            {
                TweenPosition.Begin(arrow2, 0.7f, pos);
                return;
            }
            arrow2.transform.localPosition = pos;
        }
        /// <summary>
        /// Puts arrow3 directly above the npc, 70 units up for mission_type 1 and 50 otherwise,
        /// with no animation or flipping.
        /// </summary>
        void changeArrow3Pos(int npc_id)
        {
            Vector3 pos = GetMapPositionByID(npc_id);
            XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", npc_id);
            if (xmlPos.mission_type == 1)//如果是关卡，箭头提示的高度再上升20个像素
            {
                arrow3.transform.localPosition = new Vector3(pos.x, pos.y + 70);
            }
            else
            {
                arrow3.transform.localPosition = new Vector3(pos.x, pos.y + 50);
            }
        }
        /// <summary>
        /// Reads xPos and yPos from the npc's XmlExpeditionMapPos entry, leaving z at 0.
        /// </summary>
        Vector3 GetMapPositionByID(int npc_id)
        {
            Vector3 pos = Vector3.zero;
            pos.x = (XmlModel.Get("XmlExpeditionMapPos", npc_id) as XmlExpeditionMapPos).xPos;
            pos.y = (XmlModel.Get("XmlExpeditionMapPos", npc_id) as XmlExpeditionMapPos).yPos;
            return pos;
        }
        void OnGetHeroPower(object data)
        {
            popUpWin.GetComponent<ExpeditionPopup>().RefreshPower();
        }
        /// <summary>
        /// Reopens the current map so build states are requested again, then refreshes the popup
        /// buttons.
        /// </summary>
        void OnRefreshBuild(object data)
        {
            mModel.ChangeMap(mModel.nowMapID);
            popUpWin.GetComponent<ExpeditionPopup>().SetBtnState();
        }



        /// <summary>
        /// Called by the chapter popup with the picked chapter: the current chapter is ignored,
        /// chapters above the user's map_id raise an alert, and the rest fade the map and call
        /// ChangeMap when the fade finishes.
        /// </summary>
        void OnClickChapter(object data)
        {
            XmlExpeditionChapter xml = data as XmlExpeditionChapter;
            if (xml.id == mModel.nowMapID)
            {
                return;
            }
            else if (xml.id > mGlobalModel.User.map_id)
            {
                Alert.Show(XmlModel.GetLanguage("expedition_cannotGoto"), "", Alert.AlertButtonType.OK);
                return;
            }
            // The final true makes the NGUI callback one-shot, so it does not fire again on a
            // later reuse of the same tween.
            EventDelegate.Add(TweenAlpha.Begin(map.gameObject, 0.5f, 0.5f).onFinished, delegate()
            {
                mModel.ChangeMap(xml.id);
            }, true);

        }
        /// <summary>
        /// Stores the tapped npc on the model, shows the popup with its data and sets nowMapID to
        /// the npc's mission_id from config.
        /// </summary>
        void OnClickMapBuild(string type, object data)
        {
            AudioManager.PlayButtonSound();
            NpcListValue value = data as NpcListValue;
            mModel.nowNpcValue = value;
            // Difficulty is degree + 1 capped at 3: degree 0 gives 1, 1 gives 2, and 2 or higher
            // gives 3.
            mModel.Difficulty = value.degree > 2 ? 3 : value.degree + 1;
            popUpWin.GetComponent<UIPanel>().alpha = 1;
            popUpWin.GetComponent<ExpeditionPopup>().SetData(value);
            mModel.nowMapID = (XmlModel.Get("XmlExpeditionMapPos", value.npc_id) as XmlExpeditionMapPos).mission_id;
        }
       
        void OnClickChangeMap()
        {
            ExpeditionChapterPopup.Show(OnClickChapter, null);
        }
        /// <summary>
        /// 24000001 is the lowest id this method steps down from.
        /// </summary>
        void OnClickLeft()
        {
            if (mModel.nowMapID == 24000001)
            {
                return;
            }
            mModel.nowMapID--;
            // isClicking blocks a second fade-and-load until OnOpenMap clears it.
            if (mModel.isClicking)
            {
                return;
            }
            mModel.isClicking = true;
            EventDelegate.Add(TweenAlpha.Begin(map.gameObject, 0.5f, 0.5f).onFinished, delegate()
            {
                mModel.ChangeMap(mModel.nowMapID);
            }, true);
        }

        /// <summary>
        /// Two limits apply: the user's reached map_id, and the home building's chapter_last.
        /// Example: nowMapID 7, map_id 9 and chapter_last 7 pass the first check and fail the
        /// second.
        /// </summary>
        void OnClickRight()
        {
            if (mModel.nowMapID >= mGlobalModel.User.map_id)
            {
                Alert.Show(XmlModel.GetLanguage("expedition_cannotGoto"), "", Alert.AlertButtonType.OK);
                return;
            }
            XmlBuild xmlHome = (XmlBuild)XmlModel.Get("XmlBuild", mGlobalModel.User.place_id);
            if (xmlHome.chapter_last < mModel.nowMapID + 1)
            {
                Alert.Show(XmlModel.GetLanguage("expedition_cannotGoForCity"), "", Alert.AlertButtonType.OK);
                return;
            }
            mModel.nowMapID++;
            if (mModel.isClicking)
            {
                return;
            }
            mModel.isClicking = true;
            EventDelegate.Add(TweenAlpha.Begin(map.gameObject, 0.5f, 0.5f).onFinished, delegate()
            {
                mModel.ChangeMap(mModel.nowMapID);
            }, true);
            
        }

        //战斗模块关闭出发
        void OnBattleFinish(object data)
        {
            // Unboxes the payload, so a non-bool payload throws here; only a true result from a
            // "battlemap" battle is handled.
            Boolean b = (Boolean)data;
            if (b == true && mBattleModel.battleType == "battlemap")
            {
                XmlExpeditionMapPos value = XmlModel.Get("XmlExpeditionMapPos", mModel.nowNpcValue.npc_id) as XmlExpeditionMapPos;
                // After beating the npc marked isLast, the next map opens only when it is below
                // the home building's chapter_last and above the user's stored map_id; in every
                // branch ChangeNpc still runs.
                if (value.isLast == 1)
                {
                    // At or beyond 24000030 no further map is requested.
                    if (mModel.nowMapID >= 24000030)
                    {
                        mModel.ChangeNpc();
                        return;
                    }
                    XmlBuild xmlHome = (XmlBuild)XmlModel.Get("XmlBuild", mGlobalModel.User.place_id);
                    if (mModel.nowMapID >= xmlHome.chapter_last)
                    {
                        Alert.Show(XmlModel.GetLanguage("expedition_cannotGoForCity"), "", Alert.AlertButtonType.OK);
                    }
                    else if (mModel.nowMapID + 1 > mGlobalModel.User.map_id)
                    {
                        mModel.ChangeMap(mModel.nowMapID + 1);
                    }
                    mModel.ChangeNpc();
                }
                else
                {
                    mModel.ChangeNpc();
                }

                //引导检查用户等级事件
                if (mGlobalModel.lastUserLevel < mGlobalModel.User.level)
                {
                    if (mGlobalModel.User.level >= mCityModel.minGuidePoint)
                    {
                        mGlobalModel.lastUserLevel = mGlobalModel.User.level;

                        GuideModel guideModel = ModelManager.GetModel<GuideModel>();
                        guideModel.CheckUserLevel();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the build point for the npc in the payload; mission_type 2 gains a star, any other
        /// type has its animation removed.
        /// </summary>
        void OnChangeBuildStar(object data)
        {
            NpcListValue value = data as NpcListValue;
            XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", value.npc_id);
            for (int i = 0; i < buildPoints.Length; i++)
            {
                UIExpeditionItemRenderer item = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
                if ((item.Data as NpcListValue).npc_id == value.npc_id)
                {
                    if (xmlPos.mission_type == 2)
                    {
                        buildPoints[i].GetComponent<UIExpeditionItemRenderer>().addStar(value);
                        // For the isLast npc at degree 1 the star request is sent without the
                        // flying coin; otherwise CreateStarAnimate sends the same request and adds
                        // the coin.
                        if (xmlPos.isLast == 1 && value.degree == 1)
                        {
                            this.mModel.ChangeStar();//发送请求
                        }
                        else
                        {
                            CreateStarAnimate(buildPoints[i], value);
                        }
                    }
                    else
                    {
                        buildPoints[i].GetComponent<UIExpeditionItemRenderer>().removeAnimation(value);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the star request at once, then one second later spawns a coin at the build point's
        /// screen position converted into panel space and flies it to the box's AllStar node;
        /// RefreshStar runs when the coin lands.
        /// </summary>
        void CreateStarAnimate(GameObject go, NpcListValue value)
        {
            this.mModel.ChangeStar();//发送请求
            UIDelayCall.Begin(this.gameObject, 1f, delegate()
            {
                GameObject emi = (GameObject)GameObject.Instantiate(AssetManager.LoadAtModule("Coin", "City"));
                emi.transform.parent = mPanelTransform;
                emi.transform.localScale = Vector3.one;
                emi.transform.localPosition = mPanelTransform.InverseTransformPoint(go.transform.position);
                UICoin coin = emi.GetComponent<UICoin>();
                Transform target = UnityHelper.GetObject(transform, "Box/Animate/AllStar").transform;
                coin.Move(target, UICoin.Type.STAR, delegate() { this.mModel.RefreshStar(); });
            });

        }
        /// <summary>
        /// Replaces the matching build point's data with the payload so its shown counts update.
        /// </summary>
        void OnChangeBuildFightNum(object data)
        {
            NpcListValue value = data as NpcListValue;
            for (int i = 0; i < buildPoints.Length; i++)
            {
                UIExpeditionItemRenderer item = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
                if ((item.Data as NpcListValue).npc_id == value.npc_id)
                {
                    buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = value;
                }
            }
        }
        /// <summary>
        /// Plays the reveal effect on the build point matching the payload's npc_id.
        /// </summary>
        void OnShowNewBuild(object data)
        {
            NpcListValue value = data as NpcListValue;
            for (int i = 0; i < buildPoints.Length; i++)
            {
                UIExpeditionItemRenderer item = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
                if ((item.Data as NpcListValue).npc_id == value.npc_id)
                {
                    buildPoints[i].GetComponent<UIExpeditionItemRenderer>().playBoom(value);
                }
            }
        }
        /// <summary>
        /// Moves arrow with animation to the payload's npc, restarts the blink, places arrow3, and
        /// scrolls the map using the model's current npc list.
        /// </summary>
        void OnChangeBuildArrow(object data)
        {
            NpcListValue value = data as NpcListValue;
            arrow.SetActive (true);
            changeArrowPos(value.npc_id);
            this.StartUpdateArrowTime();
            arrow3.SetActive(true);
            changeArrow3Pos(value.npc_id);
            ChangeMapPos(mModel.mapValue.listVO.npc_info);
        }
        /// <summary>
        /// Resets both countdowns and removes both handlers before adding the play timer, so only
        /// one blink cycle ever runs.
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
        /// With arrowPlayTime 4, ticks one to three keep the arrow shown and the fourth hands over
        /// to UpdateArrowHiddenTime without hiding it.
        /// </summary>
        void UpdateArrowTime()
        {
            arrowPlayTime--;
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
        /// With arrowHiddenTime 8, ticks one to seven hide the arrow; the eighth moves it to each
        /// shown, unbeaten npc in turn, so the last one keeps it, shows it again and restarts the
        /// cycle.
        /// </summary>
        void UpdateArrowHiddenTime()
        {
            arrowHiddenTime--;
            if (arrowHiddenTime <=0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
                for (int i = 0; i < mModel.mapValue.listVO.npc_info.Length; i++)
                {
                    if (mModel.mapValue.listVO.npc_info[i].show == 1 && mModel.mapValue.listVO.npc_info[i].is_beat == 0)
                    {
                        changeArrowPos(mModel.mapValue.listVO.npc_info[i].npc_id);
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
        /// Stops both blink timers and hides all three arrows.
        /// </summary>
        void OnSetArrowFalse(object data)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowHiddenTime);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateArrowTime);
            arrow.SetActive(false);
            arrow2.SetActive(false);
            arrow3.SetActive(false);
        }
        /// <summary>
        /// Sets fight to 0 on the current npc, pushes it to its build point, then tells the popup
        /// and shows a toast.
        /// </summary>
        void OnBuyTimesSuccess(object data)
        {
            for (int i = 0; i < buildPoints.Length; i++)
            {
                UIExpeditionItemRenderer item = buildPoints[i].GetComponent<UIExpeditionItemRenderer>();
                if ((item.Data as NpcListValue).npc_id == mModel.nowNpcValue.npc_id)
                {
                    mModel.nowNpcValue.fight = 0;
                    buildPoints[i].GetComponent<UIExpeditionItemRenderer>().Data = mModel.nowNpcValue;
                }
            }
            popUpWin.GetComponent<ExpeditionPopup>().buyTimesSuccess();
            LabelAlert.Show(XmlModel.GetLanguage("expedition_buyTimeSuccess"));
        }
        /// <summary>
        /// Loads the chapter's talk lines, split on '|', and fades the chapter title in then out
        /// over 2 s each. The talk collider is off during the fades so clicks cannot skip them;
        /// afterwards the first line is shown by OnClickNextTalk(null).
        /// </summary>
        void OnShowTalk(object data)
        {
            XmlExpeditionChapter xmlChapter = (XmlExpeditionChapter)XmlModel.Get("XmlExpeditionChapter", mModel.nowMapID);
            mModel.talk = xmlChapter.talk.Split('|');
            mModel.talkNum = mModel.talk.Length;
            mModel.talkIndex = 0;
            talkView.SetActive(true);
            talkMiddle.SetActive(true);
            // Removes every '|' from the name, so "3|Name" shows as "3Name".
            mLblTalkMiddle.text = xmlChapter.name.Replace("|", "");
            talkView.GetComponent<BoxCollider>().enabled = false;
            TweenAlpha TwenAlpha1 = TweenAlpha.Begin(talkMiddle, 2f, 1);
            TwenAlpha1.from = 0;
            EventDelegate.Add(TwenAlpha1.onFinished, delegate()
            {
                TweenAlpha TwenAlpha2 = TweenAlpha.Begin(talkMiddle, 2f, 0);
                EventDelegate.Add(TwenAlpha2.onFinished, delegate()
                {
                    OnClickNextTalk(null);
                    talkView.GetComponent<BoxCollider>().enabled = true;
                }, true);
            }, true);
        }
        /// <summary>
        /// talkNum counts lines left and talkIndex points at the next one. Each line is
        /// '#'-separated with a first field of "1" for the left speaker or "2" for the right; any
        /// other value closes the dialogue at once, without the battle step.
        /// </summary>
        void OnClickNextTalk(GameObject go)
        {
            // Example: talk "1#a|2#b" shows a on the left, then b on the right, and the third
            // click closes the view and, if isNpcTalk was set, calls gotoBattle.
            if (mModel.talkNum <= 0)
            {
                talkView.SetActive(false);
                talkLeft.gameObject.SetActive(false);
                talkRight.gameObject.SetActive(false);
                mModel.talkNum = 0;
                mModel.talkIndex = 0;
                if (mModel.isNpcTalk)
                {
                    mModel.isNpcTalk = false;
                    this.gotoBattle();
                }
            }
            else
            {
                talkView.SetActive(true);
                string[] str = mModel.talk[mModel.talkIndex].Split('#');
                if (str[0] == "1")
                {
                    talkLeft.gameObject.SetActive(true);
                    talkRight.gameObject.SetActive(false);
                    talkLeft.Data = str;
                    mModel.talkNum -= 1;
                    mModel.talkIndex += 1;
                }
                else if (str[0] == "2")
                {
                    talkRight.gameObject.SetActive(true);
                    talkLeft.gameObject.SetActive(false);
                    talkRight.Data = str;
                    mModel.talkNum -= 1;
                    mModel.talkIndex += 1;
                }
                else
                {
                    talkView.SetActive(false);
                    talkRight.gameObject.SetActive(false);
                    talkLeft.gameObject.SetActive(false);
                    mModel.talkNum = 0;
                    mModel.talkIndex = 0;
                    return;
                }
            }
        }
        /// <summary>
        /// For "showTalk" the popup hides and the first line of the given string is shown right
        /// away, so talkIndex must already be 0, which closing a dialogue and OnDestroy both leave.
        /// </summary>
        void OnClickFightHandler(string type, object data)
        {
            if (type == "showTalk")
            {
                popUpWin.GetComponent<UIPanel>().alpha = 0;
                string str = data.ToString();
                mModel.talk = str.Split('|');
                mModel.talkNum = mModel.talk.Length;
                if (mModel.talk.Length > 0)
                {
                    talkView.SetActive(true);
                    string[] talkdata = mModel.talk[0].Split('#');
                    if (talkdata[0] == "1")
                    {
                        talkLeft.gameObject.SetActive(true);
                        talkRight.gameObject.SetActive(false);
                        talkLeft.Data = talkdata;
                        mModel.talkNum -= 1;
                        mModel.talkIndex += 1;
                    }
                    else if (talkdata[0] == "2")
                    {
                        talkRight.gameObject.SetActive(true);
                        talkLeft.gameObject.SetActive(false);
                        talkRight.Data = talkdata;
                        mModel.talkNum -= 1;
                        mModel.talkIndex += 1;
                    }
                }
            }
            else if (type == "buyTimes")
            {
                // The server answer returns through the "buyTimesSuccess" event handled by
                // OnBuyTimesSuccess.
                mModel.RequestBuyTimes();
            }
        }

        /// <summary>
        /// After an npc dialogue, mission_type 4 opens the "Siege" module; other types hand back to
        /// the popup through buyTimesSuccess.
        /// </summary>
        void gotoBattle()
        {
            NpcListValue value = mModel.nowNpcValue;
            XmlExpeditionMapPos xmlPos = (XmlExpeditionMapPos)XmlModel.Get("XmlExpeditionMapPos", value.npc_id);
            if (xmlPos.mission_type == 4)
            {
                ModuleManager.Show("Siege", false);
            }
            else
            {
                popUpWin.GetComponent<ExpeditionPopup>().buyTimesSuccess();
            }
        }
        void OnRefreshBox(object data)
        {
            // Updates the star box from a refresh payload with the same three fields that
            // OnOpenMap uses.
            FubenMapListValue value = data as FubenMapListValue;
            mBox.SetData(value.cur_star, value.star_num, value.change);
        }
        void OnGetStarAward(object data)
        {
            CommonRewardValue[] datas = data as CommonRewardValue[];
            // Shows the won rewards in a popup titled with the box reward text.
            RewardPopup.Show(datas, XmlModel.GetLanguage("expedition_boxWonReward"));
        }
        void OnOpenCollection(object data)
        {
            CollectionRewardValue value = data as CollectionRewardValue;
            // Opens the all-star collection popup for the reply to RequestOpenCollection.
            ExpeditionAllStarPopup.Show(value, null);
        }
        void OnRefreshCollection(object data)
        {
            // Passes the payload unchanged to the box's collection icon.
            mBox.SetCollectIcon(data);
        }
        void OnOpenReport(object data)
        {
            // Opens the report popup under this screen's transform with the event data.
            ExpeditionReportPopup.Show(data, gameObject.transform);
        }
    }
}
