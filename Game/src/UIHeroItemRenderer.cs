/*
 * Fills a hero head icon with portrait, name, level, quality, arms sprite, a star-based frame and
 * two status markers. It accepts HeroValue, MapHeroValue, XmlHero, an int hero id or
 * GeneralsItemValue. The HeroValue and GeneralsItemValue branches set quality, markers and frame.
 * The MapHeroValue, XmlHero and int branches set only the portrait, name, arms sprite and, for
 * MapHeroValue, the level. Start caches the children before base.Start, and Icon is looked up
 * under the Head sprite.
 */
using UnityEngine;

/// <summary>
/// 头像item
/// </summary>
public class UIHeroItemRenderer : UIItemRenderer
{
    private UISprite mHeadBg;
    private UISprite mIcon;
    private UILabel mLbLevel;
    private UISprite mLevelBg;
    private UILabel mQuality;
    private UILabel mLblName;
    /// <summary>
    /// Marker shown only for GeneralsItemValue data.
    /// </summary>
    private UISprite mLblIsOn;
    private UISprite mLblIsJun;
    private UISprite mSub;

    protected override void Start()
    {
        mHeadBg = UnityHelper.GetSprite(transform, "Head");
        mIcon = UnityHelper.GetSprite(mHeadBg.transform, "Icon");
        mLbLevel = UnityHelper.GetLabel(transform, "Level");
        mLevelBg = UnityHelper.GetSprite(transform, "LevelBg");
        mQuality = UnityHelper.GetLabel(transform, "Quality");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblIsOn = UnityHelper.GetSprite(transform, "IsOn");
        mLblIsJun = UnityHelper.GetSprite(transform, "IsJun");
        mSub = UnityHelper.GetSprite(transform, "Sub");
        
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            //布阵数据 阵容
            if (mData is HeroValue)
            {
                HeroValue hero = mData as HeroValue;
                XmlHero xhero;
                // When hero_id is zero or below, the portrait, name and arms sprite keep whatever
                // they held before.
                if (hero.hero_id > 0)
                {
                    xhero = XmlModel.Get<XmlHero>(hero.hero_id);
                    // If no row exists for the id, the fixed hero id is used instead.
                    if (xhero == null) xhero = XmlModel.Get<XmlHero>(11000001);
                    mIcon.spriteName = xhero.head_photo_id;
                    mLblName.text = xhero.name;
                    mSub.spriteName = xhero.arms_id.ToString();

                }

                mLbLevel.text = "Lv." + hero.level;
                mQuality.text = XmlHero.QUALITY[hero.quality_id];
                // The IsOn marker is always hidden for plain HeroValue data.
                mLblIsOn.gameObject.SetActive(false);
                // Shown when is_counsellor is positive.
                mLblIsJun.gameObject.SetActive(hero.is_counsellor > 0 ? true : false);
                //头像边
                int star = hero.star;
                // Clamps the star to the range 3 to 6, so star 1 gives headIcon3 and star 7 gives
                // headIcon6.
                if (star < 3) star = 3;
                if (star > 6) star = 6;
                mHeadBg.spriteName = "headIcon" + star;

                // LevelBg is optional; the colour lookup uses the clamped star as its index.
                if (mLevelBg != null)
                {
                    mLevelBg.color = ColorConfig.HeroColor[star];
                }

            }
            //副本数据地图武将
            else if (mData is MapHeroValue)
            {
                MapHeroValue map = mData as MapHeroValue;
                XmlHero xhero = XmlModel.Get<XmlHero>(map.hero_id);
                if (xhero == null) xhero = XmlModel.Get<XmlHero>(11000001);
                mIcon.spriteName = xhero.head_photo_id;
                mLblName.text = xhero.name;
                // A map hero's level comes from cur_level.
                mLbLevel.text = "Lv." + map.cur_level;
                mSub.spriteName = xhero.arms_id.ToString();
            }
            else if (mData is XmlHero)
            {
                XmlHero xhero = mData as XmlHero;
                mIcon.spriteName = xhero.head_photo_id;
                mLblName.text = xhero.name;
                mSub.spriteName = xhero.arms_id.ToString();
            }
            else if(mData is int)
            {
                // The icon is turned back on first, because the else branch below hides it for ids
                // of zero or less.
                mIcon.gameObject.SetActive(true);
                if ((int)mData > 0)
                {
                    XmlHero xhero = XmlModel.Get<XmlHero>((int)mData);
                    if (xhero == null) xhero = XmlModel.Get<XmlHero>(11000001);
                    mIcon.spriteName = xhero.head_photo_id;
                    mLblName.text = xhero.name;
                    mSub.spriteName = xhero.arms_id.ToString();
                }
                else
                {
                    mIcon.gameObject.SetActive(false);
                }
                
            }
            //英雄查询列表 排重列表选择回来的数据
            else if (mData is GeneralsItemValue)
            {
                GeneralsItemValue g = mData as GeneralsItemValue;
                XmlHero xhero;
                if (g.hero.hero_id > 0)
                {
                    xhero = XmlModel.Get<XmlHero>(g.hero.hero_id);
                    if (xhero == null) xhero = XmlModel.Get<XmlHero>(11000001);
                    mIcon.spriteName = xhero.head_photo_id;
                    mLblName.text = xhero.name;
                    mSub.spriteName = xhero.arms_id.ToString();
                }
                
                // The level here is a bare number with no "Lv." prefix; level 12 shows "12".
                mLbLevel.text = g.hero.level.ToString();
                mQuality.text = XmlHero.QUALITY[g.hero.quality_id];
                // IsOn requires is_counsellor of 0 or less and IsJun requires it to be positive,
                // so the two markers never show together.
                mLblIsOn.gameObject.SetActive(g.isOn && g.hero.is_counsellor <=0);
                mLblIsJun.gameObject.SetActive(g.hero.is_counsellor > 0 ? true : false);
                //头像边
                int star = g.hero.star;
                // Same clamp as the HeroValue branch, but no level background colour is set here.
                if (star < 3) star = 3;
                if (star > 6) star = 6;
                mHeadBg.spriteName = "headIcon" + star;
            }
        }
    }
} 
