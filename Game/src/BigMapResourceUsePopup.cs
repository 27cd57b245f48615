/*
 * Shows a single popup listing the consumable items that add one resource type, with how many of
 * each the player holds, and sends use or buy-and-use requests for them. Static Show creates the
 * popup once, keeps it in mInstance, and stores the open type, need, depth and callback on it.
 * Unity then runs Start, which reads those fields, works out the warehouse caps and builds the
 * list through CommitData. Row renderers report clicks to OnClickItem, which calls
 * DoProductBuyItemUsed on the production center model. Replies arrive on the BUY_ITEM_USED and
 * RewardEquip observers, which refresh the used row and the header and then show the rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigMapResourceUsePopup : Popup
{
    /// <summary>
    /// The one live popup; Show reuses it, and both close paths set it back to null so the next
    /// Show instantiates a new one.
    /// </summary>
    private static BigMapResourceUsePopup mInstance;
    /// <summary>
    /// 0 selects the silver view and the named OpenType values select grain, wood, iron or mithral;
    /// any other value leaves the filter code at 0 in CommitData and sets no header in SetTitle.
    /// </summary>
    private OpenType mOpenType = 0 ;
    private TypeEventHandler mTypeEventHandler;
    /// <summary>
    /// Depth passed to Show; the scroll view is drawn at mDepth + 1 and the batch popup at mDepth +
    /// 2, so each sits above the layer below it.
    /// </summary>
    private int mDepth;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UILabel mTitle;
    private UILabel mDesc;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;
    private ProductionCenterModel mProductionCenterModel;
    private BagModel mBagModel;
    /// <summary>
    /// These are written by SetResouceMaxValue and SetTitle and handed to the batch popup as its
    /// limit and current amount; being static, they are shared by every instance and keep their
    /// last values between popups.
    /// </summary>
    public static int resourceMax = 0;
    public static int resourceNow = 0;
    public static int goldMax = 0;
    private List<XmlEquip> mItems;
    /// <summary>
    /// Item id of the last request sent; UpdateData reloads stacks only for the row with this id.
    /// </summary>
    private int mUseItemId = 0;
    private int mUseType = 5;
    /// <summary>
    /// Amount the caller asked for; when positive it replaces the cap as the header's denominator
    /// and is the threshold for the red colour.
    /// </summary>
    private int mNeed = 0;
    private BuildingValue mBuildData = null;
    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBagModel = ModelManager.GetModel<BagModel>();
        mProductionCenterModel = ModelManager.GetModel<ProductionCenterModel>();
        mItems = XmlModel.GetAll<XmlEquip>();

        mCityModel = ModelManager.GetModel<CityModel>();
        // The building with this id supplies the level used to look up the warehouse caps.
        mBuildData = mCityModel.GetBuildDataById(22000003);
        // Must run before CommitData, because SetTitle reads the caps it sets.
        SetResouceMaxValue();
        // Both observers end in OnShowReward, and both are removed again in the close handlers.
        mBagModel.AddObserver("RewardEquip", OnShowReward);
        mProductionCenterModel.AddObserver("BUY_ITEM_USED", OnBuyItemUseResult);
        UIListScrollView scrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");

        mListContent.ItemRenderer = AssetManager.LoadAtModule("BigMapResourceUseItemRenderer", "BigMapResource");
        mListContent.eventHandler = OnClickItem;

        UIButton btnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btnClose.onClick, OnClosePopupNoParam);

        // A click on the popup's own object closes it the same way as the Close button.
        UIEventListener.Get(gameObject).onClick = OnClosePopup;
        UnityHelper.Get<UIPanel>(transform, "ScrollView").depth = mDepth + 1;

        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mDesc = UnityHelper.GetLabel(transform, "Desc");
        CommitData();
        base.Start();
    }
    private void SetResouceMaxValue()
    {
        if (mBuildData != null)
        {
            // The table row is taken at the building level plus one; if the building or the row is
            // missing, the static caps keep whatever values they held before.
            XmlWarehouse xmlWarehouse = XmlModel.Get<XmlWarehouse>(mBuildData.clv + 1);
            if (xmlWarehouse != null)
            {
                goldMax = xmlWarehouse.vault;
                resourceMax = xmlWarehouse.granary;
            }
        }
    }
    /// <summary>
    /// Receives events from the row renderers and from the batch popup, which is given this same
    /// method as its callback.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        AudioManager.PlayButtonSound();
        if (type == "Select")
        {
            XmlEquip xmlEquip = data as XmlEquip;
            if (xmlEquip != null)
            {
                ItemDescPopup.Show(xmlEquip.item_id, null, 1);
            }
        }
        else if (type == "UseResourceItem")
        {
            ASObject obj = data as ASObject;
            BigMapResourcesValue bigMapResourcesValue = obj["data"] as BigMapResourcesValue;
            // useNum is spread over the owned stacks in order. Example: stacks of 3 and 5 with
            // useNum 4: the first stack is sent whole because 4 > 3, then count is 8 and the
            // second gets 4 - (8 - 5) = 1.
            int useNum = int.Parse(obj["useNum"].ToString());
            int count = 0;
            for (int i = 0; i < bigMapResourcesValue.items.Count; i++)
            {
                count += bigMapResourcesValue.items[i].num;
                // mUseItemId ends up as the last used stack's item id, and UpdateData refreshes
                // only that row.
                mUseItemId = bigMapResourcesValue.items[i].item_id;
                // The loop stops after the remainder stack, so no later stack is sent.
                if (useNum > count)
                {
                    mProductionCenterModel.DoProductBuyItemUsed(bigMapResourcesValue.items[i].item_id, bigMapResourcesValue.items[i].num,0, 5);
                }
                else
                {
                    mProductionCenterModel.DoProductBuyItemUsed(bigMapResourcesValue.items[i].item_id, useNum - (count - bigMapResourcesValue.items[i].num),0, 5);
                    break;
                }

            }
        }
        else if (type == "UseAndBuyResourceItem")
        {
            ASObject obj = data as ASObject;
            BigMapResourcesValue bigMapResourcesValue = obj["data"] as BigMapResourcesValue;
            // Buy-and-use always asks for a quantity of 1 and sets the third argument to 1, where
            // plain use passes 0.
            mUseItemId = bigMapResourcesValue.xmlEquip.item_id;
            mProductionCenterModel.DoProductBuyItemUsed(bigMapResourcesValue.xmlEquip.item_id, 1,1, 5);
        }
        else if(type == "ItemUseBatch")
        {
            BigMapResourcesValue bigMapResourcesValue = data as BigMapResourcesValue;
            // The batch popup is limited by the vault cap in the silver view and by the granary
            // cap in every other resource view.
            if (mOpenType == 0)
            {
                BigMapResourceUseBatchPopup.Show(bigMapResourcesValue, OnClickItem, mDepth + 2, mNeed, goldMax, resourceNow);
            }
            else
            {
                BigMapResourceUseBatchPopup.Show(bigMapResourcesValue, OnClickItem, mDepth + 2, mNeed, resourceMax, resourceNow);
            }
            
        }
    }
    /// <summary>
    /// Rebuilds the rows from the whole item table, keeping only items whose resource_type matches
    /// the open type, and attaches the player's stacks of each from the global model.
    /// </summary>
    protected override void CommitData()
    {
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        for (int i = 0; i < mItems.Count; i++)
        {
            int type = 0;
            // Open type to item-table code: silver 2, grain 27, wood 28, iron 29, mithral 30.
            if (mOpenType == 0)
            {
                type = 2;
            }
            else if (mOpenType == OpenType.Grain)
            {
                type = 27;
            }
            else if (mOpenType == OpenType.Wood)
            {
                type = 28;
            }
            else if (mOpenType == OpenType.Iron)
            {
                type = 29;
            }
            else if (mOpenType == OpenType.Mithral)
            {
                type = 30;
            }
            // The header is refreshed inside the loop, so it is written only when the item table
            // has at least one entry.
            SetTitle();
            if (mItems[i].resource_type == type)
            {
                BigMapResourcesValue bigMapResourcesValue = new BigMapResourcesValue();
                bigMapResourcesValue.xmlEquip = mItems[i];
                bigMapResourcesValue.items = mGlobalModel.GetItemsById(mItems[i].item_id);
                mListCollection.Add(bigMapResourcesValue);

            }

        }

        // Through the swapped comparer, rows the player holds come first, and ties are ordered by
        // ascending item id.
        mListCollection.Sort(BigMapResourcesComparer.Instance);
        mListContent.DataProvider = mListCollection;

    }

    /// <summary>
    /// RemoveObserver is called on the model fields, so it has to come before they are set to null.
    /// </summary>
    private void OnClosePopup(GameObject go)
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        if (mTypeEventHandler != null)
        {
            mTypeEventHandler("OnCloseBigMapResourceUse",null);
        }
        mGlobalModel = null;
        mCityModel = null;

        mBagModel.RemoveObserver("RewardEquip", OnShowReward);
        mProductionCenterModel.RemoveObserver("BUY_ITEM_USED", OnBuyItemUseResult);
        mBagModel = null;
        mProductionCenterModel = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    private void OnClosePopupNoParam()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        if (mTypeEventHandler != null)
        {
            mTypeEventHandler("OnCloseBigMapResourceUse", null);
        }
        mGlobalModel = null;
        mCityModel = null;

        mBagModel.RemoveObserver("RewardEquip", OnShowReward);
        mProductionCenterModel.RemoveObserver("BUY_ITEM_USED", OnBuyItemUseResult);
        mBagModel = null;
        mProductionCenterModel = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    /// <summary>
    /// Runs after a use result: it tells the caller that resources changed, reloads the stacks of
    /// the used item, and redraws the header.
    /// </summary>
    private void UpdateData()
    {
        if (mTypeEventHandler != null)
        {
            mTypeEventHandler("OnUpdateBigMapResource", null);
        }
        for (int i = 0; i < mListCollection.Count; i++)
        {
            BigMapResourcesValue bigMapResourcesValue = mListCollection[i] as BigMapResourcesValue;
            if (bigMapResourcesValue.xmlEquip.item_id == mUseItemId)
            {
                bigMapResourcesValue.items = mGlobalModel.GetItemsById(bigMapResourcesValue.xmlEquip.item_id);
                mListCollection.UpdateItem(bigMapResourcesValue);
            }
        }
        SetTitle();
    }
    /// <summary>
    /// Stores the player's amount for the open type in resourceNow and shows it over a denominator,
    /// in red when the amount is at or below mNeed. Example: grain view, need 500, grain 300 gives
    /// a red 300/500; with need 0 the denominator is the granary cap and red shows only at 0 or
    /// below.
    /// </summary>
    private void SetTitle()
    {
        UserValue userValue = GlobalModel.GetUser();
        if (mOpenType == 0)
        {
            resourceNow = userValue.silver;
            string color = userValue.silver <= mNeed ? "[FF0000]" : "[FFFFFF]";
            // Unlike the other views, the silver denominator falls back to the vault cap rather
            // than the granary cap.
            int silverMax = mNeed > 0 ? mNeed : goldMax;
            mTitle.text = XmlModel.GetLanguage("bigMapResouce_jinbishiyong");

            mDesc.text = XmlModel.GetLanguage("bigMapResouce_dangqian") + color + StringHelper.FormatNumber(userValue.silver) + "[-]/" + StringHelper.FormatNumber(silverMax);
        }
        else if (mOpenType == OpenType.Grain)
        {
            resourceNow = userValue.grain;
            string color = userValue.grain <= mNeed ? "[FF0000]" : "[FFFFFF]";
            int grainMax = mNeed > 0 ? mNeed : resourceMax;
            mTitle.text = XmlModel.GetLanguage("bigMapResouce_liangshishiyong");
            mDesc.text = XmlModel.GetLanguage("bigMapResouce_dangqian") + color + StringHelper.FormatNumber(userValue.grain) + "[-]/" + StringHelper.FormatNumber(grainMax);
        }
        else if (mOpenType == OpenType.Wood)
        {
            resourceNow = userValue.wood;
            string color = userValue.wood <= mNeed ? "[FF0000]" : "[FFFFFF]";
            int woodMax = mNeed > 0 ? mNeed : resourceMax;
            mTitle.text = XmlModel.GetLanguage("bigMapResouce_mucaishiyong");
            mDesc.text = XmlModel.GetLanguage("bigMapResouce_dangqian") +  color + StringHelper.FormatNumber(userValue.wood) + "[-]/" + StringHelper.FormatNumber(woodMax);
        }
        else if (mOpenType == OpenType.Iron)
        {
            resourceNow = userValue.iron;
            string color = userValue.iron <= mNeed ? "[FF0000]" : "[FFFFFF]";
            int ironMax = mNeed > 0 ? mNeed : resourceMax;
            mTitle.text = XmlModel.GetLanguage("bigMapResouce_tiekuangshiyong");
            mDesc.text = XmlModel.GetLanguage("bigMapResouce_dangqian") + color + StringHelper.FormatNumber(userValue.iron) + "[-]/" + StringHelper.FormatNumber(ironMax);
        }
        else if (mOpenType == OpenType.Mithral)
        {
            resourceNow = userValue.mithral;
            string color = userValue.mithral <= mNeed ? "[FF0000]" : "[FFFFFF]";
            int mithralMax = mNeed > 0 ? mNeed : resourceMax;
            mTitle.text = XmlModel.GetLanguage("bigMapResouce_miyinshiyong");
            mDesc.text = XmlModel.GetLanguage("bigMapResouce_dangqian") + color + StringHelper.FormatNumber(userValue.mithral) + "[-]/" + StringHelper.FormatNumber(mithralMax);
        }
    }
    private void OnBuyItemUseResult(object data)
    {
        OnShowReward(data);
    }
    /// <summary>
    /// Null results are ignored; otherwise the list and header are refreshed before the reward
    /// popup opens with the raw data.
    /// </summary>
    void OnShowReward(object data)
    {

        if (data != null)
        {
            UpdateData();
            CommonRewardValue[] reward = data as CommonRewardValue[];
            RewardPopup.Show(data, string.Empty, true, null, false, true);
        }
    }
    /// <summary>
    /// An existing popup is reused. Depth is applied to the panel only when the popup is created,
    /// but every field, mDepth included, is overwritten on each call before InvalidNow.
    /// </summary>
    public static void Show(OpenType openType, TypeEventHandler eventHandler = null,int  depth = 33 ,int need = 0,int useType = 5)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapResourceUsePopup", "BigMapResource");
            GameObject popup = GameObject.Instantiate(prefab) as GameObject;
            popup.GetComponent<UIPanel>().depth = depth;
            mInstance = popup.GetComponent<BigMapResourceUsePopup>();
            PopupManager.AddPopup(popup, true, true, null);
            
        }
        mInstance.mOpenType = openType;
        mInstance.mTypeEventHandler = eventHandler;
        mInstance.mDepth = depth;
        mInstance.mNeed = need;
        mInstance.mUseType = useType;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Does nothing when no popup is open; otherwise it closes through the same path as the Close
    /// button.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClosePopupNoParam();
        }
    }
}
/// <summary>
/// Puts rows with owned stacks after rows without any, then orders by descending item id.
/// BigMapResourcesComparer calls it with the arguments swapped, which reverses both rules.
/// </summary>
public class BigMapResourcesItemValueComparer : IComparer<BigMapResourcesValue>
{

    private static BigMapResourcesItemValueComparer mInstance;

    public static BigMapResourcesItemValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BigMapResourcesItemValueComparer();
            }
            return mInstance;
        }
    }

    public int Compare(BigMapResourcesValue valueA, BigMapResourcesValue valueB)
    {
        int compare = 0;
        if (valueA.items.Count > 0 && valueB.items.Count == 0)
        {
            compare = 1;
        }
        else
        {
            if (valueB.items.Count > 0 && valueA.items.Count == 0)
            {
                compare = -1;
            }
        }
        if (compare == 0)
        {
            compare = valueB.xmlEquip.item_id.CompareTo(valueA.xmlEquip.item_id);
        }

        return compare;
    }
}
/// <summary>
/// Wraps the typed comparer for the non-generic IComparer passed to ListCollection.Sort and swaps
/// the arguments to reverse its order.
/// </summary>
public class BigMapResourcesComparer : IComparer
{
    
    private static BigMapResourcesComparer mInstance;

    public static BigMapResourcesComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BigMapResourcesComparer();
            }
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        BigMapResourcesValue valueA = objA as BigMapResourcesValue;
        BigMapResourcesValue valueB = objB as BigMapResourcesValue;

        return BigMapResourcesItemValueComparer.Instance.Compare(valueB, valueA);
    }
}

/// <summary>
/// One list row: the item table entry and the player's owned stacks of it, which UpdateData
/// replaces after a use.
/// </summary>
public class BigMapResourcesValue
{
    public XmlEquip xmlEquip;
    public List<ItemValue> items;
    public BigMapResourcesValue()
    {
    }
}
