/*
 * Runs a compose window: it groups non-temporary items of item_type 1 by item_id into
 * SmithyComposeItemValue entries and sends a compose request built from the chosen entry's tids.
 * Start wires the UI, fills the hero head list and calls UpdateData, which runs SetItemValue,
 * SetListNotEquipCompose, SortListCompose and UpdateListContent in that order. Clicking the bag
 * shows the unequipped groups; clicking a hero head attaches that hero's worn items to the groups.
 * mSelectItem is the selection shared by the list, the compose button and the attribute preview.
 * On the model's "Compose_success" notice, ComposeSuccess scrolls to the highlighted row, plays an
 * effect, and EffectEnd rebuilds the data and shows a message.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 合成窗控制器
/// </summary>
public class SmithyComposeController : Controller
{
    private SmithyModel mModel;
    private LoginModel mLoginModel;
    private GeneralsModel mGeneralsModel;
    private UIListContent mListContent;
    private ListCollection mEquipmentCollection;
    private UIButton mBtnCompose;
    private UILabel mLblComposeBtn;
    private UILabel mLabelComposeCost;
    private UISprite mSpriteGold;
    private UILabel mLblComposeExplainTitle;
    /// <summary>
    /// Currently highlighted row; OnClickItem replaces it, while OnClickBag,
    /// ShowHeroEquipComposeItem and EffectEnd clear it so UpdateListContent can pick the first row
    /// again.
    /// </summary>
    private SmithyComposeItemValue mSelectItem;
    private List<SmithyComposeItemValue> mListComposeItemValue;
    private ItemValue mComposeSuccessItem;
    /// <summary>
    /// Set once by UpdateData so the timed lock on the opening list animation runs only on the
    /// first build.
    /// </summary>
    private bool mIsOpen = false;
    private UIAnimation mSprEffect;
    private UIPanel mLockWindow;
    private Transform mParent;
    private GameObject mPrefab;
    /// <summary>
    /// Scroll-view y offset treated as the list's top position by UpdataList and
    /// RefreshListPanelCuesArrow.
    /// </summary>
    private float mTopNum = 45f;
    /// <summary>
    /// Explain panel's top y offset, used by RefreshExplainPanelCuesArrow.
    /// </summary>
    private float mExplainTopNum = 112f;
    private UISprite mListUp;
    private UISprite mListDown;
    private UISprite mExplainUp;
    private UISprite mExplainDown;
    private UIButton mBtnLArrow;
    private UIButton mBtnRArrow;
    private UILabel mLblSelectEquipType;
    public UIListContent mHeadListContent;
    private ListCollection mListOnlineHead;
    public GlobalModel mGlobalModel;
    private GameObject mBagItem;
    private UILabel mBagName;
    private UILabel mLblGoldNum;
    private UILabel mLblGoldUnit;
    private GameObject mBagSelecet;
    /// <summary>
    /// Language keys indexed in UpdataComposeUpAttributeInfo: place 1 uses index 0 or 1, and places
    /// 2, 3 and 4 use indices 2, 3 and 4.
    /// </summary>
    private readonly string[] EQUIP_NATURE = { "smithy_phyatt", "smithy_magicatt", "smithy_phydef", "smithy_troops", "smithy_magicdef" };
    private UILabel mLblShowNotEquipCompose;
    private UILabel mLblComposeUpInfoNum;
    private UILabel mLblComposeUpInfoType;
    /// <summary>
    /// Buckets keyed by quality_id as text; rebuilt on every SortListCompose call and read by
    /// UpdateListContent.
    /// </summary>
    private Dictionary<string, List<SmithyComposeItemValue>> mListSort;
    /// <summary>
    /// Items with a non-zero hero_id (worn), filled by SetItemValue.
    /// </summary>
    private List<ItemValue> itemEquip;
    /// <summary>
    /// Items with hero_id 0, filled by SetItemValue.
    /// </summary>
    private List<ItemValue> itemNotEquip;
    private List<ItemValue> mItems;
    /// <summary>
    /// One entry per composable item_id among unequipped items; ShowHeroEquipComposeItem attaches
    /// worn items to these same instances.
    /// </summary>
    private List<SmithyComposeItemValue> listNotEquipCompose;
    /// <summary>
    /// Entries for the selected hero's worn items, some shared with listNotEquipCompose.
    /// </summary>
    private List<SmithyComposeItemValue> listEquipCompose;
    private List<ItemValue> listEquip;

    /// <summary>
    /// 查看非装备是否有可合成的物品
    /// </summary>
    /// <returns></returns>
    public static bool CheckComposeTip()
    {
        // Groups the unequipped, non-temporary type-1 items from GlobalModel by item_id and
        // reports whether any group has at least its quantity copies.
        List<SmithyComposeItemValue> listCompose = new List<SmithyComposeItemValue>();
        List<ItemValue> items = null;
        if (ModelManager.GetModel<GlobalModel>().Items != null)
        {
            items = ModelManager.GetModel<GlobalModel>().Items;
        }

        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Only unworn, non-temporary items of item_type 1 can be counted toward a compose.
                if (items[i].hero_id == 0 && items[i].isTemp == false && items[i].item_type == 1)
                {
                    ListAddComposeItem(listCompose, items[i]);
                }
            }
        }

        for (int i = 0; i < listCompose.Count; i++)
        {
            // Example: a group with count 3 and quantity 3 passes, so the method returns true on
            // the first group that reaches its quantity.
            if (listCompose[i].count >= listCompose[i].quantity)
            {
                // Sets the global flag as a side effect before returning; Start later reads and
                // clears it.
                ModelManager.GetModel<GlobalModel>().isCompose = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds one item to its item_id group: the first copy creates the group with count 1, and later
    /// copies raise count and append ":" plus their tid to tidAndTid.
    /// </summary>
    private static void ListAddComposeItem(List<SmithyComposeItemValue> list, ItemValue item)
    {
        XmlEquip xml = XmlModel.Get("XmlEquip", item.item_id) as XmlEquip;
        // Items whose next_item is 0 are final tier and are skipped. xml is used without a null
        // check, so every equipment item_id must exist in XmlEquip.
        if (xml.next_item == 0)
        {
            return;
        }
        // The loop below never runs on an empty list, so the first group is created here.
        if (list.Count == 0)
        {
            SmithyComposeItemValue value = new SmithyComposeItemValue();
            value.id = item.item_id;
            value.count = 1;
            value.tidAndTid = item.tid.ToString();
            value.quantity = xml.quantity;
            value.quality_id = xml.quality_id;
            value.place = xml.place;
            list.Add(value);
        }
        else
        {
            // Linear search by item_id; when the last element is reached without a match, a new
            // group is appended. Example: list [A], item B: at i=0 the ids differ and i+1 equals
            // Count, so B is added and the loop stops.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == item.item_id)
                {
                    list[i].count = list[i].count + 1;
                    list[i].tidAndTid += ":" + item.tid;
                    // isCompose is set only when an existing group grows to its quantity.
                    if (list[i].count >= list[i].quantity)
                    {
                        list[i].isCompose = true;
                    }

                    break;
                }
                else
                {
                    if (i + 1 >= list.Count)
                    {
                        SmithyComposeItemValue value = new SmithyComposeItemValue();
                        value.id = item.item_id;
                        value.count = 1;
                        value.tidAndTid = item.tid.ToString();
                        value.quantity = xml.quantity;
                        value.quality_id = xml.quality_id;
                        value.place = xml.place;
                        list.Add(value);
                        break;
                    }
                }
            }
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        // Hero heads are loaded first because the selection reset below uses the DataProvider that
        // GetOnlineHero assigns.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mHeadListContent = UnityHelper.GetObject(transform, "HeadScrollView/ListContent").GetComponent<UIListContent>();
        mHeadListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyGeneralHeadItemRenderer", "Smithy");
        mHeadListContent.eventHandler = OnClickHead;
        GetOnlineHero();
        // Clears any hero selection left in the global model so the window opens with no stale
        // highlight.
        if (mGlobalModel.selectHero != null)
        {
            mGlobalModel.selectHero.isSelected = false;
            mHeadListContent.DataProvider.UpdateItem(mGlobalModel.selectHero);
            mGlobalModel.selectHero = null;
        }

        // Both observers are removed in OnDestroy.
        mModel = ModelManager.GetModel<SmithyModel>();
        mModel.AddObserver("Compose_success", ComposeSuccess);
        mLoginModel = ModelManager.GetModel<LoginModel>();
        mLoginModel.AddObserver("EnterSucceed", SetIsTouch);
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
        // mListContent must be assigned before InitPanelCuesArrow, which hooks its parent scroll
        // view.
        mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyComposeItemRender", "Smithy");
        mListContent.eventHandler = OnClickItem;
        mBtnCompose = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtnCompose.onClick, OnBtnCompose);
        mLblComposeBtn = UnityHelper.GetLabel(transform, "Button/Lbl");
        mLblComposeBtn.text = XmlModel.GetLanguage("smithy_compose");
        mLabelComposeCost = UnityHelper.GetLabel(mBtnCompose, "Label");
        mSpriteGold = UnityHelper.GetSprite(mBtnCompose, "Sprite");
        mSprEffect = UnityHelper.GetObject(transform, "EquipmentPanel/Effect").GetComponent<UIAnimation>();
        mSprEffect.gameObject.SetActive(false);
        mLockWindow = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
        mLockWindow.gameObject.SetActive(false);
        // Must run before ShowExplain and UpdateData, because InitExplainArrow and InitListArrow
        // toggle the arrow sprites fetched here.
        InitPanelCuesArrow();
        ShowExplain();
        mBagItem = UnityHelper.GetObject(transform, "GeneralHeadItemRenderer");
        UIEventListener.Get(mBagItem).onClick = OnClickBag;
        mBagName = UnityHelper.GetLabel(mBagItem, "HeroItemRender/Level");
        mBagName.text = XmlModel.GetLanguage("smithy_zhuangbeigui");
        mBagSelecet = UnityHelper.GetObject(mBagItem, "Highlight");
        mLblGoldNum = UnityHelper.GetLabel(transform, "GoldNumBox/Label");
        mLblGoldUnit = UnityHelper.GetLabel(transform, "GoldNumBox/LabelUnit");
        mLblGoldUnit.text = "K";
        // Above 1000 the amount is shown divided by 1000 with a K unit; with integer division,
        // 25400 shows "25". Exactly 1000 is shown as "1000" without the unit.
        mLblGoldUnit.gameObject.SetActive(mGlobalModel.User.silver > 1000);
        if (mGlobalModel.User.silver > 1000)
        {
            mLblGoldNum.text = (mGlobalModel.User.silver / 1000).ToString();
        }
        else
        {
            mLblGoldNum.text = mGlobalModel.User.silver.ToString();
        }

        mLblShowNotEquipCompose = UnityHelper.GetLabel(transform, "Label");
        mLblShowNotEquipCompose.text = XmlModel.GetLanguage("smithy_show_not_equip_compose");
        mLblShowNotEquipCompose.gameObject.SetActive(false);
        mLblComposeUpInfoNum = UnityHelper.GetLabel(transform, "EquipmentInfo/LabelComposeUpInfoNum");
        mLblComposeUpInfoType = UnityHelper.GetLabel(transform, "EquipmentInfo/LabelComposeUpInfoType");
        // The status and info labels above must exist first, since UpdateListContent toggles them.
        UpdateData();
        // When a hero is online, the first one is selected and OnClickHead replaces the bag list
        // with that hero's view; otherwise the bag highlight stays on the list UpdateData built.
        if (mListOnlineHead.Count > 0)
        {
            GeneralsItemValue hero = mListOnlineHead[0] as GeneralsItemValue;
            hero.isSelected = true;
            mHeadListContent.DataProvider.UpdateItem(mListOnlineHead[0]);
            OnClickHead("clickHead", hero);
        }
        else
        {
            mBagSelecet.gameObject.SetActive(true);
        }

        // Consumes the global compose flag; the inner test then requires isStrengthen to be false
        // and the current drag module to be Home before removing the Smithy building flag.
        if (ModelManager.GetModel<GlobalModel>().isCompose == true)
        {
            ModelManager.GetModel<GlobalModel>().isCompose = false;
            if (!ModelManager.GetModel<GlobalModel>().isStrengthen && !ModelManager.GetModel<GlobalModel>().isCompose && ModuleManager.CurDrag.name == "Home")
            {
                CityController.RemoveFlag(HomeController.GetBuildByName("Smithy").transform, false);
            }
        }
    }

    protected override void OnDestroy()
    {
        // The null checks cover a destroy that happens before Start has assigned the models.
        base.OnDestroy();
        if (mModel != null)
        {
            mModel.RemoveObserver("Compose_success", ComposeSuccess);
        }

        if (mLoginModel != null)
        {
            mLoginModel.RemoveObserver("EnterSucceed", SetIsTouch);
        }
    }

    /// <summary>
    /// 获取当前在线武将
    /// </summary>
    private void GetOnlineHero()
    {
        // Reuses one collection across calls and keeps only heroes whose isOn is true, in the
        // order of mHeroCollection.
        if (mListOnlineHead == null)
        {
            mListOnlineHead = new ListCollection();
        }

        mListOnlineHead.Clear();
        foreach (GeneralsItemValue hero in mGlobalModel.mHeroCollection)
        {
            if (hero.isOn)
            {
                mListOnlineHead.Add(hero);
            }
        }

        mHeadListContent.DataProvider = mListOnlineHead;
    }

    /// <summary>
    /// 点击装备柜
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickBag(GameObject obj)
    {
        // Switches to the bag view: shows the bag highlight and clears any selected hero head.
        if (!mBagSelecet.gameObject.activeSelf)
        {
            mBagSelecet.gameObject.SetActive(true);
        }

        if (mGlobalModel.selectHero != null)
        {
            mGlobalModel.selectHero.isSelected = false;
            mHeadListContent.DataProvider.UpdateItem(mGlobalModel.selectHero);
            mGlobalModel.selectHero = null;
        }

        // Worn items attached by ShowHeroEquipComposeItem live on the shared group objects;
        // without detaching them, the bag view would count a hero's worn item toward quantity.
        if (listEquipCompose != null)
        {
            foreach (var item in listEquipCompose)
            {
                item.itemEquip = null;
            }
        }

        // Clearing the selection lets UpdateListContent select the first row of the new list.
        if (mSelectItem != null)
        {
            mSelectItem.isLight = false;
            mSelectItem = null;
        }

        SortListCompose(listNotEquipCompose);
        UpdateListContent();
    }

    /// <summary>
    /// 点击头像
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickHead(string type, object data)
    {
        // Only the "clickHead" event type changes state; any other type just plays the sound and
        // hides the bag highlight.
        AudioManager.PlaySound("switch_interface");
        if (mBagSelecet.gameObject.activeSelf)
        {
            mBagSelecet.gameObject.SetActive(false);
        }

        if (type == "clickHead")
        {
            // Un-highlights the previously selected hero by matching hero_id in the current head
            // list.
            if (mGlobalModel.selectHero != null)
            {
                foreach (GeneralsItemValue hero in mHeadListContent.DataProvider)
                {
                    if (hero.hero.hero_id == mGlobalModel.selectHero.hero.hero_id)
                    {
                        hero.isSelected = false;
                        mHeadListContent.DataProvider.UpdateItem(hero);
                        mGlobalModel.selectHero = null;
                        break;
                    }
                }
            }

            // Finds the clicked hero by hero_id, highlights it, passes it to
            // GeneralsModel.UpdateSelected and builds its compose list.
            GeneralsItemValue data2 = (GeneralsItemValue)data;
            foreach (GeneralsItemValue hero in mHeadListContent.DataProvider)
            {
                if (hero.hero.hero_id == data2.hero.hero_id)
                {
                    hero.isSelected = true;
                    mHeadListContent.DataProvider.UpdateItem(hero);
                    mGeneralsModel.UpdateSelected(hero);
                    ShowHeroEquipComposeItem(hero.hero);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="list"></param>
    private void SortListCompose(List<SmithyComposeItemValue> list)
    {
        // Buckets entries by quality_id and sorts each bucket by id descending. Example: ids 1001,
        // 1003 and 1002 with quality 2 give "2": [1003, 1002, 1001].
        mListSort = new Dictionary<string, List<SmithyComposeItemValue>>();
        foreach (var item in list)
        {
            string key = item.quality_id.ToString();
            if (!mListSort.ContainsKey(key))
            {
                mListSort.Add(key, new List<SmithyComposeItemValue>());
            }

            mListSort[key].Add(item);
        }

        foreach (var item in mListSort)
        {
            item.Value.Sort(delegate (SmithyComposeItemValue a, SmithyComposeItemValue b)
            {
                return b.id.CompareTo(a.id);
            });
        }
    }

    /// <summary>
    /// 更新容器
    /// </summary>
    private void UpdateListContent()
    {
        // Builds rows in two passes: m=0 adds entries already composable, m=1 adds the rest, each
        // pass walking quality keys 6 down to 1. Entries with other quality_id values are never
        // shown.
        if (mListSort.Count != 0)
        {
            mLblShowNotEquipCompose.gameObject.SetActive(false);
            mLblComposeUpInfoType.gameObject.SetActive(true);
            mLblComposeUpInfoNum.gameObject.SetActive(true);
            mEquipmentCollection = new ListCollection();
            for (int m = 0; m < 2; m++)
            {
                for (int i = 6; i > 0; i--)
                {
                    string key = i.ToString();
                    if (mListSort.ContainsKey(key))
                    {
                        foreach (SmithyComposeItemValue item in mListSort[key])
                        {
                            // Available copies are the unequipped list size plus one if a worn
                            // item is attached. Example: quantity 3 with 2 unequipped and 1 worn
                            // gives 3, so the entry goes in the first pass.
                            if ((m == 0 && (item.mListNotEquip == null ? 0 : item.mListNotEquip.Count) + (item.itemEquip == null ? 0 : 1) >= item.quantity) || (m == 1 && (item.mListNotEquip == null ? 0 : item.mListNotEquip.Count) + (item.itemEquip == null ? 0 : 1) < item.quantity))
                            {
                                mEquipmentCollection.Add(item);
                            }

                            // The first row added becomes the selection when nothing is selected
                            // yet.
                            if (mEquipmentCollection.Count == 1 && mSelectItem == null)
                            {
                                mSelectItem = item;
                            }
                        }
                    }
                }
            }

            mListContent.DataProvider = mEquipmentCollection;
            // Only a coarse enable; OnClickItem below re-checks the selected entry's count against
            // its quantity.
            mBtnCompose.isEnabled = mListContent.DataProvider.Count > 0;
            if (mSelectItem != null)
            {
                // Re-runs the click handler to refresh the highlight, the cost label and the
                // attribute preview for the selection.
                OnClickItem("UpdateEquip", mSelectItem);
            }
            else
            {
                mSpriteGold.gameObject.SetActive(false);
            }
        }
        else
        {
            // Empty state: no rows, compose disabled, and the placeholder label replaces the info
            // labels.
            mListContent.DataProvider = null;
            mBtnCompose.isEnabled = false;
            mLblShowNotEquipCompose.gameObject.SetActive(true);
            mLblComposeUpInfoType.gameObject.SetActive(false);
            mLblComposeUpInfoNum.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    private void UpdateData()
    {
        // Full rebuild of the bag view from GlobalModel items.
        SetItemValue();
        SetListNotEquipCompose();
        SortListCompose(listNotEquipCompose);
        UpdateListContent();
        InitListArrow();
        // First build only: blocks input with the lock panel and removes it after 0.2 s per
        // animated row, where rows is the smaller of childrenCount and the row count. Example: 5
        // rows and 8 children give 1.0 s, after which IsWinLock runs.
        if (!mIsOpen && mEquipmentCollection != null)
        {
            mIsOpen = true;
            mLockWindow.gameObject.SetActive(true);
            int num = mListContent.childrenCount <= mEquipmentCollection.Count ? mListContent.childrenCount : mEquipmentCollection.Count;
            mListContent.InvalidAnimateNow(1);
            UpdateManager.GetInstance().AddTimerHandler(IsWinLock, num * 0.2f, 1);
        }
    }

    /// <summary>
    /// 存储装备
    /// </summary>
    private void SetItemValue()
    {
        // Both lists are recreated on each call, and mItems keeps the GlobalModel list for
        // EffectEnd.
        itemEquip = new List<ItemValue>();
        itemNotEquip = new List<ItemValue>();
        mItems = ModelManager.GetModel<GlobalModel>().Items;
        for (int i = 0; i < mItems.Count; i++)
        {
            if (mItems[i].isTemp == false && mItems[i].item_type == 1)
            {
                if (mItems[i].hero_id == 0)
                {
                    itemNotEquip.Add(mItems[i]);
                }
                else
                {
                    itemEquip.Add(mItems[i]);
                }
            }
        }
    }

    /// <summary>
    /// 设置未装备的可合成装备
    /// </summary>
    private void SetListNotEquipCompose()
    {
        // Rebuilds the groups from itemNotEquip: a matching item_id appends the item and raises
        // count, and an unmatched one goes to AddItemToListNotEquipCompose.
        listNotEquipCompose = new List<SmithyComposeItemValue>();
        foreach (var item in itemNotEquip)
        {
            if (listNotEquipCompose != null)
            {
                bool isNew = false;
                foreach (var composeItem in listNotEquipCompose)
                {
                    if (composeItem.id == item.item_id)
                    {
                        composeItem.mListNotEquip.Add(item);
                        composeItem.count += 1;
                        isNew = true;
                        break;
                    }
                }

                if (!isNew)
                {
                    AddItemToListNotEquipCompose(item);
                }
            }
            else
            {
                AddItemToListNotEquipCompose(item);
            }
        }
    }

    private void AddItemToListNotEquipCompose(ItemValue item)
    {
        // Final-tier items (next_item 0) get no group, so they never appear in the bag list.
        XmlEquip xml = XmlModel.Get("XmlEquip", item.item_id) as XmlEquip;
        if (xml.next_item == 0)
        {
            return;
        }

        // The group starts with the item in mListNotEquip; UpdateListContent and OnClickItem count
        // copies through that list.
        SmithyComposeItemValue c = new SmithyComposeItemValue();
        c.id = item.item_id;
        c.quantity = xml.quantity;
        c.quality_id = xml.quality_id;
        c.mListNotEquip = new List<ItemValue>();
        c.mListNotEquip.Add(item);
        listNotEquipCompose.Add(c);
    }

    /// <summary>
    /// 显示已装备的装备
    /// </summary>
    /// <param name="hero"></param>
    private void ShowHeroEquipComposeItem(HeroValue hero)
    {
        // Detaches worn items from the previous hero's groups before this hero's are attached.
        if (listEquipCompose != null)
        {
            foreach (var item in listEquipCompose)
            {
                item.itemEquip = null;
            }
        }

        if (mSelectItem != null)
        {
            mSelectItem.isLight = false;
            mSelectItem = null;
        }

        // Keeps only this hero's worn items from itemEquip.
        listEquip = new List<ItemValue>();
        foreach (var item in itemEquip)
        {
            if (item.hero_id == hero.hero_id)
            {
                listEquip.Add(item);
            }
        }

        listEquipCompose = new List<SmithyComposeItemValue>();
        foreach (var item in listEquip)
        {
            bool isNew = false;
            // When a bag group of the same item_id exists, the worn item is stored on that shared
            // instance, so its unequipped copies and the worn one are counted together.
            foreach (var composeItem in listNotEquipCompose)
            {
                if (composeItem.id == item.item_id)
                {
                    isNew = true;
                    composeItem.itemEquip = item;
                    listEquipCompose.Add(composeItem);
                    break;
                }
            }

            if (!isNew)
            {
                // With no matching bag group, a group holding only the worn item is created unless
                // it is final tier; its mListNotEquip stays unset.
                XmlEquip xml = XmlModel.Get("XmlEquip", item.item_id) as XmlEquip;
                if (xml.next_item != 0)
                {
                    SmithyComposeItemValue c = new SmithyComposeItemValue();
                    c.id = item.item_id;
                    c.quantity = xml.quantity;
                    c.itemEquip = item;
                    c.quality_id = xml.quality_id;
                    listEquipCompose.Add(c);
                }
            }
        }

        SortListCompose(listEquipCompose);
        UpdateListContent();
        InitListArrow();
    }

    /// <summary>
    /// 定时解锁界面操作
    /// </summary>
    private void IsWinLock()
    {
        // Timer callback from UpdateData that lifts the input lock.
        mLockWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// 金币监听器
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void eventHandler(string type, object data)
    {
        // Callback handed to the resource popup; refreshes the gold label with the same thousands
        // format as Start.
        if (mGlobalModel.User.silver > 1000)
        {
            mLblGoldNum.text = (mGlobalModel.User.silver / 1000).ToString();
        }
        else
        {
            mLblGoldNum.text = mGlobalModel.User.silver.ToString();
        }
    }

    /// <summary>
    /// 点击合成按钮
    /// </summary>
    private void OnBtnCompose()
    {
        // The cost comes from the label text set in OnClickItem; when it exceeds the user's
        // silver, a resource popup opens instead of a request.
        if (int.Parse(mLabelComposeCost.text) > ModelManager.GetModel<GlobalModel>().User.silver)
        {
            BigMapResourceUsePopup.Show(OpenType.Gold, eventHandler, 33, int.Parse(mLabelComposeCost.text), 5);
            return;
        }

        // Disabled so the request is not sent twice; the list rebuild after success sets the state
        // again.
        mBtnCompose.isEnabled = false;
        AudioManager.PlayButtonSound();
        Debug.Log(mBagSelecet.activeSelf);
        string tids = string.Empty;
        // With a worn item, its tid goes first, followed by quantity-1 unequipped tids. Example:
        // quantity 3, worn tid 10, unequipped 21 and 22 give "10:21:22".
        if (mSelectItem.itemEquip != null)
        {
            tids = mSelectItem.itemEquip.tid.ToString();
            mSelectItem.mListNotEquip.Sort(delegate (ItemValue x, ItemValue y)
            {
                return x.item_id.CompareTo(y.item_id);
            });
            for (int i = 0; i < mSelectItem.quantity - 1; i++)
            {
                tids += ":" + mSelectItem.mListNotEquip[i].tid;
            }
        }
        else
        {
            mSelectItem.mListNotEquip.Sort(delegate (ItemValue x, ItemValue y)
            {
                return x.item_id.CompareTo(y.item_id);
            });
            // Without a worn item, the first quantity unequipped tids are joined with ":"; the
            // button is enabled only when enough copies exist.
            tids = mSelectItem.mListNotEquip[0].tid.ToString();
            for (int i = 1; i < mSelectItem.quantity; i++)
            {
                tids += ":" + mSelectItem.mListNotEquip[i].tid;
            }
        }

        // The result arrives through the "Compose_success" observer registered in Start.
        mModel.RequestCompound(tids);
    }

    /// <summary>
    /// UIListContent点击监听
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickItem(string type, object data)
    {
        // Handles "UpdateEquip" from the list renderer and from UpdateListContent; other types are
        // ignored.
        if (type.Equals("UpdateEquip"))
        {
            SmithyComposeItemValue itemValue = data as SmithyComposeItemValue;
            int count = 0;
            if (itemValue.mListNotEquip != null)
            {
                count = itemValue.mListNotEquip.Count;
            }

            if (itemValue.itemEquip != null)
            {
                count += 1;
            }

            // Compose is enabled only when unequipped copies plus any worn item reach quantity.
            mBtnCompose.isEnabled = count >= itemValue.quantity;
            // The cost label shows carft_cost from the XmlEquip record whose id is one more than
            // the entry's id.
            XmlEquip xmlEquip = XmlModel.Get("XmlEquip", itemValue.id + 1) as XmlEquip;
            mLabelComposeCost.text = xmlEquip.carft_cost.ToString();
            // The old selection is un-highlighted and redrawn before the new one is marked.
            if (mSelectItem != null)
            {
                mSelectItem.isLight = false;
                mListContent.DataProvider.UpdateItem(mSelectItem);
            }

            mSelectItem = itemValue;
            mSelectItem.isLight = true;
            mListContent.DataProvider.UpdateItem(mSelectItem);
            UpdataComposeUpAttributeInfo();
        }
    }

    /// <summary>
    /// 合成成功监听
    /// </summary>
    /// <param name="data"></param>
    private void ComposeSuccess(object data)
    {
        // Locks input until EffectEnd; the first element of the received array is kept as the
        // composed item.
        mLockWindow.gameObject.SetActive(true);
        mComposeSuccessItem = (data as ItemValue[])[0];
        UpdataList();
        mModel.UpdataStringthen();
    }

    private void UpdataList()
    {
        // Finds the highlighted row and scrolls it into view before the effect; if a scroll
        // starts, Effect runs from its onFinished instead of at the end.
        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            if ((mListContent.DataProvider[i] as SmithyComposeItemValue).isLight)
            {
                if (i == 0)
                {
                    if (mTopNum != mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y)
                    {
                        SpringPanel sp = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, mTopNum), 100);
                        sp.onFinished = Effect;
                        return;
                    }
                }
                else if (i == 1)
                {
                    // Row 1 scrolls to y=130+45=175 when the view is past 65+130+45=240 or below
                    // 45+40=85.
                    if (65 + i * 130 + mTopNum < mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y || (mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y < mTopNum + 40))
                    {
                        SpringPanel sp = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, i * 130 + mTopNum), 100);
                        sp.onFinished = Effect;
                        return;
                    }
                }
                else
                {
                    // For later rows the visible range is computed from y. Example: y=305 gives
                    // (305-45)/130=2, so rows 2 to 5 stay put and row 6 scrolls to 6*130+45=825.
                    if (i < (mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y - mTopNum) / 130 || i > (mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y - mTopNum) / 130 + 3)
                    {
                        SpringPanel sp = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, i * 130 + mTopNum), 100);
                        sp.onFinished = Effect;
                        return;
                    }
                }
            }
        }

        Effect();
    }

    private void Effect()
    {
        // Moves the effect sprite to the highlighted renderer's world position, then shifts it 22
        // right and 16 up in local space.
        for (int i = 0; i < mListContent.transform.childCount; i++)
        {
            UISmithyComposeItemRender render = mListContent.transform.GetChild(i).GetComponent<UISmithyComposeItemRender>();
            if (render.mItemValue.isLight)
            {
                mSprEffect.transform.position = new Vector3(render.transform.position.x, render.transform.position.y);
                mSprEffect.transform.localPosition = new Vector3(mSprEffect.transform.localPosition.x + 22, mSprEffect.transform.localPosition.y + 16);
                break;
            }
        }

        // EffectEnd runs when the animation finishes.
        mSprEffect.gameObject.SetActive(true);
        mSprEffect.isPlay = true;
        mSprEffect.onFinished = EffectEnd;
        AudioManager.PlaySound("item_up");
        // Animates the gold label to the current silver, using the same thousands rule as Start.
        if (mGlobalModel.User.silver > 1000)
        {
            UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver / 1000, 1, string.Empty, true);
        }
        else
        {
            UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver, 1, string.Empty, true);
        }

        mLblGoldUnit.gameObject.SetActive(mGlobalModel.User.silver > 1000);
    }

    private void EffectEnd()
    {
        // The id is kept because mSelectItem is cleared below but is still needed for the message.
        int id = mSelectItem.id;
        // hero_id 0 means the result is unequipped, so the bag view is rebuilt from the global
        // items.
        if (mComposeSuccessItem.hero_id == 0)
        {
            if (listNotEquipCompose != null)
            {
                foreach (var item in listNotEquipCompose)
                {
                    if (item.id == mComposeSuccessItem.item_id)
                    {
                        item.mListNotEquip.Add(mComposeSuccessItem);
                        item.count += 1;
                        break;
                    }
                }

                AddItemToListNotEquipCompose(mComposeSuccessItem);
            }
            else
            {
                AddItemToListNotEquipCompose(mComposeSuccessItem);
            }

            mSelectItem.isLight = false;
            mSelectItem = null;
            SetItemValue();
            SetListNotEquipCompose();
            SortListCompose(listNotEquipCompose);
            UpdateListContent();
        }
        else
        {
            // A worn result takes the hero_id of the consumed worn item; SetItemValue below
            // rebuilds itemEquip from mItems, so this hero_id is what places the result among the
            // hero's items.
            foreach (var item in mItems)
            {
                if (item.tid == mComposeSuccessItem.tid)
                {
                    item.hero_id = mSelectItem.itemEquip.hero_id;
                    itemEquip.Remove(mSelectItem.itemEquip);
                    itemEquip.Add(item);
                    break;
                }
            }

            SetItemValue();
            SetListNotEquipCompose();
            // Relies on mGlobalModel.selectHero holding the hero whose view is shown.
            ShowHeroEquipComposeItem(mGlobalModel.selectHero.hero);
        }

        // The message names the next_item of the consumed id. Example: id 1001 with next_item 1002
        // shows the item_name of 1002.
        XmlEquip xml = XmlModel.Get("XmlEquip", id) as XmlEquip;
        xml = XmlModel.Get("XmlEquip", xml.next_item) as XmlEquip;
        LabelAlert.Show(string.Format(XmlModel.GetLanguage("smithy_composesuccess"), xml.item_name), null, 1.5f, 888);
        mLockWindow.gameObject.SetActive(false);
        mSprEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示Explain标签
    /// </summary>
    private void ShowExplain()
    {
        // Splits the explain text on '|' and stacks one label per piece downward inside the scroll
        // panel.
        mLblComposeExplainTitle = UnityHelper.GetLabel(transform, "EquipmentInfo/LblComposeTitle");
        mLblComposeExplainTitle.text = XmlModel.GetLanguage("smithy_composeTitle");
        mParent = UnityHelper.GetObject(transform, "EquipmentInfo/Panel/Info").transform;
        mParent.localScale = new Vector3(0.9f, 0.9f);
        mPrefab = AssetManager.LoadAtControls("LabelScrollItem");
        mPrefab.transform.localScale = new Vector3(0.2f, 0.2f);
        float Height = 10;
        string[] text = XmlModel.GetLanguage("smithy_composeInfo").Split('|');
        for (int i = 0; i < text.Length; i++)
        {
            GameObject tempObject = GameObject.Instantiate(mPrefab) as GameObject;
            tempObject.transform.parent = mParent;
            tempObject.transform.localScale = Vector3.one;
            tempObject.transform.localPosition = new Vector3(0, -Height);
            UILabel label = tempObject.GetComponent<UILabel>();
            label.SetDimensions(285, 26);
            label.text = text[i];
            label.color = new Color(50 / 255f, 10 / 255f, 0);
            label.MakePixelPerfect();
            // Each label sits 10 below the previous one. Example: two labels 26 high are placed at
            // y=-10 and y=-46.
            Height += label.height + 10;
        }

        // Runs after the labels exist so the scroll bounds include them.
        InitExplainArrow();
    }

    private void SetIsTouch(object obj = null)
    {
        // Login "EnterSucceed" handler that lifts the input lock.
        mLockWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化面板提示箭头
    /// </summary>
    private void InitPanelCuesArrow()
    {
        // Fetches the list and explain arrow sprites and refreshes the list arrows whenever the
        // list scroll stops.
        mListUp = UnityHelper.GetSprite(transform, "EquipmentPanel/Up");
        mListDown = UnityHelper.GetSprite(transform, "EquipmentPanel/Down");
        mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
        mExplainUp = UnityHelper.GetSprite(transform, "EquipmentInfo/Up");
        mExplainDown = UnityHelper.GetSprite(transform, "EquipmentInfo/Down");
    }

    /// <summary>
    /// 计算ListContent提示箭头的初始化
    /// </summary>
    private void InitListArrow()
    {
        if (mListContent.DataProvider != null)
        {
            // The down arrow shows when total row height exceeds the view. Example: 6 rows of
            // itemSize 100 = 600 > a 500 view. The up arrow starts hidden because the list starts
            // at the top.
            mListDown.gameObject.SetActive(mListContent.DataProvider.Count * mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
        }
        else
        {
            mListDown.gameObject.SetActive(false);
        }

        mListUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新面板的所有箭头
    /// </summary>
    private void RefreshListPanelCuesArrow()
    {
        if (mListContent.DataProvider == null)
        {
            mListUp.gameObject.SetActive(false);
            mListDown.gameObject.SetActive(false);
        }
        else
        {
            // Up shows once the view moves past mTopNum; down shows while y is below mTopNum +
            // content - view. Example: 45+600-500=145, so y=100 keeps the down arrow.
            mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum);
            mListDown.gameObject.SetActive(mTopNum + mListContent.DataProvider.Count * mListContent.itemSize - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
        }
    }

    private void InitExplainArrow()
    {
        // Down shows only when the explain content is taller than the panel; scrolling then
        // refreshes both arrows.
        mExplainDown.gameObject.SetActive(mParent.parent.GetComponent<UIScrollView>().bounds.size.y > mParent.parent.GetComponent<UIPanel>().GetViewSize().y);
        mExplainUp.gameObject.SetActive(false);
        mParent.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshExplainPanelCuesArrow;
    }

    /// <summary>
    /// 刷新面板的所有箭头
    /// </summary>
    private void RefreshExplainPanelCuesArrow()
    {
        mExplainUp.gameObject.SetActive(mParent.parent.localPosition.y > mExplainTopNum);
        // Down shows while y ≤ bounds height + 112 − view height − 5, so it hides near the bottom.
        mExplainDown.gameObject.SetActive(mParent.parent.localPosition.y <= mParent.parent.GetComponent<UIScrollView>().bounds.size.y + mExplainTopNum - mParent.parent.GetComponent<UIPanel>().GetViewSize().y - 5);
    }

    private void UpdataComposeUpAttributeInfo()
    {
        XmlEquip item;
        // Stats come from the worn item if present, else from the first unequipped copy; the gain
        // is read from the XmlStrengthenUp record of next_item.
        if (mSelectItem.itemEquip == null)
        {
            item = XmlModel.Get("XmlEquip", mSelectItem.mListNotEquip[0].item_id) as XmlEquip;
        }
        else
        {
            item = XmlModel.Get("XmlEquip", mSelectItem.itemEquip.item_id) as XmlEquip;
        }

        XmlStrengthenUp xmlUp = XmlModel.Get("XmlStrengthenUp", item.next_item) as XmlStrengthenUp;
        int max = 0;
        int min = 0;
        int itemValue = 0;
        // Place 1 uses physical attack when m_atk_max is 0, else magic attack; places 2 to 4 use
        // physical defence, hp and magic defence. Any other place leaves the values at 0 and the
        // type label unchanged.
        switch (item.place)
        {
            case 1:
                if (xmlUp.m_atk_max == 0)
                {
                    max = xmlUp.atk_max;
                    min = xmlUp.atk_mix;
                    itemValue = mSelectItem.itemEquip != null ? mSelectItem.itemEquip.equip_phy_att : mSelectItem.mListNotEquip[0].equip_phy_att;
                    mLblComposeUpInfoType.text = XmlModel.GetLanguage(EQUIP_NATURE[0]);
                }
                else
                {
                    max = xmlUp.m_atk_max;
                    min = xmlUp.m_atk_mix;
                    itemValue = mSelectItem.itemEquip != null ? mSelectItem.itemEquip.equip_magic_att : mSelectItem.mListNotEquip[0].equip_magic_att;
                    mLblComposeUpInfoType.text = XmlModel.GetLanguage(EQUIP_NATURE[1]);
                }

                break;
            case 2:
                max = xmlUp.def_max;
                min = xmlUp.def_mix;
                itemValue = mSelectItem.itemEquip != null ? mSelectItem.itemEquip.equip_phy_def : mSelectItem.mListNotEquip[0].equip_phy_def;
                mLblComposeUpInfoType.text = XmlModel.GetLanguage(EQUIP_NATURE[2]);
                break;
            case 3:
                max = xmlUp.hp_max;
                min = xmlUp.hp_mix;
                itemValue = mSelectItem.itemEquip != null ? mSelectItem.itemEquip.equip_hp : mSelectItem.mListNotEquip[0].equip_hp;
                mLblComposeUpInfoType.text = XmlModel.GetLanguage(EQUIP_NATURE[3]);
                break;
            case 4:
                max = xmlUp.m_def_max;
                min = xmlUp.m_def_mix;
                itemValue = mSelectItem.itemEquip != null ? mSelectItem.itemEquip.equip_magic_def : mSelectItem.mListNotEquip[0].equip_magic_def;
                mLblComposeUpInfoType.text = XmlModel.GetLanguage(EQUIP_NATURE[4]);
                break;
        }

        // Takes the highest intensifyLv among the items a compose would consume: up to quantity
        // unequipped copies, or the worn item plus up to quantity-1 copies.
        int intentifyNum = 0;
        if (mSelectItem.itemEquip == null)
        {
            List<ItemValue> newList = new List<ItemValue>();
            int count = item.quantity <= mSelectItem.mListNotEquip.Count ? item.quantity : mSelectItem.mListNotEquip.Count;
            for (int i = 0; i < count; i++)
            {
                newList.Add(mSelectItem.mListNotEquip[i]);
            }

            if (newList.Count > 1)
            {
                newList.Sort(delegate (ItemValue x, ItemValue y)
                {
                    return y.intensifyLv.CompareTo(x.intensifyLv);
                });
            }

            intentifyNum = newList[0].intensifyLv;
        }
        else
        {
            List<ItemValue> newList = new List<ItemValue>();
            if (mSelectItem.mListNotEquip != null)
            {
                int count = item.quantity - 1 <= mSelectItem.mListNotEquip.Count ? item.quantity - 1 : mSelectItem.mListNotEquip.Count;
                for (int i = 0; i < count; i++)
                {
                    newList.Add(mSelectItem.mListNotEquip[i]);
                }
            }

            newList.Add(mSelectItem.itemEquip);
            if (newList.Count > 1)
            {
                newList.Sort(delegate (ItemValue x, ItemValue y)
                {
                    return y.intensifyLv.CompareTo(x.intensifyLv);
                });
            }

            intentifyNum = newList[0].intensifyLv;
        }

        // Shown gain = min − current stat + (level − 1) × strengthen_add. Example: min 120, stat
        // 100, level 3, add 5 gives 20 + 10 = 30.
        mLblComposeUpInfoNum.text = string.Format(XmlModel.GetLanguage("smithy_compose_info_num"), min - itemValue + (intentifyNum - 1) * xmlUp.strengthen_add);
    }
}
