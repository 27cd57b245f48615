/*
 * Shows one day's reward from a month card: an item icon added at runtime plus a count label. A
 * click on the icon is forwarded to this renderer's handler together with the renderer's own data.
 */
using UnityEngine;

public class UIActivityMonthCardDayRewardItemRenderer : UIItemRenderer
{
    private UIItemItemRenderer mItem;
    private UILabel mLblNumber;
    

    protected override void Start()
    {
        // The shared item prefab is added as a child, offset and scaled down to 0.6 to fit the
        // cell.
        GameObject go = AssetManager.LoadAtControls("ItemItemRender");
        GameObject g = NGUITools.AddChild(this.gameObject, go);
        g.transform.localPosition = new Vector3(-41, 5);
        g.transform.localScale = new Vector3(0.6f, 0.6f);

        mItem = g.GetComponent<UIItemItemRenderer>();
        mItem.eventHandler = OnEventHandler;

        mLblNumber = UnityHelper.GetLabel(transform, "Number");
        


        base.Start();
    }

    /// <summary>
    /// The icon's own click data is dropped. The listener gets "OnClickDayReward" and the full
    /// reward held by this renderer.
    /// </summary>
    void OnEventHandler(string name, object data)
    {
        if(eventHandler != null)
        {
            eventHandler("OnClickDayReward", mData);
        }
    }

    protected override void CommitData()
    {
        if(mData!=null)
        {
            CommonRewardValue reward = mData as CommonRewardValue;
            // The reward's num is shown here, for example "x 5".
            mLblNumber.text = "x " + reward.num;
            // The icon gets a copy with a count of 1, so the shared reward keeps its count.
            mItem.Data = new CommonRewardValue { bid = reward.bid, ctype = reward.ctype, id = reward.id, num = 1 };
        }
    }
}
