/*
 * Drives the bag window: it groups the player's unequipped items from the global model into one
 * ordered list, filters that list into a collection for the selected tab, and shows the selected
 * item in a detail panel that flips in place of a placeholder texture. Button clicks and
 * detail-panel actions become requests on the bag, chat and global models. Observers on those
 * models feed the answers back and patch the list, the collection and the panel without a full
 * rebuild. mItems (the ordered list) and mLastCollection (the current tab's view) are shared by
 * most handlers and must be kept in step, and mLastCollection exists only after SelectItemType has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class BagController : Window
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

    /// <summary>
    /// Scroll-panel y saved by SetListPosition before a request, so RefreshListPosition can return
    /// the list near where the player was once the answer changes the content.
    /// </summary>
    private float mLastListPosY;

    /// <summary>
    /// Collection bound to the list for the current tab, rebuilt by each SelectItemType call; it
    /// stays null until the first such call, yet the Select, TimeOut and model handlers all use it.
    /// </summary>
    private ListCollection mLastCollection;
    /// <summary>
    /// Selected item and the target of every UseItem action; its isSelect flag is set on selection
    /// and cleared when another item is selected or the window is destroyed.
    /// </summary>
    private ItemValue mLastItem;

    private BagModel mModel;
    private ChatModel mChatModel;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Unequipped items in the display order built by SortItems; later handlers add and remove
    /// entries in place without re-sorting, so new items land at the end.
    /// </summary>
    private List<ItemValue> mItems;
    /// <summary>
    /// Groups keyed "bagType-quality", so bag_type 3 with quality 5 goes under "3-5"; each list is
    /// ordered by item_id descending.
    /// </summary>
    private Dictionary<string, List<ItemValue>> mTQSort;

    // 等级排序
    private Dictionary<int, List<ItemValue>> mLevelSort;

    private CityModel mCityModel;    

    /// <summary>
    /// The five tabs are added in the order that ChangeSelect and GetSelectType map to bag types 3,
    /// 2, 6, 4 and 5. Every observer registered here has a matching removal in OnDestroy, so a new
    /// one needs both. SortItems runs last because it needs mGlobalModel and the three collections
    /// allocated above.
    /// </summary>
    protected override void InitView()
    {    
        AddView(XmlModel.GetLanguage("bag_item"), "menu_daoju");
        AddView(XmlModel.GetLanguage("bag_skill"), "menu_jineng");
		AddView(XmlModel.GetLanguage("bag_ziyuan"), "menu_ziyuan");		
		AddView(XmlModel.GetLanguage("bag_drug"), "menu_yaoji");
		AddView(XmlModel.GetLanguage("bag_jiasu"), "menu_jiaosu");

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

        mCityModel = ModelManager.GetModel<CityModel>();

        mItems = new List<ItemValue>();
        mTQSort = new Dictionary<string, List<ItemValue>>();
        mLevelSort = new Dictionary<int, List<ItemValue>>();

        mListPanel = UnityHelper.Get<UIListScrollView>(transform, "View/ItemScrollView");
        mList = UnityHelper.GetObject(transform, "View/ItemScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        // Cells are built from the ItemItemRender control, and their "Select" and "TimeOut" events
        // arrive at OnSelectItem.
        mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mList.EventHandler = OnSelectItem;

        GameObject objButton = UnityHelper.GetObject(transform, "View/ButtonView");
		mBtTidy = UnityHelper.GetButton(objButton, "btnTidy");
		UnityHelper.GetLabel(mBtTidy.gameObject,"Label").text = XmlModel.GetLanguage("generalsHeroPopu_runes_title");
		
        mBtSell = UnityHelper.GetButton(objButton, "btnSell");
        UnityHelper.GetLabel(mBtSell.gameObject, "Label").text = XmlModel.GetLanguage("bag_maichu");
        mBtGet = UnityHelper.GetButton(objButton, "btnGet");
        UnityHelper.GetLabel(mBtGet.gameObject, "Label").text = XmlModel.GetLanguage("bag_lingqu");
        mBtBuy = UnityHelper.GetButton(objButton, "btnAdd");
        UnityHelper.GetLabel(mBtBuy.gameObject, "Label").text = XmlModel.GetLanguage("bag_kuochong");
        
		// btnTidy is wired to OnRunes and carries the runes title text.
		EventDelegate.Add(mBtTidy.onClick, OnRunes);
        EventDelegate.Add(mBtSell.onClick, OnSell);
        EventDelegate.Add(mBtGet.onClick, OnGet);
        EventDelegate.Add(mBtBuy.onClick, OnBuy);
        
        mLbTips = UnityHelper.GetLabel(transform, "View/background/Label");
        mLbTips.text = XmlModel.GetLanguage("bag_wucilei");

        mItemDesc = UnityHelper.GetObject(transform, "View/ItemDescView").GetComponent<ItemDescView>();
        // Use, sell, show and claim actions from the detail panel arrive at UseItem and act on
        // mLastItem.
        mItemDesc.eventHandler = UseItem;

        mTexture = UnityHelper.GetObject(transform, "View/Texture");

        // Item cell inside the detail panel that mirrors the selected item.
        mItem = UnityHelper.GetObject(mItemDesc.transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();

        SortItems();
    }

    protected override void OnDestroy()
    {
        // The null checks cover destruction before InitView has assigned the models.
        if (this.mModel != null)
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

        // The ItemValue objects come from mGlobalModel.Items and outlive this window, so the
        // selection flag is reset here.
        if (mLastItem != null)
        {
            mLastItem.isSelect = false;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Rebuilds mItems in three passes: group by bag type and quality, gather bag_type 1 items by
    /// item_id with higher intensifyLv first, then emit groups with bag type rising from 1 to 6 and
    /// quality falling from 6 to 1. Items whose bag type or quality lies outside 1 to 6 never reach
    /// mItems.
    /// </summary>
    private void SortItems()
    {
        mItems.Clear();
        mTQSort.Clear();
        mLevelSort.Clear();

        // 按装备类型和装备品质分组
        foreach (ItemValue item in mGlobalModel.Items)
        {
            // Items with a positive hero_id are left out of the bag.
            if (item.hero_id > 0)
            {
                continue;
            }
            // Every item needs an XmlEquip entry here; a missing one throws when bag_type is read.
            XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
            string key = xml.bag_type + "-" + item.quality_id;
            if (!mTQSort.ContainsKey(key))
            {
                mTQSort.Add(key, new List<ItemValue>());
            }

            mTQSort[key].Add(item);
        }

        foreach (KeyValuePair<string, List<ItemValue>> kvp in mTQSort)
        {
            // Descending item_id keeps equal ids next to each other, which the emit pass relies on
            // to write each id's level list once.
            kvp.Value.Sort(delegate (ItemValue a, ItemValue b)
            {
                return b.item_id.CompareTo(a.item_id);
            });

            // 将装备类型为1的按等级分类
            if (kvp.Key.IndexOf("1-") > -1)
            {
                // Any key containing "1-", such as "1-4", feeds mLevelSort, which is keyed by
                // item_id rather than by group.
                foreach (ItemValue item in kvp.Value)
                {
                    if (!mLevelSort.ContainsKey(item.item_id))
                    {
                        mLevelSort.Add(item.item_id, new List<ItemValue>());
                    }
                    mLevelSort[item.item_id].Add(item);
                }
            }
        }

        foreach (List<ItemValue> lists in mLevelSort.Values)
        {
            // Within one item_id, intensifyLv 5, 2 and 7 come out as 7, 5, 2.
            lists.Sort(delegate (ItemValue a, ItemValue b)
            {
                return b.intensifyLv.CompareTo(a.intensifyLv);
            });
        }

        // Last item_id written for bag type 1; a new id triggers writing its whole mLevelSort
        // list, so a group holding ids 300, 300, 200 emits mLevelSort[300] and then
        // mLevelSort[200].
        int minItemID = 0;

        // 排序
        for (int j = 1; j <= 6; j++)
        {
            // Quality counts down, so for bag type 2 the keys visited are "2-6", "2-5" and so on
            // to "2-1".
            for (int m = 6; m > 0; m--)
            {
                string key = j + "-" + m;

                if (mTQSort.ContainsKey(key))
                {
                    foreach (ItemValue item in mTQSort[key])
                    {
                        // For bag type 1 a group entry only triggers output of the per-id list;
                        // other bag types are written directly in group order.
                        if (j == 1)
                        {
                            if (item.item_id != minItemID)
                            {
                                minItemID = item.item_id;

                                if (mLevelSort.ContainsKey(minItemID))
                                {
                                    foreach (ItemValue l in mLevelSort[minItemID])
                                    {
                                        mItems.Add(l);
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
    }

    /// <summary>
    /// "Select" moves the highlight: the previous item is unflagged and redrawn before the new one
    /// is flagged, marked not new, redrawn and shown in the detail panel.
    /// </summary>
    private void OnSelectItem(string type, object data)
    {
        if (type == "Select")
        {
            AudioManager.PlaySound("switch_interface");

            if (mLastItem != null)
            {
                mLastItem.isSelect = false;
                mLastCollection.UpdateItem(mLastItem);
            }

            mLastItem = (ItemValue)data;
            mLastItem.isSelect = true;
            mLastItem.isNew = false;

            mLastCollection.UpdateItem(mLastItem);

            RefreshItemDesc(mLastItem);
        }
        else if (type == "TimeOut")
        {
            // The expiring item leaves both mItems and the visible collection; the detail panel is
            // not refreshed here.
            ItemValue item = (ItemValue)data;

            mItems.Remove(item);
            mLastCollection.Remove(item);
        }
    }

    /// <summary>
    /// Tab index to bag type: 0→3, 1→2, 2→6, 3→4, 4→5; any other index leaves the list unchanged.
    /// Keep in step with GetSelectType.
    /// </summary>
    protected override void ChangeSelect(TabData data)
    {
        base.ChangeSelect(data);

        if (selectIndex == 0)
        {
            SelectItemType(3);
        }
        else if (selectIndex == 1)
        {
            SelectItemType(2);
        }
        else if (selectIndex == 2)
        {
            SelectItemType(6);
        }
        else if (selectIndex == 3)
        {
            SelectItemType(4);
        }
        else if (selectIndex == 4)
        {
            SelectItemType(5);
        }
    }

    /// <summary>
    /// Same mapping as ChangeSelect, returning 0 for an index outside 0 to 4; callers compare the
    /// result with bag_type, and SelectItemType treats 0 as all items.
    /// </summary>
    private int GetSelectType()
    {
        int type = 0;

        if (selectIndex == 0)
        {
            return type = 3;
        }
        else if (selectIndex == 1)
        {
            return type = 2;
        }
        else if (selectIndex == 2)
        {
            return type = 6;
        }
        else if (selectIndex == 3)
        {
            return type = 4;
        }
        else if (selectIndex == 4)
        {
            return type = 5;
        }

        return type;
    }

    /// <summary>
    /// Builds a fresh collection from mItems in sorted order, keeping items of the given bag_type,
    /// or every item for type 0; items without an XmlEquip entry are kept only for type 0. The
    /// first match is selected, which fills the detail panel; with no match the panel flips back to
    /// the texture.
    /// </summary>
    private void SelectItemType(int type)
    {
        mLastCollection = new ListCollection();

        ItemValue item;
        int bagNum = mGlobalModel.User.bag_num;

        for (int i = 0; i < mItems.Count; i++)
        {
            item = mItems[i];

            XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
            if (type == 0)
            {
                mLastCollection.Add(item);
            }
            else if (xml != null && xml.bag_type == type)
            {
                mLastCollection.Add(item);
            }
        }

        if (mLastCollection.Count > 0)
        {
            OnSelectItem("Select", mLastCollection[0]);
        }
        else
        {
            RefreshItemDesc();
        }

        // The tip and the sell button are exclusive: an empty tab shows the tip and hides selling.
        mLbTips.gameObject.SetActive(mLastCollection.Count <= 0);
        mBtSell.gameObject.SetActive(!mLbTips.gameObject.activeSelf);

        mList.DataProvider = mLastCollection;
        mList.InvalidAnimateNow(2);
    }

    /// <summary>
    /// A real item (item_id above 0) fills the panel; null or a placeholder with item_id 0 flips
    /// back to the texture. The mode passed to SetData is 3 for temporary items, 5 for bag_type 5
    /// and 2 otherwise.
    /// </summary>
    private void RefreshItemDesc(ItemValue data = null)
    {
        if (data != null && data.item_id > 0)
        {
            mItem.Data = data;

            XmlEquip xml = XmlModel.Get<XmlEquip>(data.item_id);
            int type = 0;
            if (data.isTemp)
            {
                type = 3;
            }
            else if (xml.bag_type == 5)
            {
                type = 5;
            }
            else
            {
                type = 2;
            }
            // While the panel is hidden, the texture turns from 0 to 117.5 degrees in 0.25 s, then
            // the panel appears at -62.5 and turns to about 0; 117.5 plus 62.5 makes one
            // 180-degree flip. SetData waits for the first half and uses the data the closure
            // captured. The final true makes the callback fire once.
            if (!mItemDesc.gameObject.activeSelf)
            {
                mTexture.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0f, 117.5f, 0f));
                mTextureTween.method = UITweener.Method.EaseIn;
                EventDelegate.Add(mTextureTween.onFinished, () =>
                {
                    mTexture.SetActive(false);
                    mItemDesc.gameObject.SetActive(true);
                    mItemDesc.transform.localRotation = Quaternion.Euler(0f, -62.5f, 0f);
                    mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0f, -0.01f, 0f));
                    mItemDescTween.method = UITweener.Method.EaseOut;

                    mItemDesc.SetData(data, type);
                }, true);
            }
            else
            {
                // With the panel already visible, the content is swapped without animation.
                mItemDesc.SetData(data, type);
            }
        }
        else
        {
            // Reverse flip with the same angles, skipped while the texture is already showing so
            // repeated clears do not restart it.
            if (!mTexture.activeSelf)
            {
                mItemDesc.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0f, 117.5f, 0f));
                mItemDescTween.method = UITweener.Method.EaseIn;
                EventDelegate.Add(mItemDescTween.onFinished, () =>
                {
                    mItemDesc.gameObject.SetActive(false);

                    mTexture.SetActive(true);
                    mTexture.transform.localRotation = Quaternion.Euler(0f, -62.5f, 0f);
                    mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0f, -0.01f, 0f));
                    mTextureTween.method = UITweener.Method.EaseOut;
                }, true);
            }
        }
    }

    /// <summary>
    /// Dispatches the panel's action names against mLastItem, then saves the scroll position for
    /// RefreshListPosition. For "UseItem" the route depends on bag_type: 1, 2 and 4 open Generals
    /// views (4 gated by the Growth open level), 6 asks for a quantity, and 3 checks specific item
    /// ids before a generic path; bag type 5 has no branch.
    /// </summary>
    private void UseItem(string type, object data)
    {
        if (type == "UseItem")
        {
            XmlEquip xml = XmlModel.Get<XmlEquip>(mLastItem.item_id);
            if (xml.bag_type == 3)
            {
                // Each listed id opens its view only once the player level reaches that building's
                // open_point; below it the condition fails and the item falls through the chain to
                // the generic path at the end.
                XmlEquip item = XmlModel.Get<XmlEquip>(mLastItem.item_id);
                if (item.item_id == 12030252 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("BigMap").open_point)
                {
                    // While the city warning object is active, the player must confirm with option
                    // 1 before the item is used.
                    GameObject obj = CityController.GetWarning();
                    if (obj == null || !obj.activeSelf)
                    {
                        mModel.RequestUseItem(mLastItem.tid, 1);
                    }
                    else
                    {
                        Alert.Show(XmlModel.GetLanguage("bigmap_tips2"), XmlModel.GetLanguage("bigmap_qiancheng"), 2, null, (int detail) =>
                        {
                            if (detail == 1)
                            {
                                mModel.RequestUseItem(mLastItem.tid, 1);
                            }
                        });
                    }
                }
                else if (item.item_id == 12030003 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Place").open_point)
                {
                    Show("Place");
                }
                else if (item.item_id == 12030201 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
                {
                    Show("Generals", 4);
                }
                else if (item.item_id == 12030202)
                {
                    mModel.RequestBuyBag();
                }
                else if (item.item_id == 12030203 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Alchemy").open_point)
                {
                    Show("Alchemy", 1);
                }
                else if (item.item_id == 12030205 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Arena").open_point)
                {
                    Show("Arena");
                }
                else if (item.item_id == 12030206 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Treasury").open_point)
                {
                    Show("Treasury");
                }
                else if (item.item_id == 12030207 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Training").open_point)
                {
                    Show("Training", 1);
                }
                else if (item.item_id == 12030208 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
                {
                    Show("Generals", 2);
                }
                else if (item.item_id == 12030313 || item.item_id == 12030314 || item.item_id == 12030315)
                {
                    mModel.RequestUseItem(mLastItem.tid, 1);
                }
                else
                {
                    // contains_content is split on '_': a first part "7" with a second part
                    // selects the big map buff entry named by that part and opens its view, while
                    // "7" alone does nothing.
                    string[] parts = item.contains_content.Split('_');
                    if (parts[0] == "7")
                    {
                        if (parts.Length > 1)
                        {
                            BigMapModel model = ModelManager.GetModel<BigMapModel>();
                            model.DefaultBuff = XmlModel.Get<XmlBigMapBuyBuff>(parts[1]);
                            ModuleManager.Show("BigMapBuff", false);
                        }
                    }
                    else if (mLastItem.num > 1 && item.stack != 2)
                    {
                        ValueAlert.Show(mLastItem.num, (num) =>
                        {
                            mModel.RequestUseItem(mLastItem.tid, (int)num);
                        });
                    }
                    else
                    {
                        mModel.RequestUseItem(mLastItem.tid, 1);
                    }
                }

            }
            else if (xml.bag_type == 1)
            {
                Show("Generals", 0);
            }
            else if (xml.bag_type == 2)
            {
                Show("Generals", 4);
            }
            else if (xml.bag_type == 4)
            {
                if (GlobalModel.GetUser().level >= mCityModel.GetXmlByName("Growth").open_point)
                {
                    Show("Generals", 5);
                }
                else
                {
                    LabelAlert.Show(mCityModel.GetXmlByName("Growth").name + string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), mCityModel.GetXmlByName("Growth").open_point));
                }

            }
            else if (xml.bag_type == 6)
            {
                ValueAlert.Show(mLastItem.num, (num) =>
               {
                   mModel.RequestUseItem(mLastItem.tid, (int)num);
               });
            }
        }
        else if (type == "SellItem")
        {
            // Sell requests use "tid:num", the format OnSellItemSuccess parses; a stack above one
            // asks for the quantity first.
            if (mLastItem.num > 1)
            {
                ValueAlert.Show(mLastItem.num, (num) =>
                {
                    mModel.RequestSellItem(mLastItem.tid + ":" + num);
                });
            }
            else
            {
                // A single item is confirmed with its price: sale_price plus, for bag_type 1, the
                // strengthening refund from GetEquipPrice.
                XmlEquip xml = XmlModel.Get<XmlEquip>(mLastItem.item_id);

                int sale = xml.sale_price;
                if (xml.bag_type == 1)
                {
                    sale += GetEquipPrice(mLastItem.item_id, mLastItem.intensifyLv);
                }

                Alert.Show(string.Format(XmlModel.GetLanguage("bag_confirmsell"), sale), XmlModel.GetLanguage("com_tips"), 3, null, (int detail) =>
                {
                    if (detail == 1)
                    {
                        mModel.RequestSellItem(mLastItem.tid + ":" + mLastItem.num);
                    }
                });
            }
        }
        else if (type == "ShowItem")
        {
            // When canShow is false, the show-cooldown message appears for 1.5 s instead.
            if (mModel.canShow)
            {
                mChatModel.RequestShow(1, mLastItem.tid, 1, string.Empty);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("bag_showcd"), null, 1.5f);
            }
        }
        else if (type == "GetItem")
        {
            mModel.RequestGetAward(mLastItem.tid);
        }

        SetListPosition();
    }

    /// <summary>
    /// Refund for strengthening: levels below 2 give 0, otherwise the first lv - 1 '_'-separated
    /// costs in cost_client are summed and 70% is kept, truncated. With "50_105_300" and lv 3: 105
    /// + 50 = 155, times 0.7 is 108.5, returned as 108. cost_client needs at least lv - 1 numeric
    /// entries.
    /// </summary>
    private int GetEquipPrice(int id, int lv)
    {
        if (lv < 2)
        {
            return 0;
        }
        XmlStrengthenGlod xml = XmlModel.Get<XmlStrengthenGlod>(id);
        string[] cc = xml.cost_client.Split('_');
        int total = 0;
        for (int i = lv - 2; i >= 0; i--)
        {
            total += int.Parse(cc[i]);
        }

        return (int)(total * 0.7f);
    }

    private void OnTidy()
    {
        mGlobalModel.RequestManageBag();
    }

	/// <summary>
	/// Opens Generals view 6 once the player level reaches the Runes open_point; otherwise the
	/// required level is shown.
	/// </summary>
	private void OnRunes(){
        int openLv = ModelManager.GetModel<CityModel>().GetXmlByName("Runes").open_point;
		if (mGlobalModel.User.level>=openLv){
			Show("Generals",6);
		}else{
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_runes_title") + string.Format(XmlModel.GetLanguage("com_playeropen"), openLv));
        }
	}
    private void OnSell()
    {
        // The popup starts from the current tab's bag type and reports its choice to
        // SellItemHandler.
        SellItemPopup.Show(GetSelectType(),SellItemHandler);
    }

    /// <summary>
    /// Sends one claim request with 0 as soon as any temporary item is found in mItems; with none,
    /// the bag_wulinshi message is shown.
    /// </summary>
    private void OnGet()
    {
        ItemValue item;
        for (int i = 0; i < mItems.Count; i++)
        {
            item = mItems[i];
            if (item.isTemp)
            {
                mModel.RequestGetAward(0);
                return;
            }
        }

        LabelAlert.Show(XmlModel.GetLanguage("bag_wulinshi"));
    }

    /// <summary>
    /// Owning any item with id 12030202, the id UseItem routes to RequestBuyBag, lets the player
    /// confirm with option 1 and call RequestBuyBag; otherwise a gold price is worked out.
    /// </summary>
    private void OnBuy()
    {
        int bagCount = mGlobalModel.GetItemCount(12030202);
        if (bagCount > 0)
        {
            Alert.Show(string.Format(XmlModel.GetLanguage("bag_beibaoquan"), bagCount), string.Empty, 3, null, (int deila) =>
            {
                if (deila == 1)
                {
                    mModel.RequestBuyBag();
                }
            });
        }
        else
        {
            // Price is 40 gold per step of four slots above 32, capped at 200: bag_num 32 gives
            // 40, bag_num 40 gives (8 / 4 + 1) * 40 = 120, and from 48 on the result is 200.
            int numBag = GlobalModel.GetUser().bag_num - 32;
            int gold = 40;

            if (numBag >= 20)
            {
                gold = 200;
            }
            else
            {
                gold = (numBag / 4 + 1) * 40;
            }

            // With isGoldUpdateBag on, the gold cost is confirmed first; otherwise the gold check
            // runs at once.
            if (SettingConfig.isGoldUpdateBag)
            {
                GoldAlert.Show(SettingConfig.isGoldUpdateBag, string.Format(XmlModel.GetLanguage("bag_quedingkuochong"), gold), string.Empty, 3, null, (int deila) =>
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
    /// Requests the purchase only if the user's gold covers cost; otherwise an alert with a
    /// relabelled yes button offers to open Pay.
    /// </summary>
    void CheckHasGold(int cost)
    {
        if (mGlobalModel.User.gold >= cost)
        {
            mModel.RequestBuyBag();
        }
        else
        {
            Alert alt = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (int detail) =>
            {
                if (detail == 1)
                {
                    ModuleManager.Show("Pay", false);
                }
            });

            alt.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }

    /// <summary>
    /// Expects "types|qualities", each a comma-separated list of ints, such as "3,5|1,2".
    /// Non-temporary items of the listed bag types are gathered, kept if their quality is listed,
    /// and sold as whole stacks in one request. Input without exactly one '|' or with an empty side
    /// is ignored; a non-numeric id makes int.Parse throw.
    /// </summary>
    private void SellItemHandler(object data)
    {
        string[] result = data.ToString().Split('|');
        if (result.Length == 2 && result[0] != string.Empty && result[1] != string.Empty)
        {
            List<ItemValue> typeList = new List<ItemValue>();
            string[] types = result[0].Split(',');
            foreach (string oid in types)
            {
                int id = int.Parse(oid);
                ItemValue item;
                for (int i = 0; i < mItems.Count; i++)
                {
                    item = mItems[i];
                    XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
                    if (!item.isTemp && (xml.bag_type == id))
                    {
                        typeList.Add(item);
                    }
                }
            }

            List<ItemValue> qualityList = new List<ItemValue>();
            string[] qualitys = result[1].Split(',');
            foreach (var qid in qualitys)
            {
                int id = int.Parse(qid);
                foreach (ItemValue item in typeList)
                {
                    if (item.quality_id == id)
                    {
                        qualityList.Add(item);
                    }
                }
            }

            // The separator goes before every entry but the first, so two items give "11:3|12:1".
            StringBuilder data1 = new StringBuilder();

            foreach (ItemValue item in qualityList)
            {
                if (data1.Length <= 0)
                {
                    data1.Append(item.tid).Append(":").Append(item.num);
                }
                else
                {
                    data1.Append("|").Append(item.tid).Append(":").Append(item.num);
                }
            }
            if (data1.Length > 0)
            {
                mModel.RequestSellItem(data1.ToString());
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("bag_notype"), null, 1.5f);
            }
        }
    }

    /// <summary>
    /// A "bag_num" entry appends four placeholder cells (item_id 0, tid 0), but only while tab 0 is
    /// shown; the loop runs four times either way. These placeholders are what GetNullItem later
    /// finds and removes.
    /// </summary>
    private void OnUpdateBag(object data)
    {
        foreach (PushResourceValue r in data as PushResourceValue[])
        {
            if (r.type == "bag_num")
            {
                ItemValue item;
                for (int i = 0; i < 4; i++)
                {
                    item = new ItemValue();
                    item.item_id = 0;
                    item.tid = 0;
                    if (selectIndex == 0)
                    {
                        mLastCollection.Add(item);
                    }
                }

                RefreshListPosition();
            }
            else if (r.type == "silver" && mModel.lastSilver > -1)
            {
                // lastSilver above -1 marks a pending baseline; the gain is shown once and the
                // baseline reset to -1. From 1000 to 1500 silver the popup gets "2,0,500"; a drop
                // or no change shows nothing.
                int dlt = r.value - mModel.lastSilver;
                mModel.lastSilver = -1;
                if (dlt > 0)
                {
                    RewardPopup.Show("2,0," + dlt, XmlModel.GetLanguage("bag_getsilver"));
                }
            }
        }
    }

    /// <summary>
    /// Before the popup, cached counts in other models are patched: bids 10 and 11 add to the
    /// tavern crystal value, 13, 14 and 15 to the camp medal data, each skipped when that cache is
    /// null. Bid 23 entries for a known hero are rewritten in place from the hero's compensate_num,
    /// and the same array goes to the popup.
    /// </summary>
    private void OnShowReward(object data)
    {
        if (data != null)
        {
            CommonRewardValue[] datas = data as CommonRewardValue[];
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].bid == 10)
                {
                    if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                    {
                        ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += datas[i].num;
                    }
                }
                else if (datas[i].bid == 11)
                {
                    if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                    {
                        ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += datas[i].num;
                    }
                }
                else if (datas[i].bid == 13)
                {
                    var campVo = ModelManager.GetModel<CampModel>().MedalData;
                    if (campVo != null)
                    {
                        campVo.copper_medal += datas[i].num;
                    }
                }
                else if (datas[i].bid == 14)
                {
                    var campVo = ModelManager.GetModel<CampModel>().MedalData;
                    if (campVo != null)
                    {
                        campVo.sliver_medal += datas[i].num;
                    }
                }
                else if (datas[i].bid == 15)
                {
                    var campVo = ModelManager.GetModel<CampModel>().MedalData;
                    if (campVo != null)
                    {
                        campVo.gold_medal += datas[i].num;
                    }
                }
                else if (datas[i].bid == 23)
                {
                    HeroValue heroVo = mGlobalModel.GetHeroByHeroid(datas[i].id);
                    if (heroVo != null)
                    {
                        XmlHero xml = XmlModel.Get<XmlHero>(heroVo.hero_id);
                        if (xml != null)
                        {
                            // compensate_num "5_20" turns the entry into bid 5, id 5, num 20.
                            string[] n = xml.compensate_num.Split('_');
                            datas[i].bid = int.Parse(n[0]);
                            datas[i].id = datas[i].bid;
                            datas[i].num = int.Parse(n[1]);
                        }
                    }
                }
            }
            RewardPopup.Show(data, string.Empty);
        }
    }

    /// <summary>
    /// Applies a sell result in "tid:num|tid:num" form: each sold count is subtracted from the
    /// global item, which then leaves both lists at zero or below and is redrawn otherwise. The
    /// panel is cleared afterwards, since the selected item may be gone.
    /// </summary>
    private void OnSellItemSuccess(object data)
    {
        string[] item = data.ToString().Split('|');
        foreach (string s in item)
        {
            string[] parts = s.Split(':');
            int tid = int.Parse(parts[0]);
            int num = int.Parse(parts[1]);

            ItemValue v = mGlobalModel.GetEquipByTID(tid);
            v.num -= num;

            mGlobalModel.RefreshEquip(v);
            if (v.num <= 0)
            {
                mItems.Remove(v);
                mLastCollection.Remove(v);
            }
            else
            {
                mLastCollection.UpdateItem(v);
            }
        }
        RefreshItemDesc();


        // isCompose is cleared once CheckComposeTip reports false, and the Smithy building's flag
        // is removed if that building is found.
        if (mGlobalModel.isCompose && !SmithyComposeController.CheckComposeTip())
        {
            mGlobalModel.isCompose = false;
            UIHomeBuild build = HomeController.GetBuildByName("Smithy");
            if (build != null)
            {
                CityController.RemoveFlag(build.transform, false);
            }
        }

        // Same tip and sell-button pairing as SelectItemType, since selling can empty the tab.
        mLbTips.gameObject.SetActive(mLastCollection.Count <= 0);
        mBtSell.gameObject.SetActive(!mLbTips.gameObject.activeSelf);
    }

    /// <summary>
    /// data is the claimed item's tid. The last placeholder cell is removed, and the item's
    /// cancel_bind_time is zeroed and temporary status dropped before it is recounted, redrawn and
    /// shown in the panel.
    /// </summary>
    private void OnGetItemSuccess(object data)
    {
        ItemValue n = GetNullItem();
        if (n != null)
        {
            mLastCollection.Remove(n);
        }

        ItemValue item = mGlobalModel.GetEquipByTID((int)data);
        if (item != null)
        {
            item.cancel_bind_time = 0;
            item.isTemp = false;
            mGlobalModel.RefreshItemCount(item);
            mLastCollection.UpdateItem(item);
            RefreshItemDesc(item);
        }

        RefreshListPosition();
    }

    /// <summary>
    /// Rebuilds mItems and clears the panel; the visible collection keeps its old contents until
    /// SelectItemType runs again.
    /// </summary>
    private void OnManageBag(object data)
    {
        SortItems();
        RefreshItemDesc();
    }

    private void SetListPosition()
    {
        mLastListPosY = mListPanel.transform.localPosition.y;
    }

    /// <summary>
    /// After a reset, springs the list to the larger of the saved y and the content height minus
    /// 150, unless that value is under 290. Content 600 tall gives 450: a saved 500 wins, a saved
    /// 300 yields 450. Content 400 tall gives 250, which keeps the reset position.
    /// </summary>
    private void RefreshListPosition()
    {
        mListPanel.ResetPosition();

        float y = mListPanel.bounds.size.y - 150f;
        if (y < 290f)
        {
            return;
        }

        SpringPanel.Begin(mListPanel.gameObject, new Vector3(mListPanel.transform.localPosition.x, mLastListPosY > y ? mLastListPosY : y), 5f);
    }

    void OnGetEquipBuff(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("bag_usesuccess"), null, 1.5f);
    }

    /// <summary>
    /// A known tid with num above 0 copies the count; num 0 or less clears the item and removes it
    /// from both lists. An unknown tid with num above 0 appends the global model's copy to mItems
    /// and, on a matching tab, replaces the last placeholder unless the item is temporary.
    /// </summary>
    void OnUpdateItem(object data)
    {
        ItemValue item = data as ItemValue;

        ItemValue oriItem = GetItemByTid(item.tid);
        if (oriItem != null)
        {
            XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
            if (item.num > 0)
            {
                oriItem.num = item.num;

                // Items of other bag types are not in mLastCollection, so only the count changes;
                // they show it when their tab is rebuilt from mItems.
                if (GetSelectType() == xml.bag_type)
                {
                    mLastCollection.UpdateItem(oriItem);
                    if (oriItem == mLastItem)
                    {
                        RefreshItemDesc(oriItem);
                    }
                }
            }
            else
            {
                oriItem.Clear();

                mItems.Remove(oriItem);
                mLastCollection.Remove(oriItem);

                RefreshItemDesc();
            }
        }
        else if (item.tid > 0 && item.num > 0)
        {
            ItemValue refreshItem = mGlobalModel.GetEquipByTID(item.tid);
            if (refreshItem != null)
            {
                mItems.Add(refreshItem);
            }

            XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
            if (GetSelectType() == xml.bag_type)
            {
                ItemValue nullItem = GetNullItem();
                if (!item.isTemp && nullItem != null)
                {
                    mLastCollection.Remove(nullItem);
                }

                if (refreshItem != null)
                {
                    mLastCollection.Add(refreshItem);
                }
            }
        }
    }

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
    /// Linear search of mItems by tid; returns the first match or null.
    /// </summary>
    private ItemValue GetItemByTid(int tid)
    {
        ItemValue item;
        for (int i = 0; i < mItems.Count; i++)
        {
            item = mItems[i];
            if (item.tid == tid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the last cell with num at most 0 or item_id at most 0, which covers the placeholders
    /// from OnUpdateBag; null if there is none.
    /// </summary>
    private ItemValue GetNullItem()
    {
        ItemValue item;
        //从末尾向前找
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
