/*
 * Draws the icon cell of a resource item row. It places the shared item icon renderer as a child,
 * hides that icon's own count label, and shows the total held across all stacks on this cell's
 * label. A click on the icon is passed up as a Select event carrying the item's table entry.
 */
using UnityEngine;

public class UIBigMapResourceItemItemRenderer : UIItemRenderer
{
    
    private UIItemItemRenderer mItemGo;
    private UILabel mItemNumber;
    private UILabel mNumber;
    public UIBigMapResourceItemItemRenderer()
    {

    }

    protected override void Start()
    {
        GameObject item = AssetManager.LoadAtControls("ItemItemRender");
        GameObject itemView = GameObject.Instantiate(item) as GameObject;
        itemView.transform.parent = transform;
        itemView.transform.localScale = Vector3.one;
        itemView.transform.localPosition = Vector3.zero;
        mItemNumber = UnityHelper.GetLabel(itemView, "lbNum");
        mItemNumber.gameObject.SetActive(false);
        mItemGo = itemView.GetComponent<UIItemItemRenderer>();
        mItemGo.eventHandler = OnClickItem;

        mNumber = UnityHelper.GetLabel(transform, "lbNum");
        base.Start();
    }

    void OnClickItem(string type, object data)
    {
        BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
        if (eventHandler != null)
        {
            eventHandler("Select", bigMapResourcesValue.xmlEquip);
        }
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
            // num starts at 1 and the 1 is taken off again for display, so the label shows the
            // plain sum of the stacks, and 0 when there are none.
            int num = 1;
            foreach (ItemValue item in bigMapResourcesValue.items)
            {
                num += item.num;
            }

            mItemGo.Data = bigMapResourcesValue.xmlEquip;
            mNumber.text = (num-1).ToString();
            
        }
    }
}
