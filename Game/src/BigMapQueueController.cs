/*
 * Army screen with two tabs: the march queue and the military report list. Start binds both lists,
 * subscribes to BigMapModel and BagModel, requests queue and report data and works out how many
 * slots the town level unlocks. mListData holds the queue records; every reply, push add and push
 * delete edits it, then UpdateItemRender rebuilds the whole list with empty and locked slots.
 * Queue row events centre the map, send armies home, recall them, buy the recall item or open the
 * speed-up and detail popups. Setting DefaultOpen to 2 before opening selects the report tab once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 军队详细
/// </summary>
public class BigMapQueueController : Controller
{
    private UILabel mTitle;

    private GameObject mQueue;
    private UIListContent mQueueLayout;

    private GameObject mMilitary;
    private GameObject mMilitaryFlag;
    private UIListContent mMilitaryLayout;

    private BigMapUserDetailPopup mUserDetailPopup;
    private BigMapTransportDetailPopup mTransportDetailPopup;

    private List<BigMapArmyQueueValue> mListData;

    /// <summary>
    /// Number of slots open at the current town level, from GetMaxQueue.
    /// </summary>
    private int mMaxQueue;
    /// <summary>
    /// Total slot count; GetMaxQueue replaces the 4 with the length of the level list.
    /// </summary>
    private int mLimitQueue = 4;

    /// <summary>
    /// Queue waiting on a recall item purchase; OnBuyItemSucceed recalls it when a purchase of item
    /// 12030287 is reported.
    /// </summary>
    private BigMapArmyQueueValue mSelectQueue;

    private BigMapModel mModel;
    private BagModel mBagModel;

    /// <summary>
    /// Static so callers can set it before the screen opens; 2 selects the report tab once and is
    /// then reset to 1.
    /// </summary>
    public static int DefaultOpen = 1;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Canvas/Title/Label");
        mTitle.text = XmlModel.GetLanguage("bigmap_junduixiangqiang");

        mQueue = UnityHelper.GetObject(transform, "Canvas/Queue");
        mQueueLayout = UnityHelper.Get<UIListContent>(mQueue, "Layout");
        mQueueLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapQueueRender", "BigMap");
        mQueueLayout.eventHandler = OnQueueTrigger;

        mMilitaryFlag = UnityHelper.GetObject(transform, "Canvas/ToggleMilitary/Flag");
        mMilitary = UnityHelper.GetObject(transform, "Canvas/Military");
        mMilitaryLayout = UnityHelper.Get<UIListContent>(mMilitary, "Layout");
        mMilitaryLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapMilitaryRender", "BigMap");
        mMilitaryLayout.eventHandler = OnMilitaryTrigger;

        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("PushDeleteQueue", OnDeleteQueue);
        mModel.AddObserver("PushAddQueue", OnAddQueue);
        mModel.AddObserver("GetQueueInfoSucceed", OnGetQueueSucceed);
        mModel.AddObserver("GetMilitarySucceed", OnGetMilitarySucceed);
        mModel.AddObserver("SpeedRouteSucceed", OnSpeedRouteSucceed);
        mModel.DoGetQueue();
        mModel.DoGetMilitary();

        mBagModel = ModelManager.GetModel<BagModel>();
        mBagModel.AddObserver("BuyItem", OnBuyItemSucceed);

        // Sets both mMaxQueue and mLimitQueue, which UpdateItemRender reads to add empty and
        // locked slots.
        mMaxQueue = GetMaxQueue();

        UIButton close = UnityHelper.GetButton(transform, "Canvas/btnClose");
        UIToggle queue = UnityHelper.Get<UIToggle>(transform, "Canvas/ToggleQueue");
        UIToggle military = UnityHelper.Get<UIToggle>(transform, "Canvas/ToggleMilitary");
        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(queue.onChange, OnChangeQueue);
        EventDelegate.Add(military.onChange, OnChangeMilitary);

        UnityHelper.SetLabelText(queue.transform, "Label", "bigmap_junduixiangqiang");
        UnityHelper.SetLabelText(military.transform, "Label", "bigmap_junqingxinxi");

        base.Start();

        // Runs after base.Start; selecting the military toggle fires OnChangeMilitary, which shows
        // the report panel and its title.
        if (DefaultOpen == 2)
        {
            DefaultOpen = 1;
            military.value = true;
            queue.value = false;
        }
    }

    /// <summary>
    /// The BagModel observer is removed inside the mModel check; Start sets both models.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("PushDeleteQueue", OnDeleteQueue);
            mModel.RemoveObserver("PushAddQueue", OnAddQueue);
            mModel.RemoveObserver("GetQueueInfoSucceed", OnGetQueueSucceed);
            mModel.RemoveObserver("GetMilitarySucceed", OnGetMilitarySucceed);
            mModel.RemoveObserver("SpeedRouteSucceed", OnSpeedRouteSucceed);
            mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
        }
    }

    protected override void OnClose()
    {
        ModuleManager.Hide(gameObject, true);
    }

    /// <summary>
    /// The language entry bigmap_queue_lv is a comma list with one town level per slot, and a slot
    /// counts as open when townLevel reaches its level. Example: "1,10,20,30" with townLevel 15
    /// returns 2 and sets mLimitQueue to 4.
    /// </summary>
    private int GetMaxQueue()
    {
        string[] levels = XmlModel.GetLanguage("bigmap_queue_lv").Split(',');

        CityModel cityModel = ModelManager.GetModel<CityModel>();
        int max = 0;
        for (int i = 0; i < levels.Length; ++i)
        {
            if (cityModel.townLevel >= int.Parse(levels[i]))
            {
                max++;
            }
        }
        mLimitQueue = levels.Length;
        return max;
    }

    /// <summary>
    /// Returns the level listed for the first slot that is not yet open. With "1,10,20,30" and 2
    /// slots open it returns 20; with every slot open it returns 0.
    /// </summary>
    private int GetQueueOpenLevel()
    {
        if (mMaxQueue == mLimitQueue)
        {
            return 0;
        }
        string[] levels = XmlModel.GetLanguage("bigmap_queue_lv").Split(',');

        return int.Parse(levels[mMaxQueue]);
    }

    private void OnGetQueueSucceed(object data)
    {
        // A null reply keeps the previous records but still rebuilds the list.
        if (data != null)
        {
            mListData = new List<BigMapArmyQueueValue>(data as BigMapArmyQueueValue[]);
        }
        UpdateItemRender();
    }

    private void OnGetMilitarySucceed(object data)
    {
        mMilitaryLayout.DataProvider = data as ListCollection;
        // The tab flag shows while at least one report exists.
        mMilitaryFlag.SetActive(mMilitaryLayout.DataProvider.Count > 0);
    }

    /// <summary>
    /// A speed-up changes queue times, so the whole queue is fetched again.
    /// </summary>
    private void OnSpeedRouteSucceed(object data)
    {
        mModel.DoGetQueue();
    }

    private void OnBuyItemSucceed(object data)
    {
        ASObject obj = data as ASObject;
        // Only a purchase of item 12030287 with a pending queue sends the recall.
        if ((int)obj["item_id"] == 12030287 && mSelectQueue != null)
        {
            mModel.DoTurnaroundRoute(mSelectQueue.eventid);
        }
    }

    /// <summary>
    /// Rows are every record, then empty slots up to mMaxQueue, then one locked slot while not
    /// every slot is open. Move type 10 records are listed but do not take a slot. Example:
    /// mMaxQueue 2, limit 4, and records of types 1 and 10 give record, record, empty, locked.
    /// isReturn marks a record whose end point is the main city.
    /// </summary>
    private void UpdateItemRender()
    {
        BigMapMainCityInfoListValue main = mModel.GetMainCity();
        int length = mListData != null ? mListData.Count : 0;
        ListCollection lc = new ListCollection();
        int count = 0;
        for (int i = 0; i < length; ++i)
        {
            BigMapArmyQueueListValue data = new BigMapArmyQueueListValue();
            data.queue = mListData[i];
            data.isReturn = mListData[i].ex == main.x && mListData[i].ey == main.y;

            lc.Add(data);
            if (mListData[i].move_type != 10)
            {
                count++;
            }
        }
        for (int i = count; i < mMaxQueue; ++i)
        {
            BigMapArmyQueueListValue empty = new BigMapArmyQueueListValue();
            empty.isEmpty = true;
            lc.Add(empty);
        }
        if (mMaxQueue < mLimitQueue)
        {
            BigMapArmyQueueListValue lockQueue = new BigMapArmyQueueListValue();
            lockQueue.isLock = true;
            lockQueue.open_level = GetQueueOpenLevel();
            lc.Add(lockQueue);
        }
        mQueueLayout.DataProvider = lc;
    }

    /// <summary>
    /// For each pushed event id, the first record with that id is removed; ids not in the list are
    /// skipped, and nothing happens without local records or a pushed list.
    /// </summary>
    private void OnDeleteQueue(object data)
    {
        BigMapQueuePushValue value = data as BigMapQueuePushValue;
        if (mListData == null || mListData.Count == 0 || value.listvo == null)
        {
            return;
        }
        for (int i = 0; i < value.listvo.Length; ++i)
        {
            for (int j = 0; j < mListData.Count; ++j)
            {
                if (value.listvo[i].eventid == mListData[j].eventid)
                {
                    mListData.RemoveAt(j);
                    break;
                }
            }
        }
        UpdateItemRender();
    }

    private void OnAddQueue(object data)
    {
        BigMapArmyQueueValue value = data as BigMapArmyQueueValue;
        // A push can arrive before any queue reply, so the list is created here when needed.
        if (mListData == null)
        {
            mListData = new List<BigMapArmyQueueValue>();
        }
        mListData.Add(value);
        UpdateItemRender();
    }

    private void OnChangeQueue()
    {
        // onChange fires on both select and deselect; only the toggle that became selected changes
        // the panels.
        if (UIToggle.current.value)
        {
            AudioManager.PlayButtonSound();
            mTitle.text = XmlModel.GetLanguage("bigmap_junduixiangqiang");
            mQueue.SetActive(true);
            mMilitary.SetActive(false);
        }
    }

    private void OnChangeMilitary()
    {
        if (UIToggle.current.value)
        {
            AudioManager.PlayButtonSound();
            mTitle.text = XmlModel.GetLanguage("bigmap_junqingxinxi");
            mQueue.SetActive(false);
            mMilitary.SetActive(true);
        }
    }

    /// <summary>
    /// Goto centres the map on the report's cell and closes the screen; Finish fetches the reports
    /// again.
    /// </summary>
    private void OnMilitaryTrigger(string type, object data)
    {
        if (type == "Goto")
        {
            BigMapArmyMilitaryListValue value = data as BigMapArmyMilitaryListValue;
            mModel.MoveToCell(value.x, value.y);
            OnClose();
        }
        else if (type == "Finish")
        {
            mModel.DoGetMilitary();
        }
    }

    /// <summary>
    /// Empty and locked rows carry a null queue, so Goto on them centres the map on the main city.
    /// The other event types read value.queue directly.
    /// </summary>
    private void OnQueueTrigger(string type, object data)
    {
        BigMapArmyQueueListValue value = data as BigMapArmyQueueListValue;
        if (type == "Goto")
        {
            if (value.queue == null)
            {
                BigMapMainCityInfoListValue main = mModel.GetMainCity();
                mModel.MoveToCell(main.x, main.y);
                OnClose();
                return;
            }
            // Move types 10 and 13 open other windows instead of moving the map.
            if (value.queue.move_type == 10)
            {
                OnClose();
                Window.Show("Wall", 4);
                return;
            }
            if (value.queue.move_type == 13)
            {
                OnClose();
                Window.Show("Family", 3);
                return;
            }
            XmlMovebasc xmlMove = XmlModel.Get<XmlMovebasc>(value.queue.move_type);
            BigMapModel.Point p = new BigMapModel.Point();
            // For types with a positive move_basc, the position is interpolated along the straight
            // line from start to end; callbackTime is added to elapsed and reduce_time is taken
            // off the total. Example: stime 100, etime 200, no reductions, now 150 gives percent
            // 0.5 and the midpoint rounded to a cell.
            if (xmlMove.move_basc > 0)
            {
                int elapsed = (int)TimeHelper.ticks - value.queue.stime + value.queue.callbackTime;
                int all = value.queue.etime - value.queue.stime - value.queue.reduce_time;
                float percent = (float)elapsed / (float)all;
                Vector3 start = new Vector3(value.queue.sx, value.queue.sy);
                Vector3 target = new Vector3(value.queue.ex, value.queue.ey);
                float length = Vector3.Distance(start, target) * percent;
                Vector3 offset = (target - start).normalized * length;
                Vector3 goto3d = offset + start;
                p.x = Mathf.RoundToInt(goto3d.x);
                p.y = Mathf.RoundToInt(goto3d.y);
            }
            else
            {
                // Other types jump straight to the end point.
                p.x = value.queue.ex;
                p.y = value.queue.ey;
            }
            mModel.MoveToCell(p.x, p.y);
            OnClose();
        }
        else if (type == "Return")
        {
            // Move type 9 uses its own return request.
            if (value.queue.move_type != 9)
            {
                mModel.DoReturnHome(value.queue.eventid);
            }
            else
            {
                mModel.DoCantonmentReturn(value.queue.eventid);
            }
        }
        else if (type == "Recall")
        {
            // Recall needs item 12030287. With stock, a confirm shows the count and recalls;
            // without, confirming buys one and OnBuyItemSucceed sends the recall.
            ItemValue item = GlobalModel.GetInstance().GetItemById(12030287);
            XmlEquip xml = XmlModel.Get<XmlEquip>(12030287);
            if (item != null && item.num > 0)
            {
                string message = string.Format(XmlModel.GetLanguage("bigmap_zhaohuiqueren"), xml.item_name, xml.item_name);
                Alert.Show(message + item.num, XmlModel.GetLanguage("com_tips"), Alert.ButtonStyle.YesNo, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                        mModel.DoTurnaroundRoute(value.queue.eventid);
                    }
                });
            }
            else
            {
                string message = string.Format(XmlModel.GetLanguage("bigmap_zhaohuibuzu"), xml.item_name, xml.item_name);
                Alert.Show(message, XmlModel.GetLanguage("com_tips"), Alert.ButtonStyle.YesNo, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                        mSelectQueue = value.queue;
                        mBagModel.RequestBuyItem(12030287, 1, 1);
                    }
                });
            }
        }
        else if (type == "Speed")
        {
            // A new speed-up popup is created on each click; it destroys itself when closed.
            GameObject prefab = AssetManager.LoadAtModule("BigMapQueueSpeedPopup", "BigMap");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            BigMapQueueSpeedPopup popup = go.GetComponent<BigMapQueueSpeedPopup>();
            popup.Data = value.queue;
        }
        else if (type == "Detail")
        {
            // detail_type 1 shows the heroes and soldiers, and 2 shows the transport record. Each
            // popup is created once and reused; other values do nothing.
            XmlMovebasc xmlMove = XmlModel.Get<XmlMovebasc>(value.queue.move_type);
            if (xmlMove.detail_type == 1)
            {
                if (mUserDetailPopup == null)
                {
                    GameObject prefab = AssetManager.LoadAtModule("BigMapUserDetailPopup", "BigMap");
                    GameObject go = NGUITools.AddChild(gameObject, prefab);
                    mUserDetailPopup = go.GetComponent<BigMapUserDetailPopup>();
                }
                BigMapUserDetailValue val = new BigMapUserDetailValue();
                val.heroes = value.queue.hero;
                val.soldiers = value.queue.soldiers;
                mUserDetailPopup.gameObject.SetActive(true);
                mUserDetailPopup.Data = val;
            }
            else if (xmlMove.detail_type == 2)
            {
                if (mTransportDetailPopup == null)
                {
                    GameObject prefab = AssetManager.LoadAtModule("BigMapTransportDetailPopup", "BigMap");
                    GameObject go = NGUITools.AddChild(gameObject, prefab);
                    mTransportDetailPopup = go.GetComponent<BigMapTransportDetailPopup>();
                }
                mTransportDetailPopup.gameObject.SetActive(true);
                mTransportDetailPopup.Data = value.queue;
            }
        }
    }

    /// <summary>
    /// Fetches the queue again when called after Start; before Start mModel is null and nothing
    /// happens, since Start makes its own request.
    /// </summary>
    public void Initialize()
    {
        if (mModel != null)
        {
            mModel.DoGetQueue();
        }
    }
}
