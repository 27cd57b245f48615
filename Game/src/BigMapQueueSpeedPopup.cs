/*
 * Speed-up popup for the marching queue record set through Data. CommitData fills three item slots
 * and the remaining time, then enables Update, which redraws the progress about once per second.
 * Using an owned item sends DoSpeedRoute; Buy calls RequestBuyItem first, and the matching BuyItem
 * push sends DoSpeedRoute for that item. SpeedRouteSucceed copies the new times into the record
 * and refreshes, and when no time is left the popup disables itself and is destroyed.
 */
using System;
using UnityEngine;

public class BigMapQueueSpeedPopup : UIScriptBehaviour
{
    private UIProgressBar mProgress;
    private UILabel mProgressLabel;
    /// <summary>
    /// Found in child order under Canvas/Item; UpdateItem fills indexes 0 to 2.
    /// </summary>
    private UIBigMapSpeedItemRender[] mItemRenders;
    /// <summary>
    /// Item from the last click; a BuyItem push for the same item id triggers the speed-up and
    /// clears it.
    /// </summary>
    private ItemValue mSave;

    /// <summary>
    /// Seconds gathered since the last once-per-second redraw.
    /// </summary>
    private float mDeltaTime = 0f;

    private BigMapModel mModel;
    private BagModel mBagModel;

    protected override void Start()
    {
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "Canvas/Progress");
        mProgressLabel = UnityHelper.GetLabel(mProgress, "Label");
        GameObject layout = UnityHelper.GetObject(transform, "Canvas/Item");
        mItemRenders = layout.GetComponentsInChildren<UIBigMapSpeedItemRender>(true);
        for (int i = 0; i < mItemRenders.Length; ++i)
        {
            mItemRenders[i].eventHandler = OnItemTrigger;
        }

        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("SpeedRouteSucceed", OnSpeedSucceed);

        mBagModel = ModelManager.GetModel<BagModel>();
        mBagModel.AddObserver("BuyItem", OnBuyItem);

        UIButton close = UnityHelper.GetButton(transform, "Canvas/btnClose");
        EventDelegate.Add(close.onClick, OnClickClose);

        UnityHelper.SetLabelText(transform, "Canvas/Title/Label", "bigmap_jiasuxingjun");

        base.Start();
    }

    protected override void CommitData()
    {
        UpdateItem();
        UpdateTime(false);
        mDeltaTime = 0f;
        enabled = true;
    }

    /// <summary>
    /// Progress is elapsed time over the whole span, with reduce_time and callbackTime counted as
    /// already elapsed. Example: stime 100, etime 400, reduce_time 60, callbackTime 0 and now 190
    /// give elapsed 150, 50 percent and 150 seconds left. tween animates over one second; otherwise
    /// any running tween is stopped and the bar is set directly.
    /// </summary>
    private void UpdateTime(bool tween)
    {
        BigMapArmyQueueValue data = mData as BigMapArmyQueueValue;
        int elapsed = (int)TimeHelper.ticks - data.stime + data.reduce_time + data.callbackTime;
        int all = data.etime - data.stime;
        float percent = (float)elapsed / (float)all;
        int left = Mathf.Max(0, all - elapsed);
        mProgressLabel.text = XmlModel.GetLanguage("bigmap_shengyushijian") + TimeHelper.GetString(left);

        if (tween)
        {
            UITweenBar.Begin(mProgress, percent, 1f);
        }
        else
        {
            UITweenBar tweenBar = mProgress.GetComponent<UITweenBar>();
            if (tweenBar != null)
            {
                tweenBar.enabled = false;
            }
            mProgress.value = percent;
        }
        // With no time left, Update is disabled, so item clicks are ignored, and the popup
        // destroys itself.
        if (left <= 0)
        {
            enabled = false;
            OnClickClose();
        }
    }

    /// <summary>
    /// Slots 0 and 1 always show, with a count of 0 when not owned; slot 2 shows only while item
    /// 12030288 is owned.
    /// </summary>
    private void UpdateItem()
    {
        GlobalModel model = GlobalModel.GetInstance();
        int[] items = { 12030285, 12030286 };
        for (int i = 0; i < items.Length; ++i)
        {
            ItemValue val = model.GetItemById(items[i]);
            if (val == null)
            {
                val = new ItemValue();
                val.item_id = items[i];
                val.num = 0;
            }
            mItemRenders[i].Data = val;
        }

        ItemValue item = model.GetItemById(12030288);
        mItemRenders[2].gameObject.SetActive(item != null);
        mItemRenders[2].Data = item;

        mDeltaTime = 0f;
        UpdateTime(false);
        enabled = true;
    }

    private void OnUseItem(string type, object data)
    {
        if (!enabled)
        {
            return;
        }
        BigMapArmyQueueValue queue = mData as BigMapArmyQueueValue;
        ItemValue value = data as ItemValue;
        mModel.DoSpeedRoute(queue.eventid, value.item_id, queue.userid);
    }

    void OnDestroy()
    {
        if (mBagModel != null)
        {
            mBagModel.RemoveObserver("BuyItem", OnBuyItem);
            mModel.RemoveObserver("SpeedRouteSucceed", OnSpeedSucceed);
        }
    }

    /// <summary>
    /// enabled is false once the timer has run out. Use sends the speed-up at once; Buy buys one
    /// item and keeps it in mSave for OnBuyItem.
    /// </summary>
    private void OnItemTrigger(string type, object data)
    {
        if (!enabled)
        {
            return;
        }
        mSave = data as ItemValue;
        if (type == "Use")
        {
            BigMapArmyQueueValue queue = mData as BigMapArmyQueueValue;
            ItemValue value = data as ItemValue;
            mModel.DoSpeedRoute(queue.eventid, value.item_id, queue.userid);
            return;
        }
        if (type == "Buy")
        {
            mBagModel.RequestBuyItem(mSave.item_id, 1, 4);
        }
    }

    /// <summary>
    /// Copies the server's new times and event id into the record held in Data, then tweens the
    /// bar, refreshes item counts and shows a success notice.
    /// </summary>
    private void OnSpeedSucceed(object data)
    {
        BigMapArmyQueueValue value = data as BigMapArmyQueueValue;
        BigMapArmyQueueValue queue = mData as BigMapArmyQueueValue;
        queue.stime = value.stime;
        queue.etime = value.etime;
        queue.reduce_time = value.reduce_time;
        queue.eventid = value.eventid;
        mDeltaTime = 0f;
        UpdateTime(true);
        UpdateItem();
        LabelAlert.Show(XmlModel.GetLanguage("bigmap_jiasuchenggong"));
    }

    /// <summary>
    /// Purchases of other items, and purchases with no pending click, are ignored.
    /// </summary>
    private void OnBuyItem(object data)
    {
        ASObject obj = data as ASObject;
        if (mSave != null && (int)obj["item_id"] == mSave.item_id)
        {
            BigMapArmyQueueValue value = mData as BigMapArmyQueueValue;
            mModel.DoSpeedRoute(value.eventid, mSave.item_id, value.userid);
            mSave = null;
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1f)
        {
            // Subtracting one second rather than resetting to zero keeps the redraws close to once
            // per second.
            mDeltaTime -= 1f;
            UpdateTime(true);
        }
    }
}
