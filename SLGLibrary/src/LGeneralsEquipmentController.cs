/*
 * Drives the equipment page for one general: a scrolling head list, four equipment slots numbered
 * 1 to 4, attribute and combat-power labels, and red or upgrade flags. Start looks up three
 * models, subscribes to their notifications and binds the UI nodes. It then fills the page for the
 * selected hero, or for the first entry of the hero collection when none is selected. Item data
 * flows from the global item list through SelectHeroEquip into the slot renderers. Clicking a slot
 * opens a popup whose callback refreshes power, slots and flags. OnDestroy removes every observer
 * added in Start and clears the model's cached item list.
 */
namespace SLGLibrary
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    /// <summary>
    /// 武将装备
    /// </summary>
    class LGeneralsEquipmentController : LSharpBehaviour
    {
        #region Property
        /// <summary>
        /// 武将模块
        /// </summary>
        GeneralsModel mModel;

        /// <summary>
        /// 全区模块
        /// </summary>
        GlobalModel mGlobalModel;

        /// <summary>
        ///  军营模块
        /// </summary>
        CampModel mCampModel;

        /// <summary>
        /// 滚动容器
        /// </summary>
        UIListScrollView mScrollView;

        /// <summary>
        /// 滚动列表
        /// </summary>
        UIListContent mListContent;

        /// <summary>
        /// 详情按钮
        /// </summary>
        UIButton mBtnDetail;

        /// <summary>
        /// 自动穿戴
        /// </summary>
        UIButton mBtnAntoPut;

        /// <summary>
        /// 培养
        /// </summary>
        UIButton mBtnCulture;

        /// <summary>
        /// 进阶
        /// </summary>
        UIButton mBtnTraning;

        /// <summary>
        /// 统帅
        /// </summary>
        UILabel mLblCommand;

        /// <summary>
        /// 武力
        /// </summary>
        UILabel mLblPower;

        /// <summary>
        /// 智力
        /// </summary>
        UILabel mLblCounsel;

        /// <summary>
        /// 副武将
        /// </summary>
        UILabel mLblSub;

        /// <summary>
        /// 武器
        /// </summary>
        UIItemItemRenderer mSpWeapon;

        /// <summary>
        /// 衣服
        /// </summary>
        UIItemItemRenderer mSpArmor;

        /// <summary>
        /// 马匹
        /// </summary>
        UIItemItemRenderer mSpHorse;

        /// <summary>
        /// 鞋子
        /// </summary>
        UIItemItemRenderer mSpShoes;

        /// <summary>
        /// 当前武将的战力
        /// </summary>
        UILabel mLblZhan;

        /// <summary>
        /// 所有英雄战力
        /// </summary>
        UILabel mLblAllZhan;

        /// <summary>
        /// 英雄武将界面中相对应武将身上的装备信息
        /// </summary>
        List<ItemValue> mCurrentHeroValue;

        /// <summary>
        /// 所有装备
        /// </summary>
        List<ItemValue> mAllValue;

        /// <summary>
        /// 武将武器对应的装备信息
        /// </summary>
        GameObject mWeapon;

        /// <summary>
        /// 武将衣服对应的装备信息
        /// </summary>
        GameObject mArmor;

        /// <summary>
        /// 武将马匹对应的装备信息
        /// </summary>
        GameObject mHorse;

        /// <summary>
        /// 武将鞋子对应的装备信息
        /// </summary>
        GameObject mShoes;

        /// <summary>
        /// 武将.
        /// </summary>
        UIHeroBodyItemRenderer mHeroBody;

        /// <summary>
        /// 当前要展示的装备信息
        /// </summary>
        List<ItemValue> curData;

        /// <summary>
        /// 统帅数量
        /// </summary>
        UILabel mLblShow1;

        /// <summary>
        /// 武力数量
        /// </summary>
        UILabel mLblShow2;

        /// <summary>
        /// 智力数量
        /// </summary>
        UILabel mLblShow3;

        /// <summary>
        /// 品质数量
        /// </summary>
        UILabel mLblShow4;

        /// <summary>
        /// 第一个武器等级
        /// </summary>
        UILabel mLblLevel1;

        /// <summary>
        /// 第二个装备等级
        /// </summary>
        UILabel mLblLevel2;

        /// <summary>
        /// 第三个装备等级
        /// </summary>
        UILabel mLblLevel3;

        /// <summary>
        /// 第四个装备等级
        /// </summary>
        UILabel mLblLevel4;

        /// <summary>
        /// 装备品质
        /// </summary>
        UILabel mLblQuality1;

        /// <summary>
        /// ~
        /// </summary>
        UILabel mLblQuality2;

        /// <summary>
        /// ~
        /// </summary>
        UILabel mLblQuality3;

        /// <summary>
        /// ~
        /// </summary>
        UILabel mLblQuality4;

        /// <summary>
        /// 当前英雄战力
        /// </summary>
        UILabel mLblPowerName;

        /// <summary>
        /// Caption beside the total power of all heroes; Start fills it from a language key.
        /// </summary>
        UILabel mLblAllName;

        /// <summary>
        /// Shows the hero's quality name, taken from XmlHero.QUALITY by quality_id each time a hero
        /// is shown.
        /// </summary>
        UILabel mLblQulityName;

        /// <summary>
        /// 左方向切头
        /// </summary>
        UISprite mSpLeft;

        /// <summary>
        /// 右方向箭头
        /// </summary>
        UISprite mSpRight;

        /// <summary>
        /// Scroll-view x position at which the head list counts as being at its left end; Start
        /// sets it to -365 before DragScrollView can run.
        /// </summary>
        float leftNum;

        /// <summary>
        /// Right-end threshold computed in DragScrollView as minus the sum of the scroll bounds
        /// width and leftNum; a width of 800 with leftNum -365 gives -435.
        /// </summary>
        float rightNum;

        /// <summary>
        /// Parent panel for the floating power-change label that UpdateZhan creates.
        /// </summary>
        UIPanel mAnimPanel;
        #endregion

        /// <summary>
        /// Only defers to the base class; all lookups and bindings happen in Start.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }
        // Use this for initialization
        protected override void Start()
        {
            // Models must be fetched before observers are added; OnDestroy null-checks mModel and
            // mCampModel before removing observers, so teardown works even if Start never set
            // them.
            mModel = ModelManager.GetModel<GeneralsModel>();
            // "AutoPutOn" delivers an AutoPutItemValue to AutoTakeOnSucess; "OpenHeroDetail"
            // reopens the detail popup through OnClickDetail.
            mModel.AddObserver("AutoPutOn", AutoTakeOnSucess);
            mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mCampModel = ModelManager.GetModel<CampModel>();
            // The medal reply arrives later through this observer, so the advance flag can be
            // computed once medal data exists.
            mCampModel.AddObserver("GetMedals", GetMedalsCallBack);

            //打开武将界面列表请求获取
            mScrollView = UnityHelper.Get<UIListScrollView>(this.transform, "HeadPanel/ScrollView");
            // Arrow visibility is updated only after the list stops moving, not on every frame of
            // a drag.
            mScrollView.onStoppedMoving = DragScrollView;
            mListContent = UnityHelper.Get<UIListContent>(this.transform, "HeadPanel/ScrollView/ListContent");
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
            // OnClickHead receives every item event from the list but acts only on the "clickHead"
            // type.
            mListContent.eventHandler = OnClickHead;
            //判断滑入面板的头像默认选中
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                if (mGlobalModel.selectHero == null && i == 0)
                {
                    (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
                }

                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
            }

            // The provider is assigned after the flags are reset, so items render with the cleared
            // states.
            mListContent.DataProvider = mGlobalModel.mHeroCollection;
            mListContent.InvalidAnimateNow(1);
            leftNum = -365;

            //详情按钮
            mBtnDetail = UnityHelper.GetButton(this.transform, "Middle/BtnGroup/Btn_detail");
            EventDelegate.Add(mBtnDetail.onClick, OnClickDetail);

            //自动穿戴  1 || 2 || 3 || 4
            mBtnAntoPut = UnityHelper.GetButton(this.transform, "Middle/BtnGroup/Btn_anto");
            EventDelegate.Add(mBtnAntoPut.onClick, OnClickAuto);
            // Button captions come from language keys and overwrite the prefab text.
            UnityHelper.GetLabel(mBtnAntoPut, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_autochuang");

            //切换按钮
            mBtnCulture = UnityHelper.GetButton(this.transform, "Middle/BtnGroup/Btn_cultivate");
            EventDelegate.Add(mBtnCulture.onClick, OnClickCulture);
            UnityHelper.GetLabel(mBtnCulture, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_pei");

            //进阶
            mBtnTraning = UnityHelper.GetButton(this.transform, "Middle/BtnGroup/Btn_Traning");
            EventDelegate.Add(mBtnTraning.onClick, OnClickTraning);
            UnityHelper.GetLabel(mBtnTraning, "Label").text = XmlModel.GetLanguage("city_jin");
            mAnimPanel = UnityHelper.Get<UIPanel>(transform, "AnimPanel");
            // Without medal data, GetMedal sends a request and the advance flag waits for
            // GetMedalsCallBack. SetFlag reads MedalData fields once the hero passes its quality
            // and level check, so running it before the data exists could dereference null.
            if (mCampModel.MedalData == null)
            {
                mCampModel.GetMedal();
            }
            else
            {
                // Falls back to the first hero, so mHeroCollection must hold at least one entry
                // here.
                SetFlag(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
            }

            //武将属性
            mLblCommand = UnityHelper.GetLabel(this.transform, "Middle/Attribute/commander/Lbl_commanderNum");
            // Tapping the command value opens an explanatory alert through ClickShowText.
            UIEventListener.Get(mLblCommand.gameObject).onClick = ClickShowText;
            mLblPower = UnityHelper.GetLabel(this.transform, "Middle/Attribute/power/Lbl_powerNum");
            mLblCounsel = UnityHelper.GetLabel(this.transform, "Middle/Attribute/counsel/Lbl_counselNum");
            mLblSub = UnityHelper.GetLabel(this.transform, "Middle/HeroBodyItemRender/Sub/Label");

            //武将装备(武器、衣服、马匹、鞋履)
            mSpWeapon = UnityHelper.Get<UIItemItemRenderer>(this.transform, "Middle/Equipment/EquipGroup/EquipWeaponItem/icon");
            mSpArmor = UnityHelper.Get<UIItemItemRenderer>(this.transform, "Middle/Equipment/EquipGroup/EquipArmorItem/icon");
            mSpHorse = UnityHelper.Get<UIItemItemRenderer>(this.transform, "Middle/Equipment/EquipGroup/EquipHorseItem/icon");
            mSpShoes = UnityHelper.Get<UIItemItemRenderer>(this.transform, "Middle/Equipment/EquipGroup/EquipshoesItem/icon");

            // Static captions for the attribute block, each read from a language key.
            mLblShow1 = UnityHelper.GetLabel(this.transform, "Middle/Attribute/Lbl_job");
            mLblShow1.text = XmlModel.GetLanguage("generalsHeroPopu_shuailing");
            mLblShow2 = UnityHelper.GetLabel(this.transform, "Middle/Attribute/commander/Lbl_commander");
            mLblShow2.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
            mLblShow3 = UnityHelper.GetLabel(this.transform, "Middle/Attribute/power/Lbl_power");
            mLblShow3.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
            mLblShow4 = UnityHelper.GetLabel(this.transform, "Middle/Attribute/counsel/Lbl_counsel");
            mLblShow4.text = XmlModel.GetLanguage("generalsHeroPopu_strength");
            mLblPowerName = UnityHelper.GetLabel(this.transform, "Bottom/power/name");
            mLblPowerName.text = XmlModel.GetLanguage("generalsHeroPopu_fighting_force");
            mLblAllName = UnityHelper.GetLabel(this.transform, "Bottom/powerAll/name");
            mLblAllName.text = XmlModel.GetLanguage("generalsHeroPopu_allMax");
            mLblZhan = UnityHelper.GetLabel(this.transform, "Bottom/power/Label");
            mLblAllZhan = UnityHelper.GetLabel(this.transform, "Bottom/powerAll/Label");
            mLblQulityName = UnityHelper.GetLabel(this.transform, "Middle/Quality");


            // Each slot root forwards clicks to a SetBodyPos handler. The handlers pass places 1
            // to 4 (weapon, armor, horse, shoes), matching the cases in seleteChoose.
            mWeapon = UnityHelper.GetObject(this.transform, "Middle/Equipment/EquipGroup/EquipWeaponItem");
            UIEventListener.Get(mWeapon).onClick = SetBodyPos1;
            mArmor = UnityHelper.GetObject(this.transform, "Middle/Equipment/EquipGroup/EquipArmorItem");
            UIEventListener.Get(mArmor).onClick = SetBodyPos2;
            mHorse = UnityHelper.GetObject(this.transform, "Middle/Equipment/EquipGroup/EquipHorseItem");
            UIEventListener.Get(mHorse).onClick = SetBodyPos3;
            mShoes = UnityHelper.GetObject(this.transform, "Middle/Equipment/EquipGroup/EquipshoesItem");
            UIEventListener.Get(mShoes).onClick = SetBodyPos4;

            // Level and quality labels are children of each slot icon, so they hide and show
            // together with the icon.
            mLblLevel1 = UnityHelper.GetLabel(mSpWeapon, "lbLevel");
            mLblLevel2 = UnityHelper.GetLabel(mSpArmor, "lbLevel");
            mLblLevel3 = UnityHelper.GetLabel(mSpHorse, "lbLevel");
            mLblLevel4 = UnityHelper.GetLabel(mSpShoes, "lbLevel");

            mLblQuality1 = UnityHelper.GetLabel(mSpWeapon, "lbQuality");
            mLblQuality2 = UnityHelper.GetLabel(mSpArmor, "lbQuality");
            mLblQuality3 = UnityHelper.GetLabel(mSpHorse, "lbQuality");
            mLblQuality4 = UnityHelper.GetLabel(mSpShoes, "lbQuality");

            // These lists must exist before UpdateSelecteData runs, because SelectHeroEquip clears
            // and refills mCurrentHeroValue and mAllValue.
            curData = new List<ItemValue>();

            mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Middle/HeroBodyItemRender");
            mCurrentHeroValue = new List<ItemValue>();
            mAllValue = new List<ItemValue>();

            mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
            mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
            // The left arrow starts hidden because the list opens at its left end. The right arrow
            // shows when the data count is at least the number of child items.
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
            // Order matters here: UpdateSelecteData fills the slot renderers and mAllValue before
            // SetRedFlag reads their active state and data.
            UpdateSelecteData(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
            SetRedFlag();
            // While the tutorial guide is active, GuideModel is told that the equipment page has
            // opened.
            if (GlobalModel.GetInstance().isInGuide)
            {
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenEquip", null);
            }
        }
        /// <summary>
        /// For each place 1 to 4 a flag is added in two cases. First, the slot is empty and
        /// GetAllSucItems finds a spare item the hero can wear; this gives "addFlag" at offset 0,0.
        /// Second, the slot holds an item whose intensifyLv is below the user level; this gives
        /// "upFlag" at 41,-39. For example, a weapon at Lv.8 with user level 10 gives upFlag. The
        /// method only adds flags, so the later refresh paths call RemoveAllItemFlag first.
        /// </summary>
        private void SetRedFlag()
        {
            // The empty-slot test is written out again for each AddFlag argument, so
            // GetAllSucItems can run up to four times per slot.
            if ((GetAllSucItems(1) && !mSpWeapon.gameObject.activeSelf) || (mSpWeapon.gameObject.activeSelf && mSpWeapon.Data != null && (mSpWeapon.Data as ItemValue).intensifyLv < GlobalModel.GetUser().level))
            {
                CityController.AddFlag(mWeapon.transform, (GetAllSucItems(1) && !mSpWeapon.gameObject.activeSelf) ? 0 : 41, (GetAllSucItems(1) && !mSpWeapon.gameObject.activeSelf) ? 0 : -39, (GetAllSucItems(1) && !mSpWeapon.gameObject.activeSelf) ? "addFlag" : "upFlag");
            }
            if ((GetAllSucItems(2) && !mSpArmor.gameObject.activeSelf) || (mSpArmor.gameObject.activeSelf && mSpArmor.Data != null && (mSpArmor.Data as ItemValue).intensifyLv < GlobalModel.GetUser().level))
            {
                CityController.AddFlag(mArmor.transform, (GetAllSucItems(2) && !mSpArmor.gameObject.activeSelf) ? 0 : 41, (GetAllSucItems(2) && !mSpArmor.gameObject.activeSelf) ? 0 : -39, (GetAllSucItems(2) && !mSpArmor.gameObject.activeSelf) ? "addFlag" : "upFlag");
            }
            if ((GetAllSucItems(3) && !mSpHorse.gameObject.activeSelf) || (mSpHorse.gameObject.activeSelf && mSpHorse.Data != null && (mSpHorse.Data as ItemValue).intensifyLv < GlobalModel.GetUser().level))
            {
                CityController.AddFlag(mHorse.transform, (GetAllSucItems(3) && !mSpHorse.gameObject.activeSelf) ? 0 : 41, (GetAllSucItems(3) && !mSpHorse.gameObject.activeSelf) ? 0 : -39, (GetAllSucItems(3) && !mSpHorse.gameObject.activeSelf) ? "addFlag" : "upFlag");
            }
            if ((GetAllSucItems(4) && !mSpShoes.gameObject.activeSelf) || (mSpShoes.gameObject.activeSelf && mSpShoes.Data != null && (mSpShoes.Data as ItemValue).intensifyLv < GlobalModel.GetUser().level))
            {
                CityController.AddFlag(mShoes.transform, (GetAllSucItems(4) && !mSpShoes.gameObject.activeSelf) ? 0 : 41, (GetAllSucItems(4) && !mSpShoes.gameObject.activeSelf) ? 0 : -39, (GetAllSucItems(4) && !mSpShoes.gameObject.activeSelf) ? "addFlag" : "upFlag");
            }
        }
        /// <summary>
        /// Clears any flag on the four slot roots, so the next SetRedFlag starts from a blank
        /// state.
        /// </summary>
        private void RemoveAllItemFlag()
        {
            CityController.RemoveFlag(mWeapon.transform);
            CityController.RemoveFlag(mArmor.transform);
            CityController.RemoveFlag(mHorse.transform);
            CityController.RemoveFlag(mShoes.transform);
        }

        /// <summary>
        /// Clearing mModel.mAllItem here means that, on the next visit, SetBodyPosData builds its
        /// candidate list with GetBodyPosAllData until something refills mAllItem.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("AutoPutOn", AutoTakeOnSucess);
                mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
                mModel.mAllItem.Clear();
            }
            if (mCampModel != null)
            {
                mCampModel.RemoveObserver("GetMedals", GetMedalsCallBack);
            }
        }

        /// <summary>
        /// 处理滑动列表箭头的显示或消失
        /// </summary>
        private void DragScrollView()
        {
            // Example with a bounds width of 800: rightNum is -435. An x strictly between -435 and
            // -365 shows both arrows. An x at or below -435 shows only the left arrow. An x at or
            // above -365 shows only the right arrow.
            rightNum = -(mScrollView.bounds.size.x + leftNum);
            if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
            {
                mSpLeft.gameObject.SetActive(true);
                mSpRight.gameObject.SetActive(true);
            }
            else
            {
                if (mScrollView.transform.localPosition.x <= rightNum)
                {
                    mSpLeft.gameObject.SetActive(true);
                    mSpRight.gameObject.SetActive(false);
                }
                else if (mScrollView.transform.localPosition.x >= leftNum)
                {
                    mSpLeft.gameObject.SetActive(false);
                    mSpRight.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 更新装备信息(实时穿戴英雄武将身上更换)
        /// </summary>
        /// <param name="data"></param>
        private void UpdateItemValue(object data)
        {
            // The argument is cast to List<ItemValue>; any other type becomes null and
            // SelectHeroEquip fails on Count.
            SelectHeroEquip(data as List<ItemValue>);
        }

        private void ClickShowText(GameObject go)
        {
            // The language text stores line breaks as a backslash followed by n; Replace turns
            // them into real newlines before the alert shows the text.
            string info = XmlModel.GetLanguage("generalsHeroPopu_textShow").Replace("\\n", "\n");
            Alert.Show(info, "");
        }

        /// <summary>
        /// 更新选中数据(头像列表、属性、皮肤、武力、统帅、智力等信息)
        /// </summary>
        /// <param name="data"></param>
        private void UpdateSelecteData(object data)
        {
            // Refreshes the slots from the global item list, then the body, quality, the three
            // attributes, the arms label and both power labels. SelectHeroEquip picks items by
            // mGlobalModel.selectHero (or the first hero), not by data, so both must be the same
            // hero for slots and labels to agree.
            GeneralsItemValue newData = data as GeneralsItemValue;
            SelectHeroEquip(mGlobalModel.Items);
            mHeroBody.Data = newData;
            mLblQulityName.text = XmlHero.QUALITY[newData.hero.quality_id];
            if (newData != null)
            {
                XmlHero hero = XmlModel.Get("XmlHero", newData.hero.hero_id) as XmlHero;
                int[] mm = mModel.GetCurHeroCultureData(newData);
                // Each attribute is SLGMath.Total of the base stat, quality_id, 0 and star, plus
                // the culture bonus. Index 0 is command, 1 strength and 2 intelligence; a Total of
                // 120 with mm[0] of 15 shows 135.
                mLblCommand.text = (SLGMath.Total(hero.commander, newData.hero.quality_id, 0, newData.hero.star) + mm[0]).ToString();
                mLblPower.text = (SLGMath.Total(hero.strength, newData.hero.quality_id, 0, newData.hero.star) + mm[1]).ToString();
                mLblCounsel.text = (SLGMath.Total(hero.intelligence, newData.hero.quality_id, 0, newData.hero.star) + mm[2]).ToString();
                mLblSub.text = hero.arms;
                var talentList = newData.hero.talent_id_arr.Split('_');
                XmlSkill xmlSkill = XmlModel.Get("XmlSkill", newData.hero.skill_id) as XmlSkill;
                int specialTalentNum = mGlobalModel.SpecailTalentNum(newData);
                float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(newData.hero.hero_id);
                // The talent count is 0 for an empty talent string, because Split on "" still
                // returns one element. Example: "3_7" counts as 2 talents. attribute[9] is the rune
                // bonus passed to the power formula.
                mLblZhan.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(newData.hero), hero.att_typeid, xmlSkill.quality_lv, newData.hero.skill_lv, newData.hero.talent_id_arr == "" ? 0 : talentList.Length, specialTalentNum, attribute[9]).ToString();
                // This text is also the baseline that UpdateZhan parses to work out the change in
                // total power.
                mLblAllZhan.text = mGlobalModel.setAllPower().ToString();

            }
        }
        /// <summary>
        /// A single pass sorts the items. Items owned by the selected hero go to mCurrentHeroValue.
        /// Items with a place above zero that are not isTemp go to mAllValue, whoever owns them.
        /// All four slots are hidden first and then shown again only for the hero's own items, so a
        /// hero with no items shows empty slots. mModel.mCurHeroItem is given the same list
        /// instance, so later clears here also empty it.
        /// </summary>
        private void SelectHeroEquip(List<ItemValue> listValue)
        {
            mCurrentHeroValue.Clear();
            mAllValue.Clear();
            for (int i = 0; i < listValue.Count; i++)
            {
                if (listValue[i].hero_id == (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id))
                {
                    mCurrentHeroValue.Add(listValue[i]);
                }

                // mAllValue keeps owned items too; GetBodyPosAllData and GetAllSucItems filter for
                // hero_id <= 0 afterwards.
                if (listValue[i].place > 0 && !listValue[i].isTemp)
                {
                    mAllValue.Add(listValue[i]);
                }
            }
            mModel.mCurHeroItem = mCurrentHeroValue;
            mSpWeapon.gameObject.SetActive(false);
            mSpArmor.gameObject.SetActive(false);
            mSpHorse.gameObject.SetActive(false);
            mSpShoes.gameObject.SetActive(false);
            if (mCurrentHeroValue.Count > 0)
            {
                for (int i = 0; i < mCurrentHeroValue.Count; i++)
                {
                    seleteChoose(mCurrentHeroValue[i]);
                }
            }
        }
        /// <summary>
        /// Maps place 1 to weapon, 2 to armor, 3 to horse and 4 to shoes; any other place changes
        /// nothing. If two items share a place, the later one in the list wins. When the equip
        /// config is missing, the quality label keeps its previous text.
        /// </summary>
        private void seleteChoose(ItemValue value)
        {
            XmlEquip _equip = XmlModel.Get("XmlEquip", value.item_id) as XmlEquip;

            switch (value.place)
            {
                case 1:
                    mSpWeapon.gameObject.SetActive(true);
                    mSpWeapon.Data = value;
                    if (_equip != null)
                    {
                        // QulityStr, indexed by quality_id, supplies an NGUI opening color tag
                        // that "[-]" closes.
                        mLblQuality1.text = ColorConfig.QulityStr[_equip.quality_id] + _equip.quality + "[-]";
                    }
                    // Builds NGUI markup for yellow text; intensifyLv 5 gives "[ffff00]Lv.5[-]".
                    mLblLevel1.text = "[ffff00]Lv.";
                    mLblLevel1.text += value.intensifyLv + "[-]";
                    break;
                case 2:
                    mSpArmor.gameObject.SetActive(true);
                    mSpArmor.Data = value;
                    if (_equip != null)
                    {
                        mLblQuality2.text = ColorConfig.QulityStr[_equip.quality_id] + _equip.quality + "[-]";
                    }
                    mLblLevel2.text = "[ffff00]Lv.";
                    mLblLevel2.text += value.intensifyLv + "[-]";
                    break;
                case 3:
                    mSpHorse.gameObject.SetActive(true);
                    mSpHorse.Data = value;
                    if (_equip != null)
                    {
                        mLblQuality3.text = ColorConfig.QulityStr[_equip.quality_id] + _equip.quality + "[-]";
                    }
                    mLblLevel3.text = "[ffff00]Lv.";
                    mLblLevel3.text += value.intensifyLv + "[-]";
                    break;
                case 4:
                    mSpShoes.gameObject.SetActive(true);
                    mSpShoes.Data = value;
                    if (_equip != null)
                    {
                        mLblQuality4.text = ColorConfig.QulityStr[_equip.quality_id] + _equip.quality + "[-]";
                    }
                    mLblLevel4.text = "[ffff00]Lv.";
                    mLblLevel4.text += value.intensifyLv + "[-]";
                    break;
            }
        }
        /// <summary>
        /// 获取军营勋章回调
        /// </summary>
        /// <param name="data"></param>
        private void GetMedalsCallBack(object data)
        {
            // The payload is ignored; SetFlag reads the medal counts from mCampModel.MedalData.
            SetFlag(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
        }

        /// <summary>
        /// Popup callback after an equipment change. Power is animated first, then the slots are
        /// rebuilt from the global items. Flags are cleared and re-added last, because SetRedFlag
        /// depends on the rebuilt slots and mAllValue.
        /// </summary>
        private void UpdataZhanNum(object data)
        {
            UpdateZhan();
            UpdateItemValue(mGlobalModel.Items);
            RemoveAllItemFlag();
            SetRedFlag();
        }
        /// <summary>
        /// Recomputes the selected hero's power with the same formula as UpdateSelecteData. The
        /// label grows to scale 2 over 0.3 s and returns to 1 over 0.7 s, while the number tweens
        /// over 0.5 s. The double value is cast to float and floored before the tween.
        /// </summary>
        private void UpdateZhan()
        {
            XmlHero hero = XmlModel.Get("XmlHero", mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id) as XmlHero;
            XmlSkill xmlSkill = XmlModel.Get("XmlSkill", mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_id : mGlobalModel.selectHero.hero.skill_id) as XmlSkill;
            int specialTalentNum = mGlobalModel.SpecailTalentNum(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
            float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id);
            var talentList = (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.talent_id_arr : mGlobalModel.selectHero.hero.talent_id_arr).Split('_');
            TweenScale tween = TweenScale.Begin(mLblZhan.gameObject, 0.3f, new Vector3(2, 2, 2));
            EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(() => { TweenScale.Begin(mLblZhan.gameObject, 0.7f, Vector3.one); }));
            UITweenNumber.Begin(mLblZhan, Mathf.FloorToInt((float)MathSLG.Power(mGlobalModel.GetAllDataTypeNum(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero : mGlobalModel.selectHero.hero), hero.att_typeid, xmlSkill.quality_lv, mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_lv : mGlobalModel.selectHero.hero.skill_lv, (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_id_arr == "" ? 0 : talentList.Length, specialTalentNum, attribute[9])), 0.5f, "", true);

            // Compares the new total with the integer currently in the label, so the label must
            // hold plain digits as UpdateSelecteData writes them. A shown 5000 that becomes 5200
            // displays "+200"; becoming 4900 displays "-100", since a negative number carries its
            // own sign.
            if (mGlobalModel.setAllPower() != int.Parse(mLblAllZhan.text))
            {
                string battleNum = XmlModel.GetLanguage("town_zhanBg") + " ";
                battleNum += ((mGlobalModel.setAllPower() - int.Parse(mLblAllZhan.text)) > 0 ? "+" : "") + (mGlobalModel.setAllPower() - int.Parse(mLblAllZhan.text));
                // The floating label is placed 100 units below this controller's position,
                // converted into the animation panel's local space.
                UIBattleLabel.Show(battleNum, Color.green, mAnimPanel.transform, new Vector3(mAnimPanel.transform.InverseTransformPoint(this.transform.position).x, mAnimPanel.transform.InverseTransformPoint(this.transform.position).y - 100, 0));
                TweenScale tween0 = TweenScale.Begin(mLblAllZhan.gameObject, 0.3f, new Vector3(2, 2, 2));
                EventDelegate.Add(tween0.onFinished, new EventDelegate.Callback(() => { TweenScale.Begin(mLblAllZhan.gameObject, 0.7f, Vector3.one); }));
                UITweenNumber.Begin(mLblAllZhan, mGlobalModel.setAllPower(), 0.5f, "", true);
            }
        }
        /// <summary>
        /// 武器
        /// </summary>
        /// <param name="go"></param>
        private void SetBodyPos1(GameObject go)
        {
            SetBodyPosData(1);
        }
        /// <summary>
        /// 衣服
        /// </summary>
        /// <param name="go"></param>
        private void SetBodyPos2(GameObject go)
        {
            SetBodyPosData(2);
        }
        /// <summary>
        /// 马匹
        /// </summary>
        /// <param name="go"></param>
        private void SetBodyPos3(GameObject go)
        {
            SetBodyPosData(3);
        }
        /// <summary>
        /// 鞋履
        /// </summary>
        /// <param name="go"></param>
        private void SetBodyPos4(GameObject go)
        {
            SetBodyPosData(4);
        }

        /// <summary>
        /// Collects the selected hero's items in the clicked place, then opens the item popup. The
        /// candidate list is built with GetBodyPosAllData when mModel.mAllItem is empty; otherwise
        /// mAllItem is passed as is, without filtering by place here. The popup calls UpdataZhanNum
        /// back.
        /// </summary>
        private void SetBodyPosData(int position)
        {
            AudioManager.PlayButtonSound();
            curData.Clear();
            for (int i = 0; i < mCurrentHeroValue.Count; i++)
            {
                if (mCurrentHeroValue[i].place == position)
                {
                    curData.Add(mCurrentHeroValue[i]);
                }
            }
            if (mModel.mAllItem.Count == 0)
            {
                GeneralsItemPopup.Show(curData, GetBodyPosAllData(position), UpdataZhanNum, position);
            }
            else
            {
                GeneralsItemPopup.Show(curData, mModel.mAllItem, UpdataZhanNum, position);
            }
        }
        /// <summary>
        /// Returns unowned items (hero_id &lt;= 0) in the given place whose att_type equals the
        /// hero's att_typeid or is 0. With att_typeid 2, items of type 2 or 0 are kept and type 1
        /// is dropped. Level limits are not checked here. A missing equip config would throw on
        /// att_type.
        /// </summary>
        private List<ItemValue> GetBodyPosAllData(int position)
        {
            List<ItemValue> _curData = new List<ItemValue>();
            for (int i = 0; i < mAllValue.Count; i++)
            {
                if (mAllValue[i].place == position && mAllValue[i].hero_id <= 0)
                {
                    XmlEquip _equip = XmlModel.Get("XmlEquip", mAllValue[i].item_id) as XmlEquip;
                    XmlHero hero = XmlModel.Get("XmlHero", mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id) as XmlHero;
                    if (_equip.att_type == hero.att_typeid || _equip.att_type == 0)
                    {
                        _curData.Add(mAllValue[i]);
                    }
                }
            }
            return _curData;
        }
        /// <summary>
        /// Uses the same filter as GetBodyPosAllData and also requires the hero level to reach the
        /// item's limit_lv. It stops at the first match, so a level-30 hero counts only items with
        /// a limit of 30 or lower.
        /// </summary>
        private bool GetAllSucItems(int position)
        {
            bool flog = false;
            for (int i = 0; i < mAllValue.Count; i++)
            {
                if (mAllValue[i].place == position && mAllValue[i].hero_id <= 0)
                {
                    XmlEquip _equip = XmlModel.Get("XmlEquip", mAllValue[i].item_id) as XmlEquip;
                    XmlHero hero = XmlModel.Get("XmlHero", mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id) as XmlHero;
                    if (_equip.att_type == hero.att_typeid || _equip.att_type == 0)
                    {
                        if ((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.level : mGlobalModel.selectHero.hero.level) >= _equip.limit_lv)
                        {
                            flog = true;
                            break;
                        }
                    }
                }
            }
            return flog;
        }

        private void OnClickDetail()
        {
            // Passes the current hero's items and the hero itself; FireHeroBack is the popup's
            // callback.
            GeneralsHeroPopup.Show(mCurrentHeroValue, mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero, null, true, FireHeroBack);
        }
        private void FireHeroBack(object data)
        {
            // Reshows the whole page for the selected hero when the detail popup calls back.
            UpdateSelecteData(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
        }

        private void OpenHeroDetail(object data)
        {
            OnClickDetail();
        }
        /// <summary>
        /// 自动装备
        /// </summary>
        /// <param name="data"></param>
        private void AutoTakeOnSucess(object data)
        {
            // A null payload would throw when newItems is read.
            AutoPutItemValue _Value = data as AutoPutItemValue;
            ItemValue[] newPut = _Value.newItems;
            // mCurHeroItem is the same list as mCurrentHeroValue, so these additions last only
            // until the next SelectHeroEquip clears it.
            if (newPut != null)
            {
                for (int i = 0; i < newPut.Length; i++)
                {
                    mModel.mCurHeroItem.Add(newPut[i]);
                }
            }

            // A null newItems means nothing was equipped: a failure message is shown and the slots
            // are left as they were.
            if (newPut == null)
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoFaile"));
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoSuc"));
                mSpWeapon.gameObject.SetActive(false);
                mSpArmor.gameObject.SetActive(false);
                mSpHorse.gameObject.SetActive(false);
                mSpShoes.gameObject.SetActive(false);

                // Updates ownership in the global item list by tid. Old items get hero_id 0 and
                // new items get the selected hero's id. Old items are handled first, so an item
                // listed in both ends up owned.
                for (int j = 0; j < mGlobalModel.Items.Count; j++)
                {
                    if (_Value.oldItems != null)
                    {
                        for (int k = 0; k < _Value.oldItems.Length; k++)
                        {
                            if (mGlobalModel.Items[j].tid == _Value.oldItems[k].tid)
                            {
                                mGlobalModel.Items[j].hero_id = 0;
                            }
                        }
                    }
                    if (newPut != null)
                    {
                        for (int k = 0; k < newPut.Length; k++)
                        {
                            if (mGlobalModel.Items[j].tid == newPut[k].tid)
                            {
                                mGlobalModel.Items[j].hero_id = mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id;
                            }
                        }
                    }
                }
                // The hero's hasPut list gains the new items. Then every entry whose item_id
                // matches any old item is removed. Matching uses item_id, not tid.
                if (_Value.newItems != null)
                {
                    for (int x = 0; x < mGlobalModel.HeroValue.Count; x++)
                    {

                        if (mGlobalModel.HeroValue[x].hero_id == (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id))
                        {
                            for (int i = 0; i < newPut.Length; i++)
                            {
                                mGlobalModel.HeroValue[x].hasPut.Add(newPut[i]);
                            }
                            // Without old items there is nothing to remove, so the search stops
                            // after the additions.
                            if (_Value.oldItems == null)
                            {
                                break;
                            }
                            for (int k = 0; k < mGlobalModel.HeroValue[x].hasPut.Count; k++)
                            {
                                for (int i = 0; i < _Value.oldItems.Length; i++)
                                {
                                    if (mGlobalModel.HeroValue[x].hasPut[k].item_id == _Value.oldItems[i].item_id)
                                    {
                                        mGlobalModel.HeroValue[x].hasPut.Remove(mGlobalModel.HeroValue[x].hasPut[k]);
                                        // Steps back after Remove so the element that shifted into
                                        // index k is checked next; without this, one element would
                                        // be skipped.
                                        k--;
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }

            // Rebuilds the slots from the updated global items. mCurHeroItem now refers to the
            // list just rebuilt, so the loop below applies the same items to the slots again.
            SelectHeroEquip(mGlobalModel.Items);
            if (mModel.mCurHeroItem.Count > 0)
            {
                for (int i = 0; i < mModel.mCurHeroItem.Count; i++)
                {
                    seleteChoose(mModel.mCurHeroItem[i]);
                }
            }

            // Power is refreshed before the flags; the flags are cleared before being re-added so
            // no stale slot flag remains.
            UpdateZhan();
            RemoveAllItemFlag();
            SetRedFlag();
            // After auto-equip, the Smithy building loses its flag and isCompose is reset, but
            // only when the compose tip no longer applies and the building is found.
            if (mGlobalModel.isCompose)
            {
                UIHomeBuild build = HomeController.GetBuildByName("Smithy");
                if (!SmithyComposeController.CheckComposeTip() && null != build)
                {
                    mGlobalModel.isCompose = false;
                    CityController.RemoveFlag(build.transform);
                }
            }
        }
        /// <summary>
        /// 自动穿戴
        /// </summary>
        private void OnClickAuto()
        {
            AudioManager.PlaySound("item_load");
            // Sends the request only; the result comes back through the "AutoPutOn" observer into
            // AutoTakeOnSucess.
            mModel.ResquestAutoPut(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id);
        }
        /// <summary>
        ///装备和培养界面的切换
        /// </summary>
        private void OnClickCulture()
        {
            // Switches the parent page by setting selectIndex to 4; this requires a
            // GeneralsController on the parent transform.
            transform.parent.GetComponent<GeneralsController>().selectIndex = 4;
        }

        private void OnClickTraning()
        {
            // Users below level 20 get a message instead of the Camp window. isAdvaceHero is set
            // in both branches, which makes later SetFlag calls skip their work.
            if (GlobalModel.GetUser().level < 20)
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_limitGo"));
            }
            else
            {
                Window.Show("Camp", 1);
                CityController.RemoveFlag(mBtnTraning.transform);
            }
            mGlobalModel.isAdvaceHero = true;
        }

        /// <summary>
        /// 选择头像
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnClickHead(string type, object data)
        {
            // Acts only on head clicks. UpdateSelected runs before SelectHeroEquip, which picks
            // items by mGlobalModel.selectHero rather than by value. The label updates repeat
            // those in UpdateSelecteData, and flags are rebuilt at the end.
            if (type == "clickHead")
            {
                AudioManager.PlaySound("switch_interface");
                GeneralsItemValue value = (GeneralsItemValue)data;

                mModel.UpdateSelected(value);
                XmlHero hero = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
                mHeroBody.Data = value;
                SelectHeroEquip(mGlobalModel.Items);
                mLblQulityName.text = XmlHero.QUALITY[value.hero.quality_id];
                int[] mm = mModel.GetCurHeroCultureData(value);
                mLblCommand.text = (SLGMath.Total(hero.commander, value.hero.quality_id, 0, value.hero.star) + mm[0]).ToString();
                mLblPower.text = (SLGMath.Total(hero.strength, value.hero.quality_id, 0, value.hero.star) + mm[1]).ToString();
                mLblCounsel.text = (SLGMath.Total(hero.intelligence, value.hero.quality_id, 0, value.hero.star) + mm[2]).ToString();
                mLblSub.text = hero.arms;
                var talentList = value.hero.talent_id_arr.Split('_');
                XmlSkill xmlSkill = XmlModel.Get("XmlSkill", value.hero.skill_id) as XmlSkill;
                int specialTalentNum = mGlobalModel.SpecailTalentNum(value);
                float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(value.hero.hero_id);
                mLblZhan.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(value.hero), hero.att_typeid, xmlSkill.quality_lv, value.hero.skill_lv, value.hero.talent_id_arr == "" ? 0 : talentList.Length, specialTalentNum, attribute[9]).ToString();
                SetFlag(value);
                RemoveAllItemFlag();
                SetRedFlag();

            }
        }

        /// <summary>
        /// Does nothing for a null hero or once isAdvaceHero is set, so an existing flag stays in
        /// place. need_resource is split on '|', and the number after '_' in parts 0, 1 and 2 is
        /// the required copper, silver and gold medal count. A part such as "x_10" therefore
        /// requires 10.
        /// </summary>
        private void SetFlag(GeneralsItemValue selectHero)
        {
            if (selectHero != null && !mGlobalModel.isAdvaceHero)
            {
                XmlProgressive xmlpro = XmlModel.Get("XmlProgressive", selectHero.hero.quality_id) as XmlProgressive;
                var arr = xmlpro.need_resource.Split('|');
                // The advance flag at 82,34 needs quality_id below 5, level at least need_lv, and
                // all three medal counts met. If any condition fails, the code falls through to
                // RemoveFlag.
                if (selectHero.hero.quality_id < 5 && selectHero.hero.level >= xmlpro.need_lv)
                {
                    if (mCampModel.MedalData.copper_medal >= int.Parse(arr[0].Split('_')[1]))
                    {
                        if (mCampModel.MedalData.sliver_medal >= int.Parse(arr[1].Split('_')[1]))
                        {
                            if (mCampModel.MedalData.gold_medal >= int.Parse(arr[2].Split('_')[1]))
                            {
                                CityController.AddFlag(mBtnTraning.transform, 82, 34, "flag");
                                return;
                            }
                        }
                    }
                }
                CityController.RemoveFlag(mBtnTraning.transform);
            }
        }
    }
}
