/*
 * Renders one general's head cell in a smithy list, mapping a GeneralsItemValue's flags onto its
 * sprites and forwarding clicks to the list's event handler.
 */
using UnityEngine;

public class UISmithyGeneralsHeadRenderer : UIItemRenderer
{
    private GlobalModel mGlobalModel;
    private UISprite highlight;
    private UISprite select;

    private UISprite mSpQualityBg;
    private UISprite mSpFlag;
    private UIHeroItemRenderer mHeroItem;

    private void OnClick()
    {
        // A click sends two events in order: "clickHead" with the item data, then "clickHeadPos"
        // with this cell's local position. Nothing is sent when no handler is set.
        if (eventHandler != null)
        {
            eventHandler("clickHead", mData);
            eventHandler("clickHeadPos", gameObject.transform.localPosition);
        }
    }

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        highlight = UnityHelper.GetSprite(transform, "Highlight");
        select = UnityHelper.GetSprite(transform, "select");
        mSpFlag = UnityHelper.GetSprite(transform, "flag");
        mSpQualityBg = UnityHelper.GetSprite(transform, "qualityBg");
        mHeroItem = UnityHelper.Get<UIHeroItemRenderer>(transform, "HeroItemRender");
        base.Start();
    }

    protected override void CommitData()
    {
        // Null data leaves the cell as it was. The background color is HeroColor indexed by the
        // hero's star, and the drag component, if present, is enabled only when isDrag is set.
        if (mData != null)
        {
            GeneralsItemValue value = (GeneralsItemValue)mData;

            highlight.gameObject.SetActive(value.isSelected);
            select.gameObject.SetActive(value.isLight);
            mSpQualityBg.color = ColorConfig.HeroColor[value.hero.star];
            //当武将在编队内时，特效头像显示仇恨值标记
            mSpFlag.gameObject.SetActive(mGlobalModel.isInCamp && value.isHong);
            if (transform.GetComponent<UIGeneralsHeadDragRenderer>())
            {
                transform.GetComponent<UIGeneralsHeadDragRenderer>().enabled = value.isDrag;
            }

            mHeroItem.Data = value;
        }
    }

}
