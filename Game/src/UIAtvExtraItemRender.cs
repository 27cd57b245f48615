/*
 * Draws one extra gift entry for the half-price hero offer. A data string of the form
 * "type,id,count" shows either a gem icon with a localized extra-gift caption or an item icon with
 * its count. For items, the description is filled from the item's name once its icon has finished
 * loading.
 */
using UnityEngine;

/// <summary>
/// 英雄半价活动 多送 物品 或 宝石渲染器
/// </summary>
public class UIAtvExtraItemRender : UIItemRenderer
{
    //物品Item
    [Tooltip("物品Item")]
    [SerializeField]private UIItemItemRenderer mItem;

    //宝石图标物体
    [Tooltip("宝石图标物体")]
    [SerializeField]private GameObject mObjGem;

    //物品描述标签
    [SerializeField]
    [Tooltip("物品描述标签")]
    private UILabel mLbDesc;

    //是否是宝石
    private bool mIsGem = false;

    //物品数量标签
    [Tooltip("物品数量标签")]
    [SerializeField]
    private UILabel mLbNum;

    protected override void Start()
    {
        mItem.CompleteIconEvent = CompleteIconEvent;
        // The handler value held at Start time is copied to the item, so a later change to
        // eventHandler does not reach it.
        mItem.eventHandler = eventHandler;
        base.Start();
    }

    protected override void CommitData()
    {
        // For example, "1,0,500" is a gem: the description reads "500" and the count label shows
        // the green extra-gift text. "2,1001,3" is an item whose count label reads "3".
        var value = mData as string;

        var fields = value.Split(',');

        // When the first field is empty the method returns early, and the previous display stays
        // as it was.
        if (string.Empty == fields[0])
            return;

        mIsGem = 1 == int.Parse(fields[0]);

        mItem.gameObject.SetActive(!mIsGem);
        mObjGem.SetActive(mIsGem);

        var num = 0;
        // A count that cannot be parsed shows as 0. "N0" adds group separators, so 12000 can read
        // "12,000", depending on the culture.
        int.TryParse(fields[2], out num);

        if(mIsGem)
        {
            mLbDesc.text = num.ToString("N0");
            mLbNum.text = XmlModel.GetLanguage("shop_pay_newheropackage_extragive");
            mLbNum.color = ColorConfig.Green;
        }
        else
        {
            mItem.Data = mData;
            mLbNum.text = num.ToString("N0");
            mLbNum.color = mLbDesc.color;
        }
    }

    /// <summary>
    /// The item name is only available after the icon loads, so the description is set here. For
    /// gems this callback is ignored.
    /// </summary>
    void CompleteIconEvent(object data)
    {
        if(!mIsGem)
        {
            mLbDesc.text = mItem.Name;
        }
    }
}
