/*
 * Builds a bag grid of the player's unequipped items taken from GlobalModel.Items, showing sorted
 * regular items, then blank slots up to the bag size, then temporary items, beside a detail panel
 * that flips in for the selected entry. SortItems fills mItems and mTempSort, and SelectItemType
 * turns them into mLastCollection, which the tiled list renders; selection flows through
 * OnSelectItem into RefreshItemDesc. Buttons and detail-panel actions send requests through
 * BagModel, GlobalModel or ChatModel, and the replies arrive through observers registered in
 * Start, which either patch mLastCollection in place or rebuild it. SetListPosition records the
 * scroll offset before a request, and RefreshListPosition springs back to it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using LitJson;

public class SmithyEquipViewController : Controller
{
    private UIListScrollView mListPanel;
    private UIListLayoutTiled mList;
    private UIButton mBtTidy;
    private UIButton mBtSell;
    private UIButton mBtGet;
    private UIButton mBtBuy;
    private UILabel mLbTips;

    private ItemDescView mItemDesc;
    private TweenRotation mItemDescTween;
    private GameObject mTexture;
    private TweenRotation mTextureTween;
    private UIItemItemRenderer mItem;
    private UILabel mLbTempTips;

    /// <summary>
    /// Scroll offset captured by SetListPosition before an action, so RefreshListPosition can
    /// return the list near the same place once the reply changes its length.
    /// </summary>
    private float mLastListPosY;

    /// <summary>
    /// The collection currently bound to mList; every UpdateItem, Insert and Remove here changes
    /// the visible grid directly, and SelectItemType replaces it wholesale.
    /// </summary>
    private ListCollection mLastCollection;
    /// <summary>
    /// Currently selected entry; its isSelect flag is cleared before another entry is selected and
    /// again on destroy.
    /// </summary>
    private ItemValue mLastItem;

    private BagModel mModel;
    private ChatModel mChatModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Display order built by SortItems: sorted regular items first, then temporary items in their
    /// original order.
    /// </summary>
    private List<ItemValue> mItems;
    private List<ItemValue> mTempSort;
    /// <summary>
    /// Regular items grouped by the key "item_type-quality_id"; SortItems rebuilds it on each call.
    /// </summary>
    private Dictionary<string, List<ItemValue>> mTQSort;
    /// <summary>
    /// Regular items grouped by item_id, each list sorted by intensifyLv, highest first, so copies
    /// of one item appear strongest first.
    /// </summary>
    private Dictionary<int, List<ItemValue>> mLevelSort;

    protected override void Start()
    {
        // Observers are registered before SortItems/SelectItemType run; OnDestroy removes exactly
        // this set of names and handlers.
        mModel = ModelManager.GetModel<BagModel>();
        mModel.AddObserver("RewardEquip", OnShowReward);
        mModel.AddObserver("SellItemSuccess", OnSellItemSuccess);
        mModel.AddObserver("GetItemSuccess", OnGetItemSuccess);
        mChatModel = ModelManager.GetModel<ChatModel>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateBag);
        mGlobalModel.AddObserver("UpdateEquip", OnManageBag);
        mGlobalModel.AddObserver("PushEquip", OnUpdateItem);
        mGlobalModel.AddObserver("PushEquipBuff", OnGetEquipBuff);

        mItems = new List<ItemValue>();
        mTempSort = new List<ItemValue>();
        mTQSort = new Dictionary<string, List<ItemValue>>();
        mLevelSort = new Dictionary<int, List<ItemValue>>();

        // mItemDesc, mTexture and mItem must be found before SelectItemType runs, because it
        // selects the first entry and that calls RefreshItemDesc.
        mListPanel = UnityHelper.Get<UIListScrollView>(transform, "View/ItemScrollView");
        mList = UnityHelper.GetObject(transform, "View/ItemScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mList.EventHandler = OnSelectItem;

        GameObject buttonView = UnityHelper.GetObject(transform, "View/ButtonView");
        mBtTidy = UnityHelper.GetButton(buttonView, "btnTidy");
        UnityHelper.GetLabel(mBtTidy.gameObject, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_runes_title");
        mBtSell = UnityHelper.GetButton(buttonView, "btnSell");
        UnityHelper.GetLabel(mBtSell.gameObject, "Label").text = XmlModel.GetLanguage("bag_maichu");
        mBtGet = UnityHelper.GetButton(buttonView, "btnGet");
        UnityHelper.GetLabel(mBtGet.gameObject, "Label").text = XmlModel.GetLanguage("bag_lingqu");
        mBtBuy = UnityHelper.GetButton(buttonView, "btnAdd");
        UnityHelper.GetLabel(mBtBuy.gameObject, "Label").text = XmlModel.GetLanguage("bag_kuochong");
        EventDelegate.Add(mBtTidy.onClick, OnRunes);
        EventDelegate.Add(mBtSell.onClick, OnSell);
        EventDelegate.Add(mBtGet.onClick, OnGet);
        EventDelegate.Add(mBtBuy.onClick, OnBuy);
        mLbTips = UnityHelper.GetLabel(transform, "View/background/Label");
        mLbTips.text = XmlModel.GetLanguage("bag_wucilei");

        mItemDesc = UnityHelper.GetObject(transform, "View/ItemDescView").GetComponent<ItemDescView>();
        mItemDesc.eventHandler = UseItem;
        mTexture = UnityHelper.GetObject(transform, "View/Texture");
        mItem = UnityHelper.GetObject(mItemDesc.transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        mLbTempTips = UnityHelper.GetLabel(mItemDesc.transform, "lbTempTips");

        // SortItems must come first, since SelectItemType only reads mItems and mTempSort and
        // builds the view from them.
        SortItems();
        SelectItemType(1);

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("RewardEquip", OnShowReward);
            mModel.RemoveObserver("GetItemSuccess", OnGetItemSuccess);
            mModel.RemoveObserver("SellItemSuccess", OnSellItemSuccess);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateBag);
            mGlobalModel.RemoveObserver("UpdateEquip", OnManageBag);
            mGlobalModel.RemoveObserver("PushEquip", OnUpdateItem);
            mGlobalModel.RemoveObserver("PushEquipBuff", OnGetEquipBuff);
        }

        // The ItemValue objects may be shared with GlobalModel.Items, so the selection flag is
        // reset here; otherwise it could still be set when these objects are shown again.
        if (mLastItem != null)
        {
            mLastItem.isSelect = false;
        }

        base.OnDestroy();
    }
    //将背包中的物品按类型，品质，强化情况进行排序，加入新增物品列表
    private void SortItems()
    {
        // All four working collections are cleared so repeated calls (after selling, claiming or
        // tidying) never duplicate entries.
        mItems.Clear();
        mTQSort.Clear();
        mLevelSort.Clear();
        mTempSort.Clear();

        foreach (ItemValue item in mGlobalModel.Items)
        {
            // Items with a hero_id are skipped, and so is any item whose item_type is not 1, so
            // only unassigned type-1 items reach the grid.
            if (item.hero_id > 0)
                continue;
            if (item.item_type != 1)
                continue;
            // Temporary items bypass sorting and keep their GlobalModel order; they are appended
            // after everything else at the end.
            if (item.isTemp)
            {
                mTempSort.Add(item);
                continue;
            }
            string key = item.item_type + "-" + item.quality_id;
            if (!mTQSort.ContainsKey(key))
            {
                mTQSort.Add(key, new List<ItemValue>());
            }
            mTQSort[key].Add(item);
        }

        foreach (KeyValuePair<string, List<ItemValue>> pair in mTQSort)
        {
            // Each quality group is sorted by item_id, highest first, so equal ids sit next to
            // each other; the consecutive-id check below depends on this.
            pair.Value.Sort((a, b) =>
            {
                return b.item_id.CompareTo(a.item_id);
            });
            // Only groups whose key text contains "1-" feed mLevelSort; their items are bucketed
            // by item_id in the id-descending order just produced.
            if (pair.Key.IndexOf("1-") > -1)
            {
                foreach (ItemValue item in pair.Value)
                {
                    if (!mLevelSort.ContainsKey(item.item_id))
                    {
                        mLevelSort.Add(item.item_id, new List<ItemValue>());
                    }
                    mLevelSort[item.item_id].Add(item);
                }
            }
        }

        foreach (List<ItemValue> list in mLevelSort.Values)
        {
            list.Sort((a, b) =>
            {
                return b.intensifyLv.CompareTo(a.intensifyLv);
            });
        }

        // intlLis holds the last item_id emitted, so each run of equal ids in a quality group adds
        // its mLevelSort bucket once. Example: quality 6 holds ids 500, 500, 300, and bucket 500
        // holds levels 5 and 2. The output is 500(lv5), 500(lv2), 300: the second 500 is skipped
        // because intlLis already equals 500.
        int intlLis = 0;
        for (int type = 1; type <= 4; type++)
        {
            // Qualities are walked from 6 down to 1, so the highest quality comes first within
            // each type.
            for (int quality = 6; quality > 0; quality--)
            {
                string key = type + "-" + quality;
                if (mTQSort.ContainsKey(key))
                {
                    foreach (ItemValue item in mTQSort[key])
                    {
                        if (type == 1)
                        {
                            if (item.item_id != intlLis)
                            {
                                intlLis = item.item_id;
                                if (mLevelSort.ContainsKey(intlLis))
                                {
                                    foreach (ItemValue listItem in mLevelSort[intlLis])
                                    {
                                        mItems.Add(listItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            mItems.Add(item);
                        }
                    }
                }
            }
        }
        //新增物品列表
        foreach (ItemValue item in mTempSort)
        {
            mItems.Add(item);
        }
    }


    //点击不同的物品
    private void OnSelectItem(string type, object data)
    {
        switch (type)
        {
            // Deselects the previous entry and refreshes its renderer, then marks the new one as
            // selected and no longer new before showing its details.
            case "Select":
                AudioManager.PlaySound("switch_interface");
                if (null != mLastItem)
                {
                    mLastItem.isSelect = false;
                    mLastCollection.UpdateItem(mLastItem);
                }
                mLastItem = data as ItemValue;
                mLastItem.isSelect = true;
                mLastItem.isNew = false;
                mLastCollection.UpdateItem(mLastItem);
                RefreshItemDesc(mLastItem);
                break;
            // A temporary item that timed out is dropped from both backing lists and from the
            // visible grid; no blank slot is left behind.
            case "TimeOut":
                ItemValue removeItem = data as ItemValue;
                mTempSort.Remove(removeItem);
                mItems.Remove(removeItem);
                mLastCollection.Remove(removeItem);
                break;
        }
    }

    //选择列表的物品类型：装备，物品，道具
    private void SelectItemType(int type)
    {
        // The grid is bag_num slots long and then has the temporary items. Example: bag_num 40,
        // with 10 regular and 2 temporary items at the end of mItems, gives count 42. Indexes 0–9
        // add the real items, 10–11 are skipped because they are temporary, and 12–41 add 30
        // blanks. That makes 40 slots, and the loop below appends the 2 temporary items for 42
        // entries.
        mLastCollection = new ListCollection();
        int count = mGlobalModel.User.bag_num + mTempSort.Count;
        ItemValue item;
        for (int i = 0; i < count; i++)
        {
            if (i < mItems.Count)
            {
                //背包物品中将新物品挪出来
                if (mItems[i].isTemp)
                {
                    continue;
                }
                if (mItems[i].item_type == type)
                {
                    item = mItems[i];
                }
                else
                {
                    // A regular item of another type still takes up its slot, but as a blank entry
                    // with item_id 0, so the grid length stays fixed.
                    item = new ItemValue();
                    item.item_id = 0;
                }
            }
            else
            {
                item = new ItemValue();
                item.item_id = 0;
            }
            mLastCollection.Add(item);
        }
        //将新物品放到最后面
        for (int i = 0; i < mTempSort.Count; i++)
        {
            item = mTempSort[i];
            // A type of 0 appends every temporary item; any other type appends only temporary
            // items of that type.
            if (type == 0)
            {
                mLastCollection.Add(item);
            }
            else if (item.item_type == type)
            {
                mLastCollection.Add(item);
            }
        }

        // The first entry may be a blank; RefreshItemDesc then treats item_id 0 as nothing
        // selected and shows the texture side.
        if (mLastCollection.Count > 0)
        {
            OnSelectItem("Select", mLastCollection[0]);
        }
        else
        {
            RefreshItemDesc();
        }
        // The empty-list tip shows only when there are no entries at all, meaning bag_num is 0 and
        // no temporary item matched.
        mLbTips.gameObject.SetActive(mLastCollection.Count <= 0);
        //显示列表
        mList.DataProvider = mLastCollection;
        mList.InvalidAnimateNow(LayoutInvalidation.Data);
    }

    //刷新，点击物品显示详情
    private void RefreshItemDesc(ItemValue data = null)
    {
        // Only a real item (item_id > 0) flips the panel to the detail side; null or a blank flips
        // it back to the texture.
        if (null != data && data.item_id > 0)
        {
            mItem.Data = data;
            mLbTempTips.text = data.isTemp ? XmlModel.GetLanguage("bag_temptips") : string.Empty;
            // SetData receives 3 for temporary items and 2 otherwise.
            int type = 0;
            if (data.isTemp)
            {
                type = 3;
            }
            else
            {
                type = 2;
            }
            if (mItemDesc.gameObject.activeSelf == false)
            {
                mTexture.transform.localRotation = Quaternion.Euler(0, 0, 0);
                // The flip is done in two halves of 0.25s each. The texture turns from 0 to 117.5
                // degrees, then the detail panel starts at −62.5 and turns to about 0, making 180
                // degrees overall. Data is set in the finish callback, so the panel is filled as
                // it appears.
                mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0, 117.5f, 0));
                mTextureTween.method = UITweener.Method.EaseIn;
                EventDelegate.Add(mTextureTween.onFinished, delegate()
                {
                    mTexture.SetActive(false);
                    mItemDesc.gameObject.SetActive(true);
                    mItemDesc.transform.localRotation = Quaternion.Euler(0, -62.5f, 0);
                    mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0, -0.01f, 0));
                    mItemDescTween.method = UITweener.Method.EaseOut;
                    mItemDesc.SetData(data, type);
                }, true);
            }
            else
            {
                // When the panel is already visible, the data is swapped without animation.
                mItemDesc.SetData(data, type);
            }
        }
        else
        {
            mLbTempTips.text = string.Empty;
            // The flip back only starts while the texture is hidden, so repeated empty refreshes
            // do not restart it.
            if (mTexture.activeSelf == false)
            {
                mItemDesc.transform.localRotation = Quaternion.Euler(0, 0, 0);
                mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0, 117.5f, 0));
                mItemDescTween.method = UITweener.Method.EaseIn;
                EventDelegate.Add(mItemDescTween.onFinished, delegate()
                {
                    mItemDesc.gameObject.SetActive(false);
                    mTexture.SetActive(true);
                    mTexture.transform.localRotation = Quaternion.Euler(0, -62.5f, 0);
                    mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0, -0.01f, 0));
                    mTextureTween.method = UITweener.Method.EaseOut;
                }, true);
            }
        }
    }

    //使用物品
    private void UseItem(string type, object data)
    {
        switch (type)
        {
            case "UseItem":
                // For item_type 3, certain item ids open a related window, but only when the
                // player level reaches that window's open_point in CityModel. Otherwise the item
                // is used directly.
                if (mLastItem.item_type == 3)
                {
                    XmlEquip xmlItem = XmlModel.Get<XmlEquip>(mLastItem.item_id);
                    if (xmlItem.item_id == 12030003 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Place").open_point)
                    {//战报：宫殿
                        Window.Show("Place", 0);
                        break;
                    }
                    else if (xmlItem.item_id == 12030201 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
                    {//卡包：武将募集
                        Window.Show("Generals", 3);
                        break;
                    }
                    else if (xmlItem.item_id == 12030202)
                    {//背包：背包全
                        mModel.RequestBuyBag();
                        break;
                    }
                    else if (xmlItem.item_id == 12030203 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Alchemy").open_point)
                    {//金矿石：金手指
                        Window.Show("Alchemy", 1);
                        break;
                    }
                    else if (xmlItem.item_id == 12030205 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Arena").open_point)
                    {//体力瓶：竞技场
                        Window.Show("Arena", 0);
                        break;
                    }
                    else if (xmlItem.item_id == 12030206 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Treasury").open_point)
                    {//开宝箱:国库
                        Window.Show("Treasury", 0);
                        break;
                    }
                    else if (xmlItem.item_id == 12030207 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Training").open_point)
                    {//兵员补充包:练兵场
                        Window.Show("Training", 1);
                        break;
                    }
                    else if (xmlItem.item_id == 12030208 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
                    {//武将专精:可疲劳、忠诚
                        Window.Show("Generals", 1);
                        break;
                    }
                    else if (mLastItem.num > 1 && xmlItem.stack != 2)
                    {
                        ValueAlert.Show(mLastItem.num <= 10 ? mLastItem.num : 10, delegate(object num)
                        {
                            mModel.RequestUseItem(mLastItem.tid, (int)num);
                        });
                        break;
                    }
                    else
                    {
                        mModel.RequestUseItem(mLastItem.tid, 1);
                        break;
                    }
                }
                else if (mLastItem.item_type == 1)
                {
                    Window.Show("Generals", 0);
                }
                else if (mLastItem.item_type == 2)
                {
                    Window.Show("Generals", 3);
                }
                else if (mLastItem.item_type == 4)
                {
                    Window.Show("Generals", 4);
                }
                break;
            case "SellItem":
                // Selling a stack asks for a quantity and sends "tid:count". A single item first
                // shows a confirmation with its computed price.
                if (mLastItem.num > 1)
                {
                    ValueAlert.Show(mLastItem.num, delegate(object num)
                    {
                        mModel.RequestSellItem(mLastItem.tid + ":" + num);
                    });
                }
                else
                {
                    XmlEquip xmlItem = XmlModel.Get<XmlEquip>(mLastItem.item_id);
                    int sliver = xmlItem.sale_price;
                    if (mLastItem.item_type == 1)
                    {
                        // Equipment (item_type 1) adds part of its enhancement cost on top of the
                        // base sale_price; see GetEquipPrice.
                        sliver += GetEquipPrice(mLastItem.item_id, mLastItem.intensifyLv);
                    }
                    Alert.Show(string.Format(XmlModel.GetLanguage("bag_confirmsell"), sliver), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            mModel.RequestSellItem(mLastItem.tid + ":" + mLastItem.num);
                        }
                    }, null, null, false);
                }
                break;
            case "ShowItem":
                // mModel.canShow gates how often an item can be shown in chat; when it is false,
                // only a notice appears.
                if (mModel.canShow)
                {
                    mChatModel.RequestShow(1, mLastItem.tid);
                }
                else
                {
                    LabelAlert.Show(XmlModel.GetLanguage("bag_showcd"));
                }
                break;
            case "GetItem":
                mModel.RequestGetAward(mLastItem.tid);
                break;
        }
        // Records the scroll offset after any action, so the reply handlers can restore it with
        // RefreshListPosition.
        SetListPosition();
    }

    /// <summary>
    /// Returns part of the enhancement cost paid to reach level lv: entries 0 through lv−2 of
    /// cost_client (split on '_') are summed, multiplied by 0.7 and truncated. Example:
    /// "100_200_300" at lv 3 sums indexes 1 and 0 to 300, which returns 210. Levels below 2 return
    /// 0.
    /// </summary>
    private int GetEquipPrice(int id, int lv)
    {
        if (lv < 2)
            return 0;
        string[] costArr = XmlModel.Get<XmlStrengthenGlod>(id).cost_client.Split('_');
        int num = 0;
        for (int i = lv - 2; i >= 0; i--)
        {
            num += int.Parse(costArr[i]);
        }
        return (int)(num * 0.7f);
    }

    private void OnTidy()//刷新列表
    {
        mGlobalModel.RequestManageBag();
    }

    private void OnRunes()//弹出符文
    {
        // The "Runes" open_point is the required level; below it, a message that includes that
        // level is shown.
        int lv = ModelManager.GetModel<CityModel>().GetXmlByName("Runes").open_point;
        if (mGlobalModel.User.level >= lv)
        {
            Window.Show("Generals", 5);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_runes_title") + string.Format(XmlModel.GetLanguage("com_playeropen"), lv));
        }
    }

    private void OnSell()//出售装备物品
    {
        SellItemPopup.Show(1, SellItemHandler);
    }

    private void OnGet()
    {
        // A single RequestGetAward with no tid is sent if any temporary item exists; otherwise a
        // notice is shown.
        foreach (ItemValue item in mItems)
        {
            if (item.isTemp == true)
            {
                mModel.RequestGetAward();
                return;
            }
        }
        LabelAlert.Show(XmlModel.GetLanguage("bag_wulinshi"));
    }

    private void OnBuy()
    {
        // If the player owns item 12030202, the expansion is offered using those items instead of
        // gold.
        int num = mGlobalModel.GetItemCount(12030202);
        if (num > 0)
        {
            Alert.Show(string.Format(XmlModel.GetLanguage("bag_beibaoquan"), num), string.Empty, 3,
            null, delegate(int deila)
            {
                if (deila == 1)
                {
                    mModel.RequestBuyBag();
                }
            }, null, null, false);
        }
        else
        {
            // Gold price grows with the slots beyond 32. leftNum is bag_num − 32, the price is
            // (leftNum/4 + 1)·40 with integer division, and it is fixed at 200 once leftNum ≥ 20.
            // Examples: bag_num 32 gives 40, bag_num 40 gives 120, and bag_num 52 or more gives
            // 200.
            int leftNum = GlobalModel.GetUser().bag_num - 32;
            int gold = 40;
            if (leftNum >= 20)
            {
                gold = 200;
            }
            else
            {
                gold = (leftNum / 4 + 1) * 40;
            }
            // When SettingConfig.isGoldUpdateBag is set, the gold cost is confirmed in a GoldAlert
            // first; otherwise the gold check runs at once.
            if (SettingConfig.isGoldUpdateBag)
            {
                GoldAlert.Show(SettingConfig.isGoldUpdateBag, string.Format(XmlModel.GetLanguage("bag_quedingkuochong"), gold), string.Empty, 3,
                null, delegate(int deila)
                {
                    if (deila == 1)
                    {
                        CheckHasGold(gold);
                    }
                });
            }
            else
            {
                CheckHasGold(gold);
            }
        }
        SetListPosition();
    }

    /// <summary>
    /// The expansion request is sent only when the player's gold covers the cost; otherwise a
    /// dialog offers to open the "Pay" module.
    /// </summary>
    private void CheckHasGold(int cost)
    {
        if (mGlobalModel.User.gold >= cost)
        {
            mModel.RequestBuyBag();
        }
        else
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null,
            delegate(int detail)
            {
                if (detail == 1)
                {
                    ModuleManager.Show("Pay");
                }
            }, null, null, false);
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }

    private void SellItemHandler(object data)
    {
        // Expects "types|qualities" with comma-separated integers, for example "1,2|4,5". If
        // either side is empty, nothing happens, and a non-numeric part makes int.Parse throw.
        string[] dataArr = data.ToString().Split('|');//{type,type}|{quality,quality}
        if (dataArr.Length == 2 && dataArr[0] != string.Empty && dataArr[1] != string.Empty)
        {
            List<ItemValue> typeList = new List<ItemValue>();
            string[] typeStrList = dataArr[0].Split(',');
            foreach (string strType in typeStrList)
            {
                int type = int.Parse(strType);
                // Temporary items are never included in a bulk sale; candidates are gathered per
                // listed type, in mItems order.
                foreach (ItemValue item in mItems)
                {
                    //背包物品将新物品出来
                    if (!item.isTemp && item.item_type == type)
                    {
                        typeList.Add(item);
                    }
                }
            }

            List<ItemValue> qualityList = new List<ItemValue>();
            string[] qualityStrList = dataArr[1].Split(',');
            foreach (string strQuality in qualityStrList)
            {
                // The quality filter runs as a nested loop, so results are grouped by the listed
                // quality order and not by bag position.
                int qulity = int.Parse(strQuality);
                foreach (ItemValue item in typeList)
                {
                    if (item.quality_id == qulity)
                        qualityList.Add(item);
                }
            }

            // Builds the same "tid:num" list separated by '|' that OnSellItemSuccess parses,
            // always selling each matching stack in full.
            StringBuilder sb = new StringBuilder();
            foreach (ItemValue item in qualityList)
            {
                if (sb.Length <= 0)
                {
                    sb.Append(item.tid).Append(":").Append(item.num);
                }
                else
                {
                    sb.Append("|").Append(item.tid).Append(":").Append(item.num);
                }
            }

            if (sb.Length > 0)
            {
                mModel.RequestSellItem(sb.ToString());
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("bag_notype"));
            }
        }
    }

    private void OnUpdateBag(object data)
    {
        PushResourceValue[] values = data as PushResourceValue[];
        foreach (PushResourceValue value in values)
        {
            // A "bag_num" push adds 4 blank slots. If temporary items exist, the blanks are
            // inserted at the index of the first one; each insert at that same index keeps the
            // temporary items at the end.
            if (value.type == "bag_num")
            {//背包格子增加
                bool isContainTemp = false;
                int index = 0;
                foreach (ItemValue item in mLastCollection)
                {
                    if (item.isTemp == true)
                    {
                        isContainTemp = true;
                        break;
                    }
                    index++;
                }
                ItemValue model;
                for (int i = 0; i < 4; i++)
                {
                    model = new ItemValue();
                    model.item_id = 0;
                    model.tid = 0;
                    if (isContainTemp)
                    {
                        mLastCollection.Insert(index, model);
                    }
                    else
                    {
                        mLastCollection.Add(model);
                    }
                }
                RefreshListPosition(2);
            }
            // lastSilver > -1 means a baseline was recorded before a sale. The increase is shown
            // as a reward, and lastSilver is reset to −1 so it is reported only once.
            if (value.type == "silver" && mModel.lastSilver > -1)
            {//出售装备获得银两
                int silver = value.value - mModel.lastSilver;
                mModel.lastSilver = -1;
                if (silver > 0)
                {
                    RewardPopup.Show("2,0," + silver, XmlModel.GetLanguage("bag_getsilver"));
                }
            }
        }
    }

    private void OnShowReward(object data)
    {
        if (data != null)
        {
            CommonRewardValue[] rewards = data as CommonRewardValue[];
            for (int i = 0; i < rewards.Length; i++)
            {
                // Reward bids 10, 11, 13, 14 and 15 add to counters cached in TavernModel and
                // CampModel, when those caches are loaded, so the counts stay current without a
                // new request.
                switch (rewards[i].bid)
                {
                    case 10:
                        if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                        {
                            ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += rewards[i].num;
                        }
                        break;
                    case 11:
                        if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                        {
                            ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += rewards[i].num;
                        }
                        break;
                    case 13:
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.copper_medal += rewards[i].num;
                        }
                        break;
                    case 14:
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.sliver_medal += rewards[i].num;
                        }
                        break;
                    case 15:
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.gold_medal += rewards[i].num;
                        }
                        break;
                    case 23:
                        // For bid 23, if the hero is already owned, the entry is rewritten in
                        // place from compensate_num ("bid_num"); both bid and id get the new bid.
                        HeroValue mayHero = mGlobalModel.GetHeroByHeroid(rewards[i].id);
                        if (mayHero != null)
                        {
                            XmlHero xmlHero = XmlModel.Get<XmlHero>(mayHero.hero_id);
                            if (xmlHero != null)
                            {
                                string[] rewardArr = xmlHero.compensate_num.Split('_');
                                rewards[i].bid = int.Parse(rewardArr[0]);
                                rewards[i].id = rewards[i].bid;
                                rewards[i].num = int.Parse(rewardArr[1]);
                            }
                        }
                        break;
                }
            }
            // rewards is the same array as data, so the popup shows the entries as rewritten
            // above.
            RewardPopup.Show(data);
        }
    }


    private void OnSellItemSuccess(object data)
    {
        // Payload is "tid:num" separated by '|', as built in SellItemHandler and UseItem; each
        // item is looked up in GlobalModel and its count reduced.
        string[] dataArr = data.ToString().Split('|');
        foreach (string str in dataArr)
        {
            string[] strArr = str.Split(':');
            int tid = int.Parse(strArr[0]);
            int num = int.Parse(strArr[1]);
            ItemValue item = mGlobalModel.GetEquipByTID(tid);
            item.num -= num;
            // isTemp is read before RefreshEquip is called, and that saved value decides how the
            // emptied slot is handled.
            bool isTemp = item.isTemp;
            mGlobalModel.RefreshEquip(item);
            if (item.num <= 0)
            {
                mItems.Remove(item);
                // A temporary item that sold out is removed from the grid, so the list gets
                // shorter and its scroll is readjusted. A sold-out regular item keeps its slot as
                // a blank (item_id 0), so the grid size stays the same.
                if (isTemp)
                {
                    mLastCollection.Remove(item);
                    //新装备
                    if (isTemp)
                    {
                        mTempSort.Remove(item);
                        RefreshListPosition(1);
                    }
                }
                else
                {
                    item.item_id = 0;
                    mLastCollection.UpdateItem(item);
                }
                continue;
            }
            mLastCollection.UpdateItem(item);
        }
        // Details are cleared after every sale, since the selected item may no longer exist.
        RefreshItemDesc();
        // When GlobalModel.isCompose is set but no compose tip is pending any more, the flag is
        // cleared and the marker on the Smithy building is removed.
        if (mGlobalModel.isCompose && !SmithyComposeController.CheckComposeTip())
        {
            mGlobalModel.isCompose = false;
            UIHomeBuild build = HomeController.GetBuildByName("Smithy");
            if (build != null)
            {
                CityController.RemoveFlag(build.transform);
            }
        }
    }

    private void OnGetItemSuccess(object data)
    {
        // The claimed item now fills a regular slot, so the last blank entry (GetNullItem scans
        // from the end) is removed.
        ItemValue nullItem = GetNullItem();
        if (nullItem != null)
        {
            mLastCollection.Remove(nullItem);//移除空白格子
        }

        ItemValue model = mGlobalModel.GetEquipByTID((int)data);
        if (model != null)
        {
            model.cancel_bind_time = 0;
            model.isTemp = false;
            mGlobalModel.RefreshItemCount(model);
            mLastCollection.UpdateItem(model);
            RefreshItemDesc(model);
            mTempSort.Remove(model);
        }
        // A full SortItems/SelectItemType rebuild follows, which replaces mLastCollection, so the
        // edits above affect the model objects rather than the final grid.
        RefreshListPosition(1);
        SortItems();
        SelectItemType(1);
    }

    /// <summary>
    /// A bag tidy reply re-sorts from GlobalModel, clears the detail panel and rebuilds the grid.
    /// </summary>
    private void OnManageBag(object data)
    {
        SortItems();
        RefreshItemDesc();
        SelectItemType(1);
    }

    private void SetListPosition()
    {
        mLastListPosY = mListPanel.transform.localPosition.y;
    }

    /// <summary>
    /// type 1 restores the saved offset, limited to the bottom limit; type 2 (bag expansion) can
    /// move it down by 105 to show the new row.
    /// </summary>
    private void RefreshListPosition(int type = 1/*1--抓取反馈 2--购买背包*/)
    {
        mListPanel.ResetPosition();
        float minPos = 0;
        // minPos is the content height minus 150. If it is under 290, the list is treated as too
        // short to scroll and is left at the reset position.
        minPos = mListPanel.bounds.size.y - 150f;
        if (minPos < 290f)
        {
            return;
        }
        if (type == 1)
        {
            SpringPanel.Begin(mListPanel.gameObject, new Vector3(mListPanel.transform.localPosition.x,
            mLastListPosY > minPos ? minPos : mLastListPosY), 5);
        }
        else
        {
            // Example: with content height 800, minPos is 650. A saved offset of 500 gives
            // 650−105−500 = 45 < 105, so the target is 605. A saved offset of 300 gives 245, so
            // the list stays at 300. In either case, an offset beyond minPos is clamped to minPos.
            if (minPos - 105f - mLastListPosY < 105f)
            {
                SpringPanel.Begin(mListPanel.gameObject, new Vector3(mListPanel.transform.localPosition.x,
                mLastListPosY > minPos ? minPos : mLastListPosY + 105f), 5);
            }
            else
            {
                SpringPanel.Begin(mListPanel.gameObject, new Vector3(mListPanel.transform.localPosition.x,
                mLastListPosY > minPos ? minPos : mLastListPosY), 5);
            }
        }
    }

    private void OnGetEquipBuff(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("bag_usesuccess"));
    }


    /// <summary>
    /// Handles a single-item push. An entry already in the grid gets its count updated or is
    /// blanked in place; an unknown tid with a positive count is added as new.
    /// </summary>
    private void OnUpdateItem(object data)
    {
        ItemValue item = data as ItemValue;
        ItemValue model = GetLastListItemByTid(item.tid);
        if (model != null)//已有物品
        {
            if (item.num > 0)
            {
                model.num = item.num;
                mLastCollection.UpdateItem(model);
                RefreshItemDesc(model);
            }
            else
            {
                // A count of zero blanks the entry in place with Clear, so its grid slot remains
                // while it leaves mItems and mTempSort.
                model.Clear();
                mItems.Remove(model);
                if (model.isTemp)
                {
                    mTempSort.Remove(model);
                }
                mLastCollection.UpdateItem(model);
                RefreshItemDesc();
            }
        }
        else if (item.tid > 0 && item.num > 0)//新物品
        {
            ItemValue getModel = mGlobalModel.GetEquipByTID(item.tid);
            if (getModel != null)
            {
                // New items are appended without re-sorting; their proper position is applied at
                // the next SortItems.
                mItems.Add(getModel);
                if (getModel.isTemp)
                {
                    mTempSort.Add(getModel);
                }
            }
            if (item.item_type == 1)
            {
                // A new regular item of type 1 takes over the last blank slot, keeping the grid
                // length equal to bag_num; a temporary one only extends the list.
                ItemValue nullModel = GetNullItem();
                if (!item.isTemp && nullModel != null)
                {
                    mLastCollection.Remove(nullModel);
                }
                if (getModel != null)
                {
                    mLastCollection.Add(getModel);
                }
            }
        }
    }

    /// <summary>
    /// Linear search of the visible grid for the first entry with this tid; returns null when the
    /// item is not displayed.
    /// </summary>
    private ItemValue GetLastListItemByTid(int tid)
    {
        ItemValue item;
        for (int i = 0; i < mLastCollection.Count; i++)
        {
            item = mLastCollection[i] as ItemValue;
            if (item.tid == tid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans from the end, so it returns the last blank entry (num ≤ 0 or item_id ≤ 0), or null if
    /// every slot is filled.
    /// </summary>
    private ItemValue GetNullItem()
    {
        ItemValue item;
        for (int i = mLastCollection.Count - 1; i >= 0; i--)
        {
            item = mLastCollection[i] as ItemValue;
            if (item.num <= 0 || item.item_id <= 0)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the first temporary entry in the visible grid, or null when there is none.
    /// </summary>
    private ItemValue GetTempItem()
    {
        ItemValue item;
        for (int i = 0; i < mLastCollection.Count; i++)
        {
            item = mLastCollection[i] as ItemValue;
            if (item.isTemp)
            {
                return item;
            }
        }
        return null;
    }
}
