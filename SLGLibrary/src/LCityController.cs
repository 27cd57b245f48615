/*
 * Drives the city screen's UI. Start publishes the module roots to ModuleManager, subscribes to
 * notifications from the place and global models, finds the toggles, grids and tip objects under
 * UIPanel, and then runs either the guide or the treasury or seven-city entry. A dictionary keyed
 * by buff type and id maps each shown buff to a spawned item renderer, and model notifications
 * add, refresh or destroy those entries. Navigation buttons are shown or hidden by player level
 * against build config and send clicks to OpenModuleByName. OnDestroy removes the observers, timer
 * and popup callback that Start registered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// InitLSharp must receive a CityController before Start runs, because RefreshButton reads
    /// mNavigations and SwitchHomeButton reads mMain, both taken from that controller.
    /// </summary>
    class LCityController : LSharpBehaviour
    {
        CityController mMain;

        public GameObject[] mNavigations;
        UIToggle mTopRightToggle;
        UIToggle mBottomRightToggle;

        UIGrid mTopRightGrid;
        UIGrid mBottomRightGrid;
        GameObject mMorePanel;
        GameObject mBattleAnim;
        GameObject mTaskTip;
        UIGrid mBuffGrid;
        /// <summary>
        /// Maps keys built as buff type name, a dash and the buff id to their renderers; for
        /// example, BuffType.Equip with buff_id 5 gives "Equip-5". Read it only through buffQueue.
        /// </summary>
        Dictionary<string, UIBuffItemRenderer> mBuffQueue;
        CityModel mCityModel;
        PlaceModel mPlaceModel;
        GlobalModel mGlobalModel;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = data as CityController;
            mNavigations = mMain.mNavigations;
        }
        /// <summary>
        /// Creates the dictionary on first use, so UpdateBuff, RemoveBuff and OnClickSub work no
        /// matter which runs first.
        /// </summary>
        Dictionary<string, UIBuffItemRenderer> buffQueue
        {
            get
            {
                if (mBuffQueue == null)
                {
                    mBuffQueue = new Dictionary<string, UIBuffItemRenderer>();
                }
                return mBuffQueue;
            }
        }
        protected override void Start()
        {
            base.Start();
            // These static ModuleManager roots are set before ModuleManager.Show is called further
            // down in Start.
            ModuleManager.City = gameObject;
            ModuleManager.UIPanel = UnityHelper.GetObject(transform, "UIPanel");
            ModuleManager.Parent = UnityHelper.GetObject(transform, "ModulePanel").transform;

            mPlaceModel = ModelManager.GetModel<PlaceModel>();
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mCityModel = ModelManager.GetModel<CityModel>();
            // Each observer added here is removed in OnDestroy with the same delegate, except for
            // "Complete", which OnCheckFlagComplete also removes itself.
            mPlaceModel.AddObserver("MoveSuccess", OnMoveSuccess);
            
            mGlobalModel.AddObserver("PushEquipBuff", UpdateEquipBuff);
            mGlobalModel.AddObserver("PushWarCityBuff", UpdateWarCityBuff);
            mGlobalModel.AddObserver("Complete", OnCheckFlagComplete);
            mGlobalModel.AddObserver("UpdateResource", HasNewTaskCallBack);
            mGlobalModel.AddObserver("ClickOpenViewTip", SetTaskTipFalse);

            mTopRightToggle = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopRight/Buttons/Toggle").GetComponent<UIToggle>();
            mTopRightGrid = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopRight/Buttons/Navigations").GetComponent<UIGrid>();
            mTaskTip = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopRight/TaskTips");

            UnityHelper.GetLabel(mTaskTip.transform, "lbGet").text = XmlModel.GetLanguage("task_finish");
            UnityHelper.GetLabel(mTaskTip.transform, "lbTips").text = XmlModel.GetLanguage("task_finishTip");
            UIEventListener.Get(mTaskTip).onClick = OnClickGoTask;

            mBottomRightToggle = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorBottomRight/Toggle").GetComponent<UIToggle>();
            mBottomRightGrid = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorBottomRight/RNavigations").GetComponent<UIGrid>();

            mBuffGrid = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorTopLeft/BuffQueue").GetComponent<UIGrid>();
            mMorePanel = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorBottomRight/MorePanel");
            UIEventListener.Get(mMorePanel).onClick = OnClickMore;
            mBattleAnim = UnityHelper.GetObject(ModuleManager.UIPanel, "AnchorBottomLeft/Expedition/Anim");

            // UpdateAnimTime runs on a 1-second interval through the update manager and is removed
            // in OnDestroy.
            UpdateManager.GetInstance().AddTimerHandler(UpdateAnimTime, 1f, -1);
            if (mGlobalModel.User.level < Config.MaxLevel)
            {
                // The popup callback is added only below Config.MaxLevel, but OnDestroy removes it
                // in every case.
                PopupManager.AddOpenCallback(OnOpenViewCallback);
            }
            
            // Hides the More panel so the screen opens with it closed.
            OnClickMore();
            ModuleManager.Show("Home", false);
            RefreshButton();
            RefreshBuffTime();
            // In guide mode, CheckGuide has already started the guide step. Otherwise the Treasury
            // entry request is sent once the player reaches the Treasury build's open_point and
            // treasuryId is positive, and the seven-city popup is shown in all other cases.
            if (CheckGuide())
            {
                mGlobalModel.CheckAfterFlag();
            }
            else
            {
                mGlobalModel.CheckAfterFlag();
                int treasury_point = mCityModel.GetXmlByName("Treasury").open_point;
                if (mGlobalModel.User.level >= treasury_point && mGlobalModel.treasuryId > 0)
                {
                    ModelManager.GetModel<TreasuryModel>().RequsetTreasuryEnter(mGlobalModel.treasuryId);
                }
                else
                {
                    AtySevenCityPopup.Show();
                }
            }
        }

        /// <summary>
        /// Counts down once per second from 8. After nine ticks it reaches -1 and the battle
        /// animation is shown. OnOpenViewCallback sets it back to 8.
        /// </summary>
        int mAnimSecond = 8;
        protected override void OnDestroy()
        {
            // The models are null if Start never ran, so the observers are removed only when a
            // model was fetched.
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("PushEquipBuff", UpdateEquipBuff);
                mGlobalModel.RemoveObserver("PushWarCityBuff", UpdateWarCityBuff);
                mGlobalModel.RemoveObserver("Complete", OnCheckFlagComplete);
                mGlobalModel.RemoveObserver("UpdateResource", HasNewTaskCallBack);
                mGlobalModel.RemoveObserver("ClickOpenViewTip", SetTaskTipFalse);
            }

            if (mPlaceModel != null)
            {
                mPlaceModel.RemoveObserver("MoveSuccess", OnMoveSuccess);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAnimTime);

            PopupManager.RemoveOpenCallback(OnOpenViewCallback);
            base.OnDestroy();
        }

        /// <summary>
        /// Looks up each navigation object's name in the city build config, and skips objects that
        /// have no entry. A button below its open_point is hidden. SevenDay follows isOpenSevenDay.
        /// Home and Expedition keep their current visibility, which SwitchHomeButton sets. Every
        /// other button is shown. Each unlocked button gets its click handler and its label set to
        /// the config name.
        /// </summary>
        public void RefreshButton()
        {
            int lev = GlobalModel.GetUser().level;
            for (int i = 0; i < mNavigations.Length; i++)
            {
                XmlBuild xml = mCityModel.GetXmlByName(mNavigations[i].gameObject.name);
                if (xml != null)
                {
                    if (lev < xml.open_point)
                    {
                        mNavigations[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (xml.key == "SevenDay")
                        {
                            mNavigations[i].gameObject.SetActive(mGlobalModel.isOpenSevenDay);
                        }
                        else if (xml.key != "Home" && xml.key != "Expedition")
                        {
                            mNavigations[i].gameObject.SetActive(true);
                        }
                        UIButton btn = mNavigations[i].GetComponent<UIButton>();
                        if (btn != null)
                        {
                            EventDelegate.Add(btn.onClick, OnClickNavigation);
                        }
                        UILabel lb = UnityHelper.GetLabel(mNavigations[i], "Label");
                        if (lb != null)
                        {
                            lb.text = xml.name;
                        }
                    }
                }
            }
            // The grids are re-enabled after the visibility changes so they can lay out their
            // children again.
            mBottomRightGrid.enabled = true;
            mTopRightGrid.enabled = true;
        }

        /// <summary>
        /// Handles events raised by the buff renderers. For "DeleteBuff", data carries the buff's
        /// dictionary key, and the grid is re-enabled after removal to close the gap.
        /// </summary>
        void OnClickSub(string type, object data)
        {
            if (type == "DeleteBuff")
            {
                RemoveBuff(data.ToString());
                mBuffGrid.enabled = true;
            }
        }

        /// <summary>
        /// Returns true only in guide mode, after starting the guide at step_point times 100; for
        /// example, step 3 executes 300.
        /// </summary>
        bool CheckGuide()
        {
            UserValue user = GlobalModel.GetUser();

            if (user.isGuide)
            {
                GuideModel guideProxy = ModelManager.GetModel<GuideModel>();
                guideProxy.Execute(user.step_point * 100);
                return true;
            }
            return false;
        }

        /// <summary>
        /// data must be a boxed int. A positive value shows Home, hides Expedition and turns both
        /// toggles on. Zero does the reverse. A negative value hides both buttons and turns the
        /// toggles off.
        /// </summary>
        public void SwitchHomeButton(object data)
        {
            int type = (int)data;
            mMain.GetNavigationByName("Home").SetActive(type > 0);
            mMain.GetNavigationByName("Expedition").SetActive(type == 0);
            if (type > 0)
            {
                HideCityToggle();
            }
            else
            {
                ShowCityToggle();
            }
        }

        public void BattleButtonVisable(bool visable)
        {
            mBattleAnim.SetActive(visable);
        }

        /// <summary>
        /// Passing no data applies only the current buffs, so nothing is removed and no move alert
        /// is shown.
        /// </summary>
        void RefreshBuffTime()
        {
            OnMoveSuccess();
            UpdateEquipBuff();
            UpdateWarCityBuff();
        }

        /// <summary>
        /// Any id in the pushed array that no longer appears in the user's equip_buff has its
        /// renderer removed, and then every current buff is created or refreshed. Example: pushed
        /// ids {1,2} with current ids {2,3} removes "Equip-1", refreshes 2 and creates 3. No
        /// removal happens while equip_buff is null.
        /// </summary>
        void UpdateEquipBuff(object data = null)
        {
            EquipBuffValue[] buffData = data as EquipBuffValue[];
            if (buffData != null)
            {
                if (mGlobalModel.User.equip_buff != null)
                {
                    foreach (EquipBuffValue newData in buffData)
                    {
                        bool isRemoveBuff = true;
                        foreach (EquipBuffValue value in mGlobalModel.User.equip_buff)
                        {
                            if (newData.buff_id == value.buff_id)
                            {
                                isRemoveBuff = false;
                            }
                        }

                        if (isRemoveBuff)
                        {
                            RemoveBuff(BuffType.Equip + "-" + newData.buff_id);
                        }
                    }
                }
            }

            if (mGlobalModel.User.equip_buff != null)
            {
                foreach (EquipBuffValue value in mGlobalModel.User.equip_buff)
                {
                    UpdateBuff(value, BuffType.Equip);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as UpdateEquipBuff, but uses warcity_buff and the War key prefix.
        /// </summary>
        void UpdateWarCityBuff(object data = null)
        {
            EquipBuffValue[] buffData = data as EquipBuffValue[];
            if (buffData != null)
            {
                if(mGlobalModel.User.warcity_buff != null)
                {
                    foreach(EquipBuffValue newData in buffData)
                    {
                        bool isRemoveBuff = true;
                        foreach(EquipBuffValue value in mGlobalModel.User.warcity_buff)
                        {
                            if (newData.buff_id == value.buff_id)
                            {
                                isRemoveBuff = false;
                            }
                        }

                        if (isRemoveBuff)
                        {
                            RemoveBuff(BuffType.War + "-" + newData.buff_id);
                        }
                    }
                }
            }

            if (mGlobalModel.User.warcity_buff != null)
            {
                foreach(EquipBuffValue value in mGlobalModel.User.warcity_buff)
                {
                    UpdateBuff(value, BuffType.War);
                }
            }
        }

        /// <summary>
        /// A string argument names the previous place buff id, whose renderer is removed first. A
        /// non-empty own-city buff_id is parsed with int.Parse, which throws on non-numeric text,
        /// and is shown with buff_time as its ctime. Any non-null argument also shows the move
        /// alert 1.5 seconds later.
        /// </summary>
        void OnMoveSuccess(object data = null)
        {
            if(data is string)
            {
                RemoveBuff(BuffType.PlaceBuff + "-" + data);
            }

            if (mPlaceModel.ownCity.buff_id != "")
            {
                EquipBuffValue buff = new EquipBuffValue()
                {
                    buff_id = int.Parse(mPlaceModel.ownCity.buff_id),
                    ctime = mPlaceModel.ownCity.buff_time
                };
                UpdateBuff(buff, BuffType.PlaceBuff);
            }
            if (data != null)
            {
                UpdateManager.GetInstance().DelayCall(() =>
                 {
                     LabelAlert.Show(XmlModel.GetLanguage("place_move"));
                 }, 1.5f);
            }
        }

        /// <summary>
        /// Instantiates the City module's buff prefab under the buff grid. localScale is reset
        /// because setting the parent keeps the world scale. The renderer's clicks are routed to
        /// OnClickSub.
        /// </summary>
        UIBuffItemRenderer CreateBuff(EquipBuffValue data, BuffType type)
        {
            GameObject go = Object.Instantiate<GameObject>(AssetManager.LoadAtModule("BuffItemRender", "City"));
            go.transform.parent = mBuffGrid.transform;
            go.transform.localScale = Vector3.one;
            UIBuffItemRenderer render = go.GetComponent<UIBuffItemRenderer>();
            render.eventHandler = OnClickSub;
            render.SetData(data, type);
            return render;
        }

        /// <summary>
        /// Updates the existing renderer for the key or creates a new one. The grid is re-enabled
        /// only when an item is added.
        /// </summary>
        void UpdateBuff(EquipBuffValue buff, BuffType type)
        {
            string key = type + "-" + buff.buff_id;
            if (buffQueue.ContainsKey(key))
            {
                buffQueue[key].SetData(buff, type);
            }
            else
            {
                buffQueue.Add(key, CreateBuff(buff, type));
                mBuffGrid.enabled = true;
            }
        }

        /// <summary>
        /// An unknown key does nothing. Otherwise the renderer's GameObject is destroyed and its
        /// key dropped, so a later UpdateBuff with the same key creates a new renderer.
        /// </summary>
        void RemoveBuff(string key)
        {
            if (buffQueue.ContainsKey(key))
            {
                Object.Destroy(buffQueue[key].gameObject);
                buffQueue.Remove(key);
            }
        }

        void OnClickMore(GameObject go = null)
        {
            mMorePanel.SetActive(false);
        }

        /// <summary>
        /// Opens the Task module and hides the tip.
        /// </summary>
        void OnClickGoTask(GameObject GeneralsHeroPopup = null)
        {
            ModuleManager.Show("Task", false);
            mTaskTip.SetActive(false);
        }

        /// <summary>
        /// The tip is not shown while Task is the current module. For each "task" entry in the
        /// pushed list, when the player is at level 6 or higher, the tip is placed at x 190 and
        /// slides to x 0 at y -210 over 0.5 seconds. Several task entries restart the slide each
        /// time.
        /// </summary>
        void HasNewTaskCallBack(object data)
        {
            PushResourceValue[] pushlist = (data as PushResourceValue[]);

            if (ModuleManager.Current == null || (ModuleManager.Current != null && ModuleManager.Current.name != "Task"))
            {
                if (pushlist != null)
                {
                    foreach (PushResourceValue val in pushlist)
                    {
                        if (val.type == "task" && mGlobalModel.User.level >= 6)
                        {
                            mTaskTip.transform.localPosition = new Vector3(190, -210);
                            TweenPosition BtweenH = TweenPosition.Begin(mTaskTip, 0.5f, new Vector3(0, -210));
                            BtweenH.method = UITweener.Method.EaseOut;
                            mTaskTip.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the task tip when the "ClickOpenViewTip" notification arrives.
        /// </summary>
        void SetTaskTipFalse(object data)
        {
            if(mTaskTip.gameObject.activeSelf)
            {
                mTaskTip.SetActive(false);
            }
        }

        /// <summary>
        /// Removes itself first, so CheckAllFlag runs only for the first "Complete" notification
        /// after Start.
        /// </summary>
        void OnCheckFlagComplete(object data)
        {
            mGlobalModel.RemoveObserver("Complete", OnCheckFlagComplete);
            mGlobalModel.CheckAllFlag();
        }

        /// <summary>
        /// Sends a simulated click to each toggle whose value is false, so the toggle's own click
        /// handling turns it on. ShowCityToggle does the same for toggles that are on.
        /// </summary>
        public void HideCityToggle()
        {
            if (!mTopRightToggle.value)
            {
                UICamera.Notify(mTopRightToggle.gameObject, "OnClick", null);
            }

            if (!mBottomRightToggle.value)
            {
                UICamera.Notify(mBottomRightToggle.gameObject, "OnClick", null);
            }
        }

        public void ShowCityToggle()
        {
            if (mTopRightToggle.value)
            {
                UICamera.Notify(mTopRightToggle.gameObject, "OnClick", null);
            }

            if (mBottomRightToggle.value)
            {
                UICamera.Notify(mBottomRightToggle.gameObject, "OnClick", null);
            }
        }

        /// <summary>
        /// UIButton.current is the button raising the click. Its GameObject name is the same name
        /// RefreshButton looked up in the build config.
        /// </summary>
        void OnClickNavigation()
        {
            AudioManager.PlayButtonSound();
            OpenModuleByName(UIButton.current.name);
        }

        /// <summary>
        /// Keeps decrementing after reaching zero. The animation is turned on only while it is
        /// inactive.
        /// </summary>
        void UpdateAnimTime()
        {
            mAnimSecond--;
            if(mAnimSecond < 0 && !mBattleAnim.activeSelf)
            {
                mBattleAnim.SetActive(true);
            }
        }

        /// <summary>
        /// Runs when a popup opens, restarting the countdown and hiding the battle animation.
        /// </summary>
        void OnOpenViewCallback()
        {
            mAnimSecond = 8;
            mBattleAnim.SetActive(false);
        }

        /// <summary>
        /// Checks run in order. A name in the build config above the player's level shows the
        /// unlock message and stops. "More" opens the More panel. Otherwise the More panel closes
        /// and nothing happens if that module is already ModuleManager.CurDrag. "Place" is refused
        /// with a message when the own city's place_id is 13000001. Names missing from the config
        /// skip the level check.
        /// </summary>
        public void OpenModuleByName(object data)
        {
            string tabName = data.ToString();
            XmlBuild xml = mCityModel.GetXmlByName(tabName);
            if (xml != null)
            {
                if (xml.open_point > GlobalModel.GetUser().level)
                {
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("com_playeropen"), xml.open_point));
                    return;
                }
            }
            if (tabName == "More")
            {
                mMorePanel.SetActive(true);
                return;
            }
            OnClickMore();
            if (ModuleManager.CurDrag.name == tabName)
            {
                return;
            }
            if (tabName == "Place" && mPlaceModel.ownCity.place_id == 13000001)
            {
                LabelAlert.Show(XmlModel.GetLanguage("city_qiancheng"));
                return;
            }
            ModuleManager.Show(tabName, false);
        }
    }
}
