/*
 * Row renderer for the hero-choice list of the training panel. It shows a hero's experience bar,
 * name, arms id, level, quality letter and summed stat values, using the hero table and the
 * model's experience requirement for the hero's level and star. Its Choose button reports the hero
 * id to the list owner through eventHandler with the "requestChoose" type.
 */
using UnityEngine;

/// <summary>
/// MDC09-011 军团  培养面板  选择将领界面  数据
/// </summary>
public class GeneralsTraningChooseItemRenderer : UIItemRenderer
{
    private GeneralsItemValue mValue;
    private UILabel mLblName;
    private UILabel mLblBing;
    private UILabel mLblLv;
    private UIButton mBtnChoose;
    private UILabel mLblShow;
    private UILabel mLblQuality;
    private UILabel mLblExp;

    private GeneralsModel mModel;

    private UIProgressBar mProgress;

    /// <summary>
    /// 将领头像
    /// </summary>
    private UIHeroBodyItemRenderer mHeroBody;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        // The placeholder value is replaced by the list's data on each CommitData.
        mValue = new GeneralsItemValue();
        mLblName = UnityHelper.GetLabel(transform, "name/Label");
        mLblBing = UnityHelper.GetLabel(transform, "bing/Label");
        mLblQuality = UnityHelper.GetLabel(transform, "quality/Label");        
        mLblLv = UnityHelper.GetLabel(transform, "lv");
        mLblShow = UnityHelper.GetLabel(transform, "showBg/Label");
        mLblExp = UnityHelper.GetLabel(transform, "exp");
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "ExpBar");
        mBtnChoose = UnityHelper.GetButton(transform, "Choose");
        EventDelegate.Add(mBtnChoose.onClick, OnClickChoose);
        mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "HeroBodyItemRender");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as GeneralsItemValue;

            // The same requirement from AllExp is used for the text and the bar, so 50 experience
            // against a requirement of 200 reads "50/200" and fills the bar to 0.25.
            mLblExp.text = mValue.hero.exp + "/" + mModel.AllExp(mValue.hero.level, mValue.hero.star);
            // Both operands are cast to float so the ratio is not truncated by integer division.
            mProgress.value = (float)mValue.hero.exp / (float)mModel.AllExp(mValue.hero.level, mValue.hero.star);

            // hero_id is cast to int to serve as the key into the hero table.
            XmlHero xmlHero = XmlModel.Get<XmlHero>((int)mValue.hero.hero_id);
            mLblName.text = xmlHero.name;
            mLblBing.text = xmlHero.arms_id.ToString();
            mLblLv.text = "Lv." + mValue.hero.level.ToString();
            // Quality ids 1 to 6 map to the letters D, C, B, A, S and SS; any other id leaves
            // whatever text the label already held.
            switch (mValue.hero.quality_id)
            {
                case 1:
                    mLblQuality.text = "D";
                    break;
                case 2:
                    mLblQuality.text = "C";
                    break;
                case 3:
                    mLblQuality.text = "B";
                    break;
                case 4:
                    mLblQuality.text = "A";
                    break;
                case 5:
                    mLblQuality.text = "S";
                    break;
                case 6:
                    mLblQuality.text = "SS";
                    break;

            }

            // The full value, not only the hero, is handed to the body renderer.
            mHeroBody.Data = mValue;
            // Each shown stat is the table's base value plus the hero's added amount, joined with
            // its language label into one string.
            mLblShow.text = XmlModel.GetLanguage("generalsHeroPopu_commander") + (xmlHero.commander + mValue.hero.commander_added)
                + XmlModel.GetLanguage("generalsHeroPopu_intelligence") + (xmlHero.strength + mValue.hero.strength_added)
                + XmlModel.GetLanguage("generalsHeroPopu_strength") + (xmlHero.intelligence + mValue.hero.intelligence_added);
        }
    }

    void OnClickChoose()
    {
        // No event is raised when no handler has been attached.
        if (eventHandler != null)
        {
            // Only the hero id is passed, not the whole value.
            eventHandler("requestChoose", mValue.hero.hero_id);
        }
    }
}
