/*
 * Shows one hero in a selectable list. Start looks up the child widgets by path, and CommitData
 * fills them from the BigMapHeroValue in mData. OnClick flips that value's isSelected and reports
 * the change through eventHandler with the tag "Change". The selection flag is kept on the data
 * object rather than the renderer, so each later CommitData redraws it from there.
 */
using System;
using UnityEngine;

/// <summary>
/// 此类用来处理扶摇
/// </summary>
public class UIWallExpeditionHeroRender : UIItemRenderer
{
    /// <summary>
    /// 头像外框
    /// </summary>
    private UISprite mHeadBG;

    /// <summary>
    /// 头像
    /// </summary>
    private UISprite mHeadIcon;

    /// <summary>
    /// 等级
    /// </summary>
    private UILabel mLevel;

    /// <summary>
    /// 兵种
    /// </summary>
    private UILabel mCareer;

    /// <summary>
    /// 兵种图标
    /// </summary>
    private UISprite mCareerIcon;

    /// <summary>
    /// 扶摇加成
    /// </summary>
    private UILabel mAttribute;

    /// <summary>
    /// 星级
    /// </summary>
    private UILabel mStar;

    /// <summary>
    /// 评价品质
    /// </summary>
    private UILabel mQuality;

    /// <summary>
    /// 已选中
    /// </summary>
    private GameObject mSelected;

    /// <summary>
    /// 已出征
    /// </summary>
    private GameObject mGoOut;

    /// <summary>
    /// 被俘虏
    /// </summary>
    private GameObject mGoCaptive;

    protected override void Start()
    {
        //初始化数据
        mHeadBG = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mLevel = UnityHelper.GetLabel(transform, "Head/Level");
        mCareer = UnityHelper.GetLabel(transform, "Career");
        mCareerIcon = UnityHelper.GetSprite(transform, "Career/Icon");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");
        mStar = UnityHelper.GetLabel(transform, "Head/Star/Label");
        mQuality = UnityHelper.GetLabel(transform, "Head/Quality");
        mSelected = UnityHelper.GetObject(transform, "Selected");
        mGoOut = UnityHelper.GetObject(transform, "GoOut");
        mGoCaptive = UnityHelper.GetObject(transform, "Captive");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapHeroValue vaule = mData as BigMapHeroValue;
        XmlHero hero = XmlModel.Get<XmlHero>(vaule.hero.hero_id);
        // The third comma-separated field of this language entry is parsed as an integer. If the
        // entry has fewer than three fields or that field is not an integer, this throws before
        // anything is drawn.
        var newparam = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
        int Coefficient = int.Parse(newparam[2]);
        //设置显示
        mHeadBG.spriteName = "headIcon" + Mathf.Max(3, Mathf.Min(vaule.hero.star, 6));
        mHeadIcon.spriteName = hero.head_photo_id;
        mLevel.text = "Lv." + vaule.hero.level;
        mCareer.text = XmlHero.Arms(hero.arms_id);
        mCareerIcon.spriteName = hero.arms_id.ToString();
        // For example, quality_id 4 with a coefficient of 5 shows "20".
        mAttribute.text = (vaule.hero.quality_id * Coefficient).ToString();
        mStar.text = vaule.hero.new_star.ToString();
        mQuality.text = XmlHero.QUALITY[vaule.hero.quality_id];
        // The selected mark is hidden for gout 1 or 3 even when isSelected is true, so it never
        // shows together with the markers set on the next two lines.
        mSelected.SetActive(vaule.isSelected && vaule.hero.gout != 1 && vaule.hero.gout != 3);
        mGoOut.SetActive(vaule.hero.gout == 1);
        mGoCaptive.SetActive(vaule.hero.gout == 3);
    }

    private void OnClick()
    {
        BigMapHeroValue vaule = mData as BigMapHeroValue;
        // Only heroes with gout 0 can be toggled. Any other value leaves both the flag and the
        // display unchanged.
        if (vaule.hero.gout == 0)
        {
            vaule.isSelected = !vaule.isSelected;
            mSelected.SetActive(vaule.isSelected);
            // This passes the data object, not the renderer, so a listener reads isSelected from
            // the value itself.
            eventHandler("Change", mData);
        }
    }
}
