/*
 * Drives a tavern screen that lists heroes from the XML hero table on two tabs, owned and unowned,
 * in a side-scrolling list with a detail button and an action button that summons, recalls or
 * raises stars. Start wires the UI, builds heroDatas once through GetNullHeroData, then
 * SeleteHeroData filters heroDatas by the active tab into mChooseList, which the scroll view
 * renders. A click on an item goes through OnClickItem to SetButtonData and UpdateSelected, which
 * keep the single selected entry in mCurValue and cache its stat string. The action button asks
 * the tavern model to open a summon view, and the model's later "HeroController" notification
 * merges the returned hero into the global model and refreshes the list and buttons. That observer
 * is registered in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernSummonController : Controller
{
    GlobalModel mGlobalModel;
    GeneralsModel mGeneralsModel;
    TavernModel mModel;

    UIListContent mScrollView;
    UIToggle mTabHas;
    UIToggle mTabNull;
    /// <summary>
    /// Currently selected entry, read by every action handler; SeleteHeroData can reset it to null
    /// until the user picks an item again.
    /// </summary>
    GeneralsItemValue mCurValue;
    /// <summary>
    /// Assigned once as the scroll view's DataProvider and then cleared and refilled in place, so
    /// the view keeps the same collection.
    /// </summary>
    ListCollection mChooseList;

    UIButton mBtnDetail;
    UIButton mBtnOther;
    UIButton mBtnShow;
    UILabel mLblOther;
    UILabel mLblShowTip;
    /// <summary>
    /// Starting x of the scroll panel; DragScrollView compares the panel position against it, and
    /// the same -346 appears as a literal in the arrow and spring logic below.
    /// </summary>
    float mTop = -346f;

    List<XmlHero> mAllHeros;
    /// <summary>
    /// Unfiltered entries built by GetNullHeroData: owned heroes in display order first, then the
    /// unowned heroes that pass the visibility test.
    /// </summary>
    List<GeneralsItemValue> heroDatas;
    /// <summary>
    /// Set when any shown hero is unowned, which makes the unowned tab the default one.
    /// </summary>
    bool isHasNull;
    /// <summary>
    /// Comma-separated commander, strength and intelligence totals of the selected hero, built by
    /// SetLabelData and handed to the evocation popup.
    /// </summary>
    string allPowerLabel;
    private UILabel mLblSelect1;
    private UILabel mLblSelect2;
    private UILabel mLblSelect3;
    private UILabel mLblSelect4;
    UIListScrollView mListScrollView;
    UISprite mSpLeft;
    UISprite mSpRight;

    private UIPanel mGoldPanel;
    private UIPanel mSilverPanel;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
        mModel = ModelManager.GetModel<TavernModel>();

        mModel.AddObserver("HeroController", HeroController);

        mListScrollView = UnityHelper.Get<UIListScrollView>(transform, "EquipmentPanel/ScrollView");
        mListScrollView.onStoppedMoving = DragScrollView;
        mScrollView = UnityHelper.Get<UIListContent>(transform, "EquipmentPanel/ScrollView/ListContent");
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("TavernSummonItemRenderer", "Tavern");
        mScrollView.eventHandler = OnClickItem;
        mSpLeft = UnityHelper.GetSprite(transform, "EquipmentPanel/Back");
        mSpRight = UnityHelper.GetSprite(transform, "EquipmentPanel/Next");

        // Runs before GetNullHeroData because that method sets the tab toggles' values, and it
        // also needs mLblOther and mChooseList, which are created below and before the call.
        SetPopupListData();

        mChooseList = new ListCollection();

        mBtnDetail = UnityHelper.GetButton(transform, "detail");
        EventDelegate.Add(mBtnDetail.onClick, ClickDetail);
        UnityHelper.GetLabel(mBtnDetail.transform, "Label").text = XmlModel.GetLanguage("family_cityDetails");
        // Stays disabled until UpdateSelected enables it on the first item click.
        mBtnDetail.isEnabled = false;

        mBtnOther = UnityHelper.GetButton(transform, "up");
        EventDelegate.Add(mBtnOther.onClick, ClickOtherUp);
        mBtnOther.isEnabled = false;

        mBtnShow = UnityHelper.GetButton(transform, "Show");
        EventDelegate.Add(mBtnShow.onClick, ClickShow);

        mGoldPanel = UnityHelper.Get<UIPanel>(transform, "Gold");
        mSilverPanel = UnityHelper.Get<UIPanel>(transform, "Silver");

        mLblOther = UnityHelper.GetLabel(mBtnOther, "Label");
        mLblShowTip = UnityHelper.GetLabel(transform, "EquipmentPanel/ShowTip");
        mLblShowTip.text = XmlModel.GetLanguage("tavern_activiteShow");

        mAllHeros = XmlModel.GetAll<XmlHero>();
        heroDatas = new List<GeneralsItemValue>();
        // Builds the data, sets the buttons for the default mCurValue, then filters for the active
        // tab, which may clear that selection again.
        GetNullHeroData();
        UpdateData();
        SeleteHeroData();
        base.Start();
    }

    void DragScrollView()
    {
        // The left arrow shows once the panel has moved left of its start; e.g. after one item of
        // 230 the panel sits at -576, and -346 > -576 shows it.
        mSpLeft.gameObject.SetActive(mTop > mScrollView.transform.parent.localPosition.x);
        // The right arrow shows while the content's right end lies past the view; e.g. 5 items of
        // 230 with a 700 wide view give -346 - 1150 + 700 = -796, so it shows while x > -796.
        mSpRight.gameObject.SetActive(mTop - mScrollView.DataProvider.Count * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x < mScrollView.transform.parent.localPosition.x);
    }

    private void SetPopupListData()
    {
        mLblSelect1 = UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabHas/SpriteNormal/Label");
        mLblSelect2 = UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabHas/SpriteSelect/Label");
        // Normal and selected sprites get the same caption, so the tab text stays the same when it
        // toggles.
        mLblSelect1.text = mLblSelect2.text = XmlModel.GetLanguage("tavern_recuit");
        mLblSelect3 = UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabNull/SpriteNormal/Label");
        mLblSelect4 = UnityHelper.GetLabel(transform, "popupLists/tabMenu/TabNull/SpriteSelect/Label");
        mLblSelect3.text = mLblSelect4.text = XmlModel.GetLanguage("tavern_null");
        mTabHas = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabHas");
        // Both toggles re-filter through SeleteHeroData whenever their value changes.
        EventDelegate.Add(mTabHas.onChange, SeleteHeroData);
        mTabNull = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabNull");
        EventDelegate.Add(mTabNull.onChange, SeleteHeroData);
    }

    private void GetNullHeroData()
    {
        //获取已经显示的武将
        List<XmlHero> mShowXmlHeros = new List<XmlHero>();
        // Only heroes flagged if_show == 1 are candidates, ordered by display_order ascending.
        foreach (XmlHero v in mAllHeros)
        {
            if (v.if_show == 1)
            {
                mShowXmlHeros.Add(v);
            }
        }
        mShowXmlHeros.Sort((left, right) => { return left.display_order.CompareTo(right.display_order); });

        List<GeneralsItemValue> heroValues = new List<GeneralsItemValue>();
        heroDatas.Clear();
        for (int i = 0; i < mShowXmlHeros.Count; i++)
        {
            // Each candidate starts as a placeholder: level 1, table star, status Null, initial
            // skill at level 1.
            GeneralsItemValue temp = new GeneralsItemValue();
            temp.isOn = false;
            temp.isSelected = false;
            HeroValue v = new HeroValue();
            v.hero_id = mShowXmlHeros[i].id;
            v.level = 1;
            v.star = mShowXmlHeros[i].star;
            v.status = (int)(HeroStatus.Null);
            v.new_star = mShowXmlHeros[i].new_star;
            temp.hero = v;
            temp.hero.skill_id = mShowXmlHeros[i].init_skill_id;
            temp.hero.skill_lv = 1;
            heroValues.Add(temp);
        }
        for (int i = 0; i < heroValues.Count; i++)
        {
            // A placeholder is replaced by the player's real hero data when the player owns that
            // hero id.
            for (int j = 0; j < mGlobalModel.HeroValue.Count; j++)
            {
                if (heroValues[i].hero.hero_id == mGlobalModel.HeroValue[j].hero_id)
                {
                    heroValues[i].hero = mGlobalModel.GetHeroByHeroid(mGlobalModel.HeroValue[j].hero_id);
                }
            }
            // The first pass adds only owned or in-use heroes, so they come before any unowned
            // ones in heroDatas.
            if (heroValues[i].hero.status != (int)(HeroStatus.Null))
            {
                heroDatas.Add(heroValues[i]);
            }
        }
        // The default selection is the first owned entry, so at least one shown hero must already
        // be owned here.
        mCurValue = heroDatas[0];
        for (int i = 0; i < heroValues.Count; i++)
        {
            if (heroValues[i].hero.status == (int)(HeroStatus.Null))
            {
                isHasNull = true;
                XmlHero hero = XmlModel.Get<XmlHero>(heroValues[i].hero.hero_id);
                int count = mGlobalModel.GetHeroPieceCountByItemID(hero.need_picec);
                // An unowned hero is listed only once the user's map_id is beyond its show_point
                // or the player holds a piece; e.g. show_point 5, map_id 3 and 0 pieces hides it,
                // 2 pieces shows it.
                if (hero.show_point < mGlobalModel.User.map_id || count > 0)
                {
                    heroDatas.Add(heroValues[i]);
                }
            }
        }

        // isHasNull is set before the visibility test, so the unowned tab can be chosen while it
        // stays empty; SeleteHeroData then shows the tip label.
        if (isHasNull)
        {
            mTabNull.value = true;
            mLblOther.text = XmlModel.GetLanguage("tavern_summon");
        }
        else
        {
            mTabHas.value = true;
            mLblOther.text = XmlModel.GetLanguage("tavern_up");
        }
        mModel.isHasRecuit = mTabHas.value;
        mScrollView.DataProvider = mChooseList;
    }

    void SetButtonData(GeneralsItemValue value)
    {
        if (value != null)
        {
            XmlHero xh = XmlModel.Get<XmlHero>(value.hero.hero_id);
            // The action button is hidden for owned heroes and shown for the in-use and unowned
            // states.
            mBtnOther.gameObject.SetActive(value.hero.status != (int)HeroStatus.Has);
            if (value.hero.status == (int)HeroStatus.Has)
            {
                mLblOther.text = value.hero.star == xh.star_max ? XmlModel.GetLanguage("smithy_max") : XmlModel.GetLanguage("tavern_up");
                XmlHero hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
                // Star-up is blocked at max star, or at 3 to 5 stars below level 60; e.g. star 4
                // level 55 is disabled, star 4 level 60 is enabled if below max.
                if (value.hero.star >= hero.star_max || (value.hero.star >= 3 && value.hero.star <= 5 && value.hero.level < 60))
                {
                    mBtnOther.isEnabled = false;
                }
                else
                {
                    mBtnOther.isEnabled = true;
                }
            }
            else if(value.hero.status == (int)HeroStatus.Use)
            {
                mBtnOther.isEnabled = true;
                mLblOther.text = XmlModel.GetLanguage("tavern_recall");
            }
            else
            {
                int count = mGlobalModel.GetHeroPieceCountByItemID(xh.need_picec);
                // Summoning needs enough pieces; e.g. cost_piece 30 with 25 held leaves the button
                // disabled.
                mBtnOther.isEnabled = count >= xh.cost_piece;
                mLblOther.text = XmlModel.GetLanguage("tavern_summon");
            }
        }
    }

    void UpdateData()
    {
        SetButtonData(mCurValue);
    }

    /// <summary>
    /// Model callback after a summon-view action; data is taken as ResultConscribeValue whose first
    /// hero is the updated hero. The branch uses mCurValue's status from before the update.
    /// </summary>
    void HeroController(object data)
    {
        AudioManager.PlaySound("get_army");
        mBtnOther.isEnabled = true;
        ResultConscribeValue rcValue = data as ResultConscribeValue;
        if (mCurValue.hero.status == (int)HeroStatus.Use)
        {
            LabelAlert.Show(XmlModel.GetLanguage("tavern_summonSucs"), null, 1.5f, 888);
        }
        else if (mCurValue.hero.status == (int)HeroStatus.Null)
        {
            AudioManager.PlaySound("hero_up");
            // A new hero is added to both the hero list and the cache, marked Has and re-filtered
            // so it leaves the unowned tab.
            mGlobalModel.Heros.Add(rcValue.heroList[0]);
            HeroValueCache hero = new HeroValueCache(rcValue.heroList[0]);
            mGlobalModel.HeroValue.Add(hero);
            TavernSummonSuccessPopup.Show(mCurValue.hero.hero_id);
            mCurValue.hero.status = (int)(HeroStatus.Has);
            SeleteHeroData();
            mModel.RemoveHeroShowIcon(rcValue.heroList[0].hero_id);
            AudioManager.PlaySound("get_army");
        }
        else
        {
            // allPowerLabel and the culture data still describe the hero before this update,
            // because SetLabelData runs only further down.
            TavernEvoctionSuccessPopup.Show(mCurValue, allPowerLabel, mGeneralsModel.GetCurHeroCultureData(mCurValue));
        }

        // The summon branch's SeleteHeroData call can leave mCurValue null here.
        if (mCurValue != null)
        {
            // Puts the server's hero into the entry so the list item renders the new values.
            mCurValue.hero = rcValue.heroList[0];
        }

        mChooseList.UpdateItem(mCurValue);
        mLblShowTip.gameObject.SetActive(mTabNull.value && !(mChooseList.Count > 0));
        mSpLeft.gameObject.SetActive(mChooseList.Count != 0 && mListScrollView.transform.localPosition.x != -346f);
        // The right arrow shows when more than three items are listed.
        mSpRight.gameObject.SetActive(mChooseList.Count > 3);
        SetLabelData(mCurValue);

        // Copies the returned quality, star, level, exp and status into the first matching global
        // hero, then rebuilds the global lists and the buttons.
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].hero_id == rcValue.heroList[0].hero_id)
            {
                mGlobalModel.Heros[i].quality_id = rcValue.heroList[0].quality_id;
                mGlobalModel.Heros[i].star = rcValue.heroList[0].star;
                mGlobalModel.Heros[i].level = rcValue.heroList[0].level;
                mGlobalModel.Heros[i].exp = rcValue.heroList[0].exp;
                mGlobalModel.Heros[i].status = rcValue.heroList[0].status;
                break;
            }
        }
        mGlobalModel.SetAllHeroList();
        UpdateData();
    }

    private void ClickOtherUp()
    {
        AudioManager.PlayButtonSound();
        mModel.OpenSummonView(mCurValue.hero.hero_id, (int)TavernSummonView.HeroUps);
        // Stays disabled until HeroController re-enables it when the model reports back.
        mBtnOther.isEnabled = false;
    }

    void eventHandler(string type, object data)
    {
    }

    void ClickDetail()
    {
        // Shows the selected entry together with the generals model's current item.
        GeneralsHeroPopup.Show(mGeneralsModel.mCurHeroItem, mCurValue, null, false);
    }

    void ClickShow()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("tavern_show"), XmlModel.GetLanguage("tavern_showTitle"));
    }

    /// <summary>
    /// 筛选武将
    /// </summary>
    void SeleteHeroData()
    {
        AudioManager.PlaySound("switch_interface");
        ListCollection tempList = new ListCollection();
        // The owned tab shows statuses up to and including Has, the unowned tab only Null; the
        // list is sorted with HeroComparer before being copied into mChooseList.
        mModel.isHasRecuit = mTabHas.value;
        for (int i = 0; i < heroDatas.Count; i++)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(heroDatas[i].hero.hero_id);
            string starLabel = string.Empty;
            switch (heroDatas[i].hero.star)
            {
                case 3:
                    starLabel = XmlModel.GetLanguage("tavern_three");
                    break;
                case 4:
                    starLabel = XmlModel.GetLanguage("tavern_four");
                    break;
                case 5:
                    starLabel = XmlModel.GetLanguage("tavern_five");
                    break;
                case 6:
                    starLabel = XmlModel.GetLanguage("tavern_six");
                    break;
                case 7:
                    starLabel = XmlModel.GetLanguage("tavern_seven");
                    break;
            }
            if (mTabHas.value && heroDatas[i].hero.status <= (int)HeroStatus.Has)
            {
                tempList.Add(heroDatas[i]);
            }
            else if (mTabNull.value && heroDatas[i].hero.status == (int)HeroStatus.Null)
            {
                    tempList.Add(heroDatas[i]);
            }

        }
        tempList.Sort(HeroComparer);
        mChooseList.Clear();
        for (int i = 0; i < tempList.Count; i++)
        {
            mChooseList.Add(tempList[i]);
        }
        // The tip appears only on the unowned tab when nothing is listed.
        mLblShowTip.gameObject.SetActive(mTabNull.value && !(mChooseList.Count > 0));
        mSpLeft.gameObject.SetActive(mChooseList.Count != 0 && mListScrollView.transform.localPosition.x != -346f);
        mSpRight.gameObject.SetActive(mChooseList.Count > 3);
        // Changing tabs drops the selection and disables both buttons, so the user has to pick
        // again.
        if (mCurValue != null)
        {
            if (mTabHas.value || mTabNull)
            {
                mCurValue.isSelected = false;
                mChooseList.UpdateItem(mCurValue);
                mCurValue = null;
                mBtnOther.isEnabled = false;
                mBtnDetail.isEnabled = false;
            }
        }
        if (mTabHas.value)
        {
            mLblOther.text = XmlModel.GetLanguage("tavern_up");
        }
        else if (mTabNull.value)
            mLblOther.text = XmlModel.GetLanguage("tavern_summon");
        mBtnOther.gameObject.SetActive(!mTabHas.value);
        // When the model marks a hero to highlight, the matching entry is selected and the panel
        // springs to x = -230 * i - 346 (index 2 gives -806); listTipId must hold at least one id.
        if (mModel.isHeroTip && mScrollView.DataProvider != null && mScrollView.DataProvider.Count > 0)
        {
            for (int i = 0; i < mScrollView.DataProvider.Count; i++)
            {
                GeneralsItemValue value = mScrollView.DataProvider[i] as GeneralsItemValue;
                if (value.hero.hero_id == mModel.listTipId[0])
                {
                    mModel.mHeroStartNumber = -1;
                    OnClickItem(string.Empty, value);
                    SpringPanel.Begin(mScrollView.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(i * -230 - 346, 5, 0), 4);
                    break;
                }
            }
            if (mModel.isHeroTip)
            {
                // The flag is cleared once, and the tavern building's marker is removed only while
                // the Home module is dragged.
                UIHomeBuild build = HomeController.GetBuildByName("Tavern");
                mModel.isHeroTip = false;
                if (ModuleManager.CurDrag.name == "Home" && build != null)
                {
                    CityController.RemoveFlag(build.transform);
                } 
            }
          
        }
    }

    void OnClickItem(string type, object data)
    {
        GeneralsItemValue value = data as GeneralsItemValue;
        SetButtonData(value);
        UpdateSelected(value);
    }

    /// <summary>
    /// A click on a new entry moves the highlight, and a second click on the same entry opens the
    /// detail popup; either way detail is enabled and the stats are rebuilt.
    /// </summary>
    public void UpdateSelected(GeneralsItemValue value)
    {
        if (value != mCurValue)
        {
            if (mCurValue != null)
            {
                mCurValue.isSelected = false;
                mChooseList.UpdateItem(mCurValue);
            }
            mCurValue = value;
            mCurValue.isSelected = true;
            mChooseList.UpdateItem(mCurValue);
        }
        else
        {
            ClickDetail();
        }
        mBtnDetail.isEnabled = true;
        SetLabelData(mCurValue);
    }

    void SetLabelData(GeneralsItemValue value)
    {
        if (value != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
            int[] data21 = mGeneralsModel.GetCurHeroCultureData(value);
            allPowerLabel = string.Empty;
            // Each stat is SLGMath.Total of the table base, quality, star and new_star plus the
            // culture bonus at index 0, 1 or 2, giving for example "120,95,88".
            allPowerLabel += (SLGMath.Total(hero.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + data21[0]).ToString() + ",";
            allPowerLabel += (SLGMath.Total(hero.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + data21[1]).ToString() + ",";
            allPowerLabel += (SLGMath.Total(hero.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + data21[2]).ToString();
        }
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // Undoes the observer registration made in Start.
            mModel.RemoveObserver("HeroController", HeroController);
        }
        base.OnDestroy();
    }

    static System.Comparison<XmlHero> agt;

    /// <summary>
    /// Heroes with enough pieces to summon sort first; inside each group more pieces come first.
    /// E.g. A holding 30 of 30 sorts before B holding 50 of 60; with both short, A at 10 and B at
    /// 20 gives 1, so B goes first.
    /// </summary>
    public int HeroComparer(object objA, object objB)
    {
        GeneralsItemValue a = objA as GeneralsItemValue;
        XmlHero xmlValueA = XmlModel.Get<XmlHero>(a.hero.hero_id);
        GeneralsItemValue b = objB as GeneralsItemValue;
        XmlHero xmlValueB = XmlModel.Get<XmlHero>(b.hero.hero_id);
        int countA = mGlobalModel.GetHeroPieceCountByItemID(xmlValueA.need_picec);
        int countB = mGlobalModel.GetHeroPieceCountByItemID(xmlValueB.need_picec);
        if (countA >= xmlValueA.cost_piece && countB < xmlValueB.cost_piece)
        {
            return -1;
        }
        else if (countA < xmlValueA.cost_piece && countB >= xmlValueB.cost_piece)
        {
            return 1;
        }
        else return countB.CompareTo(countA);
    }
}
