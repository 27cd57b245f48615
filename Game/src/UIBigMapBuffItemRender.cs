/*
 * Shows the icon of one active buff, found in XmlBigMapBuyBuff by the buff's id; null data leaves
 * the icon unchanged.
 */
using UnityEngine;

public class UIBigMapBuffItemRender : UIItemRenderer
{
    private UISprite mIcon;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapBuffValue value = mData as BigMapBuffValue;

        if (value == null)
        {
            return;
        }

        XmlBigMapBuyBuff xml = XmlModel.Get<XmlBigMapBuyBuff>(value.id);
        mIcon.spriteName = xml.icon;
    }
}
