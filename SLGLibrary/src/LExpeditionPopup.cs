/*
 * Drives a popup that shows one expedition stage, chosen by the NpcListValue passed to SetData,
 * and starts fights or sweeps on it. Start finds the widgets, fills static texts and wires the
 * handlers. SetData reads the stage's XmlExpeditionMapPos row and shows or hides widgets by its
 * mission_type. changeAward then redraws the difficulty tabs, recommended power and reward lists
 * from the shared ExpeditionModel.Difficulty. Clicking fight goes through checks on the intro
 * dialogue, remaining tries and orders before a battle request is sent. Buttons stay disabled
 * until SetBtnState runs or the UpdateTimer fallback fires after Config.Timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// 描述： ExpeditionPopup C#版的实现
    /// </summary>
    internal class LExpeditionPopup : LSharpBehaviour
    {
        /// <summary>
        /// Cast from mScript in InitLSharp; used to pass "showTalk" and "buyTimes" requests back to
        /// the popup script.
        /// </summary>
        private ExpeditionPopup mMain;
        /// <summary>
        /// Shared model: its Difficulty (1 to 3) picks the tab, power and rewards, and its buyTimes
        /// picks the price of a reset.
        /// </summary>
        private ExpeditionModel mModel;
        private BattleModel mBattleModel;
        private GlobalModel mGlobalModel;

        /// <summary>
        /// Stage record given to SetData; every click handler and changeAward reads it, so they
        /// expect SetData to have run first.
        /// </summary>
        private NpcListValue mData;

        private UISprite mTabEasy;
        private UISprite mTabNormal;
        private UISprite mTabHard;

        
        private UILabel mLblEasy;
        private UILabel mLblNormal;
        private UILabel mLblHard;

        private UILabel mLblFormationTitle;                 //队伍推荐战力
        private UILabel mLblFormation;   
        private UILabel mLblMyPowerTitle;     
        private UILabel mLblMyPower;            
         
        private UILabel mLblPowerTitle;                     //队伍战力
        private UILabel mLblPower;
        private UISprite mSprFormation;                     //列阵
        private UISprite mSprFormationBack;
        private UILabel mLblEnergyNum;

        private UILabel mLblChallengeTitle;                 //已挑战次数
        private UILabel mLblChallenge;

        private UILabel mLblTipsTitle;                      //等级影响
        private UILabel mLblTips;

        private UILabel mLblAwardTitle;                     //奖励显示 控制
        private UIListContent mListAward;                   //上部显示
        private UIListContent mListMayAward;                //下部显示

        private UIButton mBtnClose;
        private UILabel mLblTitle;

        private UIButton mBtnFight;
        private UILabel mLblFight;
        private UIButton mBtnSweep;
        private UILabel mLblSweep;
        private UIButton mBtnReport;
        private UILabel mLblReport;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // mMain is null if the script object is not an ExpeditionPopup, and later Handler
            // calls depend on it.
            mMain = mScript as ExpeditionPopup;
        }

        protected override void Start()
        {
            // SetData calls Start again on each open, so these lookups, texts and handler bindings
            // are redone every time.
            mModel = ModelManager.GetModel<ExpeditionModel>();
            mBattleModel = ModelManager.GetModel<BattleModel>();
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
             
            mTabEasy = UnityHelper.GetSprite(transform, "Toggle/Tab_easy");
            mTabNormal = UnityHelper.GetSprite(transform, "Toggle/Tab_normal");
            mTabHard = UnityHelper.GetSprite(transform, "Toggle/Tab_hard");

            mLblEasy = UnityHelper.GetLabel(transform, "Toggle/Tab_easy/Label");
            mLblEasy.text = XmlModel.GetLanguage("expedition_easy");
            mLblNormal = UnityHelper.GetLabel(transform, "Toggle/Tab_normal/Label");
            mLblNormal.text = XmlModel.GetLanguage("expedition_normal");
            mLblHard = UnityHelper.GetLabel(transform, "Toggle/Tab_hard/Label");
            mLblHard.text = XmlModel.GetLanguage("expedition_hard");

            mLblFormationTitle = UnityHelper.GetLabel(transform, "Top/Lbl_FormationTitle");
            mLblFormationTitle.text = XmlModel.GetLanguage("expedition_formationTitle");

            mLblFormation = UnityHelper.GetLabel(transform, "Top/Lbl_Formation");
            mLblFormation.text = XmlModel.GetLanguage("expedition_formation");


            mLblMyPowerTitle = UnityHelper.GetLabel(transform, "Top/Lbl_MyPowerTitle");
            mLblMyPowerTitle.text = XmlModel.GetLanguage("expedition_formationTitlePower1");
            mLblMyPower = UnityHelper.GetLabel(transform, "Top/Lbl_MyPower");
            // Shows the number returned by setAllPower; RefreshPower later rewrites this label the
            // same way.
            mLblMyPower.text = mGlobalModel.setAllPower().ToString();


            mLblPowerTitle = UnityHelper.GetLabel(transform, "Top/Lbl_PowerTitle");
            mLblPowerTitle.text = XmlModel.GetLanguage("expedition_formationTitlePower2");
            mLblPower = UnityHelper.GetLabel(transform, "Top/Lbl_Power"); 

            mSprFormation = UnityHelper.GetSprite(transform, "Top/Formation");
            // The formation sprite acts as a button that opens the recommended-formation popup for
            // the current stage.
            UIEventListener.Get(mSprFormation.gameObject).onClick = OnClickFormation;
            mSprFormationBack = UnityHelper.GetSprite(transform, "Top/Formation/FormationBack");

            mLblEnergyNum = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_power"); 

            mLblChallengeTitle = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_timeTitle");
          
            mLblChallenge = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_time");

            mLblTipsTitle = UnityHelper.GetLabel(transform, "Top/Lbl_TipTitle");

            mLblTips = UnityHelper.GetLabel(transform, "Top/Lbl_Tip");
            
            mLblAwardTitle = UnityHelper.GetLabel(transform, "Bottom/Title");
            
            mListAward = UnityHelper.GetObject(transform, "Bottom/Award/List_award/List").GetComponent<UIListContent>();
            // Top list items are drawn with the resource renderer, and bottom list items with the
            // award renderer, both loaded from the Expedition module.
            mListAward.ItemRenderer = AssetManager.LoadAtModule("ExpeditionResourceItemRenderer", "Expedition");
            // Each list gets a fresh collection here; CreateList later clears it and fills it with
            // one string per reward entry.
            mListAward.DataProvider = new ListCollection();

            mListMayAward = UnityHelper.GetObject(transform, "Bottom/MayAward/List_award/List").GetComponent<UIListContent>();
            mListMayAward.ItemRenderer = AssetManager.LoadAtModule("ExpeditionAwardItemRenderer", "Expedition");
            mListMayAward.DataProvider = new ListCollection();

            mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
            mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
            mBtnFight = UnityHelper.GetButton(transform, "Btn_fight");
            mBtnSweep = UnityHelper.GetButton(transform, "Btn_sweep");
            mBtnReport = UnityHelper.GetButton(transform, "Btn_report");

            mLblFight = UnityHelper.GetLabel(transform, "Btn_fight/Label");
            mLblFight.text = XmlModel.GetLanguage("expedition_fight");
            mLblSweep = UnityHelper.GetLabel(transform, "Btn_sweep/Label");
            mLblSweep.text = XmlModel.GetLanguage("expedition_sweep");
            mLblReport = UnityHelper.GetLabel(transform, "Btn_report/Label");
            mLblReport.text = XmlModel.GetLanguage("expedition_report");

            mLblChallengeTitle.text = XmlModel.GetLanguage("expedition_challengetime");
            mLblTipsTitle.text = XmlModel.GetLanguage("expedition_tipsTitle");
            mLblTips.text = XmlModel.GetLanguage("expedition_tips");

            UIEventListener.Get(mTabEasy.gameObject).onClick = OnClickEasy;
            UIEventListener.Get(mTabNormal.gameObject).onClick = OnClickNormal;
            UIEventListener.Get(mTabHard.gameObject).onClick = OnClickHard;

            // NGUI buttons take EventDelegate lists, while the tab sprites above use
            // UIEventListener clicks, because they have no UIButton.
            EventDelegate.Add(mBtnClose.onClick, OnClickClose);
            EventDelegate.Add(mBtnFight.onClick, OnClickFight);
            EventDelegate.Add(mBtnSweep.onClick, OnClickSweep);
            EventDelegate.Add(mBtnReport.onClick, OnClickReport);

            // base.Start runs only after every widget is bound, so base logic never sees unset
            // fields.
            base.Start();
        }

        protected override void OnDestroy()
        {
            // Cancels any pending timeout so UpdateTimer cannot run on a destroyed popup.
            UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
        }

        /// <summary>
        /// Called after a battle request is answered: re-enables the buttons that goBattleHandler
        /// turned off, hides the popup by setting alpha to 0, and cancels the timeout fallback.
        /// </summary>
        public void SetBtnState()
        {
            mBtnClose.isEnabled = true;
            mBtnFight.isEnabled = true;
            mBtnSweep.isEnabled = true;

            UIPanel p = gameObject.GetComponent<UIPanel>();
            // Hiding uses panel alpha rather than deactivating, so the object and its handlers
            // stay alive for the next SetData.
            p.alpha = 0.0f;
            UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
        }

        #region 事件

        private void OnClickEasy(GameObject go) //简单场景选择
        {
            // Reselecting the current difficulty returns early, so the tab is not redrawn and no
            // sound plays.
            if (mModel.Difficulty == 1) 
            {
                return;
            }
            // The difficulty is stored on the shared model, so it carries over to the next stage
            // opened and to the battle request.
            mModel.Difficulty = 1;
            changeAward(mData);
            AudioManager.PlaySound("switch_interface");
        }

        private void OnClickNormal(GameObject go) //普通场景选择
        {
            if (mModel.Difficulty == 2)
            {
                return;
            }
            mModel.Difficulty = 2; 
            changeAward(mData);
            AudioManager.PlaySound("switch_interface");
        }

        private void OnClickHard(GameObject go)  //困难场景选择
        {
            if (mModel.Difficulty == 3)
            {
                return;
            } 
            mModel.Difficulty = 3;
            changeAward(mData);
            AudioManager.PlaySound("switch_interface");
        }

        /// <summary>
        /// A null argument does nothing. Otherwise the widgets are rebuilt, the stage row is read,
        /// visibility is set by mission_type, and tries and rewards are drawn.
        /// </summary>
        public void SetData(object data)
        {
            if (data != null)
            {
                Start();
                mData = data as NpcListValue;

                // Rows are keyed by npc_id; the same lookup is repeated in changeAward, the click
                // handlers and gotoBattle.
                XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", mData.npc_id) as XmlExpeditionMapPos;
                mLblTitle.text = info.name;

                 
                // mission_type 4 hides the formation sprite, its back, its title and text, and the
                // recommended power label; any other type shows them and sets the formation sprite
                // name.
                if (info.mission_type == 4)
                {
                    mSprFormation.gameObject.SetActive(false);
                    mSprFormationBack.gameObject.SetActive(false);
                    mLblFormationTitle.gameObject.SetActive(false);
                    mLblFormation.gameObject.SetActive(false);
                    mLblPower.gameObject.SetActive(false);
                   
                }
                else
                {
                   
                    mSprFormation.gameObject.SetActive(true);
                    mSprFormationBack.gameObject.SetActive(true);
                    mLblFormationTitle.gameObject.SetActive(true);
                    mLblFormation.gameObject.SetActive(true);
                    mLblPower.gameObject.SetActive(true);
                    mSprFormation.spriteName = info.formation;
                   

                }
                
                

                // Only mission_type 2 shows the normal and hard tabs and the sweep button; every
                // other type keeps easy only and no sweep.
                if (info.mission_type != 2) //判断是否显示 2后面的 4 按钮
                {
                    mTabNormal.gameObject.SetActive(false);
                    mTabHard.gameObject.SetActive(false);
                    mBtnSweep.gameObject.SetActive(false);
                }
                else
                {
                    mTabNormal.gameObject.SetActive(true);
                    mTabHard.gameObject.SetActive(true);
                    mBtnSweep.gameObject.SetActive(true);
                }

                // The report button is hidden only for mission_type 4.
                if (info.mission_type != 4)
                {
                    mBtnReport.gameObject.SetActive(true);
                }
                else
                {
                    mBtnReport.gameObject.SetActive(false);
                }


                // 判断上面显示的是挑战奖励or额外奖励
                if (mData.show == 1 && mData.is_beat == 0)
                {
                    // When the stage is shown but not yet beaten, the top list holds first-clear
                    // rewards; changeAward uses the same test.
                    mLblAwardTitle.text = XmlModel.GetLanguage("expedition_firstAwardTitle");
                }
                else
                {
                    mLblAwardTitle.text = XmlModel.GetLanguage("expedition_clearaward");
                }

                // All tab colliders are turned off here because changeAward only ever turns them
                // on. Resetting first means only the tabs unlocked by degree can be clicked.
                mTabEasy.GetComponent<BoxCollider>().enabled = false;
                mTabNormal.GetComponent<BoxCollider>().enabled = false;
                mTabHard.GetComponent<BoxCollider>().enabled = false;


                mLblEnergyNum.text = info.cost_energy.ToString();

                // Shows tries left over the cap. Example: fight_times 5 and fight 2 give "3/5".
                // When every try is used, the NGUI color tags draw the 0 in red.
                if (mData.fight == info.fight_times)
                {
                    mLblChallenge.text = "[ff0000]0[-]/";
                    mLblChallenge.text += info.fight_times.ToString();
                }
                else
                {
                    mLblChallenge.text = (info.fight_times - mData.fight).ToString() + "/";
                    mLblChallenge.text += info.fight_times.ToString();
                }

                // Receives the raw argument; changeAward casts it to NpcListValue itself.
                changeAward(data);

                //引导 战斗选择 软引导判断
                if (GlobalModel.GetInstance().isInGuide)
                {
                    // During the guide, the guide model is told that this popup has opened.
                    ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenMapPopup", null);
                }
            }
        }

        /// <summary>
        /// 根据难度改变奖励
        /// </summary>
        /// <param name="data"></param>
        private void changeAward(object data)
        {
            // Sweep is enabled only if the stage degree reaches the selected difficulty. Example:
            // degree 1 with Difficulty 2 disables sweep, and degree 2 with Difficulty 1 enables
            // it.
            if ((data as NpcListValue).degree < mModel.Difficulty)
            {
                mBtnSweep.isEnabled = false;
            }
            else
            { 
                mBtnSweep.isEnabled = true;
            }

            // Every tab starts as the locked "hard3" sprite in white, then the degree switch
            // unlocks some and the difficulty switch highlights one.
            mTabEasy.spriteName = "hard3";
            mTabNormal.spriteName = "hard3";
            mTabHard.spriteName = "hard3";

            mTabEasy.color = ColorConfig.White;
            mTabNormal.color = ColorConfig.White;
            mTabHard.color = ColorConfig.White;

            // Degree 0 unlocks easy, 1 unlocks easy and normal, 2 and 3 unlock all three. Unlocked
            // tabs get their own sprite tinted gray and a live collider; any other degree leaves
            // everything locked.
            switch ((data as NpcListValue).degree)
            {
                case 0: 
                    mTabEasy.GetComponent<BoxCollider>().enabled = true; 
                    mTabEasy.spriteName = "easy1";
                    mTabEasy.color = ColorConfig.Gray;
                    break;
                case 1: 
                    mTabEasy.GetComponent<BoxCollider>().enabled = true;
                    mTabNormal.GetComponent<BoxCollider>().enabled = true; 
                    mTabEasy.spriteName = "easy1";
                    mTabNormal.spriteName = "normal1";
                    mTabEasy.color = ColorConfig.Gray;
                    mTabNormal.color = ColorConfig.Gray;
                    break;
                case 2:
                case 3: 
                    mTabEasy.GetComponent<BoxCollider>().enabled = true;
                    mTabNormal.GetComponent<BoxCollider>().enabled = true;
                    mTabHard.GetComponent<BoxCollider>().enabled = true; 
                    mTabEasy.spriteName = "easy1";
                    mTabNormal.spriteName = "normal1";
                    mTabHard.spriteName = "hard1";
                    mTabEasy.color = ColorConfig.Gray;
                    mTabNormal.color = ColorConfig.Gray;
                    mTabHard.color = ColorConfig.Gray;
                    break;

                default: break;
            }

            NpcListValue npcListValue = data as NpcListValue;
            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", npcListValue.npc_id) as XmlExpeditionMapPos;
            // The power string is split on '|', and is used only when it has more than two parts;
            // Difficulty 1, 2 or 3 picks part 0, 1 or 2. Example: "a|b|c" with Difficulty 2 shows
            // "b".
            string[] mPower = info.power_easy.Split('|');
            string strPower = "";
            // The selected tab is drawn white over the gray unlocked ones. A Difficulty outside 1
            // to 3 highlights no tab and leaves the power text empty.
            switch (mModel.Difficulty)
            {
                case 1:
                    mTabEasy.spriteName = "easy1";
                    mTabEasy.color = ColorConfig.White;
                    if (mPower.Length>2)
                    {
                        strPower = mPower[0];
                    } 
                    break;
                case 2:
                    mTabNormal.spriteName = "normal1";
                    mTabNormal.color = ColorConfig.White;
                    if (mPower.Length > 2)
                    {
                        strPower = mPower[1];
                    } 
                    break;
                case 3:
                    mTabHard.spriteName = "hard1";
                    mTabHard.color = ColorConfig.White;
                    if (mPower.Length > 2)
                    {
                        strPower = mPower[2];
                    } 
                    break;
            }
            mLblPower.text = strPower;


            // Both lists are cleared again in CreateList, so these two calls repeat that step.
            mListAward.DataProvider.Clear();
            mListMayAward.DataProvider.Clear();
            string strTop = ""; //上部
            string strBottom = ""; //下部
            // A first clear uses first_rewards whatever the difficulty; otherwise the reward pair
            // follows Difficulty, and any other value leaves both lists empty.
            if (npcListValue.is_beat == 0 && npcListValue.show == 1)
            {
                strTop = info.first_rewards_1;
                strBottom = info.first_rewards_2;
            }
            else
            {
                switch (mModel.Difficulty)
                {
                    case 1:
                        strTop = info.rewards_easy_1;
                        strBottom = info.rewards_easy_2;
                        break;
                    case 2:
                        strTop = info.rewards_normal_1;
                        strBottom = info.rewards_normal_2;
                        break;
                    case 3:
                        strTop = info.rewards_hard_1;
                        strBottom = info.rewards_hard_2;
                        break;

                    default: break;
                }
            }

            CreateList(strTop, strBottom);
        }

        /// <summary>
        /// Splits each '|' list into entries, one list item per entry. Example: "x|y" adds two
        /// items to the top list.
        /// </summary>
        private void CreateList(string top, string bottom)
        {
            string[] topTemp = top.Split('|');
            string[] bottomTemp = bottom.Split('|');

            mListAward.DataProvider.Clear();
            mListMayAward.DataProvider.Clear();
            // An empty string split on '|' still yields one empty element, so this test keeps an
            // empty list from getting a blank item.
            if (top != "")
            {
                for (int i = 0; i < topTemp.Length; i++)
                {
                    mListAward.DataProvider.Add(topTemp[i]);
                } 
            }
           
            if (bottom != "")
            {
                for (int i = 0; i < bottomTemp.Length; i++)
                {
                    mListMayAward.DataProvider.Add(bottomTemp[i]);
                } 
            }
        }

        private void OnClickFormation(GameObject go) //点击推荐阵法
        {
            // Opens the formation popup for the current npc_id under this popup's parent
            // transform.
            ExpeditionFormationPopup.Show(mData.npc_id, null,this.transform.parent);
        }

        private void OnClickClose()
        {
            AudioManager.PlayCloseSound();
            UIPanel p = gameObject.GetComponent<UIPanel>(); 
            // Closing only hides the panel; no timer or button state is touched here.
            p.alpha = 0.0f;
        }

        private void OnClickFight()
        {
            AudioManager.PlayButtonSound();
            NpcListValue npcListValue = mData;
            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", npcListValue.npc_id) as XmlExpeditionMapPos;

            //通关对话 
            if (npcListValue.is_beat == 0 && npcListValue.show == 1 && info.if_dialogue == 1)
            {
                mModel.isNpcTalk = true;
                mMain.Handler("showTalk", info.dialogue);
                return;
            }

            // When every try is used, the player is offered a reset. From buyTimes 9 on, the price
            // is a flat "100"; below that, it is strPrice at index buyTimes (buyTimes 3 reads
            // strPrice[3]). Confirming goes to sendToBuyTimes.
            if (npcListValue.fight >= info.fight_times) //挑战次数已用完 默认到达上限时会买
            {
                if (mModel.buyTimes >= 9)
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), "100"), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes);
                }
                else
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), mModel.strPrice[mModel.buyTimes]), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes);
                }
                return;
            }

            // If orders are below the stage cost, an order purchase is offered instead of a
            // battle; once bought, the player must press fight again.
            if (GlobalModel.GetUser().orders < info.cost_energy)
            {
                {
                    //体力购买
                    CloseEventHandler evfn = null;
                    { 
                        // The next purchase is priced by the XmlOrder row for orderCount + 1; if
                        // that row is missing, the click does nothing.
                        int count = mGlobalModel.orderCount + 1;
                        XmlOrder orders = XmlModel.Get("XmlOrder", count) as XmlOrder;
                        if (orders != null)
                        {
                            // With the gold-order setting on, a GoldAlert asks first, and gold is
                            // checked only after confirmation. With it off, the order is bought at
                            // once if gold is enough.
                            if (SettingConfig.isGoldOrder)
                            {
                                bool show_cost = SettingConfig.isGoldOrder;
                                string message =string.Format(XmlModel.GetLanguage("city_buyorder"),orders.cost,10);
                                string title = XmlModel.GetLanguage("com_tips");
                                int level = 3;
                                if (evfn == null) evfn = delegate(int Detail)
			                    {
			                        // Detail 1 is the confirm answer, the same value checked by
			                        // every alert callback here.
			                        if (Detail == 1)
			                        { 
			                            // The text shows orders.cost, but the affordability test
			                            // compares gold with orders.Gold.
			                            if (mGlobalModel.User.gold >= orders.Gold)
			                            { 
			                                mGlobalModel.RequestBuyOrder();
			                            }
	                                    else
	                                    {
	                                        string message_2 = XmlModel.GetLanguage("under_payTip");
		                                    int level_2 = 2;
		                                    // Not enough gold: a second alert offers to close
		                                    // modules, open "Pay" and hide this popup.
		                                    Alert alert_2 = Alert.Show(message_2,null,level_2,null,delegate(int Detail_2)
		                                    {
			                                    if (Detail_2 == 1)
			                                    {
			                                        ModuleManager.Hide();
			                                        ModuleManager.Show("Pay");
			                                        OnClickClose();
			                                    }
		                                    },"com_confirm","com_cancel");
		                                    alert_2.LabelYes = XmlModel.GetLanguage("under_pay");
	                                    }
			                        }
			                    }; 
                                GoldAlert.Show(show_cost,message,title,level,null,evfn); 
                            }
                            else if (mGlobalModel.User.gold >= orders.Gold)
                            {
                                mGlobalModel.RequestBuyOrder();
                            }
                            else
                            {
                                string message = XmlModel.GetLanguage("under_payTip");
                                int level = 2;
                                Alert alert = Alert.Show(message,null,level,null,delegate(int Detail)
                                {
                                    if (Detail == 1)
                                    {
                                        ModuleManager.Hide();
                                        ModuleManager.Show("Pay");
                                        OnClickClose();
                                    }
                                },"com_confirm","com_cancel");
                                alert.LabelYes = XmlModel.GetLanguage("under_pay");
                            
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only when the dialogue, tries and orders checks all pass.
                gotoBattle();
            }
        }
         
        private void OnClickSweep()
        {
            AudioManager.PlayButtonSound();
            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", mData.npc_id) as XmlExpeditionMapPos;

            // Same reset offer as in OnClickFight; a sweep needs at least one try left.
            if (mData.fight >= info.fight_times) //挑战次数已用完 默认到达上限时会买
            {
                if (mModel.buyTimes >= 9)
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), "100"), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes);
                }
                else
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), mModel.strPrice[mModel.buyTimes]), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes);
                }
                return;
            }

            // The sweep popup receives the stage record and calls ChangeFightNumForSweep with the
            // updated record when it changes the try count.
            ExpeditionSweepPopup.Show(mData, ChangeFightNumForSweep, null);
        }

        private void OnClickReport()
        {
            AudioManager.PlayButtonSound();
            // The report is only requested here; this class does not show the result.
            mModel.RequestGetReport();
        }

        /// <summary>
        /// 改变挑战次数---扫荡
        /// </summary>
        private void ChangeFightNumForSweep(object data)
        {
            // Only the fight count is copied from the returned record; mData stays the same
            // object, and the label is redrawn as in SetData.
            NpcListValue npcListValue = data as NpcListValue;
            mData.fight = npcListValue.fight;

            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", mData.npc_id) as XmlExpeditionMapPos;

            if (mData.fight == info.fight_times)
            {
                mLblChallenge.text = "[ff0000]0[-]/";
                mLblChallenge.text += info.fight_times.ToString();
            }
            else
            {
                mLblChallenge.text = (info.fight_times - mData.fight).ToString() + "/";
                mLblChallenge.text += info.fight_times.ToString();
            }
        }

        /// <summary>
        /// Alert callback for the reset offer: args 1 means confirm. Gold is compared with the same
        /// price shown in the alert, 100 from buyTimes 9 on or strPrice[buyTimes] below it.
        /// </summary>
        private void sendToBuyTimes(int args)
        {
            if (args == 1)
            { 
                bool costEnough = false;
                if (mModel.buyTimes >= 9 && mGlobalModel.User.gold >= 100)
                {
                    costEnough = true;
                }
                // int.Parse throws if the strPrice entry is not a whole number.
                if (mModel.buyTimes < 9 && mGlobalModel.User.gold >= int.Parse(mModel.strPrice[mModel.buyTimes]))
                {
                    costEnough = true;
                }
                
                if (costEnough)
                {
                    // The purchase request goes through mMain; on success buyTimesSuccess is
                    // expected to refresh the count.
                    mMain.Handler("buyTimes", mData);  //请求
                }
                else
                {
                    string message = XmlModel.GetLanguage("under_payTip");
                    int level = 2;
                    Alert alert = Alert.Show(message, null, level, null, delegate(int Detail)
                    {
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay");
                            OnClickClose();
                        }
                    }, "com_confirm", "com_cancel");
                    alert.LabelYes = XmlModel.GetLanguage("under_pay");
                }
            }
        }

        public void buyTimesSuccess()
        {
            // Resetting fight to 0 makes the label show the full cap, such as "5/5"; the red
            // branch runs only if fight_times is itself 0.
            mData.fight = 0; 
            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", mData.npc_id) as XmlExpeditionMapPos;
            if (mData.fight == info.fight_times)
            {
                mLblChallenge.text = "[ff0000]0[-]/";
                mLblChallenge.text += info.fight_times.ToString();
            }
            else
            {
                mLblChallenge.text = (info.fight_times - mData.fight).ToString() + "/";
                mLblChallenge.text += info.fight_times.ToString();
            }
        }

        #endregion
        /// <summary>
        /// 更新阵容战力
        /// </summary>
        public void RefreshPower()
        {
            // Recomputes the player's power label, for example after the formation changes.
            mLblMyPower.text = mGlobalModel.setAllPower().ToString();
        }

        #region 战斗
        /// <summary>
        /// 进入战斗
        /// </summary>
        private void gotoBattle()
        {
            NpcListValue npcListValue = mData;
            XmlExpeditionMapPos info = XmlModel.Get("XmlExpeditionMapPos", npcListValue.npc_id) as XmlExpeditionMapPos;
            //攻城战
            if (info.mission_type == 4)
            {
                ModuleManager.Show("Siege", null, true, true);
                UIPanel p = gameObject.GetComponent<UIPanel>();
                p.alpha = 0.0f;
            }
            else
            {
                // If the army check fails, a warning popup is shown and receives goBattleHandler,
                // so the battle is sent from there instead.
                if (mModel.CheckArmy())
                {
                    goBattleHandler();
                }
                else
                {
                    ExpeditionArmyLessPopup.Show(goBattleHandler);
                }
            }

        }

        private void goBattleHandler()
        {
            // Sends map id, npc id and difficulty. The boolean is false only for a first clear
            // (show 1, is_beat 0) of mModel.nowNpcValue, which is read from the model, not from
            // mData.
            mBattleModel.RequestBattleFight("battlemap", new object[] { mModel.nowMapID, mData.npc_id, mModel.Difficulty },
               !((mModel.nowNpcValue.show == 1 && mModel.nowNpcValue.is_beat == 0)), true, true);

            // Any older timeout is dropped before a new one is set, so only one UpdateTimer is
            // ever pending.
            UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
            UpdateManager.GetInstance().DelayCall(UpdateTimer, Config.Timeout);

            // Buttons stay disabled until SetBtnState or UpdateTimer re-enables them, which blocks
            // repeat requests.
            mBtnFight.isEnabled = false;
            mBtnSweep.isEnabled = false;
            mBtnClose.isEnabled = false;
        }

        /// <summary>
        /// Timeout fallback when no battle answer arrives in Config.Timeout: re-enables the
        /// buttons, drops the current map from mapList, flags isNeedCheckGoNext, reloads the map
        /// and shows a network-error alert.
        /// </summary>
        private void UpdateTimer()
        {
            mBtnClose.isEnabled = true;
            mBtnFight.isEnabled = true;
            mBtnSweep.isEnabled = true;

            List<OpenMapListValue> remainingMaps = new List<OpenMapListValue>();

            // Builds a new list without the current map_id instead of removing in place; any
            // number of entries for that map are all dropped.
            for (int i = 0; i < mModel.mapList.Count; i++)
            {
                if (mModel.mapList[i].listVO.map_id != mModel.nowMapID)
                {
                    remainingMaps.Add(mModel.mapList[i]);
                }
            }

            mModel.mapList = remainingMaps;

            mModel.isNeedCheckGoNext = true;

            // ChangeMap runs after the list is replaced and the flag is set, so it sees the
            // updated state.
            mModel.ChangeMap(mModel.nowMapID);

            Alert.Show(XmlModel.GetLanguage("expedition_netError"), "", 1);
        }
        #endregion
    }
}
