/*
 * Builds the gem recharge list from the XmlRecharge table plus the server's purchasable activity
 * packages, and opens a detail popup or the activity module when a row is clicked. InitView
 * subscribes to shop, global and activity model events and asks for all activities.
 * GetActivityList picks the activities of types 1 to 4 and requests each one's package details,
 * and GetActivityInfo gathers the replies into mActivityListValue. UpdateData rebuilds the list
 * when the reply for the last requested activity arrives, or at once if no activity qualifies. It
 * shows plain entries for cid up to 9 and one entry per open package whose price equals a cid
 * above 9. Resource pushes refresh the gold and silver labels, and a positive month-card push
 * rebuilds the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each observer added in InitView is removed in OnDestroy, so the same event names and handlers
/// must be used in both places.
/// </summary>
public class PayController : Window
{
    private ShopModel mModel;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;
    private UIListLayoutTiled mListContent;
    private ListCollection mEquipmentCollection;
    private List<RechargeItemValue> mListItems;
    private UILabel LblDiamondNum;
    private UILabel LblGoldNum;
    private ActivityModel mActivityModel;
    private ShopModel mShopModel;
    private AllActivityListValue[] mActivityList;
    /// <summary>
    /// Package details received so far, one entry per active_id when listvo is set; UpdateData
    /// reads it to build the bundle rows.
    /// </summary>
    private List<PresultPackageListValue> mActivityListValue;
    /// <summary>
    /// Active id of the last package requested by GetActivityList; the reply for it triggers the
    /// first list rebuild.
    /// </summary>
    private int mLastAtivityId;
    private int itemNum;
    /// <summary>
    /// Comma-joined ids of the qualifying activities, rebuilt on each activity list reply.
    /// </summary>
    private string mActivityIdString = string.Empty;
    protected override void InitView()
    {     
        HideTab();
        this.mLbTitle.text = XmlModel.GetLanguage("shop_gem_title");

        // With payment off, the method returns before any model is fetched or observer added.
        // mModel and the other models stay null, so OnDestroy skips their removal.
        if (Config.IsPay == false)
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_unopened"), null, 1.5f, 888);
            return;
        }

        this.mModel = ModelManager.GetModel<ShopModel>();
        // OnClickItem calls ContainsKey on RechargeId, so it is created here when missing.
        if (mModel.RechargeId == null)
        {
            mModel.initRechargeId();
        }
        this.mModel.AddObserver("gem_shop_update", UpdateData);
        this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
        this.mGlobalModel.AddObserver("UpdateResource", UpdateUIList);
        this.mGlobalModel.AddObserver("show_god_hero_tip", ShowGodHeroTip);
        this.mCityModel = ModelManager.GetModel<CityModel>();
        
   
        this.mActivityModel = ModelManager.GetModel<ActivityModel>();
        this.mActivityModel.RequestAllActivity();
        this.mActivityModel.AddObserver("GetAll", GetActivityList);

        this.mShopModel = ModelManager.GetModel<ShopModel>();
        mShopModel.AddObserver("show_package_info", GetActivityInfo);

        mListContent = UnityHelper.GetObject(this.transform, "View/ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopGemItemRender", "Pay");
        mListContent.EventHandler = OnClickItem;
        mListContent.DataProvider = null;
        mListContent.onValidate = OnListValidata;
      
        mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;

        LblDiamondNum = UnityHelper.GetLabel(this.transform, "View/Diamond/Label");
        LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();

        LblGoldNum = UnityHelper.GetLabel(this.transform, "View/Gold/Label");
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

        // GetActivityInfo and UpdateData both read this list, so it must exist before their events
        // are handled.
        mActivityListValue = new List<PresultPackageListValue>();

        PanelCuesArrow();
    }
    protected override void OnDestroy()
    {
        if (this.mModel != null) this.mModel.RemoveObserver("gem_shop_update", UpdateData);
        if (this.mGlobalModel != null)
        {
            this.mGlobalModel.RemoveObserver("UpdateResource", UpdateUIList);
            this.mGlobalModel.RemoveObserver("show_god_hero_tip", ShowGodHeroTip);
        }

        if (this.mActivityModel != null)
        {
            this.mActivityModel.RemoveObserver("GetAll", GetActivityList);
            this.mActivityModel = null;
        }

        if (this.mShopModel != null)
        {
            mShopModel.RemoveObserver("show_package_info", GetActivityInfo);
        }

        mActivityListValue = null;
        base.OnDestroy();
    }
    void OnListValidata()
    {
        // Runs only while the shop model's mIsOpenBuyMcard flag is set, and clears the flag, so
        // the scroll happens once.
        if (mModel.mIsOpenBuyMcard)
        {
            {
                ArrayList list = XmlModel.GetAll("XmlRecharge");
                // Half the recharge table size, rounded up: 7 entries give 3, and 8 give 4.
                int count = list.Count / 2;
                if (list.Count % 2 == 1)
                {
                    count++;
                }
                // When count is above 3, the scroll panel springs to x = -(count - 4) * 200 - 70,
                // y = 60 at strength 10; for 10 entries count is 5 and x is -270.
                if (count > 3)
                {
                    //设置动画效果
                    SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-(count - 4) * 200 - 70, 60f), 10);
                }
                mModel.mIsOpenBuyMcard = false;
            }
        }
       
    }
    private void UpdateUIList(object data = null)
    {
        // Both labels are refreshed on every UpdateResource push, whatever its payload.
        LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

        // A push that is not a PushResourceValue array is ignored.
        PushResourceValue[] resource = data as PushResourceValue[];
        if (resource == null)
        {
            return;
        }
        for (int i = 0; i < resource.Length; i++)
        {
            // Because of the break below, only the first "mcard" entry with a positive value acts.
            // It tells the city model to reset its month card button, then rebuilds the list.
            if (resource[i].type.Equals("mcard"))
            {
                if (resource[i].value > 0)
                {
                    mCityModel.NotifyAnObserver("RESET_CITY_MONTHCARD_BUTTON_STATE", true);
                    ArrayList list = XmlModel.GetAll("XmlRecharge");
                    mEquipmentCollection = new ListCollection();
                    int count = list.Count / 2;
                    if (list.Count % 2 == 1)
                    {
                        count++;
                    }
                    itemNum = count;
                    // Pairs entry j with entry j + count and leaves the last entry alone when the
                    // size is odd; 5 entries give count 3 and ids c0_c3, c1_c4 and c2 from their
                    // cids. UpdateData then replaces this collection with a new one.
                    for (int j = 0; j < count; j++)
                    {
                        string id = (list[j] as XmlRecharge).cid.ToString();
                        if (j + count != list.Count)
                        {
                            id = id + "_" + (list[j + count] as XmlRecharge).cid;
                        }
                        mEquipmentCollection.Add(id);
                    }

                    UpdateData();
                    break;
                }
            } 
        }
    }
    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="data"></param>
    private void UpdateData(object data = null)
    {
        ArrayList list = XmlModel.GetAll("XmlRecharge");
        mEquipmentCollection = new ListCollection();
        mListItems = new List<RechargeItemValue>();
        int count = list.Count;
        RechargeItemValue item;
        for (int i = 0; i < count; ++i)
        {
            item = new RechargeItemValue();
            item.xml = list[i] as XmlRecharge;
            // An entry with cid 10 or more appears only as an activity bundle and is never added
            // as a plain row. One bundle is added for each stored package whose price parses to
            // this cid and whose limt_buy - buyNum is still positive, so one cid can yield zero,
            // one or several rows.
            if ((list[i] as XmlRecharge).cid > 9)
            {
                for (int j = 0; j < mActivityListValue.Count; j++)
                {
                    if (mActivityListValue[j].listvo != null)
                    {
                        if ((list[i] as XmlRecharge).cid == int.Parse(mActivityListValue[j].listvo.price) && mActivityListValue[j].listvo.limt_buy - mActivityListValue[j].listvo.buyNum > 0)
                        {
                            RechargeItemValue bundleItem = new RechargeItemValue();
                            bundleItem.xml = item.xml;
                            bundleItem.activityValue = mActivityListValue[j].listvo;
                            mListItems.Add(bundleItem);
                        }
                    }
                }
            }
            else
            {
                mListItems.Add(item);
            }
        }
        // The comparer puts cids of 10 and up before the rest, each group in ascending order; cids
        // 3, 12, 1 and 10 sort to 10, 12, 1, 3.
        mListItems.Sort(RechargeItemValueComparer.Instance);
        for (int i = 0; i < mListItems.Count; i++)
        {
            mEquipmentCollection.Add(mListItems[i]);
        }
        mListContent.DataProvider = mEquipmentCollection;
        if (!mModel.mIsOpenBuyMcard)
        {
            mListContent.InvalidAnimateNow(1);//延迟1帧刷新效果
        }
        
        ListArrow();
    }
    private void BuySuccess(object data)
    {
        LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();
    }

    /// <summary>
    /// Bundles that share a cid compare as equal, and List.Sort keeps no fixed order among equal
    /// items.
    /// </summary>
    public class RechargeItemValueComparer : IComparer<RechargeItemValue>
    {
        private static RechargeItemValueComparer mInstance;
        /// <summary>
        /// Created on first use and shared by every later sort.
        /// </summary>
        public static RechargeItemValueComparer Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new RechargeItemValueComparer();
                }
                return mInstance;
            }
        }
        public int Compare(RechargeItemValue valueA, RechargeItemValue valueB)
        {
            int result;
            if (valueA.xml.cid >= 10 && valueB.xml.cid < 10)
            {
                result = -1;
            }
            else
            {
                if (valueA.xml.cid < 10 && valueB.xml.cid >= 10)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            if (result == 0)
            {
                result = valueA.xml.cid.CompareTo(valueB.xml.cid);
            }
            return result;
        }
    }
    private void OnClickItem(string type, object data)
    {
        RechargeItemValue rechargeItemValue = data as RechargeItemValue;


        LoginModel subModel = ModelManager.GetModel<LoginModel>();

        // A bundle row whose activity config has active_type 2 opens the Activity module on that
        // activity through OpenType; every other row opens RechargeDetailPopup.
        if (rechargeItemValue.activityValue != null)
        {
            XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(rechargeItemValue.activityValue.active_id);
            if (xmlActiveConfig != null && xmlActiveConfig.active_type == 2)
            {
                ActivityModel subModel2 = ModelManager.GetModel<ActivityModel>();
                subModel2.OpenType = rechargeItemValue.activityValue.active_id;
                ModuleManager.Show("Activity", false);
            }
            else
            {
                // The flag passed is true only when the shop model's RechargeId lacks this entry's
                // pid and the entry's coefficient is above 1.
                RechargeDetailPopup.Show(rechargeItemValue.xml, !ModelManager.GetModel<ShopModel>().RechargeId.ContainsKey(rechargeItemValue.xml.pid) && rechargeItemValue.xml.coefficient > 1, rechargeItemValue.activityValue);
            }
        }
        else
        {
            RechargeDetailPopup.Show(rechargeItemValue.xml, !ModelManager.GetModel<ShopModel>().RechargeId.ContainsKey(rechargeItemValue.xml.pid) && rechargeItemValue.xml.coefficient > 1, rechargeItemValue.activityValue);
        }
    }
    private UISprite mListUp;

    private UISprite mListDown;

    private void PanelCuesArrow()
    {
        mListUp = UnityHelper.GetSprite(this.transform, "View/Up");

        mListDown = UnityHelper.GetSprite(this.transform, "View/Down");

       
    }

    private void ListArrow()
    {

    }
    private void RefreshListPanelCuesArrow()
    {

    }
    private void ShowGodHeroTip(object data)
    {
        GodHeroCityPopup.Show(false);
    }

    /// <summary>
    /// 获取到当前服活动列表
    /// </summary>
    /// <param name="data"></param>
    private void GetActivityList(object data)
    {
        // A null payload leaves the list and the stored package state unchanged.
        if (data != null)
        {
           mActivityList = data as AllActivityListValue[];
           // Reset here, but mActivityListValue is not cleared, so replies for ids already stored
           // replace their old entries in GetActivityInfo.
           mLastAtivityId = 0;
           mActivityIdString = string.Empty;
           for (int i = 0; i < mActivityList.Length; i++)
           {
               XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(mActivityList[i].id);
               if (xmlActiveConfig != null )
               {
                   // Activities with no config, or with a type outside 1 to 4, are skipped;
                   // activities 7 (type 1), 9 (type 5) and 12 (type 2) give "7,12".
                   if (xmlActiveConfig.active_type == 1 
                       || xmlActiveConfig.active_type == 2
                       || xmlActiveConfig.active_type == 3
                       || xmlActiveConfig.active_type == 4)
                   {
                       if (mActivityIdString == string.Empty)
                       {
                           mActivityIdString += mActivityList[i].id;
                       }
                       else
                       {
                           mActivityIdString += "," + mActivityList[i].id;
                       }
                   }
               }
           }
           // With no qualifying activity no package reply will come, so the list is built at once
           // from the table alone.
           if (mActivityIdString == string.Empty)
           {
               UpdateData();
               return;
           }
           string[] idList = mActivityIdString.Split(',');
           
           // Sends one package request per id; for "7,12" it requests 7 and 12 and stores 12 as
           // mLastAtivityId.
           for (int i = 0; i < idList.Length; i++)
           {
               if (i+1 == idList.Length)
               {
                   mLastAtivityId = int.Parse(idList[i]);
               }
               //发送请求
               mShopModel.OpenPackageInfo(int.Parse(idList[i]));
           }

          
        }
    }
    /// <summary>
    /// 获取当前礼包具体信息
    /// </summary>
    /// <param name="data"></param>
    private void GetActivityInfo(object data)
    {
     
        // A reply whose active_id is already stored replaces that entry. If that package is sold
        // out (buyNum equals limt_buy), its first matching row is removed from the shown
        // collection without a full rebuild.
        bool isExist = false;
        for (int i = 0; i < mActivityListValue.Count; i++)
        {
            if ((data as PresultPackageListValue).listvo != null && mActivityListValue[i].listvo != null)
            {
                if ((data as PresultPackageListValue).listvo.active_id == mActivityListValue[i].listvo.active_id)
                {
                    mActivityListValue[i] = (data as PresultPackageListValue);
                    isExist = true;
                    if (mListItems != null)
                    {
                        for (int j = 0; j < mListItems.Count; j++)
                        {
                            if (mListItems[j].activityValue != null && mListItems[j].activityValue.active_id == mActivityListValue[i].listvo.active_id)
                            {
                                if (mActivityListValue[i].listvo.buyNum == mActivityListValue[i].listvo.limt_buy)
                                {
                                    mEquipmentCollection.Remove(mListItems[j]);
                                    break;
                                }
                            }
                        }
                    }
                    
                  
                }
            }
        }
        // New replies are appended, and only the reply for mLastAtivityId rebuilds the list. A
        // reply with a null listvo is always appended and never triggers a rebuild, and a new
        // package arriving after the last one is stored but shown only at the next rebuild.
        if (!isExist)
        {
            
            mActivityListValue.Add(data as PresultPackageListValue);
            if ((data as PresultPackageListValue).listvo != null && (data as PresultPackageListValue).listvo.active_id == mLastAtivityId)
            {
                UpdateData();
            }
        }
      
    }
}
