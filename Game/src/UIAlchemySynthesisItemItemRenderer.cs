/*
 * Ingredient cell for a synthesis: it shows the required item by name and the owned count against
 * quantity times maxCount, and forwards taps as "clickItem" with the item id.
 */
using UnityEngine;

public class UIAlchemySynthesisItemItemRenderer : UIItemRenderer
{
    private UILabel mLblNum;
    private UIItemNameRenderer mItem;

    protected override void Start()
    {
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        mItem = UnityHelper.Get<UIItemNameRenderer>(transform, "ItemNameRender");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AlchemySynthesisItemValue data = mData as AlchemySynthesisItemValue;
            // The item id given here is also what a tap sends back through mItem.Data.
            mItem.Data = data.xml.required_item;
            mLblNum.text = GetItemNum();
        }
    }
    private void OnClickItem(GameObject go)
    {
        // Sends nothing when no handler is attached.
        if (eventHandler != null)
            eventHandler("clickItem", mItem.Data);
    }

    private string GetItemNum()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        AlchemySynthesisItemValue data = mData as AlchemySynthesisItemValue;
        int num = 0;
        for (int i = 0; i < model.Items.Count; i++)
        {
            // Returns on the first non-temporary stack of the item, so only that stack's count is
            // shown.
            if (model.Items[i].item_id == data.xml.required_item && !model.Items[i].isTemp)
            {
                // The colour compares the stack with one quantity, while the shown need is
                // quantity * maxCount. Example: a stack of 5, quantity 2 and maxCount 4 shows a
                // green 5/8.
                if (model.Items[i].num >= data.xml.quantity)
                    return "[00ff00]" + model.Items[i].num + "[-]/" + data.xml.quantity * data.maxCount;
                else
                    return "[ff0000]" + model.Items[i].num + "[-]/" + data.xml.quantity * data.maxCount;
            }
        }
        // No matching stack: a red 0 over the total need.
        return "[ff0000]" + num.ToString() + "[-]/" + data.xml.quantity * data.maxCount;
    }
}
