/*
 * Drives the camp advancement screen: it lists heroes below quality 5, shows the selected hero's
 * current and next-quality stats with medal costs, and sends the advance request. Start wires the
 * widgets and asks CampModel for medals. The GetMedals reply stores the counts, rebuilds the list
 * through UpdateData and draws the first hero with heroShow. Clicking a head moves the selection
 * through UpdateSelected and redraws. ClickAdanced checks level and medal costs before requesting;
 * the CampUpLevel reply runs UpdateViewInfo, which raises the hero's quality in GlobalModel,
 * appends new talents, refreshes the list entry and plays the effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampAdvancedContoller : Script
{
    private GlobalModel mGlobalModel;
    private CampModel mModel;
    private GeneralsModel mGeneralsModel;

    private UIButton mBtnAdvanced;
    private UILabel mLblAdvanced;
    private UIListScrollView mScrollView;
    private UIListContent mListContent;

    /// <summary>
    /// Hero shown on the right; UpdateData sets it to the first list entry and UpdateSelected
    /// replaces it on a head click. It is null until a list with at least one hero arrives.
    /// </summary>
    private GeneralsItemValue mCurHeroData;
    /// <summary>
    /// Ordered list given to mListContent: heroes that can advance now come before those that
    /// cannot.
    /// </summary>
    private ListCollection mListData;

    private UILabel mLblHeroLevel;
    private UILabel mLblMat1;
    private UILabel mLblMat2;
    private UILabel mLblMat3;

    private UILabel mLblCommand;
    private UILabel mLblForce;
    private UILabel mLblIntelligence;

    /// <summary>
    /// Nine bars filled by heroShow from the ten stat values; the first bar shows stat 0 or stat 2
    /// depending on the hero's arms_id.
    /// </summary>
    private CampProgressBarComponent mComponent1;
    private CampProgressBarComponent mComponent2;
    private CampProgressBarComponent mComponent3;
    private CampProgressBarComponent mComponent4;
    private CampProgressBarComponent mComponent5;
    private CampProgressBarComponent mComponent6;
    private CampProgressBarComponent mComponent7;
    private CampProgressBarComponent mComponent8;
    private CampProgressBarComponent mComponent9;

    /// <summary>
    /// Medal counts from the last GetMedals or CampUpLevel reply; every affordability check reads
    /// copper_medal, sliver_medal and gold_medal from it.
    /// </summary>
    private MedalValue mValue;

    private UILabel mLblUpLimit;
    private UILabel mLblNull;
    private UIAnimation mSprEffect;
    /// <summary>
    /// Set by UpdateViewInfo so the next heroShow plays the number pop on the three attribute
    /// labels, then cleared there.
    /// </summary>
    private bool isTranningSuc = false;

    private UISprite mSpLeft;
    private UISprite mSpRight;
    /// <summary>
    /// Scroll offsets bounding the arrow logic in DragScrollView: leftNum is fixed in Start,
    /// rightNum is derived from the content width on each stop.
    /// </summary>
    private float leftNum;
    private float rightNum;

    /// <summary>
    /// Animation sprite prefixes indexed by quality_id minus one; UpdateViewInfo picks the one for
    /// the quality just reached.
    /// </summary>
    public static string[] QulityStr = { "d_", "c_", "b_", "a_", "s_", "ss_" };
    private UILabel mLblQualityNow;
    private UILabel mLblQualityNext;
    private UIHeroBodyItemRenderer mBody;
    /// <summary>
    /// Stat lists of the shown hero at its current and next quality, saved by heroShow so
    /// UpdateViewInfo can pass the pre-advance pair to ShowCompareHeroAtrribute.
    /// </summary>
    private List<float> mTempAddTypeData;
    private List<float> mTempNextAddTypeData;

    protected override void Start()
	{
        base.Start();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Marks the camp as open; OnDestroy clears it.
        mGlobalModel.isInCamp = true;
        mModel = ModelManager.GetModel<CampModel>();
        // GetMedals replies carry the medal counts the list and cost labels need; CampUpLevel
        // replies follow a successful advance.
        mModel.AddObserver("GetMedals", GetMedalCallBack);
        mModel.AddObserver("CampUpLevel", UpdateViewInfo);
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();

        mBtnAdvanced = UnityHelper.GetButton(transform, "Up");
        EventDelegate.Add(mBtnAdvanced.onClick, ClickAdanced);
        mLblAdvanced = UnityHelper.GetLabel(mBtnAdvanced, "Label");
        mLblAdvanced.text = XmlModel.GetLanguage("city_jin");

		mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "heroDesc/left/Body");
        mLblQualityNow = UnityHelper.GetLabel(transform, "heroDesc/left/NowQuality");
        mLblQualityNext = UnityHelper.GetLabel(transform, "heroDesc/left/NextQuality");
        mLblHeroLevel = UnityHelper.GetLabel(transform, "heroDesc/left/heroLevel");
        mLblMat1 = UnityHelper.GetLabel(transform, "heroDesc/left/cailiao1");
        // Each medal label opens an item description popup; see ClickShowMat1.
        UIEventListener.Get(mLblMat1.gameObject).onClick = ClickShowMat1;
        mLblMat2 = UnityHelper.GetLabel(transform, "heroDesc/left/cailiao2");
        UIEventListener.Get(mLblMat2.gameObject).onClick = ClickShowMat2;
        mLblMat3 = UnityHelper.GetLabel(transform, "heroDesc/left/cailiao3");
        UIEventListener.Get(mLblMat3.gameObject).onClick = ClickShowMat3;

        mLblCommand = UnityHelper.GetLabel(transform, "heroDesc/right/command");
        mLblForce = UnityHelper.GetLabel(transform, "heroDesc/right/strence");
        mLblIntelligence = UnityHelper.GetLabel(transform, "heroDesc/right/intellect");

        mLblUpLimit = UnityHelper.GetLabel(transform, "heroDesc/left/title");
        mLblUpLimit.text = XmlModel.GetLanguage("camp_upLimit");
        mLblNull = UnityHelper.GetLabel(transform, "null");
        mLblNull.text = XmlModel.GetLanguage("camp_null");

        mComponent1 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/1");
        mComponent2 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/2");
        mComponent3 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/3");
        mComponent4 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/4");
        mComponent5 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/5");

        mComponent6 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/6");
        mComponent7 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/7");
        mComponent8 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/8");
        mComponent9 = UnityHelper.Get<CampProgressBarComponent>(transform, "heroDesc/right/9");

        mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
        // The list starts at its left edge, so only the right arrow can apply until DragScrollView
        // runs.
        mSpLeft.gameObject.SetActive(false);

        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.eventHandler = OnClickHead;
        leftNum = -365;

        mSprEffect = UnityHelper.GetObject(transform, "HeadPanel/ScrollView/Effect").GetComponent<UIAnimation>();
        mSprEffect.gameObject.SetActive(false);
        // Default effect offset; OnClickHead applies the same offset to a clicked head's position.
        mSprEffect.transform.localPosition = new Vector3(27, 37, 0);

        // Holds empty counts until the GetMedals reply replaces them.
        mValue = new MedalValue();
        mListData = new ListCollection();

		// Requested last, after every widget is found, because GetMedalCallBack writes to them.
		mModel.GetMedal ();

        RemoveFlag();
	}

    void OnDestroy()
    {
        // The guards cover the case where Start never ran and the models were never fetched.
        if (mModel != null)
        {
            mModel.RemoveObserver("CampUpLevel", UpdateViewInfo);
            mModel.RemoveObserver("GetMedals", GetMedalCallBack);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.isInCamp = false;
        }
    }

    /// <summary>
    /// Removes the flag on the Camp building and resets isHeroUp; nothing happens when
    /// HomeController has no Camp build.
    /// </summary>
    void RemoveFlag() {
        UIHomeBuild build = HomeController.GetBuildByName("Camp");
        if (null != build)
        {
            CityController.RemoveFlag(build.transform);

            mGlobalModel.isHeroUp = false;
        }
    }

    /// <summary>
    /// Shows or hides the edge arrows after scrolling stops. With leftNum -365 and a content width
    /// of 1000, rightNum is -(1000 - 365) = -635. A position strictly between -635 and -365 shows
    /// both arrows, -635 or less shows only the left one, and -365 or more only the right one.
    /// </summary>
    private void DragScrollView()
    {
        rightNum = -(mScrollView.bounds.size.x + leftNum);
        if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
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
    /// Handles the CampUpLevel reply after a successful advance; data is the new MedalValue, also
    /// written back into CampModel.
    /// </summary>
    private void UpdateViewInfo(object data)
    {
        // Runs before heroShow below, so the comparison still uses the stat lists saved for the
        // pre-advance quality.
        mGlobalModel.ShowCompareHeroAtrribute(mTempAddTypeData, mTempNextAddTypeData);
        // Makes the heroShow call below animate the attribute labels.
        isTranningSuc = true;

        mModel.MedalData = data as MedalValue;
        mValue = data as MedalValue;

        // Finds the advanced hero by mModel.mHeroId and edits its HeroValue inside
        // GlobalModel.Heros in place, so other readers of that list see the new quality.
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].hero_id == mModel.mHeroId)
            {
                GeneralsItemValue value = new GeneralsItemValue();
                // Quality rises by exactly one per advance, matching the next-quality preview
                // built in heroShow.
                mGlobalModel.Heros[i].quality_id += 1;
                // New talent ids are appended to talent_id_arr joined by underscores: from an
                // empty string, new talents 7 and 9 give 7_9; from an existing 3 they give 3_7_9.
                if (mModel.newTalent != null && mModel.newTalent.Count > 0)
                {
                    if (mGlobalModel.Heros[i].talent_id_arr == string.Empty)
                    {
                        mGlobalModel.Heros[i].talent_id_arr += mModel.newTalent[0];
                    }
                    else
                    {
                        mGlobalModel.Heros[i].talent_id_arr += "_" + mModel.newTalent[0];
                    }
                    
                    if (mModel.newTalent.Count > 1)
                    {
                        for (int n = 1; n < mModel.newTalent.Count; n++)
                        {
                            mGlobalModel.Heros[i].talent_id_arr += "_" + mModel.newTalent[n];
                        }
                    }
                   
                }

                value.hero = mGlobalModel.Heros[i];

                heroShow(value);

                mCurHeroData = value;
                mListData.UpdateItem(mCurHeroData);
            }
        }

        // Recomputes isHong for the advanced hero against its new quality's costs; the list is not
        // re-sorted here, so the entry keeps its position.
        for (int j = 0; j < mListData.Count; j++)
        {
            if ((mListData[j] as GeneralsItemValue).hero.hero_id == mModel.mHeroId)
            {
                XmlHero tempXmlHero = XmlModel.Get<XmlHero>((mListData[j] as GeneralsItemValue).hero.hero_id);
                XmlProgressive tempXmlPro = XmlModel.Get<XmlProgressive>((mListData[j] as GeneralsItemValue).hero.quality_id);
                string[] heroLimitStr = GetNeedLimitData(tempXmlHero, tempXmlPro);
                (mListData[j] as GeneralsItemValue).isHong = (mCurHeroData.hero.level >= tempXmlPro.need_lv
                && mValue.copper_medal >= int.Parse(heroLimitStr[0].Split('_')[1])
                && mValue.sliver_medal >= int.Parse(heroLimitStr[1].Split('_')[1])
                && mValue.gold_medal >= int.Parse(heroLimitStr[2].Split('_')[1]));

                mListData.UpdateItem(mListData[j] as GeneralsItemValue);
                break;
            }
        }
        // Syncs the GeneralsModel selection with the hero just advanced.
        for (int m = 0; m < mGlobalModel.mHeroCollection.Count; m++)
        {
            if ((mGlobalModel.mHeroCollection[m] as GeneralsItemValue).hero.hero_id == mCurHeroData.hero.hero_id)
            {
                mGeneralsModel.UpdateSelected((mGlobalModel.mHeroCollection[m] as GeneralsItemValue));
                break;
            }
        }

        mSprEffect.gameObject.SetActive(true);
        // quality_id already holds the new value, so a hero now at quality 3 uses QulityStr[2].
        mSprEffect.prefix = QulityStr[mCurHeroData.hero.quality_id - 1];
        mSprEffect.RebuildSpriteList();
        mSprEffect.Play();
        // The timer callback hides the effect again.
        UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 1, 1);
        TalentShowPopup.Show();

        AudioManager.PlaySound("hero_up");

        mGlobalModel.CheckHeroAdvanced();
        mGlobalModel.CheckGeneralsCultureFlag();
    }

    /// <summary>
    /// Timer callback from UpdateViewInfo: hides the effect, or unregisters itself when the effect
    /// or its object is gone.
    /// </summary>
    private void UpdateEffect()
    {
        if (mSprEffect == null || mSprEffect.gameObject == null)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
            return;
        }
        mSprEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// mValue is set before UpdateData because the ready-first ordering and isHong both compare
    /// against these counts; the first hero of the rebuilt list is then drawn.
    /// </summary>
    private void GetMedalCallBack(object data)
    {
        mValue = data as MedalValue;
        UpdateData(mGlobalModel.Heros);
        heroShow(mCurHeroData);
    }

    /// <summary>
    /// Rebuilds mListData from the given heroes and selects its first entry.
    /// </summary>
    private void UpdateData(List<HeroValue> heros)
    {
        ListCollection coll = new ListCollection();
        List<GeneralsItemValue> notReadyList = new List<GeneralsItemValue>();
        mListData.Clear();
        for (int i = 0; i < heros.Count; i++)
        {
            // Only heroes with status above 0 and quality below 5 are listed; ClickAdanced refuses
            // quality 5 and above.
            if (heros[i].status > 0 && heros[i].quality_id < 5)
            {
                GeneralsItemValue value = new GeneralsItemValue();
                value.hero = heros[i];
                value.isSelected = false;
                value.isDrag = false;
                coll.Add(value);
            }
        }
        // Sorted once, then split into ready and not-ready groups; each group keeps this sorted
        // order.
        coll.Sort(HeroComparer.Instance); 
        for (int i = 0; i < coll.Count; i++)
        {
            XmlHero tempXmlHero = XmlModel.Get<XmlHero>((coll[i] as GeneralsItemValue).hero.hero_id);
            XmlProgressive tempXmlPro = XmlModel.Get<XmlProgressive>((coll[i] as GeneralsItemValue).hero.quality_id);
            string[] heroLimitStr = GetNeedLimitData(tempXmlHero, tempXmlPro);
            // A hero is ready when its level reaches need_lv and each of the three medal counts
            // reaches the second underscore-separated field of the matching cost entry.
            if ((coll[i] as GeneralsItemValue).hero.level >= tempXmlPro.need_lv
                && mValue.copper_medal >= int.Parse(heroLimitStr[0].Split('_')[1])
                && mValue.sliver_medal >= int.Parse(heroLimitStr[1].Split('_')[1])
                && mValue.gold_medal >= int.Parse(heroLimitStr[2].Split('_')[1]))
            {
                (coll[i] as GeneralsItemValue).isHong = true;
                mListData.Add(coll[i] as GeneralsItemValue);
            }
            else
            {
                (coll[i] as GeneralsItemValue).isHong = false;
                notReadyList.Add(coll[i] as GeneralsItemValue);
            }
        }

        // Not-ready heroes go after all ready ones.
        for (int i = 0; i < notReadyList.Count; i++)
        {
            mListData.Add(notReadyList[i]);
        }
        // With an empty list mCurHeroData keeps its previous value, null on the first load, and
        // heroShow then shows the empty-state label.
        if (mListData != null && mListData.Count > 0)
        {
            (mListData[0] as GeneralsItemValue).isSelected = true;
            mCurHeroData = mListData[0] as GeneralsItemValue;
        }
        mListContent.DataProvider = mListData;

        // The right arrow starts visible when the data count is at least the content's
        // childrenCount.
        mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
    }

    /// <summary>
    /// Callback given to ItemDescPopup; its ShowGetWay event opens the material source popup.
    /// </summary>
    private void Handler(string type, object data) {
        if (type == "ShowGetWay") {
            CampAdvancedGotoGetMaterailPopup.Show();
        }
    }

    /// <summary>
    /// The three medal labels open item descriptions for ids 13, 14 and 15, sharing Handler and the
    /// value 6.
    /// </summary>
    private void ClickShowMat1(GameObject go)
    {
        ItemDescPopup.Show(13, Handler, 6);
    }
    private void ClickShowMat2(GameObject go)
    { 
        ItemDescPopup.Show(14, Handler, 6);
    }
    private void ClickShowMat3(GameObject go)
    { 
        ItemDescPopup.Show(15, Handler, 6); 
    }

    /// <summary>
    /// Draws one hero's current stats with the gain from the next quality, its level and medal
    /// costs, quality names and the advance flag. A null value or a hero_id of 0 or less only
    /// removes the flag before the visibility toggles at the end.
    /// </summary>
    private void heroShow(GeneralsItemValue value)
    {
        if (value != null && value.hero.hero_id > 0)
        {
            XmlHero tempXmlHero = XmlModel.Get<XmlHero>(value.hero.hero_id);
            XmlProgressive tempXmlPro = XmlModel.Get<XmlProgressive>(value.hero.quality_id);
            // The clone gets quality_id plus one so GetAllDataTypeNum can price the next quality
            // without touching the real hero.
            HeroValue tempHero = value.hero.Clone();
            tempHero.quality_id += 1;

            List<float> heroAllDataTypeNum = mGlobalModel.GetAllDataTypeNum(value.hero);
            List<float> heroNextAllDataTypeNum = mGlobalModel.GetAllDataTypeNum(tempHero);
            mTempAddTypeData = heroAllDataTypeNum;
            mTempNextAddTypeData = heroNextAllDataTypeNum;
            // Each numNStr reads current+gain, both floored, with the gain in green NGUI color
            // tags; 120.7 now and 150.2 next give 120[00ff55]+29[-].
            float num1 = heroNextAllDataTypeNum[0] - heroAllDataTypeNum[0];
            string num1Str = Mathf.FloorToInt(heroAllDataTypeNum[0]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num1).ToString() + "[-]";
            float num2 = heroNextAllDataTypeNum[1] - heroAllDataTypeNum[1];
            string num2Str = Mathf.FloorToInt(heroAllDataTypeNum[1]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num2).ToString() + "[-]";
            float num3 = heroNextAllDataTypeNum[2] - heroAllDataTypeNum[2];
            string num3Str = Mathf.FloorToInt(heroAllDataTypeNum[2]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num3).ToString() + "[-]";
            float num4 = heroNextAllDataTypeNum[3] - heroAllDataTypeNum[3];
            string num4Str = Mathf.FloorToInt(heroAllDataTypeNum[3]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num4).ToString() + "[-]";
            float num5 = heroNextAllDataTypeNum[4] - heroAllDataTypeNum[4];
            string num5Str = Mathf.FloorToInt(heroAllDataTypeNum[4]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num5).ToString() + "[-]";
            float num6 = heroNextAllDataTypeNum[5] - heroAllDataTypeNum[5];
            string num6Str = Mathf.FloorToInt(heroAllDataTypeNum[5]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num6).ToString() + "[-]";
            float num7 = heroNextAllDataTypeNum[6] - heroAllDataTypeNum[6];
            string num7Str = Mathf.FloorToInt(heroAllDataTypeNum[6]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num7).ToString() + "[-]";
            float num8 = heroNextAllDataTypeNum[7] - heroAllDataTypeNum[7];
            string num8Str = Mathf.FloorToInt(heroAllDataTypeNum[7]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num8).ToString() + "[-]";
            float num9 = heroNextAllDataTypeNum[8] - heroAllDataTypeNum[8];
            string num9Str = Mathf.FloorToInt(heroAllDataTypeNum[8]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num9).ToString() + "[-]";

            // A tenth stat is appended to both lists: quality_id times the integer in the third
            // comma-separated field of that language entry, so a field of 100 at quality 2 gives
            // 200 now and 300 next.
            int qualityAddition = int.Parse(XmlModel.GetLanguage("bigmap_expedition_config").Split(',')[2]);
            heroAllDataTypeNum.Add(value.hero.quality_id * qualityAddition);
            heroNextAllDataTypeNum.Add(tempHero.quality_id * qualityAddition);
            float num10 = heroNextAllDataTypeNum[9] - heroAllDataTypeNum[9];
            string num10Str = Mathf.FloorToInt(heroAllDataTypeNum[9]).ToString() + "[00ff55]+" + Mathf.FloorToInt(num10).ToString() + "[-]";

            // Command, force and intelligence show SLGMath.Total followed by SLGMath.SubTotal
            // after a plus sign, for the hero's current quality and stars.
            mLblCommand.text = SLGMath.Total(tempXmlHero.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[00ff00]+" + SLGMath.SubTotal(tempXmlHero.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[-]";
            mLblForce.text = SLGMath.Total(tempXmlHero.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[00ff00]+" + SLGMath.SubTotal(tempXmlHero.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[-]";
            mLblIntelligence.text = SLGMath.Total(tempXmlHero.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[00ff00]+" + SLGMath.SubTotal(tempXmlHero.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + "[-]";

            // Only the redraw right after an advance animates; the flag is consumed here.
            if (isTranningSuc)
            {
                NumAnimation(mLblCommand);
                NumAnimation(mLblForce);
                NumAnimation(mLblIntelligence);
                isTranningSuc = false;
            }

            // The level turns red while below the quality's need_lv.
            mLblHeroLevel.text = "LV  " + (value.hero.level >= tempXmlPro.need_lv ? "[ffffff]" : "[ff0000]") 
                + value.hero.level + "[-]/[fef76f]" + tempXmlPro.need_lv + "[-]";

            // Each medal label shows owned / required, the required count being the second
            // underscore-separated field of the cost entry.
            string[] heroLimit = GetNeedLimitData(tempXmlHero, tempXmlPro);
            mLblMat1.text = mValue.copper_medal.ToString();
            mLblMat1.text += " /[fef76f]" + heroLimit[0].Split('_')[1] + "[-]";
            mLblMat2.text = mValue.sliver_medal.ToString();
            mLblMat2.text += " /[fef76f]" + heroLimit[1].Split('_')[1] + "[-]";
            mLblMat3.text = mValue.gold_medal.ToString();
            mLblMat3.text += " /[fef76f]" + heroLimit[2].Split('_')[1] + "[-]";

            // At quality 5 the level line is replaced by the camp_high text.
            if (value.hero.quality_id == 5)
            {
                mLblHeroLevel.text = "[ff0000]" + XmlModel.GetLanguage("camp_high") + "[-]";
            }

            mBody.Data = value;
            mLblQualityNow.text = XmlHero.QUALITY[value.hero.quality_id];
            // The next quality's name is read at quality_id + 1.
            mLblQualityNext.text = XmlHero.QUALITY[value.hero.quality_id + 1];

            // Reads mCurHeroData rather than value; on head clicks and medal replies the caller
            // has already made them the same hero.
            if (mCurHeroData.hero.level >= tempXmlPro.need_lv
                && mValue.copper_medal >= int.Parse(heroLimit[0].Split('_')[1])
                && mValue.sliver_medal >= int.Parse(heroLimit[1].Split('_')[1])
                && mValue.gold_medal >= int.Parse(heroLimit[2].Split('_')[1]))
            {
                CheckAddFlag();
            }
            else
            {
                RemoveCurFlag();
            }

            // Heroes with arms_id below 94 show stat 0 labelled camp_att in the first bar; all
            // others show stat 2 labelled camp_hit.
            if (tempXmlHero.arms_id < 94)
            {
                mComponent1.SetData(heroAllDataTypeNum[0], 180000, heroNextAllDataTypeNum[0], 180000, XmlModel.GetLanguage("camp_att"), num1Str, mBtnAdvanced.isEnabled);
            }
            else
            {
                mComponent1.SetData(heroAllDataTypeNum[2], 180000, heroNextAllDataTypeNum[2], 180000, XmlModel.GetLanguage("camp_hit"), num3Str, mBtnAdvanced.isEnabled);
            }
            // The remaining bars show stats 1 and 3 to 9, each with a fixed maximum and the
            // button's isEnabled state passed to SetData.
            mComponent2.SetData(heroAllDataTypeNum[1], 180000, heroNextAllDataTypeNum[1], 180000, XmlModel.GetLanguage("camp_cat"), num2Str, mBtnAdvanced.isEnabled);
            mComponent3.SetData(heroAllDataTypeNum[3], 180000, heroNextAllDataTypeNum[3], 180000, XmlModel.GetLanguage("camp_yu"), num4Str, mBtnAdvanced.isEnabled);
            mComponent4.SetData(heroAllDataTypeNum[4], 600000, heroNextAllDataTypeNum[4], 600000, XmlModel.GetLanguage("camp_bing"), num5Str, mBtnAdvanced.isEnabled);
            mComponent5.SetData(heroAllDataTypeNum[5], 5000, heroNextAllDataTypeNum[5], 5000, XmlModel.GetLanguage("camp_mingzhong"), num6Str, mBtnAdvanced.isEnabled);
            mComponent6.SetData(heroAllDataTypeNum[6], 5000, heroNextAllDataTypeNum[6], 5000, XmlModel.GetLanguage("camp_shan"), num7Str, mBtnAdvanced.isEnabled);
            mComponent7.SetData(heroAllDataTypeNum[7], 5000, heroNextAllDataTypeNum[7], 5000, XmlModel.GetLanguage("camp_bao"), num8Str, mBtnAdvanced.isEnabled);
            mComponent8.SetData(heroAllDataTypeNum[8], 5000, heroNextAllDataTypeNum[8], 5000, XmlModel.GetLanguage("camp_fang"), num9Str, mBtnAdvanced.isEnabled);
            mComponent9.SetData(heroAllDataTypeNum[9], 15000, heroNextAllDataTypeNum[9], 15000, XmlModel.GetLanguage("camp_daibing"), num10Str, mBtnAdvanced.isEnabled);
        }
        else
        {
            RemoveCurFlag();
        }

        mBody.gameObject.SetActive(value != null);
        mLblUpLimit.gameObject.SetActive(value != null);
        mLblNull.gameObject.SetActive(value == null);
    }

    /// <summary>
    /// Picks the cost string for the hero's star from the progression row and splits it on '|';
    /// callers read entries 0, 1 and 2 as copper, silver and gold costs. Stars 1 to 3 share
    /// need_resource_s3, and any star outside 1 to 7 returns the initial three-slot array with null
    /// entries.
    /// </summary>
    private string[] GetNeedLimitData(XmlHero xml, XmlProgressive xmlPro)
    {
        string[] mat = new string[3];
        switch (xml.star)
        {
            case 1:
            case 2:
            case 3:
                mat = xmlPro.need_resource_s3.Split('|');
                break;
            case 4:
                mat = xmlPro.need_resource_s4.Split('|');
                break;
            case 5:
                mat = xmlPro.need_resource_s5.Split('|');
                break;
            case 6:
                mat = xmlPro.need_resource_s6.Split('|');
                break;
            case 7:
                mat = xmlPro.need_resource_s7.Split('|');
                break;
            default:
                break;
        }
        return mat;
    }

    /// <summary>
    /// Pops a label: it jumps to scale 2, eases in to 0.8 over 0.3 s, then a one-shot onFinished
    /// handler eases it out to 1 over 0.1 s.
    /// </summary>
    private void NumAnimation(UILabel label)
    {
        label.transform.localScale = new Vector3(2, 2, 0.8f);
        TweenScale tween = TweenScale.Begin(label.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tween.method = UITweener.Method.EaseIn;

        EventDelegate.Add(tween.onFinished, () =>
        {
            tween = TweenScale.Begin(label.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
    }

    /// <summary>
    /// Checks run in order: no hero does nothing, quality 5 or more shows alert 2_9, a level below
    /// need_lv shows alert 2_23, any short medal opens the material popup, and only then is the
    /// advance requested.
    /// </summary>
    private void ClickAdanced()
    {
        if (mCurHeroData == null)
        {
            return;
        }
        if (mCurHeroData.hero.quality_id < 5)
        {
            XmlHero tempXmlHero = XmlModel.Get<XmlHero>(mCurHeroData.hero.hero_id);
            XmlProgressive tempXmlPro = XmlModel.Get<XmlProgressive>(mCurHeroData.hero.quality_id);
            string[] heroLimit = GetNeedLimitData(tempXmlHero, tempXmlPro);
            if (mCurHeroData.hero.level < tempXmlPro.need_lv)
            {
                LabelAlert.Show(XmlModel.GetLanguage("2_23"), null, 1.5f);
            }
            else if (mValue.copper_medal < int.Parse(heroLimit[0].Split('_')[1])
                || mValue.sliver_medal < int.Parse(heroLimit[1].Split('_')[1])
                || mValue.gold_medal < int.Parse(heroLimit[2].Split('_')[1]))
            {
                CampAdvancedGotoGetMaterailPopup.Show();
            }
            else
            {
                mModel.requestAdvaceHero(mCurHeroData.hero.hero_id);   
            }
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("2_9"), null, 1.5f);
        }
    }
    
    /// <summary>
    /// List renderer events: clickHead selects and redraws the hero; clickHeadPos carries the
    /// head's local position and moves the effect there with the same offset used in Start.
    /// </summary>
    private void OnClickHead(string type, object data)
    {
        if (type == "clickHead")
        {
            UpdateSelected((GeneralsItemValue)data);
            heroShow((GeneralsItemValue)data);
        }
        if (type == "clickHeadPos")
        {
            Vector3 isPos = (Vector3)data;
            mSprEffect.transform.localPosition = new Vector3(isPos.x + 27, isPos.y + 37, 0);
        }
    }

    /// <summary>
    /// Moves the isSelected mark to value and refreshes the affected list items; selecting the
    /// current hero again changes nothing.
    /// </summary>
    public void UpdateSelected(GeneralsItemValue value)
    {
        if (mCurHeroData != value)
        {
            if (mCurHeroData != null)
            {
                mCurHeroData.isSelected = false;
                mListData.UpdateItem(mCurHeroData);
            }
            // Also clears the mark on the list entry with the current hero's id, since
            // UpdateViewInfo can put a new GeneralsItemValue object for the same hero into
            // mCurHeroData.
            for (int i = 0; i < mListData.Count; i++)
            {
                if ((mListData[i] as GeneralsItemValue).hero.hero_id == mCurHeroData.hero.hero_id)
                {
                    (mListData[i] as GeneralsItemValue).isSelected = false;
                    mListData.UpdateItem(mListData[i]);
                    break;
                }
            }
            mCurHeroData = value;
            mCurHeroData.isSelected = true;
            mListData.UpdateItem(mCurHeroData);
        }
    }

    /// <summary>
    /// Removing first keeps a single flag on the advance button.
    /// </summary>
    private void CheckAddFlag() {
        RemoveCurFlag();
        CityController.AddFlag(mBtnAdvanced.transform, 63, 30, "flag");
    }

    private void RemoveCurFlag() {
        CityController.RemoveFlag(mBtnAdvanced.transform);
    }
}
