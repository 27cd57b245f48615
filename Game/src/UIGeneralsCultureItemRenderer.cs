/*
 * Shows one item with its equipment name and an x count, forwarding clicks as clickCultureItem.
 */
using UnityEngine;

public class UIGeneralsCultureItemRenderer : UIItemRenderer
{
    UILabel mLblName;//OneLevel
    UILabel mLblNum;//num
    UILabel mLblX;//x
    UIItemItemRenderer mItem;
    protected override void Start()
    {
        mLblNum = UnityHelper.GetLabel(transform,"num");
        mLblX = UnityHelper.GetLabel(transform, "x");
        mLblName = UnityHelper.GetLabel(transform, "OneLevel");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform,"item");
        // The inner item's own number label is made transparent, leaving the count to mLblNum.
        UnityHelper.GetLabel(mItem,"lbNum").alpha = 0;

        UIEventListener.Get(gameObject).onClick = ClickItem;
        base.Start();
    }
    protected override void CommitData()
    {
        if (mData != null) {
            var p = mData as ItemValue;
            // With no item id the name label keeps whatever text it already had.
            if (p.item_id > 0) {
                XmlEquip xml = XmlModel.Get<XmlEquip> (p.item_id);
                mLblName.text = xml.item_name;
            }
            mItem.Data = p;
            // All three branches yield x followed by the count, so 5 gives x 5.
            if (p.num == 1) {
                mLblNum.text =  "x 1" ;
            }else if(p.num == 0){
                mLblNum.text =  "x 0" ;
            }else{
                mLblNum.text =  "x "+ p.num ;
            }
            mLblX.gameObject.SetActive (false);
        }
    }
    void ClickItem(GameObject go)
    {
        if (eventHandler != null) {
            eventHandler ("clickCultureItem", mData);
        }
    }
}
