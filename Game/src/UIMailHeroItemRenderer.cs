/*
 * 大地图部队信息界面英雄使用Item
 * */
using UnityEngine;

public class UIMailHeroItemRenderer : UIItemRenderer
{
    private UIGeneralsHeadRenderer mHero;
	protected override void Start(){
        mHero = UnityHelper.Get<UIGeneralsHeadRenderer>(transform, "HeroHead");
        base.Start();
    }

    /// <summary>
    /// The data is cast with "as", so data of any other type leaves the head renderer with null.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mHero.Data = mData as GeneralsItemValue;
        }
    }
}
