/*
 * Drives the god-hero recruit panel. Start caches the models and wires the buttons, filter popups
 * and tabs. It collects the player's god heroes and every god hero from XmlHero config (if_godhero
 * == 1), then builds the list either at once or after requesting the charge number. ScreenHero
 * rebuilds the scrolling list from the tab flag plus the type and star filters. Selecting an item
 * through OnHeroItem enables the buttons via UpdateButtonAndButtonInfo, and BuyHero hands the hero
 * id to TavernModel, whose "HeroController" notification reaches RecruitAndUpStarHero to apply the
 * result.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 招募武将功能
/// </summary>
public class TavernChargeHeroController : Controller
{
    /// <summary>
    /// Models are fetched in Start; mModel stays null until then, which is why OnDestroy checks it.
    /// </summary>
    private GlobalModel mGlobalModel;
    private TavernModel mModel;
    private GeneralsModel mGeneralsModel;

    /** 武将列表控件*/
    private UIListContent mScrollView;
    /*武将列表所有数据 */
    private ListCollection mHeroListCollection;
    /** 武将详细信息按钮 */
    private UIButton mBtnHeroInfo;
    /** 武将详细信息按钮文字 */
    private UILabel mLblHeroInfoBtn;
    /** 招募或升星武将按钮 */
    private UIButton mBtnRecruitOrUpStarHero;
    /** 招募或升星武将按钮文字 */
    private UILabel mLblRecruitHeroBtn;
    /** 公示信息按钮 */
    private UIButton mBtnViewInfo;
    /** 武将状态筛选菜单 */
    private UIPopupList mPopupListHeroType;
    /** 武将星级筛选菜单 */
    private UIPopupList mPopupListHeroStar;
    /** 已开启的武将菜单 */
    private UIToggle mToggleHeroHas;
    /** 未开启的武将菜单 */
    private UIToggle mToggleHeroNoHas;
    /** 元宝数 */
    private UILabel mLblDiamond;
    /** 金币数 */
    private UILabel mLblGold;
    /** 招募神将界面，底部提示信息 */
    private UILabel mLblRecruitGodHeroInfo;
    /** 神将列表为空时提示 */
    private UILabel mLblGodListIsNullInfo;

    /// <summary>
    /// Set by the first UpdateData call, so the initial list is built only once however many times
    /// "open_charge_view" fires.
    /// </summary>
    private bool isInit = false;

    /**已开启的神将列表 */
    private Dictionary<int, HeroValue> mPlayerHasHeroList = new Dictionary<int, HeroValue>();
    /** 当前选中武将，操作需要用的数据*/
    private GeneralsItemValue mSelectItem;

    /** 当前选中武将类型 */
    private int mSelectHeroType;
    /* 武将类型枚举字符串数组 */
    private string[] mStrEnumHeroTypeName;
    /// <summary>
    /// Values are compared with XmlHero.arms_id, and the names double as language keys that
    /// ScreenHeroType matches against the popup text to recover the value; 0 means no type filter.
    /// </summary>
    private enum HeroType
    {
        tavern_allBing = 0, // 全部兵种
        tavern_bu = 91, // 步兵
        tavern_qi = 93, // 骑兵
        tavern_gong = 92, // 弓兵
        tavern_fa = 94, // 法兵
        tavern_fu = 95,// 辅兵
    }

    /** 当前选中武将星级 */
    private int mSelectHeroStar;
    /* 武将星级枚举起始值 */
    private HeroStar mEnumStartHeroStar;
    /* 武将星级枚举字符串数组 */
    private string[] mStrEnumHeroStarName;
    /// <summary>
    /// Enum.GetNames returns these names in value order, so index i in mStrEnumHeroStarName is star
    /// 2 + i; 2 is the no-filter value and also becomes mEnumStartHeroStar.
    /// </summary>
    private enum HeroStar : int
    {
        tavern_allLevel = 2, // 全部星级
        tavern_three = 3, // 3星
        tavern_four = 4, // 4星
        tavern_five = 5, // 5星
        tavern_six = 6, // 6星
        tavern_seven = 7, // 7星
    }

    /// <summary>
    /// 当前显示的 武将列表是否是 已拥有神将列表
    /// </summary>
    private bool mIsSelectHasHeroList;
    /// <summary>
    /// 策划配置的 配表中所有神将数据列表
    /// </summary>
    private ArrayList mGodHero;
    /// <summary>
    /// 可以招募的神将武将
    /// </summary>
    private Dictionary<int, GeneralsItemValue> mCanRecruitGodHero = new Dictionary<int, GeneralsItemValue>();

    /// <summary>
    /// Scroll arrows are fetched in initUIListArrow and toggled by ScreenHero and OnGodListStop.
    /// </summary>
    private UISprite mSprBack;
    private UISprite mSprNext;
    /// <summary>
    /// Reference x position that OnGodListStop compares with the scroll panel's current
    /// localPosition.x.
    /// </summary>
    private float mTop = -346;

    /// <summary>
    /// Order matters here: initUIListArrow must run before any ScreenHero call, because ScreenHero
    /// toggles the arrows it fetches.
    /// </summary>
    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
        mModel = ModelManager.GetModel<TavernModel>();
        // UpdateData builds the list the first time; RecruitAndUpStarHero applies the result of a
        // summon or star-up.
        mModel.AddObserver("open_charge_view", UpdateData);
        mModel.AddObserver("HeroController", RecruitAndUpStarHero);

        /** 初始化武将列表控件*/
        mScrollView = UnityHelper.GetObject(transform, "EquipmentPanel/ScrollView/ListContent").GetComponent<UIListContent>();
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("TavernChargeHeroItemRenderer", "Tavern");
        mScrollView.eventHandler = OnHeroItem;
        // Arrow visibility is recalculated whenever dragging stops.
        mScrollView.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = OnGodListStop;

        /** 初始化武将详细信息按钮 */
        mBtnHeroInfo = UnityHelper.GetButton(transform, "detail");
        // Both action buttons stay disabled until an item is selected.
        mBtnHeroInfo.isEnabled = false;
        /** 初始化招募或升星武将按钮 */
        mBtnRecruitOrUpStarHero = UnityHelper.GetButton(transform, "up");
        mBtnRecruitOrUpStarHero.isEnabled = false;
        /** 初始化公式信息按钮 */
        mBtnViewInfo = UnityHelper.GetButton(transform, "Show");
        /**  设置按钮监听 */
        EventDelegate.Add(mBtnHeroInfo.onClick, ShowHeroInfo);
        EventDelegate.Add(mBtnRecruitOrUpStarHero.onClick, BuyHero);
        EventDelegate.Add(mBtnViewInfo.onClick, ShowViewInfo);
        /** 设置按钮文字 */
        mLblHeroInfoBtn = UnityHelper.GetLabel(transform, "detail/Label");
        mLblRecruitHeroBtn = UnityHelper.GetLabel(transform, "up/Label");
        mLblHeroInfoBtn.text = XmlModel.GetLanguage("family_cityDetails");
        mLblRecruitHeroBtn.text = XmlModel.GetLanguage("tavern_summon");


        /*筛选菜单的初始化*/
        mPopupListHeroType = UnityHelper.GetObject(transform, "popupLists/popupList2").GetComponent<UIPopupList>();
        mPopupListHeroStar = UnityHelper.GetObject(transform, "popupLists/popupList3").GetComponent<UIPopupList>();
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_allBing"));
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_bu"));
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_qi"));
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_gong"));
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_fa"));
        mPopupListHeroType.AddItem(XmlModel.GetLanguage("tavern_fu"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_allLevel"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_three"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_four"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_five"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_six"));
        mPopupListHeroStar.AddItem(XmlModel.GetLanguage("tavern_seven"));
        EventDelegate.Add(mPopupListHeroType.onChange, ScreenHeroType);
        EventDelegate.Add(mPopupListHeroStar.onChange, ScreenHeroStar);
        // Defaults mean no filtering: type 0 and star 2.
        mSelectHeroType = (int)HeroType.tavern_allBing;
        mStrEnumHeroTypeName = Enum.GetNames(typeof(HeroType));
        mStrEnumHeroStarName = Enum.GetNames(typeof(HeroStar));
        // Parsing the first name in value order gives HeroStar value 2 (tavern_allLevel).
        mEnumStartHeroStar = (HeroStar)Enum.Parse(typeof(HeroStar), mStrEnumHeroStarName[0], true);
        mSelectHeroStar = (int)mEnumStartHeroStar;

        /**已拥有武将,未拥有武将 按钮初始化 */
        mToggleHeroHas = UnityHelper.GetObject(transform, "popupLists/tabMenu/TabHas").GetComponent<UIToggle>();
        mToggleHeroNoHas = UnityHelper.GetObject(transform, "popupLists/tabMenu/TabNull").GetComponent<UIToggle>();
        UIEventListener.Get(mToggleHeroHas.gameObject).onClick = OnToggleScreenHero;
        UIEventListener.Get(mToggleHeroNoHas.gameObject).onClick = OnToggleScreenHero;
        /** 默认显示未拥有武将列表 */
        mIsSelectHasHeroList = false;
        UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabHas/SpriteNormal/Label").text = XmlModel.GetLanguage("tavern_recuit");
        UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabHas/SpriteSelect/Label").text = XmlModel.GetLanguage("tavern_recuit");
        UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabNull/SpriteNormal/Label").text = XmlModel.GetLanguage("tavern_null");
        UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabNull/SpriteSelect/Label").text = XmlModel.GetLanguage("tavern_null");

        /** 初始化 货币数字 */
        mLblGold = UnityHelper.GetLabel(transform, "Gold/Label");
        mLblDiamond = UnityHelper.GetLabel(transform, "Diamond/Label");
        /** 默认隐藏拥有神将时显示的货币 */
        mLblGold.transform.parent.gameObject.SetActive(false);
        mLblDiamond.transform.parent.gameObject.SetActive(false);
        // Silver goes in the Gold label and gold in the Diamond label, matching currency codes 2
        // and 1 in UpdateButtonAndButtonInfo.
        mLblGold.text = GlobalModel.GetUser().silver + "";
        mLblDiamond.text = GlobalModel.GetUser().gold + "";

        /** 底部显示信息文字 */
        mLblRecruitGodHeroInfo = UnityHelper.GetLabel(transform, "LabelRecruitInfo");
        mLblRecruitGodHeroInfo.text = XmlModel.GetLanguage("tavern_recruit_view_bottom_info");
        /** 神将列表为空时 */
        mLblGodListIsNullInfo = UnityHelper.GetLabel(transform, "EquipmentPanel/ShowTip");
        mLblGodListIsNullInfo.text = XmlModel.GetLanguage("tavern_activiteShow");
        mLblGodListIsNullInfo.gameObject.SetActive(false);

        /** 将玩家已拥有的神将 放入字典 保存 */
        foreach (HeroValue value in mGlobalModel.Heros)
        {
            // Only owned heroes whose config has if_godhero 1 are kept, keyed by hero_id; a
            // repeated hero_id would make Dictionary.Add throw.
            if ((XmlModel.Get("XmlHero", value.hero_id) as XmlHero).if_godhero != 1)
            { continue; }
            mPlayerHasHeroList.Add(value.hero_id, value);
        }
        /** 获取配置表中所有神将数据列表*/
        mGodHero = new ArrayList();
        // mGodHero keeps config order; ScreenHero sorts by display_order afterwards.
        ArrayList list = XmlModel.GetAll("XmlHero");
        foreach (XmlHero hero in list)
        {
            if (hero.if_godhero != 1)
            { continue; }
            mGodHero.Add(hero);
        }

        /** 设置神将招募界面为 打开标记 */
        mModel.mIsOpenChargeView = true;
        /** 初始化 神将滑动列表 的箭头 */
        initUIListArrow();
        // A charge number of -1 means it is not loaded yet, so it is requested and the list waits
        // for UpdateData through the "open_charge_view" observer; otherwise the list is built now.
        if (mModel.mChargeNumber == -1)
        {
            mModel.GetChargeNumber();
        }
        else
        {
            UpdateData();
        }
        base.Start();
    }

    /** 更新界面 */
    private void UpdateData(object data = null)
    {
        // Later calls do nothing; after this the list is rebuilt only by filters, tab switches and
        // recruit results.
        if (!isInit)
        {
            isInit = true;
            ScreenHero();
        }
    }

    /** 武将升级或升星时 */
    private void RecruitAndUpStarHero(object data)
    {
        // Branches on the selected item's status when the reply arrives. Status 1 is an owned hero
        // being starred up, 2 is a placeholder for an unowned hero, and 0 is an owned entry shown
        // on the not-owned tab. Only heroList[0] is read, so the reply must hold at least one
        // hero.
        ResultConscribeValue value = data as ResultConscribeValue;
        if (mSelectItem.hero.status == 1)
        {
            // The success popup is built before the new values are copied from heroList[0], so it
            // receives the item's pre-upgrade stats.
            AudioManager.PlaySound("get_army");

            // 选中的武将已有武将 此时为升星
            // 显示升星成功
            TavernEvoctionSuccessPopup.Show(mSelectItem, GetGodHeroDrugAdd(mSelectItem),
                mGeneralsModel.GetCurHeroCultureData(mSelectItem));
            // 更改 当前选中的武将的星级等级  
            mSelectItem.hero.quality_id = value.heroList[0].quality_id;
            mSelectItem.hero.star = value.heroList[0].star;
            mSelectItem.hero.level = value.heroList[0].level;
            mSelectItem.hero.exp = value.heroList[0].exp;
            // 更新玩家武将列表
            mGlobalModel.SetAllHeroList();
            // 更改筛选列表中的武将信息
            mScrollView.DataProvider.UpdateItem(mSelectItem);
            // The star-up cost changed the balances, so the labels and the button state are
            // refreshed for the next star.
            mLblGold.text = GlobalModel.GetUser().silver + "";
            mLblDiamond.text = GlobalModel.GetUser().gold + "";
            UpdateButtonAndButtonInfo();
        }
        else if (mSelectItem.hero.status == 2)
        {
            AudioManager.PlaySound("get_army");

            // 如果是状态是 买 
            // 为新招募的武将 加入已拥有列表
            mGlobalModel.Heros.Add(value.heroList[0]);
            mPlayerHasHeroList.Add(value.heroList[0].hero_id, value.heroList[0]);
            // 同时为该武加入武将战力缓存
            HeroValueCache cache = new HeroValueCache(value.heroList[0]);
            mGlobalModel.HeroValue.Add(cache);
            // 将当前武将的状态改为1 
            mSelectItem.hero.status = 1;
            TavernSummonSuccessPopup.Show(mSelectItem.hero.hero_id);

            // 更新玩家武将列表
            mGlobalModel.SetAllHeroList();
            ScreenHero();

            // While the god-hero tip is active, the recruited hero leaves the recruitable set; the
            // tip is removed once the set is empty, otherwise the icon is rechecked.
            if (mModel.IsGodHeroTipAction)
            {
                if (mCanRecruitGodHero.ContainsKey(mSelectItem.hero.hero_id)) { mCanRecruitGodHero.Remove(mSelectItem.hero.hero_id); }
                if (1 > mCanRecruitGodHero.Count)
                {
                    mModel.RemoveGodHeroTip();
                }
                else
                {
                    mModel.CheckGodHeroIcon();
                }
            }
            mBtnRecruitOrUpStarHero.isEnabled = false;
            mModel.RemoveHeroShowIcon(value.heroList[0].hero_id);
        }
        else if (mSelectItem.hero.status == 0)
        {
            // An owned status-0 entry becomes status 1 locally, and re-filtering removes it from
            // the not-owned tab.
            LabelAlert.Show(XmlModel.GetLanguage("tavern_summonSucs"), null, 1.5f, 888);
            // 如果当前选中武将是碎片
            mSelectItem.hero.status = 1;
            // 更新玩家武将列表
            mGlobalModel.SetAllHeroList();
            // 重新筛选当前武将列表
            ScreenHero();
            mBtnRecruitOrUpStarHero.isEnabled = false;
        }
    }

    /** 根据武将ID  获得武将加成数据 */
    private string GetGodHeroDrugAdd(GeneralsItemValue value)
    {
        // Returns "commander,strength,intelligence". Each part is SLGMath.Total of the config base
        // stat with quality, star and new_star, plus the culture bonus at index 0, 1 or 2.
        XmlHero hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
        int[] add = mGeneralsModel.GetCurHeroCultureData(value);
        string s = string.Empty;
        s += (SLGMath.Total(hero.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + add[0]).ToString() + ",";
        s += (SLGMath.Total(hero.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + add[1]).ToString() + ",";
        s += (SLGMath.Total(hero.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + add[2]).ToString();
        return s;
    }

    protected override void OnDestroy()
    {
        // mModel is still null if Start never ran.
        if (mModel != null)
        {
            mModel.RemoveObserver("open_charge_view", UpdateData);
            mModel.RemoveObserver("HeroController", RecruitAndUpStarHero);
            mModel.mIsOpenChargeView = false;
        }
        // Clears the highlight flag on the selected item before the panel goes away.
        if (mSelectItem != null) { mSelectItem.isSelected = false; }
        base.OnDestroy();
    }

    /// <summary>
    /// 武将信息滑动列表 单击处理方法
    /// </summary>
    /// <param name="type">选中的武将类型</param>
    /// <param name="data">选中的武将数据</param>
    private void OnHeroItem(string type, object data)
    {
        // Renderers report heroes that can be recruited. Each hero id is collected once, and
        // RecruitAndUpStarHero removes it again after recruiting.
        if ("item_god_hero_can_recruit".Equals(type))
        {
            GeneralsItemValue item = data as GeneralsItemValue;
            if (!mCanRecruitGodHero.ContainsKey(item.hero.hero_id)) { mCanRecruitGodHero.Add(item.hero.hero_id, item); }
        }

        if ("Select".Equals(type))
        {
            // 之前选择过
            if (mSelectItem != null)
            {
                mSelectItem.isSelected = false;
                mScrollView.DataProvider.UpdateItem(mSelectItem);
            }
            mSelectItem = data as GeneralsItemValue;
            mSelectItem.isSelected = true;
            mScrollView.DataProvider.UpdateItem(mSelectItem);
            mBtnHeroInfo.isEnabled = true;
            UpdateButtonAndButtonInfo();
        }

        // 显示选中武将详细界面
        if ("ShowItem".Equals(type))
        {
            ShowHeroInfo();
        }
    }

    private void UpdateButtonAndButtonInfo()
    {
        // On the owned tab the star-up cost decides the button; on the not-owned tab it depends on
        // status or the charge number.
        XmlHero heroXml = XmlModel.Get("XmlHero", mSelectItem.hero.hero_id) as XmlHero;
        if (mIsSelectHasHeroList)
        {
            // starup_cost is a "|" list of "star_currency_amount" entries, matched on star + 1.
            // For example, at star 4 with "5_1_100|6_2_500" the first entry matches and needs 100
            // gold. Currency code 1 means gold, 2 means silver, and any other code makes money 0.
            string[] starUpData = heroXml.starup_cost.Split('|');
            for (int i = 0; i < starUpData.Length; i++)
            {
                string[] data = starUpData[i].Split('_');
                if (data[0].Equals((mSelectItem.hero.star + 1) + ""))
                {
                    int money;
                    if (data[1].Equals("1"))
                    {
                        money = GlobalModel.GetUser().gold;
                    }
                    else if (data[1].Equals("2"))
                    {
                        money = GlobalModel.GetUser().silver;
                    }
                    else
                    {
                        money = 0;
                    }
                    // Starring up also requires the hero's level to be 60 or more.
                    mBtnRecruitOrUpStarHero.isEnabled = int.Parse(data[2]) <= money && mSelectItem.hero.level >= 60;
                    mLblRecruitHeroBtn.text = mIsSelectHasHeroList ? XmlModel.GetLanguage("tavern_up") : XmlModel.GetLanguage("tavern_summon");
                    break;
                }
                else if (starUpData.Length <= i + 1)
                {
                    mBtnRecruitOrUpStarHero.isEnabled = false;
                    mLblRecruitHeroBtn.text = XmlModel.GetLanguage("smithy_max");
                }
            }
        }
        else
        {
            // Status-0 entries are always enabled; others need recharge_num at most the model's
            // charge number, e.g. 300 against 500 enables the button.
            mBtnRecruitOrUpStarHero.isEnabled = mSelectItem.hero.status == 0 ? true : heroXml.recharge_num <= mModel.mChargeNumber;
        }
    }

    /// <summary>
    /// 显示武将详细信息面板
    /// </summary>
    private void ShowHeroInfo()
    {
        GeneralsHeroPopup.Show(mGeneralsModel.mCurHeroItem, mSelectItem);
    }

    /// <summary>
    /// 武将招募 或 武将升级 界面
    /// </summary>
    private void BuyHero()
    {
        // The result comes back through the "HeroController" observer into RecruitAndUpStarHero.
        mModel.OpenSummonView(mSelectItem.hero.hero_id, 1);
    }

    /// <summary>
    /// 显示公式信息面板
    /// </summary>
    private void ShowViewInfo()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("tavern_show"), XmlModel.GetLanguage("tavern_showTitle"), null, true);
    }

    /** 武将类型筛选下拉菜单改变武将列表显示 */
    private void ScreenHeroType()
    {
        for (int i = 0; i < mStrEnumHeroTypeName.Length; i++)
        {
            // UIPopupList.current.value is localized text, so each enum name is translated to find
            // the match; the list is rebuilt only when the chosen value changes.
            if (XmlModel.GetLanguage(mStrEnumHeroTypeName[i]).Equals(UIPopupList.current.value))
            {
                int star = (int)Enum.Parse(typeof(HeroType), mStrEnumHeroTypeName[i], true);
                if (star != mSelectHeroType)
                {
                    mSelectHeroType = star;
                    ScreenHero();
                }
                return;
            }
        }
    }

    /** 武将星级筛选下拉菜单改变武将列表显示 */
    private void ScreenHeroStar()
    {
        for (int i = 0; i < mStrEnumHeroStarName.Length; i++)
        {
            // Index i maps to star i + 2 because the names are in value order; e.g. "tavern_five"
            // at index 3 gives 5.
            if (XmlModel.GetLanguage(mStrEnumHeroStarName[i]).Equals(UIPopupList.current.value))
            {
                if (mSelectHeroStar != i + (int)mEnumStartHeroStar)
                {
                    mSelectHeroStar = i + (int)mEnumStartHeroStar;
                    ScreenHero();
                }
                return;
            }
        }
    }

    /// <summary>
    /// 已开启的武将文字按钮(TabHas) 和 未开启武将文字按钮(TabNull)
    /// </summary>
    private void OnToggleScreenHero(GameObject obj)
    {
        // Both tabs share this handler: the object name decides the tab, and clicking the tab that
        // is already active does nothing.
        bool bl = obj.name.Equals("TabHas");
        if (mIsSelectHasHeroList != bl)
        {
            mIsSelectHasHeroList = bl;
            mBtnHeroInfo.isEnabled = false;
            mBtnRecruitOrUpStarHero.isEnabled = false;
            // Selection is cleared because it belongs to the old list. The currency labels show
            // only on the owned tab, and the bottom info only on the not-owned tab.
            mSelectItem = null;
            mLblGold.transform.parent.gameObject.SetActive(mIsSelectHasHeroList);
            mLblDiamond.transform.parent.gameObject.SetActive(mIsSelectHasHeroList);
            mLblRecruitGodHeroInfo.gameObject.SetActive(!mIsSelectHasHeroList);
            mLblRecruitHeroBtn.text = mIsSelectHasHeroList ? XmlModel.GetLanguage("tavern_up") : XmlModel.GetLanguage("tavern_summon");
            ScreenHero();
        }
    }

    /// <summary>
    /// 根据当前的下拉菜单选项更新武将列表显示
    /// </summary>
    private void ScreenHero()
    {
        // A fresh collection and fresh item objects are built every time, so isSelected flags are
        // not carried over.
        mHeroListCollection = new ListCollection();
        List<GeneralsItemValue> list = new List<GeneralsItemValue>();
        foreach (XmlHero hero in mGodHero)
        {
            // On the owned tab, only heroes in mPlayerHasHeroList with status 1 are listed,
            // filtered by config arms_id and the owned star.
            if (mIsSelectHasHeroList)
            {
                // 判断是否已拥有神将
                if (mPlayerHasHeroList.ContainsKey(hero.id) && mPlayerHasHeroList[hero.id].status == 1)
                {
                    HeroValue value = mPlayerHasHeroList[hero.id];
                    XmlHero xmlHero = XmlModel.Get("XmlHero", value.hero_id) as XmlHero;
                    if (GetHeroScreen(xmlHero.arms_id, value.star)) { continue; }
                    GeneralsItemValue item = new GeneralsItemValue();
                    item.hero = mPlayerHasHeroList[hero.id];
                    list.Add(item);
                }
            }
            else
            {
                // On the not-owned tab, absent heroes get a placeholder HeroValue with status 2,
                // level 1 and the config star. Present heroes with status 0 reuse their stored
                // value.
                if (!mPlayerHasHeroList.ContainsKey(hero.id) || (mPlayerHasHeroList.ContainsKey(hero.id) &&
                    mPlayerHasHeroList[hero.id].status == 0))
                {
                    GeneralsItemValue item = new GeneralsItemValue();
                    if (!mPlayerHasHeroList.ContainsKey(hero.id))
                    {
                        if (GetHeroScreen(hero.arms_id, hero.star)) { continue; }
                        item.hero = new HeroValue();
                        item.hero.hero_id = hero.id;
                        item.hero.star = hero.star;
                        item.hero.level = 1;
                        item.hero.status = 2;
                    }
                    else
                    {
                        HeroValue value = mPlayerHasHeroList[hero.id];
                        XmlHero xmlHero = XmlModel.Get("XmlHero", value.hero_id) as XmlHero;
                        if (GetHeroScreen(xmlHero.arms_id, value.star)) { continue; }
                        item.hero = mPlayerHasHeroList[hero.id];
                    }
                    list.Add(item);
                }
            }
        }

        // Sorted by ascending display_order from config.
        list.Sort((x, y) => { return (XmlModel.Get("XmlHero", x.hero.hero_id) as XmlHero).display_order.CompareTo((XmlModel.Get("XmlHero", y.hero.hero_id) as XmlHero).display_order); });
        foreach (GeneralsItemValue value in list)
        {
            mHeroListCollection.Add(value);
        }
        // The empty-list tip shows only on the not-owned tab.
        mLblGodListIsNullInfo.gameObject.SetActive(mHeroListCollection.Count < 1 && !mIsSelectHasHeroList);
        mScrollView.DataProvider = mHeroListCollection;
        // Back is hidden and Next shows only when the items overflow the view; e.g. 5 items of 200
        // in an 800-wide view give 1000 > 800.
        mSprBack.gameObject.SetActive(false);
        mSprNext.gameObject.SetActive((mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x < mScrollView.itemSize * mScrollView.DataProvider.Count));
    }

    /** 根据武将列表筛选类型和武将列表筛选星级是否为全武将类型和全部星级 */
    private bool GetHeroScreen(int HeroType, int StarNumber)
    {
        // Returns true when the hero should be skipped; e.g. a type filter of 92 excludes arms_id
        // 91. A type of 0 or a star of 2 switches that filter off.
        if (mSelectHeroType != 0)
        {
            if (HeroType != mSelectHeroType) { return true; }
        }
        if (mSelectHeroStar != (int)mEnumStartHeroStar)
        {
            if (StarNumber != mSelectHeroStar) { return true; }
        }
        return false;
    }

    /// <summary>
    /// 初始化神将列表 滑动菜单左右箭头
    /// </summary>
    private void initUIListArrow()
    {
        mSprBack = UnityHelper.GetSprite(transform, "EquipmentPanel/Back");
        mSprNext = UnityHelper.GetSprite(transform, "EquipmentPanel/Next");
        mSprBack.gameObject.SetActive(false);
        mSprNext.gameObject.SetActive(false);
    }

    /// <summary>
    /// 当武将菜单滑动结束后, 设置箭头显示
    /// </summary>
    private void OnGodListStop()
    {
        // Back shows once the panel has moved left of mTop. Next shows while the list end is still
        // beyond the view: with mTop -346, 5 items of 200 and an 800 view the limit is -546, so
        // Next shows while x is above -546.
        mSprBack.gameObject.SetActive(mTop > mScrollView.transform.parent.localPosition.x);
        mSprNext.gameObject.SetActive((mTop - mScrollView.DataProvider.Count * mScrollView.itemSize +
            mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x < mScrollView.transform.parent.localPosition.x));
    }
}
