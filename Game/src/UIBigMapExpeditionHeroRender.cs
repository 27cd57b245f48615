/*
 * Shows one hero in the hero-selection list and toggles its selection. CommitData fills the frame,
 * portrait, power, level, arms icon, troop bonus, quality and stars from the BigMapHeroValue.
 * OnClick flips isSelected on that same value object and reports "Change" to eventHandler. Heroes
 * whose gout is 1 or 3 cannot be toggled.
 */
using UnityEngine;

public class UIBigMapExpeditionHeroRender : UIItemRenderer {
    private UISprite        mHeadBG;
    private UISprite        mHeadIcon;
    private UISprite        mCareer;
    private UILabel         mLevel;
    private UILabel         mPower;
    private UILabel         mAttribute;
    private UILabel         mQuality;
    private UILabel         mStar;
    private GameObject      mSelectedSprite;
    private GameObject      mSelected;
    private GameObject      mGoOut;
    private GameObject      mWall;
    private GameObject      mCaptive;

    private GlobalModel     mGlobalModel;

    protected override void Start() {
        mHeadBG             = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon           = UnityHelper.GetSprite(transform, "Head/Icon");
        mCareer             = UnityHelper.GetSprite(transform, "Career");
        mLevel              = UnityHelper.GetLabel(transform, "Head/Level");
        mPower              = UnityHelper.GetLabel(transform, "Power/Label");
        mAttribute          = UnityHelper.GetLabel(transform, "Attribute");
        mQuality            = UnityHelper.GetLabel(transform, "Head/Quality");
        mSelectedSprite     = UnityHelper.GetObject(transform, "Selected/Mark");
        mStar               = UnityHelper.GetLabel(transform, "Head/Star/Label");
        mSelected           = UnityHelper.GetObject(transform, "Selected");
        mGoOut              = UnityHelper.GetObject(transform, "GoOut");
        mWall               = UnityHelper.GetObject(transform, "Wall");
        mCaptive            = UnityHelper.GetObject(transform, "Captive");

        mGlobalModel        = ModelManager.GetModel<GlobalModel>();

        base.Start();
    }

    protected override void CommitData() {
        BigMapHeroValue                 hero    = mData as BigMapHeroValue;
        XmlHero                         xml     = XmlModel.Get<XmlHero>(hero.hero.hero_id);

        // The troop bonus shown uses the same formula as the expedition panel: quality_id times
        // the third config value.
        string[]                        config  = XmlModel.GetLanguage("bigmap_expedition_config").Split(new char[] { ',' });
        int                             soldier = int.Parse(config[2]);

        // The star count is clamped to 3–6 for the frame, e.g. star 2 gives "headIcon3" and star 8
        // gives "headIcon6".
        mHeadBG.spriteName                      = "headIcon" + Mathf.Max(3, Mathf.Min(hero.hero.star, 6));
        mHeadIcon.spriteName                    = xml.head_photo_id;
        mPower.text                             = hero.power.ToString();
        mLevel.text                             = "Lv." + hero.hero.level.ToString();
        mCareer.spriteName                      = xml.arms_id.ToString();
        mAttribute.text                         = (hero.hero.quality_id * soldier).ToString();
        mQuality.text                           = XmlHero.QUALITY[hero.hero.quality_id];
        mStar.text                              = hero.hero.new_star.ToString();
        mSelectedSprite.SetActive(hero.isSelected);
        // gout 1 hides Selected and shows GoOut. gout 3 shows Captive while Selected stays
        // visible.
        mSelected.SetActive(hero.hero.gout != 1);
        mGoOut.SetActive(hero.hero.gout == 1);
        mCaptive.SetActive(hero.hero.gout == 3);
    }

    private void OnClick() {
        BigMapHeroValue hero        = mData as BigMapHeroValue;

        if (hero.hero.gout == 1 || hero.hero.gout == 3) {
            return;
        }

        // The flag is stored on the shared data object, so the choice survives a redraw of the
        // list.
        hero.isSelected             = !hero.isSelected;
        mSelectedSprite.SetActive(hero.isSelected);

        eventHandler("Change", mData);
    }
}
