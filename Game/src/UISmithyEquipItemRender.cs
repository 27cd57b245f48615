/*
 * Wraps an inventory item cell: it passes data to the inner item renderer, shows "E" when the
 * item's hero_id is non-zero, and relays the inner cell's events unchanged to this renderer's
 * handler.
 */
using UnityEngine;

public class UISmithyEquipItemRender : UIItemRenderer
{
    private UIItemItemRenderer item;
    private UILabel mLblEquip;

    protected override void Start()
    {
        item = UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        item.eventHandler = OnClickItem;
        mLblEquip = UnityHelper.GetLabel(transform, "Label");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            item.Data = mData;
            if ((mData as ItemValue).hero_id != 0)
            {
                // A non-zero hero_id marks the item with "E".
                mLblEquip.text = "E";
            }
            else
            {
                mLblEquip.text = string.Empty;
            }
        }
        else
        {
            // Null data clears the mark but leaves the inner cell's previous data in place.
            mLblEquip.text = string.Empty;
        }
    }


    private void OnClickItem(string type, object obj)
    {
        eventHandler(type, obj);
    }
}
