/*
 * A window that lists the treasury maps, shows the selected map's name, size, steps, reward icons
 * and tile grid, and decides how a click on Enter turns into a fight request. InitView loads the
 * config tables and builds a cost table keyed by entry count. From that table it finds the run of
 * free tiers and the highest priced tier, then fills the free-time label and selects the first
 * map. GlobalModel.treasuryFree is the shared counter: it is looked up in the cost table both when
 * drawing the label and when choosing the enter path. The observers added in InitView are removed
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasuryController : Window
{
    /// <summary>
    /// The target size for the map grid. The grid is scaled so that its longer side becomes this
    /// many units.
    /// </summary>
    public const float MAPWIDTH = 370;
    private UIListContent mMapList;
    private UIListContent mRewardList;
    private UILabel mLbName;
    private UILabel mLbSize;
    private UILabel mLbStep;
    private UILabel mLbFree;
    private UIButton mBtnEnter;
    private UIButton mBtnTips;

    private Transform mMapTransform;
    /// <summary>
    /// Tile cells keyed by their "x_y" coordinate string. Cells are kept between map selections and
    /// are hidden or reused, never destroyed.
    /// </summary>
    private Dictionary<string, UITreasuryCell> mCellDict;
    private List<XmlTreasuryMap> mAllMaps;
    private UISprite mMapBg;
    private GameObject mCellPrefab;

    private XmlTreasury mLastIcon;
    private List<XmlTreasury> mTreasurys;

    /// <summary>
    /// The entry cost for each cost_time value. Two config rows with the same cost_time would make
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<int, TREASURY_COST> mDicEnterCost;
    /// <summary>
    /// Highest cost_time of the run of free tiers starting at zero; -1 when tier zero is not free.
    /// </summary>
    private int MIN_FREE_TIME = -1;
    /// <summary>
    /// The highest cost_time in the cost table. It starts at 0, so it stays 0 when no row has a
    /// positive cost_time.
    /// </summary>
    private int MAX_COST_TIME;

    private TreasuryModel mModel;
    private GlobalModel mGlobalModel;
	/// <summary>
	/// While true, RefreshFreeTime skips refreshing the label's sprite component. It is cleared at
	/// the end of InitView.
	/// </summary>
	private bool mIsFirstOpen=true;
    protected override void InitView()
    {
        HideTab();
        mModel = ModelManager.GetModel<TreasuryModel>();
        mModel.AddObserver("Enter", RefreshFreeTime);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("OpenTreasury", RefreshFreeTime);//point red refresh

        mMapList = UnityHelper.GetObject(transform, "View/TopCanvas/ScrollView/ListContent").GetComponent<UIListContent>();
        mMapList.ItemRenderer = AssetManager.LoadAtModule("TreasuryItemRender", "Treasury");
        mMapList.eventHandler = OnSelectItem;
        mTreasurys = XmlModel.GetAll<XmlTreasury>();
        ListCollection list = new ListCollection();
        for (int i = 0; i < mTreasurys.Count; i++)
        {
            // Each config row is given its position in the list before it is added to the data
            // provider.
            mTreasurys[i].index = i;
            list.Add(mTreasurys[i]);
        }
        mMapList.DataProvider = list;
        mMapList.InvalidAnimateNow(1);

        mRewardList = UnityHelper.GetObject(transform, "View/RewardCanvas/ScrollView/ListContent").GetComponent<UIListContent>();
        mRewardList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mRewardList.eventHandler = OnClickItem;

        title = XmlModel.GetLanguage("city_bao");
        mLbName = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbName");
        mLbSize = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbSize");
        mLbStep = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbStep");

        UILabel tempLab = UnityHelper.GetLabel(transform, "View/InfoCanvas/lbRewardTitle");
        // The language text stores the two characters \n, which are turned into real line breaks
        // here.
        tempLab.text = XmlModel.GetLanguage("trea_reward_title").Replace("\\n", "\n");

        mLbFree = UnityHelper.GetLabel(transform, "View/lbFreeTime");

        mBtnEnter = UnityHelper.GetButton(transform, "View/btnEnter");
        EventDelegate.Add(mBtnEnter.onClick, OnClickEnter);
        UnityHelper.GetLabel(mBtnEnter, "Label").text = XmlModel.GetLanguage("trea_enter");

        mBtnTips = UnityHelper.GetButton(transform, "View/btnTips");
        EventDelegate.Add(mBtnTips.onClick, OnClickTips);

        mMapTransform = UnityHelper.GetObject(transform, "View/MapCanvas/Map").transform;
        mMapBg = UnityHelper.GetSprite(transform, "View/MapCanvas/Map/background");
        mCellPrefab = AssetManager.LoadAtModule("TreasuryCell", "Treasury");

        mAllMaps = XmlModel.GetAll<XmlTreasuryMap>();
        mCellDict = new Dictionary<string, UITreasuryCell>();

        List<XmlTreasuryCost> costs = XmlModel.GetAll<XmlTreasuryCost>();
        mDicEnterCost = new Dictionary<int, TREASURY_COST>();
        foreach (XmlTreasuryCost cost in costs)
        {
            mDicEnterCost.Add(cost.cost_time, cost.GetPowerCost());
            if (cost.cost_time > MAX_COST_TIME) { MAX_COST_TIME = cost.cost_time; }
        }
        // Walks up from tier 0 while each next tier exists and costs 0. For example, if tiers 0
        // and 1 are free and tier 2 costs 10, the result is 1. If tier 0 has a cost, the value
        // stays -1. A missing tier also ends the run.
        while (mDicEnterCost.ContainsKey(MIN_FREE_TIME + 1) && mDicEnterCost[MIN_FREE_TIME + 1].num == 0) { MIN_FREE_TIME++; }

        RefreshFreeTime();
        // Selecting the first map sets mLastIcon, which OnDestroy later dereferences.
        OnChangeSelect(0);
        mIsFirstOpen = false;
    }
    

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Enter", RefreshFreeTime);
            // The XmlTreasury row is shared config data, so its selected flag is cleared to stop
            // it showing as selected on the next open.
            mLastIcon.isSelect=false;
        }
        if (mGlobalModel != null) { mGlobalModel.RemoveObserver("OpenTreasury", RefreshFreeTime); }
       
    }
    private void RefreshFreeTime(object data = null)
    {
        // treasuryFree is used as the cost_time key of the next entry. Past the last tier there is
        // no cost, so the label is emptied.
        int costTime = mGlobalModel.treasuryFree;
        if (costTime > MAX_COST_TIME)
        {
            mLbFree.text = string.Empty;
            (mLbFree.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
        }
        else if (!mDicEnterCost.ContainsKey(costTime))
        {
            // If the count is within range but missing from the table, the list is requested again
            // instead of drawing the label. This method also observes GlobalModel's "OpenTreasury"
            // event.
            mGlobalModel.RequsetTreasuryList();
        }
        else
        {
            TREASURY_COST cost = mDicEnterCost[costTime];
            string tmpStr = XmlModel.GetLanguage("trea_cost_tip" + cost.type);
            string tmpColor = costTime > MAX_COST_TIME ? "[ff0000]" : "[00ff00]";
            string tmpStrAppend = tmpColor + tmpStr ;
            // Thai gets extra spacing between the tip text and the amount.
            if (Config.Language == "th")
            {
                mLbFree.text = tmpStrAppend + "    " + cost.num;
            }
            else
            {
                mLbFree.text = tmpStrAppend + cost.num;
            }
			if (!mIsFirstOpen) {
				(mLbFree.GetComponent ("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh ();
			}
        }
    }

    private void OnClickItem(string type, object data)
    {
       	AudioManager.PlaySound("switch_interface");
        if (type == "Select")
        {
            // The data is the reward's item id as text. Ids of 0 or less open no popup.
            int itemId = int.Parse(data.ToString());
            if (itemId > 0)
            {
                ItemDescPopup.Show(itemId);
            }
        }
    }
    private void OnClickEnter()
    {
        AudioManager.PlayButtonSound();
        if (mLastIcon != null)
        {
            JudgeEnter();
        }
    }

    private void JudgeEnter()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        int costTime = model.treasuryFree;
        int itemCount = model.GetItemCount(12030206);
        // The path is chosen in this order: a free tier, then an owned item, then a priced tier,
        // and finally a count past every tier. For example, with tiers 0 and 1 free and
        // treasuryFree at 1, the fight is requested at once with no prompt.
        if (costTime <= MIN_FREE_TIME)
        {
            mModel.RequsetTreasuryFight(mLastIcon.map_id);
        }
        else if (itemCount > 0)
        {
            // When an item is owned, entry asks for confirmation first. On accept, isItemEnter is
            // set after the fight request is sent.
            Alert.Show(XmlModel.GetLanguage("trea_free_tip"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
            {
                if (detail == 1)
                {
                    mModel.RequsetTreasuryFight(mLastIcon.map_id);
                    mModel.isItemEnter = true;
                }
            });
        }
        else if (costTime <= MAX_COST_TIME)
        {
            TREASURY_COST cost = mDicEnterCost[costTime];
            // A cost of type 1 is compared with gold and a cost of type 18 with orders. When funds
            // are enough, or the cost is of any other type, the general cost confirmation is
            // shown.
            if (model.User.gold < cost.num && cost.type == 1)
            {
                Alert.Show(XmlModel.GetLanguage("trea_buy_gold"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
						ModuleManager.Show("Pay");
                    }
                });
            }
            else if (model.User.orders < cost.num && cost.type == 18)
            {
                // The order price row is the next purchase number, capped at 12. With orderCount
                // 3, row 4 is read. With orderCount 20, row 12 is read.
                int max_buy = Mathf.Min((model.orderCount + 1), 12);
                XmlOrder orderinfo = XmlModel.Get<XmlOrder>(max_buy);
                Alert.Show(string.Format(XmlModel.GetLanguage("city_buyorder"), orderinfo.Gold, orderinfo.give_manual), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                        model.RequestBuyOrder();
                    }
                });
            }
            else
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("trea_enter_cost"), cost.num), XmlModel.GetLanguage("com_tips"), 2, null, (detail) =>
                {
                    if (detail == 1)
                    {
                        mModel.RequsetTreasuryFight(mLastIcon.map_id);
                    }
                });
            }
        }
        else
        {
            // A count beyond MAX_COST_TIME has no table entry, so the fight is requested without
            // any prompt.
            mModel.RequsetTreasuryFight(mLastIcon.map_id);
        }
    }
    private void OnClickTips()
    {
        AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("trea_shuoming"), XmlModel.GetLanguage("com_shuoming"),null,true);
    }

    #region Select Map
    private void OnSelectItem(string type, object data)
    {
        AudioManager.PlayButtonSound();
        if (type == "Click")
        {
            OnChangeSelect(data as XmlTreasury);
        }
    }
    private void OnChangeSelect(int index)
    {
        // An out-of-range index is ignored, which leaves the current selection unchanged.
        if (index >= 0 && index < mTreasurys.Count)
        {
            OnChangeSelect(mTreasurys[index]);
        }
    }
    private void OnChangeSelect(XmlTreasury xml)
    {
        // The previous row is deselected and redrawn before the new one is marked, so only one row
        // shows as selected.
        if (mLastIcon != null)
        {
            mLastIcon.isSelect = false;
            mMapList.DataProvider.UpdateItem(mLastIcon);
        }
        mLastIcon = xml;
        mLastIcon.isSelect = true;
        mMapList.DataProvider.UpdateItem(mLastIcon);
        mLbName.text = mLastIcon.name + "  Lv." + mLastIcon.lv;
        mLbSize.text = XmlModel.GetLanguage("trea_size") + mLastIcon.size;
        mLbStep.text = XmlModel.GetLanguage("trea_step") + mLastIcon.round;

        XmlTreasuryWin winXml = XmlModel.Get<XmlTreasuryWin>(xml.map_id);
        // displayicon is a comma-separated list. Each part becomes one reward entry, and
        // OnClickItem later parses it as an item id.
        string[] strs = winXml.displayicon.Split(',');
        ListCollection items = new ListCollection();
        for (int i = 0; i < strs.Length; i++)
        {
            items.Add(strs[i]);
        }
        mRewardList.childrenCount = items.Count;
        mRewardList.DataProvider = items;

        RefreshMap();
    }
    private void RefreshMap()
    {
        // size is read as "row*col", and each unit is 75 wide and 37 tall. For "6*4" the
        // background is 450 by 148. Since row > col, scale is 370/450, about 0.822. posx is
        // 2*75/2*0.822, about 61.7, so the map sits at x ≈ 71.7.
        XmlTreasury treasury = XmlModel.Get<XmlTreasury>(mLastIcon.map_id);
        string[] sizeStr = treasury.size.Split('*');
        int row = int.Parse(sizeStr[0]);
        int col = int.Parse(sizeStr[1]);
        int width = row * 75;
        int height = col * 37;

        mMapBg.width = width;
        mMapBg.height = height;
        float scale;
        float posx;
        // This compares the tile counts, not the pixel sizes, so the scale comes from whichever
        // axis has more tiles.
        if (row > col)
        {
            scale = MAPWIDTH / width;
            posx = (row - col) * 75f / 2 * scale;
        }
        else
        {
            scale = MAPWIDTH / height;
            posx = (col - row) * 37f / 2 * scale;
        }
        mMapTransform.localScale = new Vector3(scale, scale, 1f);
        mMapTransform.localPosition = new Vector3(posx + 10, -10f);

        List<XmlTreasuryMap> nodes = new List<XmlTreasuryMap>();
        foreach (XmlTreasuryMap map in mAllMaps)
        {
            if (map.map_id == mLastIcon.map_id)
            {
                nodes.Add(map);
            }
        }

        // Every cached cell is hidden first. Only the cells the new map uses are shown again
        // below, which hides any tiles left from the previous map.
        foreach (UITreasuryCell cell in mCellDict.Values)
        {
            cell.isHide = true;
        }

        foreach (XmlTreasuryMap map in nodes)
        {
            UITreasuryCell cell = GetCell(map.coordinate);
            if (cell != null)
            {
                cell.isHide = false;
                cell.xml = XmlModel.Get<XmlTreasuryElement>(map.element_id);
            }
            else
            {
                string[] cords = map.coordinate.Split('_');
                // Coordinates that do not split into exactly two parts on '_' are skipped, and no
                // cell is created for them.
                if (cords.Length == 2)
                {
                    UITreasuryCell cellObs = CreateTreasuryCell(map);
                    cellObs.isHide = false;
                    mCellDict.Add(map.coordinate, cellObs);
                }
            }
        }

        // The hide flags are applied to the GameObjects in one pass after all cells are assigned.
        foreach (UITreasuryCell cell in mCellDict.Values)
        {
            cell.gameObject.SetActive(!cell.isHide);
        }
    }
    private UITreasuryCell CreateTreasuryCell(XmlTreasuryMap xml)
    {
        GameObject obj = GameObject.Instantiate(mCellPrefab) as GameObject;
        obj.transform.parent = mMapTransform;
        obj.transform.localScale = Vector3.one;
        string[] cords = xml.coordinate.Split('_');
        // Cells sit 75 apart across and 37 apart downward, with a 60 offset. Coordinate "3_2" is
        // placed at (285, -134).
        float x = float.Parse(cords[0]) * 75 + 60;
        float y = float.Parse(cords[1]) * -37 - 60;
        obj.transform.localPosition = new Vector3(x, y);

        UITreasuryCell cell = obj.GetComponent<UITreasuryCell>();
        cell.xml = XmlModel.Get<XmlTreasuryElement>(xml.element_id);
        return cell;
    }
    /// <summary>
    /// Builds the same "x_y" key format that mCellDict uses.
    /// </summary>
    private UITreasuryCell GetCell(int x, int y)
    {
        return GetCell(x + "_" + y);
    }
    private UITreasuryCell GetCell(string pos)
    {
        if (mCellDict.ContainsKey(pos))
        {
            return mCellDict[pos];
        }
        return null;
    }
    #endregion
}
