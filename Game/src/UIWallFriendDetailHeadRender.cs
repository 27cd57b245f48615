/*
 * Renders one hero of a friend's wall team. CommitData copies the WallTeamHeroVO into a new
 * HeroValue for the nested UIHeroItemRenderer and tints the quality background, and clicks report
 * both the data and the cell position to the parent.
 */
using UnityEngine;

public class UIWallFriendDetailHeadRender : UIItemRenderer 
{
    private GlobalModel mGlobalModel;
    private UISprite mSpQualityBg;
    private UIHeroItemRenderer mHeroItem;

    private void OnClick()
    {
        if (eventHandler != null)
        {
            // Two events fire per click: first the hero data, then the cell's local position.
            eventHandler("clickHead", mData);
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
        WallTeamHeroVO wallTeamHeroVo = mData as WallTeamHeroVO;
        HeroValue heroValue = new HeroValue();
        heroValue.hero_id = wallTeamHeroVo.hero_id;
        heroValue.level = wallTeamHeroVo.lv;
        heroValue.star = wallTeamHeroVo.star;
        heroValue.quality_id = wallTeamHeroVo.qua;
        // The background colour is indexed by star, not by qua, so star must be a valid index into
        // ColorConfig.HeroColor.
        mSpQualityBg.color = ColorConfig.HeroColor[wallTeamHeroVo.star];
        mHeroItem.Data = heroValue;
    }

}
