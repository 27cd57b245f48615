/*
 * Shows a hero card with a full-body texture, arms sprite, name, level, star row and card
 * background. It accepts XmlHero, an int hero id, HeroValue or GeneralsItemValue. Each branch
 * resolves the XmlHero row and the star count. The shared tail loads the body texture and sets
 * name and arms sprite from that row. Only the HeroValue and GeneralsItemValue branches set the
 * level text and background.
 */
using UnityEngine;

/// <summary>
/// 生成立绘控件
/// </summary>
public class UIHeroBodyItemRenderer : UIItemRenderer
{
    /// <summary>
    /// The first n entries are shown for n stars, so its length caps how many can appear.
    /// </summary>
    public UISprite[] stars;

    protected UITexture mBody;
    protected UILabel mLbName;
    protected UISprite mSpSub;
    protected UILabel mLbLevel;
    protected UIGrid mGrid;
    protected UISprite mSpBg;

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mSpBg = UnityHelper.GetSprite(transform, "background");
        mSpSub = UnityHelper.GetSprite(transform, "Sub");
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbLevel = UnityHelper.GetLabel(transform, "lbLevel");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Star");

        base.Start();
    }
    
    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlHero xml = null;

            //level
            if (mData is XmlHero)
            {
                xml = mData as XmlHero;
                // The XmlHero and int forms set stars only, leaving the level and background as
                // they were.
                RefreshStar(xml.new_star);
            }
            else if (mData is int)
            {
                xml = XmlModel.Get<XmlHero>((int)mData);
                RefreshStar(xml.new_star);
            }
            else if (mData is HeroValue)
            {
                HeroValue hero = mData as HeroValue;
                xml = XmlModel.Get<XmlHero>(hero.hero_id);
                mLbLevel.text = "Lv." + hero.level;
                RefreshStar(hero.new_star);

                         
                // Background mapping: star 3 or below uses cardBg3, star 7 uses cardBg6, and any
                // other value uses its own number, so star 5 gives cardBg5.
                if (hero.star <= 3) {
                            mSpBg.spriteName = "cardBg3";
                        }
                        //特殊处理
                        else if (hero.star == 7) {
                            mSpBg.spriteName = "cardBg6";
                        }
                        else {
                        //第二种情况
                            mSpBg.spriteName = "cardBg" + hero.star;
                        }
            }
            else if (mData is GeneralsItemValue)
            {
                GeneralsItemValue gv = mData as GeneralsItemValue;
                xml = XmlModel.Get<XmlHero>(gv.hero.hero_id);
                mLbLevel.text = "Lv." + gv.hero.level;
                RefreshStar(gv.hero.new_star);                

                // Same background mapping as the HeroValue branch, applied to the wrapped hero.
                if (gv.hero.star <= 3) {
                            mSpBg.spriteName = "cardBg3";
                        }
                        //特殊处理
                        else if (gv.hero.star == 7) {
                            mSpBg.spriteName = "cardBg6";
                        }
                        else {
                        //第二种情况
                            mSpBg.spriteName = "cardBg" + gv.hero.star;
                        }

            }


            // When mData is none of the four types, xml stays null and the fixed hero id here is
            // used.
            if (xml == null)
            {
                xml = XmlModel.Get<XmlHero>(11000001);
            }
            //body pic
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(xml.body_photo_id));
            // The texture is forced to 340 square before MakePixelPerfect runs on it.
            mBody.height = mBody.width = 340;
            mBody.MakePixelPerfect();

            // The arms id doubles as the sprite name.
            mSpSub.spriteName = xml.arms_id.ToString();
            mLbName.text = xml.name;
        }
    }

    /// <summary>
    /// Shows the first count entries and hides the rest; count 3 with five stars shows indices 0 to
    /// 2, and a count of zero or less hides all.
    /// </summary>
    protected void RefreshStar(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < count);
        }
        mGrid.enabled = true;
        // Re-lays out the grid after the visibility change.
        mGrid.Reposition();
    }
}
