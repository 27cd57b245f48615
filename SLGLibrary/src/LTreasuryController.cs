/*
 * Drives a treasury selection screen. Start wires the map list, reward list, info labels and
 * buttons, builds a table from run count to entry cost, shows the cost label and selects entry 0.
 * Selecting an entry, by click or by index, moves the isSelect flag from mLastIcon to the new
 * entry, fills the labels and rewards, and lays out a scaled grid of pooled cells keyed by "x_y"
 * strings. Entering checks the army first, then JudgeEnter picks between free runs, a free item,
 * paid runs and runs past the table before asking the model for a fight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SLGLibrary
{
  /// <summary>
  /// 宝库.
  /// </summary>
    class LTreasuryController : LSharpBehaviour
    {
        /// <summary>
        /// The map is scaled so that its larger side spans this many units; see RefreshMap.
        /// </summary>
        public const float MAPWIDTH = 370f;
        /// <summary>
        /// Cast from mScript in InitLSharp; Start uses it for the tab and title, so InitLSharp must
        /// run before Start.
        /// </summary>
        private TreasuryController mMain;

        #region 显示组件

        /// <summary>
        /// 地图List.
        /// </summary>
        UIListContent mMapList;

        /// <summary>
        /// 奖励List.
        /// </summary>
        UIListContent mRewardList;

        /// <summary>
        /// 宝库名称.
        /// </summary>
        UILabel mLbName;

        /// <summary>
        /// 宝库等级.
        /// </summary>
        UILabel mLbSize;

        /// <summary>
        /// 宝藏个数.
        /// </summary>
        UILabel mLbCount;

        /// <summary>
        /// 推荐战力.
        /// </summary>
        UILabel mLbPower;

        /// <summary>
        /// 步数.
        /// </summary>
        UILabel mLbStep;

        /// <summary>
        /// 免费消耗.
        /// </summary>
        UILabel mLbFree;

        /// <summary>
        /// 进入按钮.
        /// </summary>
        UIButton mBtnEnter;

        /// <summary>
        /// 说明按钮.
        /// </summary>
        UIButton mBtnTips;

        /// <summary>
        /// 地图父节点.
        /// </summary>
        Transform mMapTransform;

        /// <summary>
        /// 网格字典.
        /// </summary>
        Dictionary<string, UITreasuryCell> mCellDict;

        /// <summary>
        /// 所有宝库电子地图.
        /// </summary>
        List<XmlTreasuryMap> mAllMaps;

        /// <summary>
        /// 地图背景.
        /// </summary>
        UISprite mMapBg;

        /// <summary>
        /// 预制网格.
        /// </summary>
        GameObject mCellPrefab;

        #endregion

        /// <summary>
        /// Currently selected entry, null until Start selects index 0; its isSelect flag is cleared
        /// when another entry is picked and in OnDestroy.
        /// </summary>
        private XmlTreasury mLastIcon;
        /// <summary>
        /// All treasury rows in load order; Start stores each row's position in its index field so
        /// OnChangeSelect(int) can address them.
        /// </summary>
        private List<XmlTreasury> mTreasurys;
        /// <summary>
        /// Entry cost per run count, keyed by cost_time and filled once in Start; a repeated
        /// cost_time makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, TREASURY_COST> mDicEnterCost;
        /// <summary>
        /// Largest cost_time in the table; it starts at 0, so with no rows it stays 0.
        /// </summary>
        private int MAX_COST_TIME;
        /// <summary>
        /// Run counts up to and including this value are free; -1 means no free runs.
        /// </summary>
        private int MIN_FREE_TIME = -1;
        TreasuryModel mModel;

        /// <summary>
        /// Keeps RefreshFreeTime from refreshing the label's sprite during the call made inside
        /// Start; set to false at the end of Start.
        /// </summary>
        private bool mIsFirstOpen = true;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // The host script is a TreasuryController; the cast throws if it is not.
            mMain = (TreasuryController)mScript;
        }

        protected override void Start()
        {
            mMain.HideTab();
            mModel = ModelManager.GetModel<TreasuryModel>();
            // The same method group is passed to RemoveObserver in OnDestroy, so the callback is
            // detached when the screen goes away.
            mModel.AddObserver("Enter", RefreshFreeTime);
            #region 初始化地图
            mMapList = UnityHelper.GetObject(transform, "View/TopCanvas/ScrollView/ListContent").GetComponent<UIListContent>();
            mMapList.ItemRenderer = AssetManager.LoadAtModule("TreasuryItemRender", "Treasury");
            mMapList.eventHandler = OnSelectItem;
            mTreasurys = XmlModel.GetAll<XmlTreasury>();
            ListCollection list = new ListCollection();
            for (int i = 0; i < mTreasurys.Count; i++)
            {
                // The row's position is written onto the row itself, so every row carries its own
                // list index.
                mTreasurys[i].index = i;
                list.Add(mTreasurys[i]);
            }
            mMapList.DataProvider = list;
            mMapList.InvalidAnimateNow(1);
            #endregion

            #region 初始化奖励
            mRewardList = UnityHelper.GetObject(transform, "View/RewardCanvas/ScrollView/ListContent").GetComponent<UIListContent>();
            mRewardList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
            mRewardList.eventHandler = OnClickItem;
            #endregion

            mMain.title = XmlModel.GetLanguage("city_bao");
            mLbName = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbName");
            mLbSize = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbSize");
            mLbCount = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbCount");
            mLbPower = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbPower");
            mLbStep = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbStep");
            mLbFree = UnityHelper.GetLabel(transform, "View/lbFreeTime");
            mBtnEnter = UnityHelper.GetButton(transform, "View/btnEnter");
            EventDelegate.Add(mBtnEnter.onClick, OnClickEnter);
            UnityHelper.GetLabel(mBtnEnter, "Label").text = XmlModel.GetLanguage("trea_enter");
            mBtnTips = UnityHelper.GetButton(transform, "View/btnTips");
            EventDelegate.Add(mBtnTips.onClick, OnClickTips);

            #region 初始化电子地图
            mMapTransform = UnityHelper.GetObject(transform, "View/MapCanvas/Map").transform;
            mMapBg = UnityHelper.GetSprite(transform, "View/MapCanvas/Map/background");

            mCellPrefab = AssetManager.LoadAtModule("TreasuryCell", "Treasury");
            mAllMaps = XmlModel.GetAll<XmlTreasuryMap>();
            mCellDict = new Dictionary<string, UITreasuryCell>();
            #endregion

            List<XmlTreasuryCost> all = XmlModel.GetAll<XmlTreasuryCost>();
            mDicEnterCost = new Dictionary<int, TREASURY_COST>();

            foreach (XmlTreasuryCost ce in all)
            {
                // Each run count maps to the cost returned by GetPowerCost for that row.
                mDicEnterCost.Add(ce.cost_time, ce.GetPowerCost());

                if (ce.cost_time > MAX_COST_TIME)
                {
                    MAX_COST_TIME = ce.cost_time;
                }
            }
            // MIN_FREE_TIME is the highest run count of the free rows from 0 on; -1 when run 0 is
            // not free.
            while (mDicEnterCost.ContainsKey(MIN_FREE_TIME + 1) && mDicEnterCost[MIN_FREE_TIME + 1].num == 0)
            {
                MIN_FREE_TIME++;
            }

            // With mIsFirstOpen still true the sprite refresh is skipped; OnChangeSelect(0) then
            // selects the first row and does nothing when there are no rows.
            RefreshFreeTime();
            OnChangeSelect(0);
            mIsFirstOpen = false;
        }

        protected override void OnDestroy()
        {
            if (null != mModel)
            {
                mModel.RemoveObserver("Enter", RefreshFreeTime);
                mLastIcon.isSelect = false;
            }
        }

        /// <summary>
        /// treasuryFree is the count of runs used so far. Past the table the label is emptied;
        /// otherwise the label is a colour code, the language text for the cost type and the
        /// amount. Example: time 2 with a row of type 1 and num 50 gives "[00ff00]" + the
        /// "trea_cost_tip1" text + "50". Any time up to MAX_COST_TIME must be a key of
        /// mDicEnterCost, or the lookup throws.
        /// </summary>
        private void RefreshFreeTime(object data=null)
        {
            int time = ModelManager.GetModel<GlobalModel>().treasuryFree;

            if (time > MAX_COST_TIME)
            {
                mLbFree.text = "";

                (mLbFree.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();

                return;
            }

            TREASURY_COST cost = mDicEnterCost[time];
            string min = XmlModel.GetLanguage("trea_cost_tip" + cost.type);
            string color = time <= MAX_COST_TIME ? "[00ff00]" : "[ff0000]";
            string tip = color + min;
            mLbFree.text = tip + cost.num;

            if(!mIsFirstOpen)
            {
                (mLbFree.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
            }
        }

        /// <summary>
        /// 点击List.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnClickItem(string type, object data)
        {
            // data is one reward id string taken from displayicon; int.Parse throws if it is not
            // numeric, and ids of zero or below open no popup.
            AudioManager.PlaySound("switch_interface");

            if (type == "Select")
            {
                int itemId = int.Parse(data.ToString());
                if (itemId > 0)
                    ItemDescPopup.Show(itemId, null, 1);
            }
        }

        /// <summary>
        /// 进入宝库.
        /// </summary>
        private void OnClickEnter()
        {
            // Nothing happens until an entry is selected. With no army an alert offers two
            // choices: detail 1 opens the Training window, detail 0 still goes on to JudgeEnter.
            AudioManager.PlayButtonSound();
            if (null != mLastIcon)
            {
                var user = ModelManager.GetModel<GlobalModel>().User;
                if(user.army_num <= 0)
                {
                    string content = XmlModel.GetLanguage("expedition_noEnoughArmy");
                    string comTips = XmlModel.GetLanguage("com_tips");
                    int style = 3;
                    CloseEventHandler eventHandler = delegate (int detail)
                    {
                        if (detail == 1)
                        {
                            Window.Show("Training",1);
                        }
                        else if(detail == 0)
                        {
                            JudgeEnter();
                        }
                    };
                    Alert.Show(content, comTips,style, null, eventHandler, "expedition_gotoArmy", "com_confirm");
                }
                else
                {
                    JudgeEnter();
                }
                
            }
        }

        /// <summary>
        /// The checks run in a fixed order: free run, then free item, then a paid run with currency
        /// checks, then runs beyond the table. Each branch returns, so only one request or alert
        /// comes from one call.
        /// </summary>
        private void JudgeEnter()
        {
            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
            int freetime = globalModel.treasuryFree;
            // Count of the item with this fixed id; when above zero it lets the player enter
            // without using a run.
            int freeItem = globalModel.GetItemCount(12030206);

            if (freetime <= MIN_FREE_TIME)//免费
            {
                // The counter is raised locally before the request, so a later RefreshFreeTime
                // reads the cost of the next run.
                globalModel.treasuryFree += 1;
                mModel.RequsetTreasuryFight(mLastIcon.map_id);
                return;
            }

            // The item path leaves treasuryFree unchanged; only the confirm choice (detail 1)
            // sends the request.
            if (freeItem > 0)
            {
                Alert.Show(XmlModel.GetLanguage("trea_free_tip"), XmlModel.GetLanguage("com_tips"), 3, null, delegate (int detail) {
                    if (detail == 1)
                    {
                        mModel.RequsetTreasuryFight(mLastIcon.map_id);
                    }
                }, "com_confirm", "com_cancel");
                return;
            }

            // Example: with MIN_FREE_TIME 1 and MAX_COST_TIME 5, a freetime of 3 reads the cost
            // row for run 3.
            if (freetime <= MAX_COST_TIME)//收费
            {
                TREASURY_COST cost = mDicEnterCost[freetime];
                // Cost type 1 is checked against gold and type 18 against orders; any other type
                // passes both checks and goes straight to the request.
                if (globalModel.User.gold < cost.num && 1 == cost.type)
                {
                    Alert.Show(XmlModel.GetLanguage("trea_buy_gold"), XmlModel.GetLanguage("com_tips"), 3, null, delegate (int detail) {
                        if (detail == 1)
                        {
                            ModuleManager.Show("Pay",false);
                        }
                    }, "com_confirm", "com_cancel");
                    return;
                }

                if (globalModel.User.orders < cost.num && 18 == cost.type)
                {
                    // The next order purchase uses the XmlOrder row after the number already
                    // bought; its cost and the number 10 fill the message text.
                    int ordercount = globalModel.orderCount + 1;
                    var orderxml = (XmlOrder)XmlModel.Get("XmlOrder", ordercount);

                    string content = string.Format(XmlModel.GetLanguage("city_buyorder"),orderxml.cost, 10);
                    string title = XmlModel.GetLanguage("com_tips");
                    int style = 3;
                    CloseEventHandler eventHandler = delegate (int detail)
                    {
                        if (detail == 1)
                        {
                            globalModel.RequestBuyOrder();
                        }
                    };
                    Alert.Show(content, title, style, null, eventHandler,
                        "com_confirm", "com_cancel");
                    return;
                }

                // A paid run raises the counter just like a free one, so the next entry reads the
                // following cost row.
                globalModel.treasuryFree += 1;
                mModel.RequsetTreasuryFight(mLastIcon.map_id);
                return;
            }
            // Once freetime is past MAX_COST_TIME the request is sent with no cost check and no
            // change to the counter.
            mModel.RequsetTreasuryFight(mLastIcon.map_id);
        }

        /// <summary>
        /// 点击说明按钮.
        /// </summary>
        private void OnClickTips()
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("trea_shuoming"), XmlModel.GetLanguage("com_shuoming"), null, true);
        }

        /// <summary>
        /// 点击地图List.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnSelectItem(string type, object data)
        {
            // Only "Click" events change the selection; data is expected to be the XmlTreasury row
            // of the clicked item.
            AudioManager.PlayButtonSound();
            if (type == "Click")
            {
                OnChangeSelect(data as XmlTreasury);
            }
        }

        /// <summary>
        /// 选中宝库.
        /// </summary>
        /// <param name="index"></param>
        private void OnChangeSelect(int index)
        {
            // Indices outside the row list are ignored, which also covers an empty list.
            if (index >= 0 && index < mTreasurys.Count)
            {
                OnChangeSelect(mTreasurys[index]);
            }
        }

        /// <summary>
        /// 选中宝库.
        /// </summary>
        /// <param name="xml"></param>
        private void OnChangeSelect(XmlTreasury xml)
        {
            // The old row is unflagged and pushed back through UpdateItem so its renderer drops
            // the selected look before the new one is flagged.
            if (null != mLastIcon)
            {
                mLastIcon.isSelect = false;
                mMapList.DataProvider.UpdateItem(mLastIcon);
            }
            mLastIcon = xml;
            mLastIcon.isSelect = true;
            mMapList.DataProvider.UpdateItem(mLastIcon);

            mLbName.text = mLastIcon.name + "  Lv." + mLastIcon.lv;
            mLbSize.text = XmlModel.GetLanguage("trea_size") + mLastIcon.size;
            mLbCount.text = XmlModel.GetLanguage("trea_count") + mLastIcon.treasure;
            mLbPower.text = XmlModel.GetLanguage("trea_power") + mLastIcon.recommendpower;
            mLbStep.text = XmlModel.GetLanguage("trea_step") + mLastIcon.round;

            // Reward ids come from the win row sharing this map_id as a comma-separated string;
            // each piece goes to the reward list as a string and is parsed again in OnClickItem.
            XmlTreasuryWin win = (XmlTreasuryWin)XmlModel.Get("XmlTreasuryWin", xml.map_id);
            string[] rewards = win.displayicon.Split(',');
            ListCollection list = new ListCollection();
            for (int i = 0; i < rewards.Length; i++)
            {
                list.Add(rewards[i]);
            }
            mRewardList.DataProvider = list;
            mRewardList.InvalidAnimateNow(1);
            RefreshMap();
        }

        /// <summary>
        /// 刷新宝库.
        /// </summary>
        private void RefreshMap()
        {
            // size is written as "width*height" in cells; each column is 75 wide and each row 37
            // tall. Example: "6*4" gives 450 by 148, w > h so scale is 370/450 ≈ 0.822 and pos is
            // (2*75/2)*0.822 ≈ 61.7.
            string[] sizes = ((XmlTreasury)XmlModel.Get("XmlTreasury", mLastIcon.map_id)).size.Split('*');
            int w = int.Parse(sizes[0]);
            int h = int.Parse(sizes[1]);
            int mapWidth = w * 75;
            int mapHeight = h * 37;
            mMapBg.width = mapWidth;
            mMapBg.height = mapHeight;
            float scale;
            float pos;
            if (w > h)
            {
                scale = MAPWIDTH / mapWidth;
                pos = ((w - h) * 75f / 2f) * scale;
            }
            else
            {
                scale = MAPWIDTH / mapHeight;
                pos = ((h - w) * 37f / 2f) * scale;
            }
            mMapTransform.localScale = new Vector3(scale, scale, 1);
            // The map is shifted by pos plus 10 to the right and 10 down.
            mMapTransform.localPosition = new Vector3(pos + 10, -10);

            // Only the layout rows of the selected map are kept.
            List<XmlTreasuryMap> maps = new List<XmlTreasuryMap>();
            foreach (XmlTreasuryMap xml in mAllMaps)
            {
                if (xml.map_id == mLastIcon.map_id)
                    maps.Add(xml);
            }
            // Cells are pooled and never destroyed: all are marked hidden first and the ones this
            // map uses are unmarked below.
            foreach (UITreasuryCell icon in mCellDict.Values)
            {
                icon.isHide = true;
            }
            UITreasuryCell cell;
            foreach (XmlTreasuryMap xml in maps)
            {
                // A cell already at this coordinate is reused and only its element row is
                // replaced.
                cell = GetCell(xml.coordinate);
                if (null != cell)
                {
                    cell.isHide = false;
                    cell.xml = (XmlTreasuryElement)XmlModel.Get("XmlTreasuryElement", xml.element_id);
                }
                else
                {
                    // A new cell is created only when the coordinate has exactly two parts; other
                    // coordinates are skipped.
                    string[] coords = xml.coordinate.Split('_');
                    if (coords.Length == 2)
                    {
                        cell = CreateTreasuryCell(xml);
                        cell.isHide = false;
                        mCellDict.Add(xml.coordinate, cell);
                    }
                }
            }
            // Visibility is applied in one pass after marking, so cells left over from an earlier
            // map are switched off.
            foreach (UITreasuryCell icon in mCellDict.Values)
            {
                icon.gameObject.SetActive(!icon.isHide);
            }
        }

        /// <summary>
        /// Creates a cell under the map node from the prefab, resets its scale after parenting, and
        /// places it from its "x_y" coordinate; the caller adds it to mCellDict. Example: "2_3"
        /// gives x = 2*75+60 = 210 and y = -(3*37)-60 = -171.
        /// </summary>
        private UITreasuryCell CreateTreasuryCell(XmlTreasuryMap xml)
        {
            GameObject go = GameObject.Instantiate(mCellPrefab);

            go.transform.parent = mMapTransform;
            go.transform.localScale = Vector3.one;

            string[] pos = xml.coordinate.Split('_');
            float x = float.Parse(pos[0]) * 75 + 60;
            float y = -float.Parse(pos[1]) * 37 - 60;
            go.transform.localPosition = new Vector3(x, y);

            UITreasuryCell cell = go.GetComponent<UITreasuryCell>();
            cell.xml = (XmlTreasuryElement)XmlModel.Get("XmlTreasuryElement", xml.element_id);

            return cell;
        }

        /// <summary>
        /// Builds the same "x_y" key format that RefreshMap stores in mCellDict.
        /// </summary>
        private UITreasuryCell GetCell(int x, int y)
        {
            return GetCell(x + "_" + y);
        }

        /// <summary>
        /// Returns the pooled cell for the key, or null when no cell has been created there yet.
        /// </summary>
        private UITreasuryCell GetCell(string pos)
        {
            if (mCellDict.ContainsKey(pos))
            {
                return mCellDict[pos];
            }
            return null;
        }
    }
}
