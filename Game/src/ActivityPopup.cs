/*
 * Builds a horizontally paged popup with one page per running activity and a row of toggles
 * marking the centered page. Start wires the controls and hands the activity list from
 * ActivityModel to Data. CommitData filters that list and picks a view name for each entry,
 * keeping mViewNames and mViewData index-aligned, then loads only the first page. Further pages
 * load lazily in OnCenterFinished, each time the last loaded page becomes centered. Show and
 * OnClickClose share the static mInstance so that only one popup exists at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActivityPopup : UIScriptBehaviour
{
    private UILabel lbTitle;
    private UIGrid mRadio;
    private UICenterOnChild mCenterOnChild;

    private Dictionary<int, string> mAllNames; // 活动名称列表

    private List<AllActivityListValue> mViewData; // 视图数据
    private List<string> mViewNames; // 视图名称列表
    /// <summary>
    /// Loaded page objects in load order; position i holds the page for mViewNames[i] and
    /// mViewData[i].
    /// </summary>
    private List<GameObject> mViews; // 视图

    private List<UIToggle> mRadios; // 视图选择列表
    private UILabel mLblTips; // 提示

    private UIButton mBtnClose; // 关闭按钮
    private UIScrollView mScrollView;

    private ActivityModel mModel;

    /// <summary>
    /// Holds the open popup's object, or null when none is open; Show checks it and OnClickClose
    /// clears it.
    /// </summary>
    public static GameObject mInstance;

    protected override void Start()
    {
        lbTitle = UnityHelper.GetLabel(transform, "TitlePanel/lbTitle");

        mRadio = UnityHelper.Get<UIGrid>(transform, "Top/Radio");
        mCenterOnChild = UnityHelper.Get<UICenterOnChild>(transform, "Panel/Center");
        // Fires when a drag settles on a page, which drives titles, lazy loading and toggle state.
        mCenterOnChild.onCenter = OnCenterFinished;

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "Panel");
        // The loading tip is hidden as soon as the user starts dragging.
        mScrollView.onDragStarted = OnDragStarted;

        mBtnClose = UnityHelper.GetButton(transform, "Top/Close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        UIEventListener.Get(UnityHelper.GetObject(transform, "Background/Sprite")).onClick = OnClickBackground;

        mLblTips = UnityHelper.GetLabel(transform, "Background/Tips");
        mLblTips.text = XmlModel.GetLanguage("activity_youhuihuodongjiazaizhong");

        mAllNames = CreateDictionary();

        // CommitData appends to these lists, so they must exist before Data is assigned.
        mViewData = new List<AllActivityListValue>();
        mViewNames = new List<string>();
        mViews = new List<GameObject>();
        mRadios = new List<UIToggle>();

        mModel = ModelManager.GetModel<ActivityModel>();

        Data = mModel.mResultAllActivityListValue.listValue;

        base.Start();
    }

    // 生成名称词典
    private Dictionary<int, string> CreateDictionary()
    {
        // Several ids share one view name; for example 28, 30 and 31 all open the ranking view.
        // Ids missing here fall through to the rules in CommitData.
        Dictionary<int, string> dictionary = new Dictionary<int, string>();

        dictionary.Add(1, "ActivityDaySignView"); // 每日签到
        dictionary.Add(2, "ActivityCumulativePayView"); // 累计充值奖励
        dictionary.Add(3, "ActivityCumulativeBuyView"); // 累计购买
        dictionary.Add(4, "ActivityMonthCardView"); // 月卡
        dictionary.Add(5, "ActivityFirstView"); // 新人豪礼
        dictionary.Add(6, "ActivityWishingWellView"); // 活动许愿池
        dictionary.Add(7, "ActivitySlotMachineView"); // 老虎机
        dictionary.Add(8, "ActivityPaysView"); // 充值返利
        dictionary.Add(9, "ActivityContinuePayView"); // 连续充值
        dictionary.Add(10, "ActivityDayFirstView"); // 当日首充
        dictionary.Add(11, "ActivityBoundSaleView"); // 限时阵容专享
        dictionary.Add(12, "ActivityLvPackageView"); // 等级基金
        dictionary.Add(13, "ActivitySpecialExchangeView"); // 特惠兑换
        dictionary.Add(28, "ActivityRankingView");
        dictionary.Add(30, "ActivityRankingView");
        dictionary.Add(31, "ActivityRankingView");
        dictionary.Add(33, "ActivityEatChickenView");
        dictionary.Add(34, "ActivityFamilyRankingView");
        dictionary.Add(36, "ActivityUpGeneralView"); // 强化武将
        dictionary.Add(47, "ActivityPerDayPayView"); // 每日充值
        dictionary.Add(51, "ActivityThreeView");
        dictionary.Add(52, "ActivityThreeView");
        dictionary.Add(53, "ActivityThreeView");
        dictionary.Add(54, "ActivityCircularLoginView"); // 活动循环登录

        return dictionary;
    }

    // 创建对应的标签数据
    private TabData CreateTabData(AllActivityListValue value, int index)
    {
        ActTabData tabData = new ActTabData();

        XmlActiveConfig xmlActive = XmlModel.Get<XmlActiveConfig>(value.id);
        // With no config the method returns null, and LoadView passes that null to SetTabData
        // unchanged.
        if (xmlActive == null)
        {
            Logger.Log("不包含活动ID");
            return null;
        }

        string desc = xmlActive.desc;
        // Each '|' segment of the config text is a format string filled with the matching '|'
        // segment of active_desc, and the results are joined with no separator. For example, "Pay
        // {0}|get {0}" with "100|5" gives "Pay 100get 5". active_desc needs at least as many
        // segments as the config text.
        if (!string.IsNullOrEmpty(value.active_desc))
        {
            desc = string.Empty;
            // 使用 value.active_desc格式化 xmlActive.desc
            string[] rewards = value.active_desc.Split('|');
            string[] activeDesc = xmlActive.desc.Split('|');
            for (int i = 0; i < activeDesc.Length; i++)
            {
                activeDesc[i] = string.Format(activeDesc[i], rewards[i]);
                desc += activeDesc[i];
            }
        }
        tabData.desc = desc;

        tabData.index = index;
        tabData.isSelect = false;
        tabData.isDestroy = false;
        tabData.id = value.id;
        // viewId is given the activity id, the same value as id.
        tabData.viewId = value.id;
        tabData.title = xmlActive.name;
        // Only active == 1 sets the flag; any other value leaves it false.
        tabData.isFlag = value.active == 1 ? true : false;
        tabData.stime = value.stime;
        tabData.etime = value.etime;

        return tabData;
    }

    // 生成视图选择
    private void CreateTabRadio(int count)
    {
        GameObject radio = AssetManager.LoadAtModule("ActivityToggleRender", "Activity");
        for (int i = 0; i < count; i++)
        {
            // Creates one toggle per page, in page order, so toggle i matches view i.
            GameObject go = NGUITools.AddChild(mRadio.gameObject, radio);
            UIToggle toggle = go.GetComponent<UIToggle>();
            mRadios.Add(toggle);
        }
        // Makes the grid lay out the newly added toggles.
        mRadio.repositionNow = true;
    }

    // 加载视图
    private void LoadView(int index)
    {
        // An index past the last view name does nothing, which ends lazy loading after the final
        // page.
        if (index < mViewNames.Count)
        {
            string name = mViewNames[index];
            GameObject prefab = null;
            // The two shop package views come from the Shop module by bare name; every other view
            // comes from the Activity module under "view/".
            if (name == "ShopPackageViewHeroPackageMod01" || name == "ShopPackageViewOtherPackage")
            {
                prefab = AssetManager.LoadAtModule(name, "Shop");
            }
            else
            {
                prefab = AssetManager.LoadAtModule("view/" + mViewNames[index], "Activity");
            }
            
            GameObject go = NGUITools.AddChild(mCenterOnChild.gameObject, prefab);
            // Pages sit 870 units apart on x, so the page at index 2 sits at x = 1740.
            go.transform.localPosition = new Vector3(index * 870, 0.0f);

            TabView view = go.GetComponent<TabView>();
            if (view != null)
            {
                view.SetTabData(CreateTabData(mViewData[index], index));
            }

            // Pages must load in index order, because mViews position is later read back as the
            // page index.
            mViews.Add(go);
        }
    }

    protected override void CommitData()
    {
        AllActivityListValue[] values = mData as AllActivityListValue[];
        foreach (AllActivityListValue value in values)
        {
            if (value.active == 0)
                continue;
            // && binds tighter than ||, so id 4 is skipped only when the user's mcard is above
            // zero, while ids 32 and 48 are always skipped.
            if (value.id == 4 && GlobalModel.GetUser().mcard > 0 || // 月卡 非永久
                value.id == 32 || value.id == 48) // 组队活动做在玩法功能入口中
                continue;

            // The config may be null here; it is read only after null checks in the branches
            // below.
            XmlActiveConfig xmlActive = XmlModel.Get<XmlActiveConfig>(value.id);

            if (mAllNames.ContainsKey(value.id))
            {
                mViewNames.Add(mAllNames[value.id]);
            }
            else
            {
                if (value.id == 50) //自选礼包
                {
                    mViewNames.Add("ShopPackageViewOtherPackage");
                }
                else if (xmlActive != null && xmlActive.active_type == 5) //武将礼包
                {
                    mViewNames.Add("ShopPackageViewHeroPackageMod01");
                }
                else if (xmlActive != null && xmlActive.active_type > 0) //礼包类
                {
                    mViewNames.Add("ActivityPackageView");
                }
                else //配置描述
                {
                    mViewNames.Add("ActivityDescView");
                }
            }
            
            // Added only for entries that got a view name, which keeps mViewData aligned with
            // mViewNames.
            mViewData.Add(value);
        }

        // A toggle is created for every page up front, even though pages load one at a time.
        CreateTabRadio(mViewNames.Count);
        if (mViewNames.Count > 0)
        {
            LoadView(0);
        }
    }

    private void OnDragStarted()
    {
        mLblTips.gameObject.SetActive(false);
    }

    // 滚动栏滚动视图到中间
    private void OnCenterFinished(GameObject go)
    {
        // go is a page from mViews, so this index also indexes mViewData and mRadios.
        int index = mViews.IndexOf(go);

        // 更改标题
        lbTitle.text = XmlModel.Get<XmlActiveConfig>(mViewData[index].id).name;

        // When the centered page is the last loaded one, the next page loads so it can be dragged
        // to. For example, with 3 loaded and index 2 centered, page 3 loads.
        if (index + 1 == mViews.Count)
        {
            LoadView(index + 1);
        }

        for (int i = 0; i < mViews.Count; i++)
        {
            // Only the centered page and its neighbours stay active. With 6 loaded and index 2
            // centered, pages 1 to 3 are active and pages 0, 4 and 5 are hidden.
            if (i == index - 1 || i == index || i == index + 1)
            {
                mViews[i].SetActive(true);
            }
            else
            {
                mViews[i].SetActive(false);
            }
        }

        for (int i = 0; i < mRadios.Count; i++)
        {
            mRadios[i].value = (i == index) ? true : false;
        }
    }

    // 点击背景
    private void OnClickBackground(GameObject go)
    {
        OnClickClose();
    }

    // 点击关闭
    private void OnClickClose()
    {
        // Clearing the static reference before destroying lets Show build a new popup later.
        mInstance = null;
        Destroy(gameObject);
    }

    public static void Show()
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ActivityPopup", "Activity");
            // The popup is parented under the first UIRoot in the list.
            mInstance = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
    }
}
