/*
 * Shows the heroes of level 60 or above with status 0 or 1, so the player can resummon or star
 * them up. Start wires the widgets, and GetNullHeroData builds the sorted source list heroDatas.
 * The scroll view shows mChooseList, which SeleteHeroData fills from heroDatas whenever either
 * popup filter changes. Clicking an item selects it, and both buttons go through
 * TavernModel.OpenSummonView. TavernModel then sends its result to HeroController under the name
 * "HeroController". That method writes the returned hero into the selected item and into
 * GlobalModel.Heros, and redraws the labels and buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampEvolveController : Controller
{
    TavernModel mModel;

    GlobalModel mGlobalModel;

    GeneralsModel mGeneralsModel;

    UILabel mLblGold;

    UILabel mLblShowTip;

    UIButton mBtnUp;

    UIButton mBtnReSummon;

    UIButton mBtnShow;

    UIPopupList mPopupList1;

    UIPopupList mPopupList2;

    UIListScrollView mListScrollView;

    UIListContent mScrollView;

    /// <summary>
    /// This is the list bound to the scroll view. SeleteHeroData clears and refills it from
    /// heroDatas.
    /// </summary>
    ListCollection mChooseList;

    UISprite mSpLeft;

    UISprite mSpRight;

    UIPanel mGoldPanel;

    /// <summary>
    /// The selected item. Both buttons act on it, and HeroController applies the server result to
    /// it.
    /// </summary>
    GeneralsItemValue mCurValue;

    /// <summary>
    /// Holds the commander, strength and intelligence totals of the selected hero, separated by
    /// commas. SetLabelData builds it, and the success popup in HeroController reads it.
    /// </summary>
    private string allPowerLabel;

    /// <summary>
    /// Holds every hero with status 0 or 1 and level 60 or above, in GlobalModel order, before
    /// sorting.
    /// </summary>
    private List<GeneralsItemValue> heroDatasCache;

    /// <summary>
    /// Holds the same heroes as heroDatasCache, those with if_godhero 1 first, each group in
    /// ascending display_order.
    /// </summary>
    private List<GeneralsItemValue> heroDatas;

    /// <summary>
    /// The scroll panel's starting x. The left arrow shows only after the panel has moved left of
    /// this value.
    /// </summary>
    private float mTop = -346f;

    public CampEvolveController()
    {
    }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TavernModel>();
		// The matching RemoveObserver call is in OnDestroy.
		mModel.AddObserver("HeroController",new NotificationObserver(HeroController));
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
        mListScrollView = UnityHelper.Get<UIListScrollView>(base.transform, "EquipmentPanel/ScrollView");
        // The arrows are refreshed only when scrolling stops, not while the panel is moving.
        mListScrollView.onStoppedMoving = DragScrollView;
        mScrollView = UnityHelper.Get<UIListContent>(base.transform, "EquipmentPanel/ScrollView/ListContent");
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("CampEvolveHeroItemRenderer", "Camp");
        mScrollView.eventHandler = OnClickItem;
        mSpLeft = UnityHelper.GetSprite(base.transform, "EquipmentPanel/Back");
        mSpRight = UnityHelper.GetSprite(base.transform, "EquipmentPanel/Next");
        SetPopupListData();
        mChooseList = new ListCollection();
        heroDatas = new List<GeneralsItemValue>();
        heroDatasCache = new List<GeneralsItemValue>();
        mBtnUp = UnityHelper.GetButton(base.transform, "up");
        EventDelegate.Add(mBtnUp.onClick, ClickOtherUp);
        UnityHelper.GetLabel(mBtnUp.transform, "Label").text = XmlModel.GetLanguage("tavern_up");
        // The button stays disabled until SetButtonData runs for a selected hero.
        mBtnUp.isEnabled = false;
        mBtnReSummon = UnityHelper.GetButton(base.transform, "resummon");
        EventDelegate.Add(mBtnReSummon.onClick, ClickReSummon);
        UnityHelper.GetLabel(mBtnReSummon.transform, "Label").text = XmlModel.GetLanguage("tavern_recall");
        mBtnShow = UnityHelper.GetButton(base.transform, "Show");
        EventDelegate.Add(mBtnShow.onClick, ClickShow);
        mGoldPanel = UnityHelper.Get<UIPanel>(base.transform, "Gold");
        mLblGold = UnityHelper.GetLabel(base.transform, "pep/Label");
        // Tapping the gold label floats the exact amount, because the label itself is rounded.
        UIEventListener.Get(mLblGold.gameObject).onClick = delegate
        {
            UINewBattleLabel.Show(mGlobalModel.User.gold.ToString(), Color.yellow, mGoldPanel.transform, mLblGold.transform.localPosition, 45, 2f);
        };
        // Amounts above 1000 are shown in thousands using integer division. For example, 1000
        // shows as "1000", 1001 as "1K" and 2999 as "2K".
        mLblGold.text = ((mGlobalModel.User.gold <= 1000) ? mGlobalModel.User.gold.ToString() : (mGlobalModel.User.gold / 1000 + "K"));
        mLblShowTip = UnityHelper.GetLabel(base.transform, "EquipmentPanel/ShowTip");
        mLblShowTip.text = XmlModel.GetLanguage("tavern_activiteShow");
        // This must run after the lists above exist. It ends by binding mChooseList to the scroll
        // view.
        GetNullHeroData();
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
			mModel.RemoveObserver("HeroController",new NotificationObserver(HeroController));
        }

        base.OnDestroy();
    }

    void ClickOtherUp()
    {
        AudioManager.PlayButtonSound();
        // Nothing happens when no hero is selected.
        if (mCurValue != null)
        {
            XmlHero element = XmlModel.Get<XmlHero>(mCurValue.hero.hero_id);
            string[] cost = new string[3];
				// A hero with status 0 must first be resummoned with the other button. A hero
				// below level 60 is refused star-up.
				if ( mCurValue.hero.status == 0 )
				{
					LabelAlert.Show(XmlModel.GetLanguage("camp_resummonTip"), null, 1.5f, 888);
				}
				else if (mCurValue.hero.level < 60)
				{
					LabelAlert.Show( XmlModel.GetLanguage("camp_unUpLevel"), null, 1.5f, 888);
				}
				else
				{
						// starup_cost holds two segments of the form "star_currency_amount". For
						// example, with "4_2_5000|5_1_300" and star 3, the target 3+1=4 matches
						// the first segment, so 5000 is checked against silver.
						string[] costs = element.starup_cost.Split('|');
				        string[] cost1 = costs[0].Split('_');
				        string[] cost2 = costs[1].Split('_');
				        // An empty first field reads as 0, so for any non-negative star the second
				        // segment is used.
				        if (mCurValue.hero.star + 1 == int.Parse((!(cost1[0] != string.Empty)) ? "0" : cost1[0]))
				        {
					            cost = cost1;
				        }
				        else
				        {
					            cost = cost2;
				        }

				        // Field 1 names the currency: "2" is compared with silver and "1" with
				        // gold. Field 2 is the amount. An empty amount skips both checks and goes
				        // straight to the summon view.
				        if (cost[1] == "2" && cost[2] != string.Empty && GlobalModel.GetUser().silver < int.Parse(cost[2]))
				        {
					            BigMapResourceUsePopup.Show(OpenType.Gold, null, 33, 0, 5);
				        }
				        else if (cost[1] == "1" && cost[2] != string.Empty && GlobalModel.GetUser().gold < int.Parse(cost[2]))
				        {
					            // When gold is short, the alert's callback opens the Pay module if
					            // it reports choice 1.
					            Alert.Show(XmlModel.GetLanguage("alchemy_alchemyPopAlertLessDiamond"), null, 3, null, (int detail) =>
					            {
					                if (detail == 1)
					                {
					                    ModuleManager.Show("Pay");
					                }
					            });
				        }
				        else
				        {
					            // When the cost is met, the summon view is opened. Its result
					            // comes back through HeroController.
					            mModel.OpenSummonView(mCurValue.hero.hero_id, element.if_godhero);
				        }
				}
        }
    }
	
    void ClickShow()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("tavern_show1"), XmlModel.GetLanguage("family_bossRuleTitle"), null);
    }

    void ClickReSummon()
    {
        AudioManager.PlayButtonSound();
        if ( mCurValue != null )
        {
				// Only a hero with status 0 can be resummoned. Any other status shows the
				// already-summoned tip.
				if ( mCurValue.hero.status == 0 )
				{
					XmlHero element = XmlModel.Get<XmlHero>( mCurValue.hero.hero_id );
					mModel.OpenSummonView( mCurValue.hero.hero_id, element.if_godhero );
				}
				else
				{
					LabelAlert.Show( XmlModel.GetLanguage("camp_hasSummon"), null, 1.5f, 888 );
				}
        }
    }

    void HeroController(object data)
    {
        AudioManager.PlaySound("get_army");
        ResultConscribeValue result = data as ResultConscribeValue;

        // A result that arrives with no selection is dropped after the sound has played.
        if (mCurValue == null)
        {
            return;
        }

        // The status here is still the value before the result, so 0 means a resummon and anything
        // else a star-up.
        if (mCurValue.hero.status == 0)
        {
            LabelAlert.Show( XmlModel.GetLanguage("tavern_summonSucs"), null, 1.5f, 888);
        }
        else
        {
            // The popup gets culture data and allPowerLabel computed for the hero as it was before
            // the result. mCurValue.hero is replaced only further down.
            var models = mGeneralsModel.GetCurHeroCultureData(this.mCurValue);
            TavernEvoctionSuccessPopup.Show(mCurValue, this.allPowerLabel, models);
        }

        if (mCurValue != null)
        {
            // Only the first hero in the result list is used.
            mCurValue.hero = result.heroList[0];
        }

        mChooseList.UpdateItem(mCurValue);

        // The left arrow uses the same test as in DragScrollView, with -346 as the start position.
        // The right arrow shows whenever more than three items are listed, whatever the scroll
        // position.
        mSpLeft.gameObject.SetActive(mChooseList.Count != 0 && mListScrollView.transform.localPosition.x != -346);
        mSpRight.gameObject.SetActive(mChooseList.Count > 3);

        SetLabelData(mCurValue);
        // Copies the new quality, star, level, exp and status into the first GlobalModel hero with
        // the same id. GlobalModel then rebuilds its list.
        for ( int i = 0; i < mGlobalModel.Heros.Count; i++ )
		{
			if (mGlobalModel.Heros[i].hero_id == result.heroList[0].hero_id )
			{
				mGlobalModel.Heros[i].quality_id = result.heroList[0].quality_id;
				mGlobalModel.Heros[i].star = result.heroList[0].star;
				mGlobalModel.Heros[i].level = result.heroList[0].level;
				mGlobalModel.Heros[i].exp = result.heroList[0].exp;
				mGlobalModel.Heros[i].status = result.heroList[0].status;
				break;
			}
		}
        mGlobalModel.SetAllHeroList();
        // Uses the same thousands rounding as in Start.
        mLblGold.text = (mGlobalModel.User.gold <= 1000) ? mGlobalModel.User.gold.ToString() : (mGlobalModel.User.gold / 1000 + "K");
        // The buttons are recomputed from the hero's updated status and star.
        SetButtonData(mCurValue);
    }

    void DragScrollView()
    {
        // The left arrow shows once the panel x is below -346, that is, once the content has been
        // scrolled left.
        mSpLeft.gameObject.SetActive(mTop > mScrollView.transform.parent.localPosition.x);
        // The right arrow shows while content remains beyond the view. For example, with 10 items
        // of size 200 and a view 800 wide, the threshold is -346-2000+800 = -1546, so the arrow
        // shows while x is above -1546.
        mSpRight.gameObject.SetActive(mTop - mScrollView.DataProvider.Count * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x < mScrollView.transform.parent.localPosition.x);
    }

	
    void OnClickItem(string type, object data)
    {
        // The event type string is ignored, so any click from a renderer selects that item.
        GeneralsItemValue value = data as GeneralsItemValue;
        SetButtonData(value);
        UpdateSelected(value);
    }

    void GetNullHeroData()
    {
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            // Only heroes with status 0 or 1 at level 60 or above are eligible.
            if (mGlobalModel.Heros[i].status <= 1 && mGlobalModel.Heros[ i ].level >= 60)
            {
                GeneralsItemValue item = new GeneralsItemValue();
                item.hero = mGlobalModel.Heros[i];
                heroDatasCache.Add(item);
            }
        }

        List<GeneralsItemValue> godHeros = new List<GeneralsItemValue>();
        List<GeneralsItemValue> normalHeros = new List<GeneralsItemValue>();
        for (int i = 0; i < heroDatasCache.Count; i++)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(heroDatasCache[i].hero.hero_id);
            // indexPos takes the hero's display_order and is the sort key below.
            heroDatasCache[i].indexPos = xmlHero.display_order;
            if (xmlHero.if_godhero == 1)
            {
                godHeros.Add(heroDatasCache[i]);
            }
            else
            {
                normalHeros.Add(heroDatasCache[i]);
            }
        }

        // List.Sort is not stable, so heroes that share a display_order may come out in any order.
        godHeros.Sort((left,right)=>{ return left.indexPos.CompareTo(right.indexPos); });
        normalHeros.Sort((left,right)=>{ return left.indexPos.CompareTo(right.indexPos); });

        // Heroes with if_godhero 1 are placed before all the others.
        for (int i = 0; i < godHeros.Count; i++)
        {
            heroDatas.Add(godHeros[i]);
        }

        for (int i = 0; i < normalHeros.Count; i++)
        {
            heroDatas.Add(normalHeros[i]);
        }

        // The view shows mChooseList, not heroDatas. Items appear only once SeleteHeroData runs.
        mScrollView.DataProvider = mChooseList;
    }

    void SetButtonData(GeneralsItemValue value)
    {
        // A null value leaves the buttons as they are.
        if (value != null)
        {
            // Status 1 shows only the star-up button and status 0 only the resummon button. Any
            // other status hides both.
            this.mBtnUp.gameObject.SetActive(value.hero.status == 1);
            this.mBtnReSummon.gameObject.SetActive(value.hero.status == 0);
            if (value.hero.status == 1)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero.hero_id);
						// Star-up is disabled at star_max, and for stars 3 to 5 below level 60.
						// For example, star 4 at level 55 is disabled, while star 6 at level 55 is
						// enabled if still below max.
						if ( value.hero.star >= xmlHero.star_max || (value.hero.star >= 3 && value.hero.star <= 5 && value.hero.level < 60) )
						{
							 this.mBtnUp.isEnabled = false;
						}
						else
						{
							this.mBtnUp.isEnabled = true;
						}
            }
        }
    }

    public void UpdateSelected(GeneralsItemValue value)
    {
        // Clicking a new item moves the highlight, refreshing both renderers. Clicking the item
        // already selected opens its detail popup instead. When value differs from the current
        // selection it must be non-null, because isSelected is set on it.
        if (value != this.mCurValue)
        {
            if (this.mCurValue != null)
            {
                this.mCurValue.isSelected = false;
                this.mChooseList.UpdateItem(this.mCurValue);
            }
            this.mCurValue = value;
            this.mCurValue.isSelected = true;
            this.mChooseList.UpdateItem(this.mCurValue);
        }
        else
        {
            this.ClickDetail();
        }
        this.SetLabelData(this.mCurValue);
    }

    void ClickDetail()
    {
        GeneralsHeroPopup.Show(this.mGeneralsModel.mCurHeroItem, this.mCurValue, null, false, null, false);
    }

    void SetLabelData(GeneralsItemValue value)
    {
        if (value != null)
        {
            // The culture data gives bonuses in index order: commander, strength, intelligence.
            var model = mGeneralsModel.GetCurHeroCultureData(value);
            XmlHero xml = XmlModel.Get<XmlHero>(value.hero.hero_id);
            allPowerLabel = string.Empty;
            // Each total adds SLGMath.Total over the xml base stat, quality, star and new_star to
            // its bonus. For example, totals of 120, 95 and 80 with bonuses of 10, 5 and 0 give
            // "130,100,80".
            allPowerLabel += (SLGMath.Total(xml.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + model[0]).ToString() + ",";
            allPowerLabel += (SLGMath.Total(xml.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + model[1]).ToString() + ",";
            allPowerLabel += (SLGMath.Total(xml.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + model[2]).ToString();
        }
    }

    void SetPopupListData()
    {
        mPopupList1 = UnityHelper.Get<UIPopupList>(base.transform, "popupLists/popupList1");
        // The filters compare these displayed texts, so SeleteHeroData must match against the same
        // language strings.
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_allBing"));//"All Army"
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_bu"));//"Infantry"
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_qi"));//"Cavalry"
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_gong"));//"Marksman"
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_fa"));//"Mages"
        mPopupList1.AddItem(XmlModel.GetLanguage("tavern_fu"));//"Support
        EventDelegate.Add(mPopupList1.onChange, SeleteHeroData);

        mPopupList2 = UnityHelper.Get<UIPopupList>(base.transform, "popupLists/popupList2");
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_allLevel"));//"All level"
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_three"));//"Level 3"
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_four"));//"Level 4"
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_five"));//"Level 5"
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_six"));//"Level 6"
        mPopupList2.AddItem(XmlModel.GetLanguage("tavern_seven"));//"Level 7"
        EventDelegate.Add(mPopupList2.onChange, SeleteHeroData);
    }

    void SeleteHeroData()
    {
        AudioManager.PlaySound("switch_interface");
        mChooseList.Clear();
        // mChooseList is rebuilt in heroDatas order, which keeps the if_godhero-first sorting.
        for (var i = 0; i < heroDatas.Count; i++)
        {
            XmlHero xml = XmlModel.Get<XmlHero>(heroDatas[i].hero.hero_id);
            string labelStar = string.Empty;
            // The star becomes the same text as the level popup's items. Stars outside 3 to 7 keep
            // an empty label, so they only appear under "all level".
            switch (heroDatas[i].hero.star)
            {
                case 3:
                    labelStar = XmlModel.GetLanguage("tavern_three");
                    break;
                case 4:
                    labelStar = XmlModel.GetLanguage("tavern_four");
                    break;
                case 5:
                    labelStar = XmlModel.GetLanguage("tavern_five");
                    break;
                case 6:
                    labelStar = XmlModel.GetLanguage("tavern_six");
                    break;
                case 7:
                    labelStar = XmlModel.GetLanguage("tavern_seven");
                    break;
            }
            if (heroDatas[i].hero.status <= 1)
            {
                // A hero must pass both popups. "All" on either popup lets every hero through that
                // filter.
                if (mPopupList1.value == XmlModel.GetLanguage("tavern_allBing"))
                {
                    if (mPopupList2.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        mChooseList.Add(heroDatas[i]);
                    }
                    else if (mPopupList2.value == labelStar)
                    {
                        mChooseList.Add(heroDatas[i]);
                    }
                }
                else if (xml.arms == mPopupList1.value)
                {
                    if (mPopupList2.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        mChooseList.Add(heroDatas[i]);
                    }
                    else if (mPopupList2.value == labelStar)
                    {
                        mChooseList.Add(heroDatas[i]);
                    }
                }
            }
        }
        // The tip shows only when no hero passes both filters.
        mLblShowTip.gameObject.SetActive(mChooseList.Count <= 0);
        mSpLeft.gameObject.SetActive(mChooseList.Count != 0 && mListScrollView.transform.localPosition.x != -346);
        mSpRight.gameObject.SetActive(mChooseList.Count > 3);
    }
}
