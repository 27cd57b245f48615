/*
 * Shows one hero in a big map detail list: CommitData reads the data as a HeroValue, tints the
 * quality background from ColorConfig.HeroColor indexed by star, and passes the hero on to the
 * nested hero renderer.
 */
using UnityEngine;

public class UIBigMapDetailHeadRender : UIItemRenderer
{
    private GlobalModel mGlobalModel;
    private UISprite mSpQualityBg;
    private UIHeroItemRenderer mHeroItem;

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("clickHead", mData);
            // A click raises the hero first, then this item's local position.
            eventHandler("clickHeadPos", gameObject.transform.localPosition);
        }
    }

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mSpQualityBg = UnityHelper.GetSprite(transform, "qualityBg");

        mHeroItem = UnityHelper.Get<UIHeroItemRenderer>(transform, "HeroItemRender");
        base.Start();
    }

    protected override void CommitData()
    {
        HeroValue hmb = mData as HeroValue;
        mSpQualityBg.color = ColorConfig.HeroColor[hmb.star];
        mHeroItem.Data = hmb;
    }
}
