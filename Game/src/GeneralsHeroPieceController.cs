/*
 * Drives the hero piece screen: a scrolling row of hero heads, the selected hero's body, quality
 * and three army skill rows, and a bottom strip that shows piece progress toward the next star
 * with star-up and get-piece buttons. Start wires every widget, registers model observers and ends
 * by calling UpdateSelecteData, which calls UpdateFragInfo. Head clicks go through the same pair.
 * UpdateFragInfo caches piece counts in mHeroPieceValue and the hero id in mHeroId, and the two
 * button handlers read those values. A star-up request raises an overlay that stays up until the
 * tavern model reports failure, or until the upgrade effect finishes and the refreshed hero is
 * written back to the models and the list.
 */
using System;
using UnityEngine;

public class GeneralsHeroPieceController : Controller
{
    private GeneralsModel mModel;
    private GlobalModel mGlobalModel;
    private CampModel mCampModel;
    private TavernModel mTavernModel;

    #region 中间部分c#_UI控件
    private UIListScrollView mScrollView;
    private UIListContent mListContent;
    private UISprite mSpLeft;
    private UISprite mSpRight;
    private UILabel mLblQulityName;
    /// <summary>
    /// leftNum is fixed at -365 in Start and rightNum is derived in DragScrollView; both are x
    /// thresholds on the scroll view's local position that decide which edge arrows show.
    /// </summary>
    private float leftNum;
    private float rightNum;
    private UIPanel mAnimPanel;
    #endregion

    #region 逻辑数据
    private UIHeroBodyItemRenderer mHeroBody;
    /// <summary>
    /// Owned and required piece counts for the selected hero's next star, filled by UpdateFragInfo
    /// and checked by OnClickFragment.
    /// </summary>
    private HeroPieceValue mHeroPieceValue;
    /// <summary>
    /// Hero id last passed to UpdateFragInfo; OnClickGetFragment hands it to the tavern model as
    /// the default piece.
    /// </summary>
    private int mHeroId;
    private UILabel[] mLblTitles;         //"攻击类型" "主属性" 等等标题集合
    private UILabel[] mLblSkill1;                    //1阵法名称，2加法数值，3升星加法数值
    private UILabel[] mLblSkill2;                    //1阵法名称，2加法数值，3升星加法数值
    private UILabel[] mLblSkill3;                    //1阵法名称，2加法数值，3升星加法数值
    private UIGrid mGridArmySkill;                   //军师技能列表的grid
    private UIGeneralsHeroArmySkillItemRenderer[] mHeroArmySkillItems; //3军师技能item
    /// <summary>
    /// Entry whose hero fills the middle section; only UpdateSelecteData assigns it.
    /// </summary>
    private GeneralsItemValue mSelectedHero;
    private UISprite mSprArrow1;                     //技能1前箭头
    private UISprite mSprArrow2;                     //技能2前箭头
    private UISprite mSprArrow3;                     //技能3前箭头
    #endregion

    #region 底部碎片部分c#_UI控件
    private UILabel mLblProgressBar;
    private UIProgressBar mProgressBar;
    private UILabel mLblTips;
    private TweenAlpha mTweenAlpha;
    private UILabel mLblPiece;
    private UISprite mSprProgressBar;
    private UIButton mBtnStarUp;
    private UIButton mBtnGet;
    #endregion

    /// <summary>
    /// Full-screen sprite shown while a star-up request is pending; the failure handler hides it,
    /// and so does the end of the success effect.
    /// </summary>
    private UISprite mSprOverlay;

    private UIAnimation mStarUpgradeEffect;                          //升星成功特效

    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        // OnDestroy removes these three observers using the same handler methods.
        mModel.AddObserver("OpenHeroDetail", OnClickDetail);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mCampModel = ModelManager.GetModel<CampModel>();
        mTavernModel = ModelManager.GetModel<TavernModel>();
        mTavernModel.AddObserver("HeroController", GetHeroNewStarLevelUp);                           //军师升星成功
        mTavernModel.AddObserver("HeroControllerFailed", GetHeroNewStarLevelUpFailed);                         //升星失败


        #region 碎片信息
        {
            mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
            mScrollView.onStoppedMoving = DragScrollView;
            mListContent = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
            mListContent.eventHandler = OnClickHead;

            // With no stored selection the first entry is marked selected, which matches the
            // fallback passed to UpdateSelecteData at the end of Start. Every entry's training and
            // light flags are cleared. Entries are cast with as and then used, so the collection
            // must hold only GeneralsItemValue items.
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                if (mGlobalModel.selectHero == null && i == 0)
                {
                    (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
                }
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
            }

            mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Middle/HeroBodyItemRender");

            mLblTitles = UnityHelper.GetObject(transform, "Middle/ArmySkillGrid/Titles").GetComponentsInChildren<UILabel>();
            mLblSkill1 = UnityHelper.GetObject(transform, "Middle/ArmySkillGrid/Skill1").GetComponentsInChildren<UILabel>();
            mLblSkill2 = UnityHelper.GetObject(transform, "Middle/ArmySkillGrid/Skill2").GetComponentsInChildren<UILabel>();
            mLblSkill3 = UnityHelper.GetObject(transform, "Middle/ArmySkillGrid/Skill3").GetComponentsInChildren<UILabel>();

            mSprArrow1 = UnityHelper.GetSprite(transform, "Middle/ArmySkillGrid/Skill1/Arrow");
            mSprArrow2 = UnityHelper.GetSprite(transform, "Middle/ArmySkillGrid/Skill2/Arrow");
            mSprArrow3 = UnityHelper.GetSprite(transform, "Middle/ArmySkillGrid/Skill3/Arrow");

            // Title keys are numbered from 1, so the first label reads
            // generals_hero_piece_title_1.
            for (int i = 0; i < mLblTitles.Length; i++)
            {
                mLblTitles[i].text = XmlModel.GetLanguage("generals_hero_piece_title_" + (i + 1));
            }

            mLblQulityName = UnityHelper.GetLabel(transform, "Middle/Quality");

            mHeroPieceValue = new HeroPieceValue();


            mListContent.DataProvider = mGlobalModel.mHeroCollection;
            mListContent.InvalidAnimateNow(1);

            // Left threshold for DragScrollView; the right threshold is derived there from the
            // content width.
            leftNum = -365;
            mGridArmySkill = UnityHelper.Get<UIGrid>(transform, "Middle/ArmySkillGrid/Items");
            mHeroArmySkillItems = mGridArmySkill.GetComponentsInChildren<UIGeneralsHeroArmySkillItemRenderer>();

            mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
            mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
            
            // Only the right arrow can show at first. It appears when the hero count is at least
            // the list's child count.
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
        }
        #endregion

        #region 中下部分是碎片逻辑
        {
            #region 下部控件相关命名
            mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Middle/ProgressBar");
            mSprProgressBar = UnityHelper.GetSprite(mProgressBar, "Foreground");
            mLblTips = UnityHelper.GetLabel(transform, "Middle/Tips");
            mLblTips.text = XmlModel.GetLanguage("generals_hero_shengxingtishi");
            mLblProgressBar = UnityHelper.GetLabel(mProgressBar, "Label");
            mTweenAlpha = UnityHelper.Get<TweenAlpha>(mProgressBar, "Foreground");
            mLblPiece = UnityHelper.GetLabel(transform, "Middle/Piece");
            mLblPiece.text = XmlModel.GetLanguage("generals_suipianshuliuang");
            mLblPiece.MakePixelPerfect();
            // Places the piece label 130 units left of the tips label, and the progress bar 41
            // units (130 - 89) right of it, keeping their current y.
            mLblPiece.transform.localPosition = new Vector3(mLblTips.transform.localPosition.x - 130, mLblPiece.transform.localPosition.y, 0);

            mProgressBar.transform.localPosition = new Vector3(mLblTips.transform.localPosition.x + 130 - 89, mProgressBar.transform.localPosition.y, 0);

            mBtnStarUp = UnityHelper.GetButton(transform, "Middle/BtnGroup/UpgradeStar");
            mBtnGet = UnityHelper.GetButton(transform, "Middle/BtnGroup/GetPiece");
            UnityHelper.GetLabel(mBtnStarUp, "Label").text = XmlModel.GetLanguage("generals_shengxing");
            UnityHelper.GetLabel(mBtnGet, "Label").text = XmlModel.GetLanguage("generals_huoqusuipian");

            // Star-up checks the cached piece counts; get-piece routes to the tavern or shows an
            // alert.
            EventDelegate.Add(mBtnStarUp.onClick, OnClickFragment);
            EventDelegate.Add(mBtnGet.onClick, OnClickGetFragment);
            #endregion

            mStarUpgradeEffect = UnityHelper.Get<UIAnimation>(transform, "Middle/StarUpgradeEffect");
        }
        #endregion

        mSprOverlay = UnityHelper.GetSprite(transform, "Overlay/Bg");

        #region 更新数据
        // Shows the stored selection, or falls back to the first collection entry, so the
        // collection must not be empty when nothing is stored.
        UpdateSelecteData(mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue);
        #endregion

        base.Start();
    }

    protected void OnDestroy()
    {
        // The null checks cover destruction before Start has assigned the models.
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenHeroDetail", OnClickDetail);
        }
        if (mTavernModel != null)
        {
            mTavernModel.RemoveObserver("HeroController", GetHeroNewStarLevelUp);
            mTavernModel.RemoveObserver("HeroControllerFailed", GetHeroNewStarLevelUpFailed);
        }
    }

    private void OnClickDetail(object data)
    {
        // Acts only while the global model's star-up flag is set. It opens the popup for the
        // model's current item with the stored hero, or the first hero if none is stored.
        if (mGlobalModel.isInStarUp)
        {
            GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue);
        }
    }

    /// <summary>
    /// Click handler for skill items. data is the 1-based skill index, and the loop finds the
    /// matching army skill and opens its preview with that skill's effect type and a 0-based index.
    /// For example, index 2 reads Army_skills[1] and passes index 1. An index outside 1 to the
    /// skill count opens nothing.
    /// </summary>
    void handler(string type, System.Object data)
    {
        int index = (int)data;

        HeroValue hero = mSelectedHero.hero;

        XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);

        for (int i = 0; i < xmlHero.Army_skills.Length; i++)
        {
            if (i + 1 == index)
            {
                GeneralsHeroArmySkillStarValueItemValue mHeroArmySkillItemValue = new GeneralsHeroArmySkillStarValueItemValue();
                mHeroArmySkillItemValue.hero = hero;
                mHeroArmySkillItemValue.effect_type = int.Parse(xmlHero.Army_skills[i]);
                mHeroArmySkillItemValue.index = index - 1;
                GeneralsHeroArmySkillPreviewPopup.Show(mHeroArmySkillItemValue, gameObject.transform);
            }
        }
    }

    /// <summary>
    /// Refreshes the middle and bottom sections for one hero entry: body, quality name, the piece
    /// strip through UpdateFragInfo, then each army skill item and its label row. The loop runs
    /// over the skill item renderers and reads the xmlHero arrays at the same index, so the hero
    /// data needs at least that many entries. Only indexes 0 to 2 have label rows.
    /// </summary>
    private void UpdateSelecteData(object data)
    {
        mSelectedHero = data as GeneralsItemValue;

        mHeroBody.Data = mSelectedHero.hero;

        // The quality id is used directly as an index into XmlHero.QUALITY.
        mLblQulityName.text = XmlHero.QUALITY[mSelectedHero.hero.quality_id];

        if (mSelectedHero != null)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(mSelectedHero.hero.hero_id);

            UpdateFragInfo(mSelectedHero.hero);

            for (int i = 0; i < mHeroArmySkillItems.Length; i++)
            {
                mHeroArmySkillItems[i].UpdateData(mSelectedHero.hero);
                // Every skill item sends its clicks to handler.
                mHeroArmySkillItems[i].eventHandler = handler;

                XmlHeroAdditionDesc xmlHeroArmySkill = XmlModel.Get<XmlHeroAdditionDesc>(int.Parse(xmlHero.Army_skills[i]));

                if (i == 0)
                {
                    mLblSkill1[0].text = xmlHero.Army_skillclients[i];
                    // The shown value is the base value times the star value for the current star,
                    // divided by 10. For example, base "20" with star value 15 gives 20 * 15 / 10
                    // = 30, shown as +30%. The third label previews the next star the same way, or
                    // shows the max-level text at star 5, coloured green by NGUI's [00ff00] tag.
                    mLblSkill1[1].text = "+" + (float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star) / 10) + "%";

                    if (mSelectedHero.hero.new_star == 5)
                    {
                        mLblSkill1[2].text = "[00ff00]" + XmlModel.GetLanguage("generals_hero_piece_yidashagnxian");
                    }
                    else
                    {
                        mLblSkill1[2].text = "[00ff00]+" + (float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star + 1) / 10) + "%";
                    }
                }
                else if (i == 1)
                {
                    mLblSkill2[0].text = xmlHero.Army_skillclients[i];
                    // The second skill opens at quality 2 and above. Below that, the arrow hides,
                    // both value labels are emptied and the fourth label shows a hint instead, so
                    // Skill2 must have at least four child labels.
                    mSprArrow2.gameObject.SetActive(mSelectedHero.hero.quality_id >= 2);

                    if (mSelectedHero.hero.quality_id < 2)
                    {
                        for (int k = 1; k < 3; k++)
                        {
                            mLblSkill2[k].text = string.Empty;
                        }
                        mLblSkill2[3].text = XmlModel.GetLanguage("generals_cjikafang_color");
                    }
                    else
                    {
                        mLblSkill2[3].text = string.Empty;
                        mLblSkill2[1].text = "+" + ((float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star)) / 10) + "%";

                        if (mSelectedHero.hero.new_star == 5)
                        {
                            mLblSkill2[2].text = "[00ff00]" + XmlModel.GetLanguage("generals_hero_piece_yidashagnxian");
                        }
                        else
                        {
                            mLblSkill2[2].text = "[00ff00]+" + ((float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star + 1)) / 10) + "%";
                        }
                    }
                }
                else if (i == 2)
                {
                    mLblSkill3[0].text = xmlHero.Army_skillclients[i];
                    // The third skill follows the same pattern with a quality threshold of 4:
                    // quality 3 shows the hint and quality 4 shows the values.
                    mSprArrow3.gameObject.SetActive(mSelectedHero.hero.quality_id >= 4);

                    if (mSelectedHero.hero.quality_id < 4)
                    {
                        for (int j = 1; j < 3; j++)
                        {
                            mLblSkill3[j].text = string.Empty;
                        }
                        mLblSkill3[3].text = XmlModel.GetLanguage("generals_ajikafang_color");
                    }
                    else
                    {
                        mLblSkill3[3].text = string.Empty;
                        mLblSkill3[1].text = "+" + ((float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star)) / 10) + "%";


                        if (mSelectedHero.hero.new_star == 5)
                        {
                            mLblSkill3[2].text = "[00ff00]" + XmlModel.GetLanguage("generals_hero_piece_yidashagnxian");
                        }
                        else
                        {
                            mLblSkill3[2].text = "[00ff00]+" + ((float.Parse(xmlHero.Armyskill_values[i]) * xmlHero.Armyskill_star_values(mSelectedHero.hero.new_star + 1)) / 10) + "%";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the edge arrows from the scroll view's x position once dragging stops. With content
    /// 1000 wide, rightNum = -(1000 - 365) = -635. At x &lt;= -635 only the left arrow shows,
    /// between -635 and -365 both show, and at x &gt;= -365 only the right arrow shows.
    /// </summary>
    private void DragScrollView()
    {
        rightNum = -(mScrollView.bounds.size.x + leftNum);

        if (mScrollView.transform.localPosition.x <= rightNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(false);
        }
        else if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x >= leftNum)
        {
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
        }
    }
    
    private void OnClickHead(string type, System.Object data)
    {
        // Other event types from the list are ignored. The model's selection is updated before the
        // view reads the entry.
        if (type == "clickHead")
        {
            AudioManager.PlaySound("switch_interface");
            GeneralsItemValue vId = (GeneralsItemValue)data;
            mModel.UpdateSelected(vId);
            UpdateSelecteData(vId);
        }
    }

    void OnClickFragment()
    {
        if (mSelectedHero != null)
        {
            // Compares the counts cached by the last UpdateFragInfo. With enough pieces, the
            // overlay blocks input and the tavern model sends the request for the model's selected
            // hero; the overlay stays until a success or failure callback arrives.
            if (mHeroPieceValue.curNum >= mHeroPieceValue.needNum)
            {
                mSprOverlay.gameObject.SetActive(true);
                mTavernModel.OpenSummonView(mModel.SelecetedHero.hero_id);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("generals_suipianbuzu"));
            }
        }
    }

    void OnClickGetFragment()
    {
        var hero = XmlModel.Get<XmlHero>(mSelectedHero.hero.hero_id);
        if (hero == null)
        {
            return;
        }

        // A get_go of 1 opens the tavern window with the cached hero id as the default piece; any
        // other value only shows an alert.
        int gogo = hero.get_go;
        if (gogo == 1)
        {
            TavernModel model = ModelManager.GetModel<TavernModel>();
            model.DefaultPiece = mHeroId;
            Window.Show("Tavern", 2, null);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("generals_chognzhihuode"));
        }
    }

    /// <summary>
    /// 军师升星失败
    /// </summary>
    private void GetHeroNewStarLevelUpFailed(System.Object data)
    {
        mSprOverlay.gameObject.SetActive(false);
    }

    /// <summary>
    /// 军师升星
    /// </summary>
    private void GetHeroNewStarLevelUp(System.Object data)
    {
        ResultConscribeValue vo = data as ResultConscribeValue;
        // Empty results hide the overlay at once and skip the effect; otherwise the effect's
        // finish handler hides it.
        if (vo.heroList == null)
        {
            mSprOverlay.gameObject.SetActive(false);
            return;
        }

        // The effect restarts from its first frame, so a repeat upgrade plays it fully.
        AudioManager.PlaySound("build_up");
        mStarUpgradeEffect.gameObject.SetActive(true);
        mStarUpgradeEffect.ResetToBeginning();
        mStarUpgradeEffect.Play();

        // Assigning here replaces any earlier finish handler, so only the latest result is
        // applied. vo is captured for use when the effect ends.
        mStarUpgradeEffect.onFinished = delegate
        {
            mStarUpgradeEffect.gameObject.SetActive(false);
            // The result is applied only if the selected hero is still the upgraded one; in either
            // case the overlay is hidden afterwards. Because heroList[0] is read, a non-null list
            // must not be empty.
            if (mModel.SelecetedHero.hero_id == vo.heroList[0].hero_id)
            {
                mModel.SelecetedHero = vo.heroList[0];
                mHeroBody.Data = mModel.SelecetedHero;
                mModel.UpdateHeroNewStar(mModel.SelecetedHero);
                UpdateFragInfo(mModel.SelecetedHero);

                #region grobalmodel 里的herolist的newstar也得更新
                // Matched by instance id rather than hero_id, and only the star is copied.
                foreach (HeroValue item in mGlobalModel.Heros)
                {
                    if (item.id == mModel.SelecetedHero.id)
                    {
                        item.new_star = mModel.SelecetedHero.new_star;
                        break;
                    }
                }
                #endregion

                #region 更新滚动列表该武将item属性
                foreach (GeneralsItemValue item in mListContent.DataProvider)
                {
                    if (item.hero.hero_id == mModel.SelecetedHero.hero_id)
                    {
                        // The red-dot flag uses the same rule as UpdateFragInfo: owned pieces
                        // cover the next star's need and the hero has fewer than 5 stars.
                        // UpdateSelecteData then redraws the skill rows and the piece strip for
                        // the new star.
                        XmlHeroStarUp xmlHeroStarUp = XmlModel.Get<XmlHeroStarUp>(item.hero.new_star);
                        XmlHero xmlHeroModel = XmlModel.Get<XmlHero>(item.hero.hero_id);
                        int mHeroPieceValueCurNum = mGlobalModel.GetHeroPieceCountByItemID(xmlHeroModel.need_picec);
                        if (xmlHeroStarUp.need_piece <= mHeroPieceValueCurNum && item.hero.new_star < 5)
                        {
                            item.isStarUp = true;
                        }
                        else
                        {
                            item.isStarUp = false;
                        }
                        mListContent.DataProvider.UpdateItem(item);
                        UpdateSelecteData(item);
                        break;
                    }
                }

                #endregion

                GeneralsNewStarUpSuccessPopup.Show(mModel.SelecetedHero);
            }

            mSprOverlay.gameObject.SetActive(false);
        };

        // Runs as soon as the result arrives, before the effect's finish handler updates the hero.
        mGlobalModel.CheckGeneralsStarUpFlag();
    }

    #region 碎片相关：数据、进度条、文字、按钮状态
    /// <summary>
    /// Fills the bottom strip for one hero and caches the values the button handlers read. The
    /// star-up table is keyed by the hero's current star and gives the pieces needed for the next
    /// one; owned pieces come from the global model by the hero's piece item id.
    /// </summary>
    private void UpdateFragInfo(HeroValue hero)
    {
        CommonRewardValue mCommonRewardValue = new CommonRewardValue();

        XmlHeroStarUp xmlHeroStarUp = XmlModel.Get<XmlHeroStarUp>(hero.new_star);
        XmlHero xmlHeroModel = XmlModel.Get<XmlHero>(hero.hero_id);
        mCommonRewardValue.id = xmlHeroModel.need_picec;//需要的碎片ID
        mCommonRewardValue.bid = (int)BaseItemType.HeroPiece;
        mCommonRewardValue.num = mGlobalModel.GetHeroPieceCountByItemID(xmlHeroModel.need_picec);

        mHeroPieceValue.curNum = mCommonRewardValue.num;
        mHeroPieceValue.needNum = xmlHeroStarUp.need_piece;
        mHeroId = hero.hero_id;

        // Adds a red-dot flag to the star-up button when pieces suffice and the hero has fewer
        // than 5 stars, and removes it otherwise.
        if (xmlHeroStarUp.need_piece <= mCommonRewardValue.num && hero.new_star < 5)
        {
            CityController.AddFlag(mBtnStarUp.transform, 65, 25, "flag", 0, false);
        }
        else
        {
            CityController.RemoveFlag(mBtnStarUp.transform);
        }

        // At 5 stars both buttons are disabled, and the bar is pinned full with the max-level
        // text.
        bool isEnabled = hero.new_star < 5;
        mBtnStarUp.isEnabled = mBtnGet.isEnabled = isEnabled;

        if (hero.new_star == 5)//已达到最高星级
        {
            mProgressBar.value = 1;
            mTweenAlpha.enabled = false;
            mLblProgressBar.text = XmlModel.GetLanguage("generals_hero_piece_yidashagnxian");
        }
        else
        {
            // For example, 30 owned of 50 needed gives 0.6 and "30 / 50". The foreground alpha
            // tween pulses only when the bar reads exactly 1.
            mProgressBar.value = (float)mCommonRewardValue.num / (float)xmlHeroStarUp.need_piece;
            mTweenAlpha.enabled = mProgressBar.value == 1;
            mLblProgressBar.text = mCommonRewardValue.num + " / " + xmlHeroStarUp.need_piece;
        }

        // Resets the foreground to opaque, because switching the tween off leaves it at whatever
        // alpha it had reached.
        mSprProgressBar.alpha = 1;
    }

    #endregion

    protected override void CommitData()
    {

    }


    /// <summary>
    /// Pushes every list entry back through UpdateItem so each head renderer redraws from its
    /// current data.
    /// </summary>
    public void ResetRedPoint()
    {
        foreach (GeneralsItemValue item in mListContent.DataProvider)
        {
            mListContent.DataProvider.UpdateItem(item);
        }
    }

}
