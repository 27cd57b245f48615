/*
 * Drives a hero equipment screen: a scrolling list of hero heads, four equipment slots (weapon,
 * armor, horse, shoes), attribute labels, a power value and red-dot hints. Start wires the widgets
 * and observers, then UpdateSelecteData and SelectHeroEquip split mGlobalModel.Items into the
 * current hero's gear and the pool of placeable gear. seleteChoose fills each slot from that gear.
 * Clicks and server callbacks (auto equip, one-key strengthen, medals) rebuild that state and then
 * clear and re-add flags through RemoveAllItemFlag and SetRedFlag. Wherever
 * mGlobalModel.selectHero is null, the first entry of mHeroCollection stands in, so that
 * collection must not be empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralsEquipmentController : Script
{
    private GeneralsModel mModel;
    private GlobalModel mGlobalModel;
    private CampModel mCampModel;
    private UIListScrollView mScrollView;
    private UIListContent mListContent;
    private UIButton mBtnDetail, mBtnAntoPut, mBtnCulture, mBtnTraning;
    //一键强化 
    private UIButton mBtnAutoStrengthen;

    private UILabel mLblCommand, mLblPower, mLblCounsel, mLblSub;

    private UIItemItemRenderer mSpWeapon, mSpArmor, mSpHorse, mSpShoes;
    private UILabel mLblZhan;
    /// <summary>
    /// Last total power read from mGlobalModel.setAllPower(); UpdateZhan compares against it to
    /// show the gain or loss, then stores the new total.
    /// </summary>
    private int mAllZhan;
    /// <summary>
    /// Items whose hero_id matches the selected hero; SetBodyPosData, OnClickDetail and both
    /// strengthen handlers read it after SelectHeroEquip rebuilds it.
    /// </summary>
    private List<ItemValue> mCurrentHeroValue;
    /// <summary>
    /// Every item with a place above zero and not flagged isTemp, whoever owns it;
    /// GetBodyPosAllData and GetAllSucItems pick unowned candidates from it.
    /// </summary>
    private List<ItemValue> mAllValue;//这是所有的装备
    private GameObject mWeapon, mArmor, mHorse, mShoes; 
    private UIHeroBodyItemRenderer mHeroBody;
    //当前位置的装备
    private List<ItemValue> curData;
    private UILabel mLblShow1;
    private UILabel mLblShow2;
    private UILabel mLblShow3;
    private UILabel mLblShow4;
    private UILabel mLblLevel1;
    private UILabel mLblLevel2;
    private UILabel mLblLevel3;
    private UILabel mLblLevel4;
    private UILabel mLblQuality1;
    private UILabel mLblQuality2;
    private UILabel mLblQuality3;
    private UILabel mLblQuality4;
    private UILabel mLblPowerName;
    private UILabel mLblAllName;
    private UILabel mLblQulityName;
    private UISprite mSpLeft, mSpRight;
    private UIButton mBtnQualityBg;

    //current hero id
    private int mHeroId;
    /// <summary>
    /// Left scroll bound for the arrow hints; DragScrollView derives rightNum from it and the
    /// scroll bounds.
    /// </summary>
    private float leftNum;
    private float rightNum;
    /// <summary>
    /// Parent transform for the floating power-change label shown by UpdateZhan.
    /// </summary>
    private UIPanel mAnimPanel;
    /// <summary>
    /// Stat totals from strengthening before a one-key upgrade; filled in OnClickAutoStrengthen and
    /// compared with mTempNextAddTypeData after the server replies.
    /// </summary>
    private List<float> mTempAddTypeData;
    private List<float> mTempNextAddTypeData;

    /// <summary>
    /// The order matters: mBtnTraning is assigned before SetFlag may run, and the slot renderers,
    /// labels and both item lists exist before UpdateSelecteData and SetRedFlag read them.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mModel = ModelManager.GetModel<GeneralsModel>();
        // Server results come back through these observers, which OnDestroy removes again.
        mModel.AddObserver("AutoPutOn", AutoTakeOnSucess);
        mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);
        mModel.AddObserver("GENERALS_STRENGTH_ONEKEY_ITEM_UP_SUCCEED", OnGeneralsStrengthOnekeyItemUpSucceed);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mCampModel = ModelManager.GetModel<CampModel>();
        mCampModel.AddObserver("GetMedals", GetMedalsCallBack);
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
        mScrollView.onStoppedMoving=DragScrollView;
        mListContent = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.eventHandler = OnClickHead;
        // With no hero selected yet, the first head is marked selected so the list and the
        // fallback hero agree; every head also has its isTraning and isLight marks cleared.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            if (mGlobalModel.selectHero == null && i == 0)
            {
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
            }
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
        }
        // OpenHeroDetail only acts while this is true.
        mGlobalModel.isInEquipment = true;
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
        mListContent.InvalidAnimateNow();
        // Left edge used by DragScrollView; rightNum is computed from it on every stop.
        leftNum = -365f;

        mBtnDetail = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_detail");

        EventDelegate.Add(mBtnDetail.onClick, OnClickDetail);
        mBtnAntoPut = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_anto");
        EventDelegate.Add(mBtnAntoPut.onClick, OnClickAuto);
        UnityHelper.GetLabel(mBtnAntoPut, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_autochuang");
        mBtnAutoStrengthen = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_Auto_Strengthen");
        EventDelegate.Add(mBtnAutoStrengthen.onClick, OnClickAutoStrengthen);
        UnityHelper.GetLabel(mBtnAutoStrengthen, "Label").text = XmlModel.GetLanguage("generals_yijianqianghua");

        mBtnCulture = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_cultivate");
        EventDelegate.Add(mBtnCulture.onClick, OnClickCulture);
        UnityHelper.GetLabel(mBtnCulture, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_pei");

        mBtnTraning = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_Traning");
        EventDelegate.Add(mBtnTraning.onClick, OnClickTraning);
        UnityHelper.GetLabel(mBtnTraning, "Label").text = XmlModel.GetLanguage("city_jin");

        mBtnQualityBg = UnityHelper.GetButton(transform, "qualityBg");
        // The quality background opens the same camp window as the training button.
        EventDelegate.Add(mBtnQualityBg.onClick, OnClickTraning);

        mAnimPanel = UnityHelper.Get<UIPanel>(transform,"AnimPanel");

        // SetFlag reads MedalData, so when it is missing it is requested first and
        // GetMedalsCallBack runs SetFlag once it arrives.
        if (mCampModel.MedalData == null)
        {
            mCampModel.GetMedal();
        }
        else
        {
            SetFlag(mGlobalModel.selectHero == null
                ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue
                : mGlobalModel.selectHero);
        }
      
        mLblCommand = UnityHelper.GetLabel(transform, "Middle/Attribute/commander/Lbl_commanderNum");
		// Tapping the commander value opens the attribute detail popup for the hero in mHeroBody.
		UIEventListener.Get(mLblCommand.gameObject).onClick =ClickShowText;
        mLblPower = UnityHelper.GetLabel(transform, "Middle/Attribute/power/Lbl_powerNum");
        mLblCounsel = UnityHelper.GetLabel(transform, "Middle/Attribute/counsel/Lbl_counselNum");
        mLblSub = UnityHelper.GetLabel(transform, "Middle/HeroBodyItemRender/Sub/Label");

        mSpWeapon = UnityHelper.Get<UIItemItemRenderer>(transform, "Middle/Equipment/EquipGroup/EquipWeaponItem/icon");
        mSpArmor = UnityHelper.Get<UIItemItemRenderer>(transform, "Middle/Equipment/EquipGroup/EquipArmorItem/icon");
        mSpHorse = UnityHelper.Get<UIItemItemRenderer>(transform, "Middle/Equipment/EquipGroup/EquipHorseItem/icon");
        mSpShoes = UnityHelper.Get<UIItemItemRenderer>(transform, "Middle/Equipment/EquipGroup/EquipshoesItem/icon");
        mLblShow1 = UnityHelper.GetLabel(transform, "Middle/Attribute/Lbl_job");
        mLblShow1.text = XmlModel.GetLanguage("generalsHeroPopu_shuailing");
        mLblShow2 = UnityHelper.GetLabel(transform, "Middle/Attribute/commander/Lbl_commander");
        mLblShow2.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
        mLblShow3 = UnityHelper.GetLabel(transform, "Middle/Attribute/power/Lbl_power");
        mLblShow3.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
        mLblShow4 = UnityHelper.GetLabel(transform, "Middle/Attribute/counsel/Lbl_counsel");
        mLblShow4.text = XmlModel.GetLanguage("generalsHeroPopu_strength");
        mLblPowerName = UnityHelper.GetLabel(transform, "Bottom/power/name");
        mLblPowerName.text = XmlModel.GetLanguage("generalsHeroPopu_fighting_force");
        mLblAllName = UnityHelper.GetLabel(transform, "Bottom/powerAll/name");
        mLblAllName.text = XmlModel.GetLanguage("generalsHeroPopu_allMax");
        mLblZhan = UnityHelper.GetLabel(transform, "Bottom/power/Label");

        //武将Lbl
        mLblQulityName = UnityHelper.GetLabel(transform, "Middle/Quality");

        //装备位置
        mWeapon = UnityHelper.GetObject(transform, "Middle/Equipment/EquipGroup/EquipWeaponItem");
        // Each slot click passes its fixed position (1 weapon, 2 armor, 3 horse, 4 shoes) to
        // SetBodyPosData, matching the place values handled in seleteChoose.
        UIEventListener.Get(mWeapon).onClick = SetBodyPos1;
        mArmor = UnityHelper.GetObject(transform, "Middle/Equipment/EquipGroup/EquipArmorItem");
        UIEventListener.Get(mArmor).onClick = SetBodyPos2;
        mHorse = UnityHelper.GetObject(transform, "Middle/Equipment/EquipGroup/EquipHorseItem");
        UIEventListener.Get(mHorse).onClick = SetBodyPos3;
        mShoes = UnityHelper.GetObject(transform, "Middle/Equipment/EquipGroup/EquipshoesItem");
        UIEventListener.Get(mShoes).onClick = SetBodyPos4;

        //装备等级
        UnityHelper.GetLabel(mSpWeapon, "lbLevelTitle").text = XmlModel.GetLanguage("generals_lv");
        UnityHelper.GetLabel(mSpArmor, "lbLevelTitle").text = XmlModel.GetLanguage("generals_lv");
        UnityHelper.GetLabel(mSpHorse, "lbLevelTitle").text = XmlModel.GetLanguage("generals_lv");
        UnityHelper.GetLabel(mSpShoes, "lbLevelTitle").text = XmlModel.GetLanguage("generals_lv");

        mLblLevel1 = UnityHelper.GetLabel(mSpWeapon, "lbLevel");
        mLblLevel2 = UnityHelper.GetLabel(mSpArmor, "lbLevel");
        mLblLevel3 = UnityHelper.GetLabel(mSpHorse, "lbLevel");
        mLblLevel4 = UnityHelper.GetLabel(mSpShoes, "lbLevel");

        mLblQuality1 = UnityHelper.GetLabel(mSpWeapon, "lbQuality");
        mLblQuality2 = UnityHelper.GetLabel(mSpArmor, "lbQuality");
        mLblQuality3 = UnityHelper.GetLabel(mSpHorse, "lbQuality");
        mLblQuality4 = UnityHelper.GetLabel(mSpShoes, "lbQuality");

        //武将
        curData = new List<ItemValue>();
        mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Middle/HeroBodyItemRender");

        mCurrentHeroValue = new List<ItemValue>();
        mAllValue = new List<ItemValue>();

        mSpLeft = UnityHelper.GetSprite(transform,"HeadPanel/left");
        mSpRight = UnityHelper.GetSprite(transform,"HeadPanel/right");
        mSpLeft.gameObject.SetActive(false);
        // The right arrow starts visible only when the list holds at least as many heroes as
        // visible children, i.e. there is something to scroll to.
        mSpRight.gameObject.SetActive(mListContent.DataProvider.Count>=mListContent.childrenCount);

        // Must come after the lists and labels above are created, because it clears the item lists
        // and writes the attribute and power labels.
        UpdateSelecteData(mGlobalModel.selectHero==null?mGlobalModel.mHeroCollection[0] as GeneralsItemValue
            :mGlobalModel.selectHero);

        //红点提示
        SetRedFlag();
        if (GlobalModel.GetInstance().isInGuide)
        {
            //武将界面
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenEquip");
        }
    }
   
    #region//设置红点
    /// <summary>
    /// For each slot: an empty slot with a usable unowned item gets an add hint, and an equipped
    /// slot whose intensifyLv is below the user's level gets an upgrade hint. The two outcomes also
    /// flag the auto-strengthen button (any upgradable slot) and the auto-equip button (any
    /// fillable slot). Only adds per-slot flags, so callers run RemoveAllItemFlag first.
    /// </summary>
    private void SetRedFlag()
    {
        bool hasPutNoWear=false;
        bool hasChuang = false;
        // Slot visibility comes from SelectHeroEquip, which hides slots without an item of the
        // current hero.
        if ((GetAllSucItems(1) && !mSpWeapon.gameObject.activeSelf) || (mSpWeapon.gameObject.activeSelf 
            && mSpWeapon.Data != null && (mSpWeapon.Data as ItemValue).intensifyLv < mGlobalModel.User.level))
        {
            if (mSpWeapon.gameObject.activeSelf)
                hasPutNoWear = true;
            else
                hasChuang = true;
            // The ternary reads as (!GetAllSucItems(1) || active) ? ... : .... Inside this branch
            // an inactive slot implies GetAllSucItems(1) is true, so an empty slot gets "addFlag"
            // at (0, 0) and an equipped slot gets "upFlag" at (41, -39).
            CityController.AddFlag(mWeapon.transform, !GetAllSucItems(1)
                || mSpWeapon.gameObject.activeSelf ? 41 : 0
                , !GetAllSucItems(1)
                || mSpWeapon.gameObject.activeSelf ? -39 : 0
                , !GetAllSucItems(1)
                || mSpWeapon.gameObject.activeSelf ? "upFlag" : "addFlag");
        }
        if ((GetAllSucItems(2) && !mSpArmor.gameObject.activeSelf) || (mSpArmor.gameObject.activeSelf 
            && mSpArmor.Data != null && (mSpArmor.Data as ItemValue).intensifyLv < mGlobalModel.User.level))
        {
            if (mSpArmor.gameObject.activeSelf)
                hasPutNoWear = true;
            else
                hasChuang = true;
            CityController.AddFlag(mArmor.transform, !GetAllSucItems(2)
                || mSpArmor.gameObject.activeSelf ? 41 : 0
                , !GetAllSucItems(2)
                || mSpArmor.gameObject.activeSelf ? -39 : 0
                , !GetAllSucItems(2)
                || mSpArmor.gameObject.activeSelf ? "upFlag" : "addFlag");
        }
        if ((GetAllSucItems(3) && !mSpHorse.gameObject.activeSelf) || (mSpHorse.gameObject.activeSelf 
            && mSpHorse.Data != null && (mSpHorse.Data as ItemValue).intensifyLv < mGlobalModel.User.level))
        {
            if (mSpHorse.gameObject.activeSelf)
                hasPutNoWear = true;
            else
                hasChuang = true;
            CityController.AddFlag(mHorse.transform, !GetAllSucItems(3)
                || mSpHorse.gameObject.activeSelf ? 41 : 0
                , !GetAllSucItems(3)
                || mSpHorse.gameObject.activeSelf ? -39 : 0
                , !GetAllSucItems(3)
                || mSpHorse.gameObject.activeSelf ? "upFlag" : "addFlag");
        }
        if ((GetAllSucItems(4) && !mSpShoes.gameObject.activeSelf) || (mSpShoes.gameObject.activeSelf 
            && mSpShoes.Data != null && (mSpShoes.Data as ItemValue).intensifyLv < mGlobalModel.User.level))
        {
            if (mSpShoes.gameObject.activeSelf)
                hasPutNoWear = true;
            else
                hasChuang = true;
            CityController.AddFlag(mShoes.transform, !GetAllSucItems(4)
                || mSpShoes.gameObject.activeSelf ? 41 : 0
                , !GetAllSucItems(4)
                || mSpShoes.gameObject.activeSelf ? -39 : 0
                , !GetAllSucItems(4)
                || mSpShoes.gameObject.activeSelf ? "upFlag" : "addFlag");
        }
        // Any equipped slot below the user's level marks the one-key strengthen button.
        if (hasPutNoWear)
        {
            CityController.AddFlag(mBtnAutoStrengthen.transform, 69, 26, "flag");
        }
        else
        {
            CityController.RemoveFlag(mBtnAutoStrengthen.transform, false);
        }
        // Any empty slot that could be filled marks the auto-equip button.
        if (hasChuang)
        {
            CityController.AddFlag(mBtnAntoPut.transform, 69, 26, "flag");
        }
        else
        {
            CityController.RemoveFlag(mBtnAntoPut.transform, false);
        }
        mGlobalModel.UpdateGeneralsEquipFlag(mGlobalModel.selectHero);
    }
    /// <summary>
    /// Clears the per-slot hints so SetRedFlag can re-add only those still valid.
    /// </summary>
    private void RemoveAllItemFlag()
    {
        CityController.RemoveFlag(mWeapon.transform, false);
        CityController.RemoveFlag(mArmor.transform, false);
        CityController.RemoveFlag(mHorse.transform, false);
        CityController.RemoveFlag(mShoes.transform, false);
    }
    #endregion

    /// <summary>
    /// Shows the left and right arrows from the scroll position. With bounds width 1000 and leftNum
    /// -365, rightNum is -635: x in (-635, -365) shows both, x &lt;= -635 shows only the left
    /// arrow, x &gt;= -365 shows only the right arrow.
    /// </summary>
    private void DragScrollView()
    {
        
        rightNum = -(mScrollView.bounds.size.x+leftNum);
        if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x<leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x <= rightNum)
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
    /// <summary>
    /// Casts the payload to an item list and rebuilds the slot display from it.
    /// </summary>
    private void UpdateItemValue(object data)
    {
        SelectHeroEquip(data as List<ItemValue>);
    }

    private void ClickShowText(GameObject go)
    {
        GeneralsHeroAttributeDetailPopup.Show(mHeroBody.Data as GeneralsItemValue);
    }

    /// <summary>
    /// Makes the given hero the selected one and fills the hero body, quality name, three
    /// attributes and power label. SelectHeroEquip runs first and filters by
    /// mGlobalModel.selectHero as it stands before the assignment below; in Start and FireHeroBack
    /// the argument is that same hero or its first-hero fallback.
    /// </summary>
    private void UpdateSelecteData(object data)
    {
        GeneralsItemValue selectedValue = data as GeneralsItemValue;
        SelectHeroEquip(mGlobalModel.Items);
        mModel.SelecetedHero = selectedValue.hero;
        mGlobalModel.selectHero = selectedValue;
        mHeroBody.Data = selectedValue;
        mLblQulityName.text = XmlHero.QUALITY[selectedValue.hero.quality_id];

        if (selectedValue != null)
        {
            XmlHero xml = XmlModel.Get<XmlHero>(selectedValue.hero.hero_id);
            int[] mCurAddTalent = mModel.GetCurHeroCultureData(selectedValue);
            // Each attribute is the SLGMath.Total of the base value with quality and stars, plus
            // the culture bonus at index 0, 1 or 2 of GetCurHeroCultureData.
            mLblCommand.text = (SLGMath.Total(xml.commander, selectedValue.hero.quality_id,
                0, selectedValue.hero.star, selectedValue.hero.new_star) + mCurAddTalent[0]).ToString();
            mLblPower.text = (SLGMath.Total(xml.strength, selectedValue.hero.quality_id,
                0, selectedValue.hero.star, selectedValue.hero.new_star) + mCurAddTalent[1]).ToString();
            mLblCounsel.text = (SLGMath.Total(xml.intelligence, selectedValue.hero.quality_id,
                0, selectedValue.hero.star, selectedValue.hero.new_star) + mCurAddTalent[2]).ToString();
            mLblSub.text = xml.arms;


            string[] talentList = selectedValue.hero.talent_id_arr.Split('_');//天赋
            XmlSkill xmlSkill = XmlModel.Get<XmlSkill>(selectedValue.hero.skill_id);//战法技能
            //特殊作用
            int specialTalentNum = mGlobalModel.SpecailTalentNum(selectedValue);
            float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(selectedValue.hero.hero_id);

            // The talent count is 0 for an empty talent_id_arr, because "".Split('_') yields one
            // empty element; "3_7_9" counts as 3.
            mLblZhan.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(selectedValue.hero),
                xml.att_typeid, xmlSkill.quality_lv, selectedValue.hero.skill_lv,
                string.Empty == selectedValue.hero.talent_id_arr ? 0 : talentList.Length, 
                specialTalentNum, attribute[9]).ToString();
            // Caches the total power so a later UpdateZhan can show the difference.
            mAllZhan = mGlobalModel.setAllPower();
        }


    }
    /// <summary>
    /// Removes the observers added in Start and empties mModel.mAllItem, so the next screen's slot
    /// popup falls back to GetBodyPosAllData.
    /// </summary>
    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("AutoPutOn", AutoTakeOnSucess);
            mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
            mModel.RemoveObserver("GENERALS_STRENGTH_ONEKEY_ITEM_UP_SUCCEED", OnGeneralsStrengthOnekeyItemUpSucceed);
            mModel.mAllItem.Clear();
        }
        if (mCampModel != null)
        {
            mCampModel.RemoveObserver("GetMedals", GetMedalsCallBack);
        }
    }


    //需要判断判断hero_id
    private void SelectHeroEquip(List<ItemValue> listValue)
    {
        // Both lists are rebuilt from scratch on each call.
        mCurrentHeroValue.Clear();
        mAllValue.Clear();
        for (int i = 0; i < listValue.Count; i++)
        {
            // Ownership is matched by hero_id against the selected hero, or the first hero when
            // none is selected.
            if (listValue[i].hero_id == (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                :mGlobalModel.selectHero.hero.hero_id))
            {
                mCurrentHeroValue.Add(listValue[i]);
            }
            // Items with place 0 or flagged isTemp are left out of the candidate pool.
            if (listValue[i].place > 0 && !listValue[i].isTemp)//为temp是打开无装备界面
            {
                mAllValue.Add(listValue[i]);
            }
        }
        mModel.mCurHeroItem = mCurrentHeroValue;
        // All four slots are hidden first; seleteChoose re-shows only positions for which the hero
        // has an item, so a slot whose item was removed stays empty.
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
    /// Shows one item in the slot matching value.place (1–4); any other place is ignored. With
    /// isOneKey the level label animates to the new value; otherwise it is set directly.
    /// </summary>
    private void seleteChoose(ItemValue value,bool isOneKey=false)
    {
        XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(value.item_id);
        switch (value.place)
        {
            case 1:
                mSpWeapon.gameObject.SetActive(true);
                mSpWeapon.Data = value;
                if (xmlEquip != null)
                {
                    // Quality text is wrapped in the colour prefix for its quality_id and closed
                    // with the NGUI colour end tag "[-]".
                    mLblQuality1.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";
                }
                if (isOneKey)
                {
                    //强化之后
                    string level = value.intensifyLv.ToString();
                    // The animation runs only when the level actually changed, so unchanged items
                    // in a one-key result stay still.
                    if (level != mLblLevel1.text)
                    {
                        // Counts the label toward the new level while it scales to 2x over 0.2 s,
                        // then sets the exact text, scales back to 1x over 0.2 s and destroys both
                        // tween components so later upgrades start fresh.
                        UITweenNumber.Begin(mLblLevel1, int.Parse(level));
                        TweenScale mTween1 = TweenScale.Begin(mLblLevel1.gameObject, 0.2f, new Vector3(2, 2, 2));
                        EventDelegate.Add(mTween1.onFinished, () =>
                        {
                            mLblLevel1.text = value.intensifyLv.ToString();
                           TweenScale mTween2= TweenScale.Begin(mLblLevel1.gameObject, 0.2f, new Vector3(1, 1, 1));
                           EventDelegate.Add(mTween2.onFinished, () =>
                           {
                               Destroy(mTween1);
                               Destroy(mTween2);
                           });
                        });
                    }
                }
                else
                {
                    mLblLevel1.text = value.intensifyLv.ToString();
                }
                break;
            case 2:
                mSpArmor.gameObject.SetActive(true);
                mSpArmor.Data = value;
                if (xmlEquip != null)
                {
                    mLblQuality2.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";
                }
                if (isOneKey)
                {
                    //强化之后
                    string level = value.intensifyLv.ToString();
                    if (level != mLblLevel2.text)
                    {
                        UITweenNumber.Begin(mLblLevel2, int.Parse(level));
                        TweenScale mTween1 = TweenScale.Begin(mLblLevel2.gameObject, 0.2f, new Vector3(2, 2, 2));
                        EventDelegate.Add(mTween1.onFinished, () =>
                        {
                            mLblLevel2.text = value.intensifyLv.ToString();
                            TweenScale mTween2 = TweenScale.Begin(mLblLevel2.gameObject, 0.2f, new Vector3(1, 1, 1));
                            EventDelegate.Add(mTween2.onFinished, () =>
                            {
                                Destroy(mTween1);
                                Destroy(mTween2);
                            });
                        });
                    }
                }
                else
                {
                    mLblLevel2.text = value.intensifyLv.ToString();
                }
                
                break;
            case 3:
                mSpHorse.gameObject.SetActive(true);
                mSpHorse.Data = value;
                if (xmlEquip != null)
                {
                    mLblQuality3.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";
                }
                if (isOneKey)
                {
                    //强化之后
                    string level = value.intensifyLv.ToString();
                    if (level != mLblLevel3.text)
                    {
                        UITweenNumber.Begin(mLblLevel3, int.Parse(level));
                        TweenScale mTween1 = TweenScale.Begin(mLblLevel3.gameObject, 0.2f, new Vector3(2, 2, 2));
                        EventDelegate.Add(mTween1.onFinished, () =>
                        {
                            mLblLevel3.text = value.intensifyLv.ToString();
                            TweenScale mTween2 = TweenScale.Begin(mLblLevel3.gameObject, 0.2f, new Vector3(1, 1, 1));
                            EventDelegate.Add(mTween2.onFinished, () =>
                            {
                                Destroy(mTween1);
                                Destroy(mTween2);
                            });
                        });
                    }
                }
                else
                {
                    mLblLevel3.text = value.intensifyLv.ToString();
                }
                break;
            case 4:
                mSpShoes.gameObject.SetActive(true);
                mSpShoes.Data = value;
                if (xmlEquip != null)
                {
                    mLblQuality4.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";

                }
                if (isOneKey)
                {
                    //强化之后
                    string level = value.intensifyLv.ToString();
                    if (level != mLblLevel4.text)
                    {
                        UITweenNumber.Begin(mLblLevel4, int.Parse(level));
                        TweenScale mTween1 = TweenScale.Begin(mLblLevel4.gameObject, 0.2f, new Vector3(2, 2, 2));
                        EventDelegate.Add(mTween1.onFinished, () =>
                        {
                            mLblLevel4.text = value.intensifyLv.ToString();
                            TweenScale mTween2 = TweenScale.Begin(mLblLevel4.gameObject, 0.2f, new Vector3(1, 1, 1));
                            EventDelegate.Add(mTween2.onFinished, () =>
                            {
                                Destroy(mTween1);
                                Destroy(mTween2);
                            });
                        });
                    }
                }
                else
                {
                    mLblLevel4.text = value.intensifyLv.ToString();
                }
                break;
        }
    }
    /// <summary>
    /// Runs once medal data has arrived from the request in Start.
    /// </summary>
    private void GetMedalsCallBack(object data)
    {
        SetFlag(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue
            : mGlobalModel.selectHero);
    }

    /// <summary>
    /// Callback for GeneralsItemPopup after a slot change: refreshes power, rebuilds the slots from
    /// mGlobalModel.Items, then clears and re-adds the red-dot hints in that order.
    /// </summary>
    private void UpdataZhanNum(object data)
    {
        UpdateZhan();
        UpdateItemValue(mGlobalModel.Items);

        RemoveAllItemFlag();
        SetRedFlag();
    }
    /// <summary>
    /// Recomputes the selected hero's power with the same inputs as UpdateSelecteData, animates the
    /// label and reports any change in total power.
    /// </summary>
    private void UpdateZhan()
    {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
            : mGlobalModel.selectHero.hero.hero_id);
        XmlSkill xmlSkill = XmlModel.Get<XmlSkill>(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_id
            : mGlobalModel.selectHero.hero.skill_id);
        int specail = mGlobalModel.SpecailTalentNum(mGlobalModel.selectHero == null ? 
                mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);

        float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
           : mGlobalModel.selectHero.hero.hero_id);
        string[] talentList =(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.talent_id_arr
            : mGlobalModel.selectHero.hero.talent_id_arr).Split('_');

        // The label scales to 2x over 0.3 s, then back to normal over 0.7 s, while the number
        // counts to the floored power over 0.5 s.
        TweenScale mTween = TweenScale.Begin(mLblZhan.gameObject,0.3f,new Vector3(2,2,2));
        EventDelegate.Add(mTween.onFinished, () =>
        {
            TweenScale mTween1 = TweenScale.Begin(mLblZhan.gameObject, 0.7f, Vector3.one);
        });
        UITweenNumber.Begin(mLblZhan, Mathf.FloorToInt(MathSLG.Power(mGlobalModel.GetAllDataTypeNum(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero : mGlobalModel.selectHero.hero),
          xmlHero.att_typeid, xmlSkill.quality_lv, mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_lv : mGlobalModel.selectHero.hero.skill_lv,
          string.Empty == (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_id_arr ? 0 : talentList.Length, specail, attribute[9])), 0.5f);
        mGlobalModel.NotifyAnObserver("UpdateUserOverPower");

        // The difference is shown only when the total changed; 1200 to 1350 shows "+150", and 1200
        // to 1100 shows "-100" from the number's own sign.
        if ( mGlobalModel.setAllPower() != mAllZhan)
        {
            UINewBattleLabel.Show(XmlModel.GetLanguage("town_zhanBg") + " " + ((mGlobalModel.setAllPower() - mAllZhan) <= 0 ? string.Empty : "+")
                + (mGlobalModel.setAllPower() - mAllZhan), Color.green, mAnimPanel.transform, new Vector3(-156, -161, 0));
            mAllZhan = mGlobalModel.setAllPower();
        }
    }

    #region //装备跳转
    private void SetBodyPos1(GameObject go)
    {
        SetBodyPosData(1);
    }
    private void SetBodyPos2(GameObject go)
    {
        SetBodyPosData(2);
    }
    private void SetBodyPos3(GameObject go)
    {
        SetBodyPosData(3);
    }
    private void SetBodyPos4(GameObject go)
    {
        SetBodyPosData(4);
    }
    /// <summary>
    /// Gathers the hero's items at the position into curData and opens the item popup. The
    /// candidate list is mModel.mAllItem when that holds anything, otherwise the filtered list from
    /// GetBodyPosAllData, and UpdataZhanNum refreshes the view afterwards.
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
            GeneralsItemPopup.Show(curData, GetBodyPosAllData(position), UpdataZhanNum, position);
        else
            GeneralsItemPopup.Show(curData, mModel.mAllItem, UpdataZhanNum, position);
    }

    /// <summary>
    /// Returns unowned items (hero_id &lt;= 0) at the position whose att_type equals the hero's
    /// att_typeid or is 0, which fits any hero. The hero's level is not checked here.
    /// </summary>
    private List<ItemValue> GetBodyPosAllData(int position)
    {
        List<ItemValue> value = new List<ItemValue>();
        for (int i = 0; i < mAllValue.Count; i++)
        {
            if (mAllValue[i].place == position&&mAllValue[i].hero_id<=0)
            {
                XmlEquip equip = XmlModel.Get<XmlEquip>(mAllValue[i].item_id);
                XmlHero heroFix = XmlModel.Get<XmlHero>(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                    : mGlobalModel.selectHero.hero.hero_id);
                if (equip.att_type == heroFix.att_typeid || equip.att_type == 0)//判断武将
                {
                    value.Add(mAllValue[i]);
                }
            }
        }
        return value;
    }
    #endregion
    //判断等级
    private bool GetAllSucItems(int position)
    {
        bool isTrue = false;
        for (int i = 0; i < mAllValue.Count; i++)
        {
            if (mAllValue[i].place == position&& mAllValue[i].hero_id <= 0)
            {
                XmlEquip equip = XmlModel.Get<XmlEquip>(mAllValue[i].item_id);
                XmlHero heroFix = XmlModel.Get<XmlHero>(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                    : mGlobalModel.selectHero.hero.hero_id);
                if (equip.att_type == heroFix.att_typeid || equip.att_type == 0)//判断武将
                {
                    if ((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.level
                        : mGlobalModel.selectHero.hero.level) >= equip.limit_lv)
                    {
                        isTrue = true;
                        break;
                    }
                }
            }
        }
        return isTrue;
    }

    #region //武将详细信息
    /// <summary>
    /// Opens the hero popup with the current hero's items; FireHeroBack refreshes the screen when
    /// it reports back.
    /// </summary>
    private void OnClickDetail()
    {
        GeneralsHeroPopup.Show(mCurrentHeroValue,mGlobalModel.selectHero==null?mGlobalModel.mHeroCollection[0] as GeneralsItemValue:mGlobalModel.selectHero, null,
            true, FireHeroBack);
    }

    private void FireHeroBack(object data)
    {
        UpdateSelecteData(mGlobalModel.selectHero==null?mGlobalModel.mHeroCollection[0] as GeneralsItemValue:mGlobalModel.selectHero);
    }

    /// <summary>
    /// Triggered through the "OpenHeroDetail" observer, and only acts while the equipment screen is
    /// marked active.
    /// </summary>
    private void OpenHeroDetail(object data)
    {
        if (mGlobalModel.isInEquipment)
            OnClickDetail();
    }
    #endregion
    /// <summary>
    /// Handles the auto-equip reply. A null newItems means failure and only shows the failure text.
    /// Otherwise ownership in mGlobalModel.Items is moved by tid from oldItems (to 0) to newItems
    /// (to the selected hero). The hero's hasPut list is updated, and then the slots, power and
    /// hints are rebuilt.
    /// </summary>
    private void AutoTakeOnSucess(object data)
    {
        AutoPutItemValue value = data as AutoPutItemValue;
        ItemValue[] newValue = value.newItems;
        if (newValue != null)
        {
            for (int i = 0; i < newValue.Length; i++)
            {
                // New items are added to the model's current-hero list before the slots are
                // redrawn below.
                mModel.mCurHeroItem.Add(newValue[i]);
            }
        }
	
        if(newValue== null)
        {         
            TextAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoFaile"),ColorConfig.Green);
        }
        else
        {
            TextAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoSuc"), ColorConfig.Green);
            mSpWeapon.gameObject.SetActive(false);
            mSpArmor.gameObject.SetActive(false);
            mSpHorse.gameObject.SetActive(false);
            mSpShoes.gameObject.SetActive(false);
            // Items are matched by tid, so two copies of the same item_id are told apart here.
            for (int i = 0; i < mGlobalModel.Items.Count; i++)
            {
                if (value.oldItems != null)
                {
                    for (int j = 0; j < value.oldItems.Length; j++)
                    {
                        if (mGlobalModel.Items[i].tid == value.oldItems[j].tid)
                        {
                            mGlobalModel.Items[i].hero_id = 0;
                        }
                    }
                }
                if (newValue != null)
                {
                    for (int k = 0; k < newValue.Length; k++)
                    {
                        if (mGlobalModel.Items[i].tid == newValue[k].tid)
                        {
                            mGlobalModel.Items[i].hero_id = mGlobalModel.selectHero==null? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                                :mGlobalModel.selectHero.hero.hero_id;
                        }
                    }
                }
            }
            //加载hasput中的数据
            if (value.newItems != null)
            {
                for (int j = 0; j < mGlobalModel.HeroValue.Count; j++)
                {
                    if (mGlobalModel.HeroValue[j].hero_id == (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                                : mGlobalModel.selectHero.hero.hero_id))
                    {
                        for (int i = 0; i < newValue.Length; i++)
                        {
                            // New items are appended first and old ones removed after, matching
                            // item_id rather than tid.
                            mGlobalModel.HeroValue[j].hasPut.Add(newValue[i]);
                        }
                        if (value.oldItems != null)
                        {
                            // Walks backwards so RemoveAt does not shift entries that are still to
                            // be checked; the inner break removes an entry at most once.
                            for (int k = mGlobalModel.HeroValue[j].hasPut.Count - 1; k >= 0; k--)
                            {
                                for (int t = 0; t < value.oldItems.Length; t++)
                                {
                                    if (mGlobalModel.HeroValue[j].hasPut[k].item_id == value.oldItems[t].item_id)
                                    {
                                        mGlobalModel.HeroValue[j].hasPut.RemoveAt(k);
                                        break;
                                    }
                                }
                            }
                        }
                        // Only the first HeroValue entry with the selected hero's id is changed.
                        break;
                    }
                }
            }

        }

        // Rebuilds the slots from the updated ownership, then redraws the model's current-hero
        // items once more.
        SelectHeroEquip(mGlobalModel.Items);
        if (mModel.mCurHeroItem.Count > 0)
        {
            for (int i = 0; i < mModel.mCurHeroItem.Count; i++)
            {
                seleteChoose(mModel.mCurHeroItem[i]);
            }
        }

        UpdateZhan();
        RemoveAllItemFlag();//移除所有装备提示
        SetRedFlag();
        //合成提示
        if (mGlobalModel.isCompose)
        {
            UIHomeBuild build = HomeController.GetBuildByName("Smithy");
            if (!SmithyComposeController.CheckComposeTip() && build != null)
            {
                mGlobalModel.isCompose = false;
                CityController.RemoveFlag(build.transform, false);
            }
        }
        mGlobalModel.UpdateGeneralsEquipFlag(mGlobalModel.selectHero);
    }

    #region//一键装备
    /// <summary>
    /// Sends the auto-equip request for the selected hero; the reply arrives through the
    /// "AutoPutOn" observer.
    /// </summary>
    private void OnClickAuto()
    {
        AudioManager.PlaySound("item_load");
        mModel.ResquestAutoPut(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id
                                : mGlobalModel.selectHero.hero.hero_id);
    }
    #endregion
    #region//一键强化

    /// <summary>
    /// Refuses when no slot is shown. Otherwise records the strengthening stat totals before the
    /// upgrade and sends the one-key request; the reply arrives through
    /// OnGeneralsStrengthOnekeyItemUpSucceed.
    /// </summary>
    private void OnClickAutoStrengthen()
    {
        //先判断加载武将装备
        if (!(mSpWeapon.gameObject.activeSelf || mSpArmor.gameObject.activeSelf || mSpHorse.gameObject.activeSelf
            || mSpShoes.gameObject.activeSelf))
        {
            LabelAlert.Show(XmlModel.GetLanguage("generals_qianghuazhuangbeiweikong"));
        }
        else
        {
            // Nine totals are kept, but only indices 0–4 (physical attack, physical defense, magic
            // attack, magic defense, hp) are filled; the rest stay 0.
            mTempAddTypeData = new List<float>();
            for (int i = 0; i < 9; i++)
            {
                mTempAddTypeData.Add(0);
            }
            // Slots are visited in order 1–4 so both before and after totals are summed the same
            // way.
            for (int i = 1; i <= 4; i++)
            {
                for (int k = 0; k < mCurrentHeroValue.Count; k++)
                {
                    if (mCurrentHeroValue[k].place == i)
                    {
                        ItemValue item = mGlobalModel.GetEquipByTID(mCurrentHeroValue[k].tid);
                        XmlEquip xml = XmlModel.Get<XmlEquip>(mCurrentHeroValue[k].item_id);
                        XmlStrengthen xmlStrengthen = XmlModel.Get<XmlStrengthen>(item.item_id);

                        // Each stat adds its per-level value times (intensifyLv − 1): a per-level
                        // 5 at level 4 adds 15, and level 1 adds nothing.
                        mTempAddTypeData[0] += xmlStrengthen.equip_phy_att * (item.intensifyLv - 1);
                        mTempAddTypeData[1] += xmlStrengthen.equip_phy_def * (item.intensifyLv - 1);
                        mTempAddTypeData[2] += xmlStrengthen.equip_magic_att * (item.intensifyLv - 1);
                        mTempAddTypeData[3] += xmlStrengthen.equip_magic_def * (item.intensifyLv - 1);
                        mTempAddTypeData[4] += xmlStrengthen.equip_hp * (item.intensifyLv - 1);
                    }
                }
            }
            mModel.DoOnekeyItemUp(mModel.SelecetedHero.hero_id);
        }
    }

    /// <summary>
    /// Handles the one-key strengthen reply: a null listvo ends with no sound or change. Otherwise
    /// each upgraded item is stored, animated in its slot and its level copied into
    /// mGlobalModel.Items. Then the after totals are computed and compared with the before totals.
    /// </summary>
    private void OnGeneralsStrengthOnekeyItemUpSucceed(object data)
    {
        PresultStrengthenListValue value = data as PresultStrengthenListValue;
        if (value.listvo == null)
            return;

        AudioManager.PlaySound("item_up");
        mTempNextAddTypeData = new List<float>();
        for (int j = 0; j < 9; j++)
        {
            mTempNextAddTypeData.Add(0);
        }
        foreach (ItemValue item in value.listvo)
        {
            // Each returned item goes through UpdateEquip before the same tid's level is copied
            // into Items below.
            mGlobalModel.UpdateEquip(item);
            
            //修正等级
            seleteChoose(item,true);
            for (int i = 0; i < mGlobalModel.Items.Count; i++)
            {
                if (mGlobalModel.Items[i].tid == item.tid)
                {
                    // Only the first Items entry with the same tid takes the new level.
                    mGlobalModel.Items[i].intensifyLv = item.intensifyLv;
                    break;
                }
            }

        
        }
        // Reads levels back through GetEquipByTID, so the after totals use the levels just stored.
        for (int i = 1; i <= 4; i++)
        {
            for (int k = 0; k < mCurrentHeroValue.Count; k++)
            {
                if (mCurrentHeroValue[k].place == i)
                {
                    ItemValue item = mGlobalModel.GetEquipByTID(mCurrentHeroValue[k].tid);
                    XmlEquip xml = XmlModel.Get<XmlEquip>(item.item_id);
                    XmlStrengthen xmlStrengthen = XmlModel.Get<XmlStrengthen>(item.item_id);

                    mTempNextAddTypeData[0] += xmlStrengthen.equip_phy_att * (item.intensifyLv - 1);
                    mTempNextAddTypeData[1] += xmlStrengthen.equip_phy_def * (item.intensifyLv - 1);
                    mTempNextAddTypeData[2] += xmlStrengthen.equip_magic_att * (item.intensifyLv - 1);
                    mTempNextAddTypeData[3] += xmlStrengthen.equip_magic_def * (item.intensifyLv - 1);
                    mTempNextAddTypeData[4] += xmlStrengthen.equip_hp * (item.intensifyLv - 1);
                }
            }
        }
        // Needs mTempAddTypeData from OnClickAutoStrengthen; both lists hold nine values in the
        // same order.
        mGlobalModel.ShowCompareHeroAtrribute(mTempAddTypeData, mTempNextAddTypeData);
        RemoveAllItemFlag();
        SetRedFlag();
        UpdateZhan();
    }
    #endregion
    #region//武将培养
    /// <summary>
    /// Switches the parent GeneralsController to tab index 4.
    /// </summary>
    private void OnClickCulture()
    {
        transform.parent.GetComponent<GeneralsController>().selectIndex = 4;
    }
    #endregion

    #region//新武将培养模块
    /// <summary>
    /// Opens the camp window at tab 2 only when the user level reaches the open_point of that build
    /// entry; otherwise shows the limit text. Opening it clears the training button's hint.
    /// </summary>
    private void OnClickTraning()
    {
        //训练场开启条件
        if (mGlobalModel.User.level < XmlModel.Get<XmlBuild>(10000031).open_point)
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_limitGo"));
        }
        else
        {
            Window.Show("Camp", 2);
            CityController.RemoveFlag(mBtnTraning.transform, false);
        }
    }
    /// <summary>
    /// Only the "clickHead" event acts. It selects the clicked hero through mModel.UpdateSelected
    /// and redraws body, quality, attributes, power and hints like UpdateSelecteData.
    /// SelectHeroEquip still filters by mGlobalModel.selectHero, not by clickHero itself.
    /// </summary>
    private void OnClickHead(string type, object data)
    {       
        if (type == "clickHead")
        {
            AudioManager.PlaySound("switch_interface");
            GeneralsItemValue clickHero = (GeneralsItemValue)data;
            mModel.UpdateSelected(clickHero);
            XmlHero xml = XmlModel.Get<XmlHero>(clickHero.hero.hero_id);
            mHeroBody.Data = clickHero;
            mLblQulityName.text = XmlHero.QUALITY[clickHero.hero.quality_id];
            SelectHeroEquip(mGlobalModel.Items);

            int[] mCurAddTalent = mModel.GetCurHeroCultureData(clickHero);        
            mLblCommand.text = (SLGMath.Total(xml.commander, clickHero.hero.quality_id,
                0, clickHero.hero.star, clickHero.hero.new_star) + mCurAddTalent[0]).ToString();
            mLblPower.text = (SLGMath.Total(xml.strength, clickHero.hero.quality_id,
                0, clickHero.hero.star, clickHero.hero.new_star) + mCurAddTalent[1]).ToString();
            mLblCounsel.text = (SLGMath.Total(xml.intelligence, clickHero.hero.quality_id,
                0, clickHero.hero.star, clickHero.hero.new_star) + mCurAddTalent[2]).ToString();
            mLblSub.text = xml.arms;

            //战力
            string[] talentList = clickHero.hero.talent_id_arr.Split('_');
            XmlSkill xmlSkill = XmlModel.Get<XmlSkill>(clickHero.hero.skill_id);
            //特殊作用
            int specialTalentNum = mGlobalModel.SpecailTalentNum(clickHero);
            float[] attribute = GeneralsRunesController.HeroRunesAttributeAdd(clickHero.hero.hero_id);
            // Same power inputs as UpdateSelecteData; an empty talent_id_arr counts as 0 talents.
            mLblZhan.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(clickHero.hero),
                xml.att_typeid, xmlSkill.quality_lv, clickHero.hero.skill_lv, string.Empty == (clickHero.hero.talent_id_arr) ? 0
                : talentList.Length, specialTalentNum, attribute[9]).ToString();
            //新手期红点提示
            SetFlag(clickHero);
            RemoveAllItemFlag();
            SetRedFlag();
        }
      
    }


    /// <summary>
    /// Marks the training button when the hero's quality_id is below 5, its level reaches the
    /// progression need_lv, and each of copper, silver and gold medals meets its requirement;
    /// otherwise clears the mark. Requires mCampModel.MedalData to be loaded.
    /// </summary>
    private void SetFlag(GeneralsItemValue selectHero)
    {
        //新手期红点提示
        if (selectHero != null)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(selectHero.hero.hero_id);
            XmlProgressive xmlProgressive = XmlModel.Get<XmlProgressive>(selectHero.hero.quality_id);
            string[] strs = mGlobalModel.GetNeedLimitData(xmlHero, xmlProgressive);
            // Each requirement is the number after the first '_' of its entry; for an entry such
            // as "a_30" the medal count must be at least 30.
            if (selectHero.hero.quality_id < 5 && selectHero.hero.level >= xmlProgressive.need_lv &&
                mCampModel.MedalData.copper_medal >= int.Parse(strs[0].Split('_')[1]) &&
                      mCampModel.MedalData.sliver_medal >= int.Parse(strs[1].Split('_')[1]) &&
                      mCampModel.MedalData.gold_medal >= int.Parse(strs[2].Split('_')[1]))
            {
                CityController.AddFlag(mBtnTraning.transform, 0, 0, "flag");
            }
            else
            {
                CityController.RemoveFlag(mBtnTraning.transform, false);
            }
        }
    }
    #endregion
    /// <summary>
    /// Hands every hero in the head list back to DataProvider.UpdateItem so each head renderer
    /// redraws, e.g. to refresh its red dot.
    /// </summary>
    public void ResetRedPoint()
    {
        foreach (GeneralsItemValue item in mListContent.DataProvider)
        {
            mListContent.DataProvider.UpdateItem(item);
        }
    }
}
