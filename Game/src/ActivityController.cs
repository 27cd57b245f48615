/*
 * Shows the game's activities as a tabbed window, one tab per active activity. Start builds a
 * lookup of activity configs by id, subscribes to the model's "GetAll" notification and asks the
 * model for the activity list. When that arrives, GetAllActivity picks a view prefab for each
 * active entry and registers it as a tab through AddActView, then opens the requested tab or the
 * first one. OnDestroy drops the subscription so the model stops calling back into a destroyed
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityController : Window
{
    private ActivityModel mModel;
    private Dictionary<int, XmlActiveConfig> mDicAtyCon;
    private List<XmlActiveConfig> mAtyCon;

    protected override void Start()
    {
        mTabCollection = new ListCollection();
        mViewPrefabs = new Dictionary<int, GameObject>();
        mViewGos = new Dictionary<int, GameObject>();
        mLbTitle = UnityHelper.GetLabel(transform, "background/Title/Label");
        UIButton close = UnityHelper.GetButton(transform, "background/btnClose");
        EventDelegate.Add(close.onClick, OnClose);

        mTabList = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mTabList.ItemRenderer = LoadItem("ActivityTabItemRender");
        mTabList.eventHandler = OnSelectTab;

        // Dictionary.Add throws on a repeated key, so each activity_id in the config must be
        // unique.
        List<XmlActiveConfig> xmlActive = XmlModel.GetAll<XmlActiveConfig>();
        mDicAtyCon = new Dictionary<int, XmlActiveConfig>();
        foreach (XmlActiveConfig config in xmlActive)
            mDicAtyCon.Add(config.activity_id, config);

        xmlActive = XmlModel.GetAll<XmlActiveConfig>();
        mModel = ModelManager.GetModel<ActivityModel>();
        // The observer is registered before the request so that the "GetAll" result is received
        // here.
        mModel.AddObserver("GetAll",GetAllActivity);           
        mModel.RequestAllActivity();
        CityController.RemoveFlag("Activity", false);
    }
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetAll", GetAllActivity);
        }
        base.OnDestroy();  
    }

    public void AddActivityView(AllActivityListValue act, GameObject go)
    {
        AddActView(act, go);
    }
    
    /// <summary>
    /// Returns null and registers nothing when the id has no config entry. Tab indices therefore
    /// stay consecutive over only the activities that got a tab.
    /// </summary>
    protected ActTabData AddActView(AllActivityListValue act,GameObject go)
    {
        ActTabData tabData = new ActTabData();
        if (!mDicAtyCon.ContainsKey(act.id))
        {
            Logger.Log("不包含活动ID");
            return null;
        }
       
        string desc = string.Empty;
        // An empty server description means the config text is used as is.
        if (act.active_desc.Equals(string.Empty))
        {
            desc = mDicAtyCon[act.id].desc;

        }
        else
        {
            // Each '|'-separated config part is a format string filled with the server part at the
            // same position. The parts are joined with no separator. For example, config "Pay
            // {0}|get {0}" and server "100|5" give "Pay 100get 5". The server is expected to send
            // at least as many parts as the config has.
            string[] serverParts = act.active_desc.Split('|');
            string[] config = mDicAtyCon[act.id].desc.Split('|');
            for(int i=0;i<config.Length;i++)
            {
                config[i] = string.Format(config[i], serverParts[i]);
                desc += config[i];
            }
        }
        tabData.desc = desc;
         // The prefab count before this Add is the new tab's index, so tabs are numbered 0, 1, 2
         // in the order they are added.
         tabData.index = mViewPrefabs.Count;
         tabData.isSelect = false;
         tabData.isDestroy = false;
         tabData.id = act.id;
         tabData.viewId = act.id;
         tabData.title=mDicAtyCon[act.id].name;
         // The tab flag is set only when active equals 1.
         tabData.isFlag= act.active == 1;
         tabData.stime=act.stime;
         tabData.etime=act.etime;
         tabData.window = this;
         tabData.position = new Vector3(80, -40);
         tabData.eventHandler = OnUpdateTabViewData;
        
        mViewPrefabs.Add(tabData.index, go);
        mTabCollection.Add(tabData);

        return tabData;
    }

     /// <summary>
     /// Runs when the model reports the activity list. It does nothing when either the result or
     /// its list is null.
     /// </summary>
     private void GetAllActivity(object data)
    {
        if (mModel.mResultAllActivityListValue != null &&
            mModel.mResultAllActivityListValue.listValue != null)
       {        
           foreach (AllActivityListValue a in mModel.mResultAllActivityListValue.listValue)
           {
               // Entries whose active value is 0 get no tab.
               if (a.active == 0)
                   continue;
               // This config lookup is needed only by the active_type branches further down.
               XmlActiveConfig xmlActive=XmlModel.Get<XmlActiveConfig>(a.id);
               
               if (a.id == 1)
               {
                   AddActivityView(a, LoadView("ActivityDaySignView"));
               }
               else if (a.id == 2)
               {
                   AddActivityView(a, LoadView("ActivityCumulativePayView"));
               }
               else if (a.id == 3)
               {
                   AddActivityView(a, LoadView("ActivityCumulativeBuyView"));
               }
               else if (a.id == 4)
               {
                   AddActivityView(a, LoadView("ActivityMonthCardView"));
               }
               else if (a.id == 5)
               {
                   AddActivityView(a, LoadView("ActivityFirstView"));
               }
               else if (a.id == 6)
               {
                   AddActivityView(a, LoadView("ActivityWishingWellView"));
               }
               else if (a.id == 7)
               {
                   AddActivityView(a, LoadView("ActivitySlotMachineView"));
               }
               else if (a.id == 8)
               {
                   AddActivityView(a, LoadView("ActivityPaysView"));
               }
               else if (a.id == 9)
               {
                   AddActivityView(a, LoadView("ActivityContinuePayView"));
               }
               else if (a.id == 10)
               {
                   AddActivityView(a, LoadView("ActivityDayFirstView"));
               }
               else if (a.id == 11)
               {
                   AddActivityView(a, LoadView("ActivityBoundSaleView"));
               }
               else if (a.id == 12)
               {
                   AddActivityView(a, LoadView("ActivityLvPackageView"));
               }
               else if (a.id == 13)
               {
                   AddActivityView(a, LoadView("ActivitySpecialExchangeView"));
               }
               else if(a.id == 28 || a.id == 30 || a.id == 31 )
               {
                   AddActivityView(a,LoadView("ActivityRankingView"));
               }
               else if (a.id == 32)
               {
                   AddActivityView(a, LoadView("ActivitySevenView"));
               }
               else if (a.id == 33)
               {
                   AddActivityView(a, LoadView("ActivityEatChickenView"));
               }
               else if (a.id == 34)
               {
                   AddActivityView(a, LoadView("ActivityFamilyRankingView"));
               }
               else if (a.id == 36)
               {
                   AddActivityView(a, LoadView("ActivityUpGeneralView"));
               }
               else if (a.id == 47)
               {
                   AddActivityView(a, LoadView("ActivityPerDayPayView"));
               }
               else if (xmlActive!=null && xmlActive.active_type == 5)
               {
                   // Type 5 loads its prefab from the "Shop" module rather than through LoadView.
                   AddActivityView(a, AssetManager.LoadAtModule<GameObject>("ShopPackageViewHeroPackageMod01","Shop"));
               }
               else if (xmlActive!=null && xmlActive.active_type > 0)
               {
                   AddActivityView(a, LoadView("ActivityPackageView"));
               }
               else if (a.id == 48)
               {
                   AddActivityView(a, LoadView("ActivityLoginRewardView"));
               }
               else if (a.id == 50)
               {
                   AddActivityView(a, AssetManager.LoadAtModule<GameObject>("ShopPackageViewOtherPackage", "Shop"));
               }
               else if (a.id == 51 || a.id == 52 || a.id==53)
               {
                   AddActivityView(a, LoadView("ActivityThreeView"));
               }
               else if (a.id == 54)
               {
                   AddActivityView(a, LoadView("ActivityCircularLoginView"));
               }
               else
               {
                   AddActivityView(a, LoadView("ActivityDescView"));
               }
               
           }
           if (mModel.OpenType > 0)
           {
                // The index advances only for active ids found in the config, mirroring which
                // activities get a tab, so it lines up with tab indices.
                int index = 0;
                foreach (AllActivityListValue a in mModel.mResultAllActivityListValue.listValue)
                {
                    // The match is tested before the increment, so index equals the number of tabs
                    // created for earlier entries. For example, with [1 active, 5 inactive, 2
                    // active] and OpenType 2, the check sees index 1 at id 2 and opens the second
                    // tab.
                    if (a.id == mModel.OpenType)
                    {
                        RefreshView(index);
                        // OpenType is cleared once the tab is opened, so the fallback below is
                        // skipped and the request is not reused.
                        mModel.OpenType = 0;
                    }
                    if (a.active != 0 && mDicAtyCon.ContainsKey(a.id))
                    {
                        index++;
                    }
                } 
                // No activity matched the requested one, so the first tab is opened.
                if (mModel.OpenType > 0)
                {
                    RefreshView(0);
                }
           }
           else
           {
               // With no specific activity requested, the first tab is opened.
               RefreshView(0);
           }
       }
    }
    
	/// <summary>
	/// Only passes the selection on to the base window.
	/// </summary>
	protected override void ChangeSelect(TabData data)
	{
		base.ChangeSelect (data);
	}
}
