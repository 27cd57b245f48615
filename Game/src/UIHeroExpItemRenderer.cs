/*
 * Animates a hero's experience bar after a battle, from the old HeroValue held by BattleModel up
 * to the level and exp in the MapHeroValue. CommitData turns both exp values into fractions of a
 * level's requirement, fills the labels and frame, and enables the component. Update waits for
 * BattleWinPopup.isPlay, then advances the bar. Each time the bar passes 1 it wraps and raises the
 * shown level. It stops at the final fraction and disables itself.
 */
using UnityEngine;

public class UIHeroExpItemRenderer : UIItemRenderer 
{
    private Transform mHero;
    private UISprite mLevelBg;
    private UISprite mHeadBg;
    private UISprite mHead;
    private UILabel mLblName;
    private UILabel mQuality;
    private UILabel mLbLevel;
    private UISlider mExp;

    //数据
    private bool mIsUpGrade;//是否升级
    private float mCurValue;//当前经验
    private float mMaxValue;//最大经验
    /// <summary>
    /// Newer state; the animation ends at its level and exp.
    /// </summary>
    private MapHeroValue mMapHero;//武将当官关卡上的信息(最新的）
    /// <summary>
    /// Older state; Update raises its level in place as the bar wraps.
    /// </summary>
    private HeroValue mHeroValue;//武将当前的信息（旧的）
    private XmlHero mXml;

    private BattleModel mBattleModel;
	protected override void Start() 
	{
        mHero = UnityHelper.GetObject(transform, "HeroItemRender").transform;
        mHeadBg = UnityHelper.GetSprite(mHero, "Head");
        mHead = UnityHelper.GetSprite(mHero, "Head/Sprite");
        mLevelBg = UnityHelper.GetSprite(mHero, "Level");
        mLbLevel = UnityHelper.GetLabel(mHero, "Level/Label");
        mQuality = UnityHelper.GetLabel(mHero, "Quality");
        mLblName = UnityHelper.GetLabel(mHero, "Name");
        mExp = UnityHelper.Get<UISlider>(transform, "ExpBar");
        mBattleModel = ModelManager.GetModel<BattleModel>();
        base.Start();
	}

    protected override void CommitData()
    {
        if (mData == null) return;

        mMapHero = mData as MapHeroValue;
        // mData must be a MapHeroValue; the old state is looked up by the same hero id.
        mHeroValue = mBattleModel.GetOldHeroData(mMapHero.hero_id);

        mIsUpGrade = mMapHero.cur_level > mHeroValue.level;
        if (mIsUpGrade)
        {
            // For a level-up, each value uses its own level's requirement; for example, old exp 50
            // of 100 gives 0.5 and new exp 30 of 200 gives 0.15, both using the old star.
            mCurValue = (float)mHeroValue.exp / XmlModel.Get<XmlHeroExp>(mHeroValue.level).GetExp(mHeroValue.star);
            mMaxValue = (float)mMapHero.cur_exp / XmlModel.Get<XmlHeroExp>(mMapHero.cur_level).GetExp(mHeroValue.star);
        }
        else
        {
            // At the same level both values share one requirement; with 200 required, exp 40
            // becomes 0.2 and exp 100 becomes 0.5.
            float max = XmlModel.Get<XmlHeroExp>(mMapHero.cur_level).GetExp(mHeroValue.star);
            mCurValue = mHeroValue.exp / max;
            mMaxValue = mMapHero.cur_exp / max;
        }

        //初始经验
        mExp.value = mCurValue;

        mXml = XmlModel.Get<XmlHero>(mHeroValue.hero_id);
        mHead.spriteName = mXml.head_photo_id;
        mQuality.text = ColorConfig.QulityStr[mHeroValue.quality_id] + XmlHero.QUALITY[mHeroValue.quality_id] + "[-]";
        mLbLevel.text = "Lv."+mHeroValue.level;
        mLblName.text = mXml.name;
        
        //绘体赋值
        int hStar = mHeroValue.star;
        //处理（以免头像边要与星级相等）
        if (hStar < 3) hStar = 3;
        //处理（以免头像边要与星级相等）
        if (hStar > 6) hStar = 6;
        
        //设置头像背景
        mHeadBg.spriteName = "headIcon" + hStar;

        //改变背景颜色
        mLevelBg.color = ColorConfig.HeroColor[hStar];
        
        // Enabling lets Update run the animation.
        enabled = true;
    }

    void Update()
    {
        //等待战报播放
        if (!BattleWinPopup.isPlay) return;
        if (mIsUpGrade)
        {
            // Speed grows with the levels still to go; three levels left fills three bar lengths
            // per second.
            mCurValue += Time.deltaTime * (mMapHero.cur_level - mHeroValue.level);
            if (mCurValue >= 1)
            {
                mCurValue -= 1;
                mHeroValue.level += 1;
                // Once the levels match, later frames use the branch below and fill at one bar
                // length per second.
                mIsUpGrade = mMapHero.cur_level > mHeroValue.level;
                mLbLevel.text = "Lv." + mHeroValue.level;
            }
        }
        else
        {
            mCurValue += Time.deltaTime;
            // Clamps to the final fraction and disables the component, so Update stops.
            if (mCurValue >= mMaxValue)
            {
                mExp.value = mMaxValue;
                enabled = false;
                return;
            }
        }
        mExp.value = mCurValue;
    }
}
