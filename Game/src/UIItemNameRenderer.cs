/*
 * Shows an item icon next to a name coloured by quality. CommitData hands mData to the child
 * UIItemItemRenderer found in Start, then separately resolves the same data to an XmlEquip,
 * XmlHoardReward or XmlSTrain record. The name is that record's name wrapped in
 * ColorConfig.QulityStr for its quality and the closing "[-]" tag, and clicks are reported as
 * "Select".
 */
using System;
using UnityEngine;

public class UIItemNameRenderer : UIItemRenderer
{
    protected UILabel mLbName;

    protected UIItemItemRenderer mItem;

    protected override void Start()
    {
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }
    protected override void CommitData()
    {
        // Setting Data makes the child draw itself. The name lookup below handles fewer data
        // shapes, so for example string arrays and rune info get an empty name.
        mItem.Data = mData;
        XmlEquip item = null;
        XmlHoardReward xhr = null;
        XmlSTrain sTrain = null;
        if (mData is int)
        {
            item = XmlModel.Get<XmlEquip>((int)mData);
        }
        else if (mData is ItemValue)
        {
            item = XmlModel.Get<XmlEquip>((mData as ItemValue).item_id);
        }
        else if (mData is CommonRewardValue)
        {
            CommonRewardValue data = mData as CommonRewardValue;
            // Bids 7 and 21 carry the real id. Any bid other than 26 or 31 is used as the XmlEquip
            // id itself.
            if (data.bid == 7 || data.bid == 21)
            {
                item = XmlModel.Get<XmlEquip>((mData as CommonRewardValue).id);
            }
            else if (data.bid == 26)
            {
                xhr = XmlModel.Get<XmlHoardReward>((mData as CommonRewardValue).id);
            }
            else if (data.bid == 31)
            {
                sTrain = XmlModel.Get<XmlSTrain>((mData as CommonRewardValue).id);
            }
            else
            {
                item = XmlModel.Get<XmlEquip>((mData as CommonRewardValue).bid);
            }
        }
        else if (mData is string)
        {
            // Uses the same "type,id,count" form as the item renderer. Type 26 names a hoard
            // reward, 7 and 21 take the id from the second field, and any other type is itself the
            // id. Other lengths give an empty name.
            string[] idstring = mData.ToString().Split(',');
            if (idstring.Length == 3)
            {
                if (idstring[0] == "26")
                {
                    xhr = XmlModel.Get<XmlHoardReward>(int.Parse(idstring[1]));
                }
                else
                {
                    item = XmlModel.Get<XmlEquip>(idstring[0] == "7" || idstring[0] == "21" ? int.Parse(idstring[1]) : int.Parse(idstring[0]));
                }

            }
        }

        // Hoard and train records take priority over equipment. The quality id must be a valid
        // index into ColorConfig.QulityStr.
        if (xhr != null)
        {
            mLbName.text = ColorConfig.QulityStr[xhr.quality_id] + xhr.hoard_name + "[-]";
        }
        else if (sTrain != null)
        {
            mLbName.text = ColorConfig.QulityStr[sTrain.quality_id] + sTrain.name + "[-]";
        }
        else if (item == null)
        {

            mLbName.text = string.Empty;

        }
        else
        {
            mLbName.text = ColorConfig.QulityStr[item.quality_id] + item.item_name + "[-]";

        }
    }
 
    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Select", mData);
        }
    }
}
