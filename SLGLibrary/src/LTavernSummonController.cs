/*
 * Drives the tavern screen, which lists heroes under two tabs (those with a status of 0 or 1 and
 * those with status 2) and filters them by arms and star through two popup lists. GetNullHeroData
 * builds heroDatas from the hero tables merged with the player's records. SeleteHeroData filters
 * heroDatas into mChooseList, and mChooseList is the scroll view's data provider. Selecting an
 * item sets mCurValue and the action button. ClickOtherUp checks the cost and asks TavernModel to
 * act, and the model's "HeroController" notification brings back the server result. HeroController
 * then updates mCurValue, the global hero lists and the labels. Start must create mChooseList and
 * wire the toggles before GetNullHeroData runs.
 */
namespace SLGLibrary
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class LTavernSummonController : LSharpBehaviour
    {
        /// <summary>
        /// Scroll view x position used as the leftmost reference when deciding whether the left and
        /// right arrow sprites show.
        /// </summary>
        private float mTop = -346f;
        private GlobalModel mGlobalModel;
        private GeneralsModel mGeneralsModel;
        private TavernModel mModel;
        private UIListContent mScrollView;
        private UIToggle mTabHas;
        private UIToggle mTabNull;
        private UIPopupList mPopupList2;
        private UIPopupList mPopupList3;
        /// <summary>
        /// Currently selected list item, or null. It is cleared whenever SeleteHeroData refilters
        /// with an item selected.
        /// </summary>
        private GeneralsItemValue mCurValue;
        /// <summary>
        /// Filtered list shown by the scroll view. Its entries are the same objects held in
        /// heroDatas.
        /// </summary>
        private ListCollection mChooseList;
        private UIButton mBtnDetail;
        private UIButton mBtnOther;
        private UIButton mBtnShow;
        private UILabel mLblOther;
        private UILabel mLblBlue;
        private UILabel mLblPer;
        private UILabel mLblShowTip;
        private List<XmlHero> mAllHeros;
        /// <summary>
        /// All listable heroes. Entries with status 0 or 1 come first, then status-2 entries the
        /// user's level allows.
        /// </summary>
        private List<GeneralsItemValue> heroDatas;
        /// <summary>
        /// Set once any shown hero has status 2, even one hidden by show_lv. Chooses which tab
        /// opens first.
        /// </summary>
        private bool isHasNull;
        /// <summary>
        /// The selected hero's totals as "commander,strength,intelligence", rebuilt by SetLabelData
        /// and passed to the evolution popup.
        /// </summary>
        private string allPowerLabel;
        private UILabel mLblSelect1;
        private UILabel mLblSelect2;
        private UILabel mLblSelect3;
        private UILabel mLblSelect4;
        private UIListScrollView mListScrollView;
        private UISprite mSpLeft;
        private UISprite mSpRight;
        private UIPanel mGoldPanel;
        private UIPanel mSilverPanel;

        /// <summary>
        /// Called when the list stops moving. The left arrow shows once the content has moved left
        /// of mTop. The right arrow shows while the content's right edge is still beyond the view.
        /// For example, with 5 items of size 230 and a view width of 700, the threshold is -346 -
        /// 1150 + 700 = -796, so the right arrow shows while x &gt; -796.
        /// </summary>
        private void DragScrollView()
        {
            mSpLeft.gameObject.SetActive(mTop > mScrollView.transform.parent.localPosition.x);
            mSpRight.gameObject.SetActive((mTop - (mScrollView.DataProvider.Count * mScrollView.itemSize)) + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x < mScrollView.transform.parent.localPosition.x);
        }

        /// <summary>
        /// Only heroes with if_show == 1 are listed, sorted by display_order.
        /// </summary>
        private void GetNullHeroData()
        {
            List<XmlHero> list = new List<XmlHero>();
            foreach (XmlHero hero in this.mAllHeros)
            {
                if (hero.if_show == 1)
                {
                    list.Add(hero);
                }
            }
            List<XmlHero> list2 = new List<XmlHero>();
            foreach (XmlHero hero2 in list)
            {
                list2.Add(hero2);
            }
            list2.Sort(delegate (XmlHero left, XmlHero right) {
                return left.display_order.CompareTo(right.display_order);
            });
            List<GeneralsItemValue> list3 = new List<GeneralsItemValue>();
            this.heroDatas.Clear();
            // Each hero starts as a level-1 status-2 placeholder using the table's star and
            // init_skill_id at skill level 1. The placeholder is kept unless the player has a
            // record for that hero.
            for (int i = 0; i < list2.Count; i++)
            {
                GeneralsItemValue value2 = new GeneralsItemValue {
                    isOn = false,
                    isSelected = false
                };
                HeroValue hero = new HeroValue {
                    hero_id = list2[i].id,
                    level = 1,
                    star = list2[i].star,
                    status = 2
                };
                value2.hero = hero;
                value2.hero.skill_id = list2[i].init_skill_id;
                value2.hero.skill_lv = 1;
                list3.Add(value2);
            }
            // If a placeholder matches an entry in the global HeroValue list, it is swapped for
            // the player's hero. Entries whose status is no longer 2 go into heroDatas first.
            for (int j = 0; j < list3.Count; j++)
            {
                for (int k = 0; k < this.mGlobalModel.HeroValue.Count; k++)
                {
                    if (list3[j].hero.hero_id == this.mGlobalModel.HeroValue[k].hero_id)
                    {
                        list3[j].hero = this.mGlobalModel.GetHeroByHeroid(this.mGlobalModel.HeroValue[k].hero_id);
                    }
                }
                if (list3[j].hero.status != 2)
                {
                    this.heroDatas.Add(list3[j]);
                }
            }
            this.mCurValue = null;
            // A second pass appends status-2 heroes after the others. Each is added only if its
            // show_lv does not exceed the user's level. The flag is set regardless, so a hidden
            // hero can still open the status-2 tab.
            for (int m = 0; m < list3.Count; m++)
            {
                if (list3[m].hero.status == 2)
                {
                    this.isHasNull = true;
                    if ((XmlModel.Get("XmlHero", list3[m].hero.hero_id) as XmlHero).show_lv <= this.mGlobalModel.User.level)
                    {
                        this.heroDatas.Add(list3[m]);
                    }
                }
            }
            // The tab is chosen through the toggles, whose onChange runs SeleteHeroData to fill
            // mChooseList.
            if (this.isHasNull)
            {
                this.mTabNull.value = true;
                this.mLblOther.text = XmlModel.GetLanguage("tavern_summon");
            }
            else
            {
                this.mTabHas.value = true;
                this.mLblOther.text = XmlModel.GetLanguage("tavern_up");
            }
            this.mModel.isHasRecuit = this.mTabHas.value;
            // Binding the data provider ties the scroll view to mChooseList. Later filters only
            // change that list's contents.
            this.mScrollView.DataProvider = this.mChooseList;
        }

        /// <summary>
        /// Handles the server result of a summon, recall or upgrade. It branches on mCurValue's
        /// status as it was before the request. With status 0 or 2, the item is marked status 1 and
        /// refiltered. SeleteHeroData then clears mCurValue, so the later steps that use mCurValue
        /// are skipped or receive null. Any other status opens the evolution popup with
        /// allPowerLabel, which still holds the totals from before the upgrade. heroList must hold
        /// at least one hero.
        /// </summary>
        private void HeroController(object data)
        {
            AudioManager.PlaySound("get_army");
            this.mBtnOther.isEnabled = true;
            ResultConscribeValue value2 = data as ResultConscribeValue;
            if (this.mCurValue.hero.status == 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("tavern_summonSucs"), null);
                this.mCurValue.hero.status = 1;
                this.SeleteHeroData();
            }
            else if (this.mCurValue.hero.status == 2)
            {
                // A status-2 result is a new hero. It is added to the global Heros and HeroValue
                // lists, and its show icon is removed.
                AudioManager.PlaySound("hero_up");
                this.mGlobalModel.Heros.Add(value2.heroList[0]);
                HeroValueCache item = new HeroValueCache(value2.heroList[0]);
                this.mGlobalModel.HeroValue.Add(item);
                TavernSummonSuccessPopup.Show(this.mCurValue.hero.hero_id);
                this.mCurValue.hero.status = 1;
                this.SeleteHeroData();
                this.mModel.RemoveHeroShowIcon(value2.heroList[0].hero_id);
            }
            else
            {
                TavernEvoctionSuccessPopup.Show(this.mCurValue, this.allPowerLabel, this.mGeneralsModel.GetCurHeroCultureData(this.mCurValue));
            }
            if (this.mCurValue != null)
            {
                // The server's hero replaces the local copy, so the star, level and status shown
                // come from the result.
                this.mCurValue.hero = value2.heroList[0];
            }
            this.mChooseList.UpdateItem(this.mCurValue);
            this.mLblShowTip.gameObject.SetActive(this.mTabNull.value && (this.mChooseList.Count <= 0));
            // The left arrow hides when the list is empty or the scroll view sits at -346. The
            // right arrow needs more than 3 items.
            this.mSpLeft.gameObject.SetActive((this.mChooseList.Count != 0) && (this.mListScrollView.transform.localPosition.x != -346f));
            this.mSpRight.gameObject.SetActive(this.mChooseList.Count > 3);
            this.SetLabelData(this.mCurValue);
            int num = 0;
            // The matching global hero entry is updated field by field from the result. The loop
            // stops at the first match.
            while (num < this.mGlobalModel.Heros.Count)
            {
                if (this.mGlobalModel.Heros[num].hero_id == value2.heroList[0].hero_id)
                {
                    this.mGlobalModel.Heros[num].quality_id = value2.heroList[0].quality_id;
                    this.mGlobalModel.Heros[num].star = value2.heroList[0].star;
                    this.mGlobalModel.Heros[num].level = value2.heroList[0].level;
                    this.mGlobalModel.Heros[num].exp = value2.heroList[0].exp;
                    this.mGlobalModel.Heros[num].status = value2.heroList[0].status;
                    break;
                }
                num++;
            }
            this.mGlobalModel.SetAllHeroList();
            this.UpdateData();
        }

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// The list's item click. It sets the action button for the item, then moves the selection
        /// or opens details.
        /// </summary>
        private void OnClickItem(string type, object data)
        {
            GeneralsItemValue value2 = data as GeneralsItemValue;
            this.SetButtonData(value2);
            this.UpdateSelected(value2);
        }

        /// <summary>
        /// mModel is null if Start never ran, so the observer is removed only when it was added.
        /// </summary>
        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                this.mModel.RemoveObserver("HeroController", new NotificationObserver(this.HeroController));
            }
        }

        /// <summary>
        /// Rebuilds mChooseList from heroDatas using the current tab and both popups. It runs on
        /// every tab or popup change and after a summon or recall.
        /// </summary>
        private void SeleteHeroData()
        {
            AudioManager.PlaySound("switch_interface");
            this.mChooseList.Clear();
            this.mModel.isHasRecuit = this.mTabHas.value;
            for (int i = 0; i < this.heroDatas.Count; i++)
            {
                XmlHero hero = XmlModel.Get("XmlHero", this.heroDatas[i].hero.hero_id) as XmlHero;
                string str = "";
                // Stars 3 to 7 map to the same language strings that fill popupList3. Any other
                // star gives "", which can match only when "all levels" is chosen.
                switch (this.heroDatas[i].hero.star)
                {
                    case 3:
                        str = XmlModel.GetLanguage("tavern_three");
                        break;

                    case 4:
                        str = XmlModel.GetLanguage("tavern_four");
                        break;

                    case 5:
                        str = XmlModel.GetLanguage("tavern_five");
                        break;

                    case 6:
                        str = XmlModel.GetLanguage("tavern_six");
                        break;

                    case 7:
                        str = XmlModel.GetLanguage("tavern_seven");
                        break;
                }
                // The status-0/1 tab takes heroes with status 0 or 1 and the status-2 tab takes
                // status 2. Arms must equal the popup text or be "all", and the star string must
                // equal the popup text or be "all". For example, a 5-star hero shows under the
                // tavern_five entry or "all levels", and under no other star.
                if ((this.mTabHas.value && (this.heroDatas[i].hero.status <= 1)) && (this.mPopupList2.value == XmlModel.GetLanguage("tavern_allBing")))
                {
                    if (this.mPopupList3.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                    else if (this.mPopupList3.value == str)
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                }
                else if ((this.mTabHas.value && (this.heroDatas[i].hero.status <= 1)) && (hero.arms == this.mPopupList2.value))
                {
                    if (this.mPopupList3.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                    else if (this.mPopupList3.value == str)
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                }
                else if ((this.mTabNull.value && (this.heroDatas[i].hero.status == 2)) && (this.mPopupList2.value == XmlModel.GetLanguage("tavern_allBing")))
                {
                    if (this.mPopupList3.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                    else if (this.mPopupList3.value == str)
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                }
                else if ((this.mTabNull.value && (this.heroDatas[i].hero.status == 2)) && (hero.arms == this.mPopupList2.value))
                {
                    if (this.mPopupList3.value == XmlModel.GetLanguage("tavern_allLevel"))
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                    else if (this.mPopupList3.value == str)
                    {
                        this.mChooseList.Add(this.heroDatas[i]);
                    }
                }
            }
            this.mLblShowTip.gameObject.SetActive(this.mTabNull.value && (this.mChooseList.Count <= 0));
            this.mSpLeft.gameObject.SetActive((this.mChooseList.Count != 0) && (this.mListScrollView.transform.localPosition.x != -346f));
            this.mSpRight.gameObject.SetActive(this.mChooseList.Count > 3);
            // Refiltering always drops the selection and disables both buttons, because the
            // selected item may no longer be listed.
            if (this.mCurValue != null)
            {
                if (this.mTabHas.value || this.mTabNull)
                {
                    this.mCurValue.isSelected = false;
                    this.mChooseList.UpdateItem(this.mCurValue);
                    this.mCurValue = null;
                    this.mBtnOther.isEnabled = false;
                    this.mBtnDetail.isEnabled = false;
                }
            }
            if (this.mTabHas.value)
            {
                this.mLblOther.text = XmlModel.GetLanguage("tavern_up");
            }
            else if (this.mTabNull.value)
            {
                this.mLblOther.text = XmlModel.GetLanguage("tavern_summon");
            }
            // When the model flags a hero tip, the list looks for listTipId[0], selects it and
            // springs the list so that item is in view. The target x is -346 - j * 230; for j = 2
            // that is -806. The flag is then cleared, and the Tavern building's flag is removed
            // only while the "Home" module is current.
            if (this.mModel.isHeroTip && (this.mScrollView.DataProvider.Count > 0))
            {
                for (int j = 0; j < this.mScrollView.DataProvider.Count; j++)
                {
                    GeneralsItemValue data = this.mScrollView.DataProvider[j] as GeneralsItemValue;
                    if (data.hero.hero_id == this.mModel.listTipId[0])
                    {
                        this.mModel.mHeroStartNumber = -1;
                        this.OnClickItem("", data);
                        SpringPanel.Begin(this.mScrollView.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-346 - (j * 230), 5f, 0f), 4f);
                        break;
                    }
                }
                if (this.mModel.isHeroTip)
                {
                    UIHomeBuild item = HomeController.GetBuildByName("Tavern");
                    this.mModel.isHeroTip = false;
                    if ((ModuleManager.CurDrag.name == "Home") && (null != item))
                    {
                        CityController.RemoveFlag(item.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the action button for a selected item. With status 1 it is an upgrade: the button
        /// is disabled at star_max, and for stars 3 to 5 when the hero is below level 60. With
        /// status 0 it is a recall and always enabled. Otherwise it is a summon, enabled once the
        /// user's level reaches summom_lv. A null value leaves the button as it is.
        /// </summary>
        private void SetButtonData(GeneralsItemValue value)
        {
            if (value != null)
            {
                XmlHero hero = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
                if (value.hero.status == 1)
                {
                    this.mLblOther.text = (value.hero.star != hero.star_max) ? XmlModel.GetLanguage("tavern_up") : XmlModel.GetLanguage("smithy_max");
                    XmlHero hero2 = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
                    if ((value.hero.star >= hero2.star_max) || (((value.hero.star >= 3) && (value.hero.star <= 5)) && (value.hero.level < 60)))
                    {
                        this.mBtnOther.isEnabled = false;
                    }
                    else
                    {
                        this.mBtnOther.isEnabled = true;
                    }
                }
                else if (value.hero.status == 0)
                {
                    this.mBtnOther.isEnabled = true;
                    this.mLblOther.text = XmlModel.GetLanguage("tavern_recall");
                }
                else
                {
                    this.mBtnOther.isEnabled = this.mGlobalModel.User.level >= hero.summom_lv;
                    this.mLblOther.text = XmlModel.GetLanguage("tavern_summon");
                }
            }
        }

        /// <summary>
        /// The values are built like the popup's "next" labels, joined with commas. For example,
        /// totals of 120, 95 and 80 give "120,95,80".
        /// </summary>
        private void SetLabelData(GeneralsItemValue value)
        {
            if (value != null)
            {
                XmlHero hero = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
                int[] curHeroCultureData = this.mGeneralsModel.GetCurHeroCultureData(value);
                this.allPowerLabel = "";
                this.allPowerLabel = this.allPowerLabel + (SLGMath.Total(hero.commander, value.hero.quality_id, 0, value.hero.star) + curHeroCultureData[0]).ToString() + ",";
                this.allPowerLabel = this.allPowerLabel + (SLGMath.Total(hero.strength, value.hero.quality_id, 0, value.hero.star) + curHeroCultureData[1]).ToString() + ",";
                this.allPowerLabel = this.allPowerLabel + (SLGMath.Total(hero.intelligence, value.hero.quality_id, 0, value.hero.star) + curHeroCultureData[2]).ToString();
            }
        }

        /// <summary>
        /// The popup entries are language strings, and SeleteHeroData compares against the same
        /// strings. Renaming a key in one place breaks the filter.
        /// </summary>
        private void SetPopupListData()
        {
            this.mLblSelect1 = UnityHelper.GetLabel(base.transform, "popupLists/tabMenu/TabHas/SpriteNormal/Label");
            this.mLblSelect2 = UnityHelper.GetLabel(base.transform, "popupLists/tabMenu/TabHas/SpriteSelect/Label");
            this.mLblSelect1.text = this.mLblSelect2.text = XmlModel.GetLanguage("tavern_recuit");
            this.mLblSelect3 = UnityHelper.GetLabel(base.transform, "popupLists/tabMenu/TabNull/SpriteNormal/Label");
            this.mLblSelect4 = UnityHelper.GetLabel(base.transform, "popupLists/tabMenu/TabNull/SpriteSelect/Label");
            this.mLblSelect3.text = this.mLblSelect4.text = XmlModel.GetLanguage("tavern_null");
            this.mTabHas = UnityHelper.Get<UIToggle>(base.transform, "popupLists/tabMenu/TabHas");
            EventDelegate.Add(this.mTabHas.onChange, new EventDelegate.Callback(this.SeleteHeroData));
            this.mTabNull = UnityHelper.Get<UIToggle>(base.transform, "popupLists/tabMenu/TabNull");
            EventDelegate.Add(this.mTabNull.onChange, new EventDelegate.Callback(this.SeleteHeroData));
            this.mPopupList2 = UnityHelper.Get<UIPopupList>(base.transform, "popupLists/popupList2");
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_allBing"));
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_bu"));
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_qi"));
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_gong"));
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_fa"));
            this.mPopupList2.AddItem(XmlModel.GetLanguage("tavern_fu"));
            EventDelegate.Add(this.mPopupList2.onChange, new EventDelegate.Callback(this.SeleteHeroData));
            this.mPopupList3 = UnityHelper.Get<UIPopupList>(base.transform, "popupLists/popupList3");
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_allLevel"));
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_three"));
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_four"));
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_five"));
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_six"));
            this.mPopupList3.AddItem(XmlModel.GetLanguage("tavern_seven"));
            EventDelegate.Add(this.mPopupList3.onChange, new EventDelegate.Callback(this.SeleteHeroData));
        }

        /// <summary>
        /// The observer is registered before any request can be sent. SetPopupListData runs before
        /// GetNullHeroData, which needs the toggles, and mChooseList exists before it is bound.
        /// </summary>
        protected override void Start()
        {
            this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
            this.mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
            this.mModel = ModelManager.GetModel<TavernModel>();
            this.mModel.AddObserver("HeroController", new NotificationObserver(this.HeroController));
            this.mListScrollView = UnityHelper.Get<UIListScrollView>(base.transform, "EquipmentPanel/ScrollView");
            this.mListScrollView.onStoppedMoving = new UIScrollView.OnDragNotification(this.DragScrollView);
            this.mScrollView = UnityHelper.Get<UIListContent>(base.transform, "EquipmentPanel/ScrollView/ListContent");
            this.mScrollView.ItemRenderer = AssetManager.LoadAtModule("TavernSummonItemRenderer", "Tavern");
            this.mScrollView.eventHandler = new TypeEventHandler(this.OnClickItem);
            this.SetPopupListData();
            this.mSpLeft = UnityHelper.GetSprite(base.transform, "EquipmentPanel/Back");
            this.mSpRight = UnityHelper.GetSprite(base.transform, "EquipmentPanel/Next");
            this.mChooseList = new ListCollection();
            this.mBtnDetail = UnityHelper.GetButton(base.transform, "detail");
            EventDelegate.Add(this.mBtnDetail.onClick, new EventDelegate.Callback(this.ClickDetail));
            UnityHelper.GetLabel(this.mBtnDetail.transform, "Label").text = XmlModel.GetLanguage("family_cityDetails");
            this.mBtnDetail.isEnabled = false;
            this.mBtnOther = UnityHelper.GetButton(base.transform, "up");
            EventDelegate.Add(this.mBtnOther.onClick, new EventDelegate.Callback(this.ClickOtherUp));
            this.mBtnOther.isEnabled = false;
            this.mBtnShow = UnityHelper.GetButton(base.transform, "Show");
            EventDelegate.Add(this.mBtnShow.onClick, new EventDelegate.Callback(this.ClickShow));
            this.mGoldPanel = UnityHelper.Get<UIPanel>(base.transform, "Gold");
            this.mSilverPanel = UnityHelper.Get<UIPanel>(base.transform, "Silver");
            this.mLblOther = UnityHelper.GetLabel(this.mBtnOther, "Label");
            this.mLblBlue = UnityHelper.GetLabel(base.transform, "blue/Label");
            // Tapping a currency label shows the player's exact silver or gold, since the label
            // itself may be abbreviated.
            UIEventListener.Get(this.mLblBlue.gameObject).onClick = go => UIBattleLabel.Show(this.mGlobalModel.User.silver.ToString(), Color.yellow, this.mGoldPanel.transform, this.mLblBlue.transform.localPosition);
            this.mLblPer = UnityHelper.GetLabel(base.transform, "pep/Label");
            UIEventListener.Get(this.mLblPer.gameObject).onClick = go => UIBattleLabel.Show(this.mGlobalModel.User.gold.ToString(), Color.yellow, this.mSilverPanel.transform, this.mLblPer.transform.localPosition);
            this.mLblShowTip = UnityHelper.GetLabel(base.transform, "EquipmentPanel/ShowTip");
            this.mLblShowTip.text = XmlModel.GetLanguage("tavern_activiteShow");
            this.mAllHeros = XmlModel.GetAll<XmlHero>();
            this.heroDatas = new List<GeneralsItemValue>();
            this.GetNullHeroData();
            this.UpdateData();
            // In the guide, the guide model is told the enlist view has opened.
            if (GlobalModel.GetInstance().isInGuide)
            {
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenEnlist", null);
            }
        }

        /// <summary>
        /// Amounts above 1000 are shown in thousands by integer division, so 2500 shows "2K".
        /// Exactly 1000 shows "1000". It also refreshes the action button for mCurValue.
        /// </summary>
        private void UpdateData()
        {
            this.mLblBlue.text = (this.mGlobalModel.User.silver <= 0x3e8) ? this.mGlobalModel.User.silver.ToString() : (this.mGlobalModel.User.silver / 0x3e8) + "K";
            this.mLblPer.text = (this.mGlobalModel.User.gold <= 0x3e8) ? this.mGlobalModel.User.gold.ToString() : (this.mGlobalModel.User.gold / 0x3e8) + "K";
            this.SetButtonData(this.mCurValue);
        }

        /// <summary>
        /// Clicking an item that is already selected opens its details instead. Clicking a
        /// different item deselects the old one and selects the new one, and both are redrawn.
        /// </summary>
        public void UpdateSelected(GeneralsItemValue value)
        {
            if (!value.Equals(this.mCurValue))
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
            this.mBtnDetail.isEnabled = true;
            this.SetLabelData(this.mCurValue);
        }

        /// <summary>
        /// Works out the cost before requesting an action. With status 1, starup_cost is two
        /// "star_type_amount" parts split by '|'. The first is used when its star equals the
        /// current star + 1, otherwise the second. For example, "4_2_500|5_1_50" at star 3 costs
        /// 500 of type 2. With status 2, cost_crystal is "type_amount".
        /// </summary>
        private void ClickOtherUp()
        {
            AudioManager.PlayButtonSound();
            XmlHero hero = XmlModel.Get("XmlHero", this.mCurValue.hero.hero_id) as XmlHero;
            string[] strArray = new string[3];
            if (this.mCurValue.hero.status == 1)
            {
                string[] strArray2 = hero.starup_cost.Split(new char[] { '|' });
                string[] strArray3 = strArray2[0].Split(new char[] { '_' });
                string[] strArray4 = strArray2[1].Split(new char[] { '_' });
                if ((this.mCurValue.hero.star + 1) == int.Parse(strArray3[0]))
                {
                    strArray = strArray3;
                }
                else
                {
                    strArray = strArray4;
                }
            }
            else if (this.mCurValue.hero.status == 2)
            {
                string[] strArray5 = hero.cost_crystal.Split(new char[] { '_' });
                strArray[0] = "0";
                strArray[1] = strArray5[0];
                strArray[2] = strArray5[1];
            }
            // Type "2" is checked against silver and type "1" against gold. Status 0 skips both
            // checks, because the status test comes before any read of strArray.
            if (((this.mCurValue.hero.status != 0) && (strArray[1] == "2")) && (this.mGlobalModel.User.silver < int.Parse(strArray[2])))
            {
                Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"), null, 3, null, detail => {
                    if (detail == 1)
                    {
                        Window.Show("ForceCollection", 0);
                    }
                }, "com_confirm", "com_cancel");
            }
            else if (((this.mCurValue.hero.status != 0) && (strArray[1] == "1")) && (this.mGlobalModel.User.gold < int.Parse(strArray[2])))
            {
                Alert.Show(XmlModel.GetLanguage("alchemy_alchemyPopAlertLessDiamond"), null, 3, null, detail => {
                    if (detail == 1)
                    {
                        ModuleManager.Show("Pay", false);
                    }
                }, "com_confirm", "com_cancel");
            }
            else
            {
                this.mModel.OpenSummonView(this.mCurValue.hero.hero_id, 0);
                this.mBtnOther.isEnabled = false;
            }
        }

        /// <summary>
        /// Opens the details popup for mCurValue along with the generals model's current hero item.
        /// </summary>
        private void ClickDetail()
        {
            GeneralsHeroPopup.Show(this.mGeneralsModel.mCurHeroItem, this.mCurValue, null, false, null);
        }

        private void ClickShow()
        {
            LabelScrollPopup.Show(XmlModel.GetLanguage("tavern_show"), XmlModel.GetLanguage("tavern_showTitle"), null, true);
        }
    }
}
