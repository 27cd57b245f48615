/*
 * Drives the hero culture screen: a scrolling list of hero heads, a 20-slot grid of applied
 * culture items in four groups of five, four group-clear buttons, and the hero's three base stats
 * with the bonus those items add. Start wires the widgets, subscribes to three GeneralsModel
 * notifications, then renders from the medicament array cached in GlobalModel. Item-use and reset
 * notifications, and the hero popup's return callback, all end in re-rendering for the selected
 * hero, or the first hero in the collection when none is selected. SetItemData rebuilds the slot
 * grid and button states, and SetLabelData then sums bonuses from that grid, so the two must run
 * in that order. OnDestroy removes the same three subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using ProtoBuf;

/// <summary>
/// Name:GeneralsController
/// Desc:页面中心
/// </summary>
public class GeneralsCultureController : Script
{
    #region 属性
    /// <summary>
    /// Source of the observed notifications, and holder of the current culture item
    /// (mCurUseCulture), the current hero item and the open-slot limit maxNum.
    /// </summary>
    GeneralsModel mModel = null;
    /// <summary>
    /// Holds the hero list, the selected hero and the cached medicament array that the screen
    /// renders from.
    /// </summary>
    GlobalModel mGlobalModel = null;
    UIListContent mListContent;
    UIListLayout mItemListContent;
    UIButton mBtnShow;
    UIButton mBtnAlchemy;
    UIButton mBtnShop;
    UILabel mLblCommander;
    UILabel mLblStrength;
    UILabel mLblIntelligence;
    UILabel mLblCommanderNum;
    UILabel mLblStrengthNum;
    UILabel mLblIntelligenceNum;
    UILabel mLblCommanderUp;
    UILabel mLblStrengthUp;
    UILabel mLblIntelligenceUp;
    GameObject mLabelPanel;

    protected UIGrid mGrid;
    /// <summary>
    /// Taken from the buttons grid in child order; RefreshButtons and SetItemData treat indices 0
    /// to 3 as the C, B, A and S group buttons.
    /// </summary>
    UIButton[] mButtons;

    /// <summary>
    /// Flat copy of the latest medicament array, one entry per hero with that hero's filled slots;
    /// OpenViewCallBack replaces it only when a callback carries a new array.
    /// </summary>
    List<HeroMedicamentValue> heroMedicamentValue;
    /// <summary>
    /// True while the next SetLabelData call should skip the bonus animation: at first render and
    /// after a hero switch. SetLabelData clears it, so later use or reset refreshes animate.
    /// </summary>
    bool isFirst = true;

    #endregion
    #region Mono functions

    protected override void Start()
    {
        base.Start();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<GeneralsModel>();
        // Both item callbacks re-render through OpenViewCallBack; the third only opens the hero
        // popup.
        mModel.AddObserver("TurnOnMedicamentCallBack", UseItemCallBack);
        mModel.AddObserver("ResetMedicamentCallBack", ClearCallBack);
        mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);

        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");

        // Arrow visibility is recomputed only when scrolling stops, not on every drag frame.
        mScrollView.onStoppedMoving = DragScrollView;

        mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.eventHandler = OnClickHead;
        // Marks the first hero selected when none is chosen yet, matching the first-hero fallback
        // used throughout, and clears every hero's isLight and isTraning flags.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            if (mGlobalModel.selectHero == null && i == 0)
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
        }
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
        mListContent.InvalidAnimateNow(1);//滚动动画

        // Left scroll limit used by DragScrollView, which derives rightNum from it.
        leftNum = -365;
        mItemListContent = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mItemListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsCultureItemItemRenderer", "Generals");
        mItemListContent.EventHandler = OnClickItemHead;
        // Stays empty until OpenViewCallBack at the end of Start calls SetItemData.
        mItemListContent.DataProvider = null;

        mBtnShow = UnityHelper.GetButton(transform, "Show");
        EventDelegate.Add(mBtnShow.onClick, OnClickShow);

        mBtnAlchemy = UnityHelper.GetButton(transform, "Alchemy");
        EventDelegate.Add(mBtnAlchemy.onClick, OnClickAlchemy);

        UnityHelper.GetLabel(mBtnAlchemy, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_lianjin");

        mBtnShop = UnityHelper.GetButton(transform, "Shop");
        EventDelegate.Add(mBtnShop.onClick, OnClickGoShop);

        UnityHelper.GetLabel(mBtnShop, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_shop");

        mLblCommander = UnityHelper.GetLabel(transform, "heroInfo/CommanderLblName");
        mLblCommander.text = XmlModel.GetLanguage("generalsHeroPopu_commander");

        mLblStrength = UnityHelper.GetLabel(transform, "heroInfo/StrengthLblName");
        mLblStrength.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");

        mLblIntelligence = UnityHelper.GetLabel(transform, "heroInfo/IntelligenceLblName");
        mLblIntelligence.text = XmlModel.GetLanguage("generalsHeroPopu_strength");

        mLblCommanderNum = UnityHelper.GetLabel(transform, "heroInfo/CommanderLbl");
        mLblStrengthNum = UnityHelper.GetLabel(transform, "heroInfo/StrengthLbl");
        mLblIntelligenceNum = UnityHelper.GetLabel(transform, "heroInfo/IntelligenceLbl");

        mLblCommanderUp = UnityHelper.GetLabel(transform, "heroInfo/num1");
        mLblStrengthUp = UnityHelper.GetLabel(transform, "heroInfo/num2");
        mLblIntelligenceUp = UnityHelper.GetLabel(transform, "heroInfo/num3");

        mLabelPanel = UnityHelper.GetObject(transform, "LabelPanel");
        GameObject mHeroInfo = UnityHelper.GetObject(transform, "heroInfo");
        UIEventListener.Get(mHeroInfo).onClick = OnClickShowText;
        mGrid = UnityHelper.Get<UIGrid>(transform, "buttons");
        // Each button reports through OnClickButton, which picks the group by the clicked object's
        // name rather than its array index.
        mButtons = mGrid.gameObject.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < mButtons.Length; i++)
        {
            UIEventListener.Get(mButtons[i].gameObject).onClick = OnClickButton;
        }
        heroMedicamentValue = new List<HeroMedicamentValue>();

        mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
        mSpLeft.gameObject.SetActive(false);
        // The right arrow starts visible only when there are at least as many heroes as the list
        // has child renderers.
        mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
        // Passing the cached array back stores it again in GlobalModel and reruns
        // GetMedicamentInHero before the first render.
        OpenViewCallBack(mGlobalModel.MedicamentValue);
    }

    void OnDestroy()
    {
        // mModel is still null if Start never ran, and then nothing was subscribed.
        if (mModel != null)
        {
            mModel.RemoveObserver("TurnOnMedicamentCallBack", UseItemCallBack);
            mModel.RemoveObserver("ResetMedicamentCallBack", ClearCallBack);
            mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
        }
    }

    UISprite mSpLeft;
    UISprite mSpRight;
    float leftNum;
    float rightNum;
    UIListScrollView mScrollView;

    void DragScrollView()
    {
        // With bounds 1000 wide, rightNum is -(1000 - 365) = -635: x between -635 and -365 shows
        // both arrows, x at or below -635 only the left, x at or above -365 only the right. Below
        // 730 wide rightNum exceeds leftNum, the middle case cannot match, and the left-only test
        // is checked first.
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

    void OpenViewCallBack(object data)
    {
        // A non-null HeroMedicamentValue[] replaces both the local list and GlobalModel's cache;
        // any other data, null included, re-renders from what is already held.
        HeroMedicamentValue[] mData = data as HeroMedicamentValue[];
        if (mData != null)
        {
            heroMedicamentValue = changeData(mData);
            mGlobalModel.MedicamentValue = mData;
            mGlobalModel.GetMedicamentInHero(mGlobalModel.MedicamentValue);
        }
        // Target hero is the selected one, or the first in the collection when none is selected;
        // SetItemData must run first because SetLabelData reads the grid it builds.
        SetItemData((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero);
        SetLabelData((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id);
    }

    void UseItemCallBack(object data)
    {
        // Only a positive current item id shows feedback; the screen re-renders in every case.
        if (mModel.mCurUseCulture.itemId > 0)
        {
            XmlEquip mXmlEquip = XmlModel.Get<XmlEquip>(mModel.mCurUseCulture.itemId);
            // contains_content is split on '_': element 1 picks the stat type and element 2 is the
            // amount, so content shaped like x_1_15 alerts the commander name followed by + 15.
            string[] addData = mXmlEquip.contains_content.Split('_');
            string desc = string.Empty;
            switch (addData[1])
            {
                case "1":
                    desc = XmlModel.GetLanguage("generalsHeroPopu_commander") + " + " + addData[2];
                    break;
                case "2":
                    desc = XmlModel.GetLanguage("generalsHeroPopu_intelligence") + " + " + addData[2];
                    break;
                case "3":
                    desc = XmlModel.GetLanguage("generalsHeroPopu_strength") + " + " + addData[2];
                    break;
            }
            // Types other than 1, 2 or 3 leave desc empty, so no alert shows though the sound
            // still plays.
            if (!desc.Equals(string.Empty))
                TextAlert.Show(desc, Color.green, 45, null);
           
            AudioManager.PlaySound("item_load");
        }
        OpenViewCallBack(data);
    }

    void ClearCallBack(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_clearTip"), null, 1.5f, 888);
        OpenViewCallBack(data);
    }

    /// <summary>
    /// Copies the array element by element into a new list; the caller has already checked mData
    /// for null.
    /// </summary>
    private List<HeroMedicamentValue> changeData(HeroMedicamentValue[] mData)
    {
        List<HeroMedicamentValue> list = new List<HeroMedicamentValue>();
        for (int i = 0; i < mData.Length; i++)
        {
            list.Add(mData[i]);
        }
        return list;
    }

    /// <summary>
    /// Builds 20 empty slots with pos 0 to 19, fills item ids from the target hero's entries, then
    /// sets the open-slot limit and button states from value's quality. Slot contents are matched
    /// against the selected-or-first hero, not against value.
    /// </summary>
    void SetItemData(HeroValue value)
    {
        ListCollection mListValue = new ListCollection();
        List<GeneralsCultureData> mGeneralsCultureDataList = new List<GeneralsCultureData>();
        for (int i = 0; i < 20; i++)
        {
            GeneralsCultureData data = new GeneralsCultureData();
            data.pos = i;
            mGeneralsCultureDataList.Add(data);
            mListValue.Add(data);
        }
        List<GeneralsCultureData> mCenterList = new List<GeneralsCultureData>();
        if (null != heroMedicamentValue)
        {
            for (int i = 0; i < heroMedicamentValue.Count; i++)
            {
                // Every entry for the target hero contributes, so several entries for one hero
                // merge into one list.
                if (heroMedicamentValue[i].hero_id == (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id)
                {
                    for (int j = 0; j < heroMedicamentValue[i].array.Length; j++)
                    {
                        mCenterList.Add(heroMedicamentValue[i].array[j]);
                    }
                }
            }
        }

        // Each slot takes the item id of any entry with the same pos; with two entries at one pos
        // the later wins, and a pos outside 0 to 19 matches no slot.
        if (mCenterList.Count != 0)
        {
            for (int i = 0; i < mGeneralsCultureDataList.Count; i++)
            {
                for (int j = 0; j < mCenterList.Count; j++)
                {
                    if (mGeneralsCultureDataList[i].pos == mCenterList[j].pos)
                    {
                        mGeneralsCultureDataList[i].itemId = mCenterList[j].itemId;
                        mListValue.UpdateItem(mGeneralsCultureDataList[i]);
                    }
                }
            }
        }

        // Open groups are quality_id - 1, except quality 6 which gives 4; maxNum is the last open
        // slot index. Quality 4 gives 3 groups and maxNum 14, quality 6 gives 19, quality 1 gives
        // 0 groups and maxNum -1.
        mModel.maxNum = ((value.quality_id != 6 ? value.quality_id - 1 : 4) * 5) - 1;
        mItemListContent.DataProvider = mListValue;

        // Must run before the loops below, which read the "show" label that RefreshButtons sets.
        RefreshButtons(value.quality_id != 6 ? value.quality_id - 1 : 4);

        bool isClear1 = false;
        bool isClear2 = false;
        bool isClear3 = false;
        bool isClear4 = false;

        // Each of the four loops covers one group of five slots; a group's flag turns true when
        // the group holds any item and the first button's "show" label is empty, which
        // RefreshButtons guarantees whenever at least one group is open.
        for (int i = 0; i < 5; i++)
        {
            if ((mListValue[i] as GeneralsCultureData).itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == string.Empty)
            {
                isClear1 = true;
                break;
            }
        }

        for (int i = 5; i < 10; i++)
        {
            if ((mListValue[i] as GeneralsCultureData).itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == string.Empty)
            {
                isClear2 = true;
                break;
            }
        }

        for (int i = 10; i < 15; i++)
        {
            if ((mListValue[i] as GeneralsCultureData).itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == string.Empty)
            {
                isClear3 = true;
                break;
            }
        }

        for (int i = 15; i < 20; i++)
        {
            if ((mListValue[i] as GeneralsCultureData).itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == string.Empty)
            {
                isClear4 = true;
                break;
            }
        }

        // These override the states RefreshButtons just set, so a button ends enabled only when
        // its group holds an item and at least one group is open.
        mButtons[0].isEnabled = isClear1;
        mButtons[1].isEnabled = isClear2;
        mButtons[2].isEnabled = isClear3;
        mButtons[3].isEnabled = isClear4;
    }

    /// <summary>
    /// Buttons below index num are opened: enabled, "show" label emptied, inner sprite shown. The
    /// rest are disabled and show the generalsHeroPopu_open text formatted with C, B, A or S for
    /// indices 0 to 3; any later index gets an empty letter.
    /// </summary>
    protected void RefreshButtons(int num)
    {
        for (int i = 0; i < mButtons.Length; i++)
        {
            UnityHelper.GetLabel(mButtons[i].gameObject, "Sprite/Label").text = XmlModel.GetLanguage("generalsHeroPopu_clear");
            if (i < num)
            {
                mButtons[i].isEnabled = true;
                UnityHelper.GetLabel(mButtons[i].gameObject, "show").text = string.Empty;
                UnityHelper.GetSprite(mButtons[i].gameObject, "Sprite").gameObject.SetActive(true);
            }
            else
            {
                mButtons[i].isEnabled = false;
                string tierName = string.Empty;
                switch (i)
                {
                    case 0:
                        tierName = "C";
                        break;
                    case 1:
                        tierName = "B";
                        break;
                    case 2:
                        tierName = "A";
                        break;
                    case 3:
                        tierName = "S";
                        break;
                }
                UnityHelper.GetLabel(mButtons[i].gameObject, "show").text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), tierName);
                UnityHelper.GetSprite(mButtons[i].gameObject, "Sprite").gameObject.SetActive(false);
            }
        }
    }

    void OnClickButton(GameObject go)
    {
        if (go != null)
        {
            // Names map to the last slot of each group (4, 9, 14, 19); an unlisted name sends pos
            // 0. The result comes back through the ResetMedicamentCallBack notification.
            int pos = 0;
            AudioManager.PlayButtonSound();
            switch (go.name)
            {
                case "Btn_C":
                    pos = 4;
                    break;
                case "Btn_B":
                    pos = 9;
                    break;
                case "Btn_A":
                    pos = 14;
                    break;
                case "Btn_S":
                    pos = 19;
                    break;
            }
            mModel.ResetMedicament((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id, pos);
        }
    }

    void OnClickHead(string type, object data)
    {
        // Only clickHead is handled; isFirst is set before rendering so a hero switch updates
        // labels without the bonus animation.
        if (type == "clickHead")
        {
            isFirst = true;
            AudioManager.PlaySound("switch_interface");
            GeneralsItemValue mData = (GeneralsItemValue)data;
            mModel.UpdateSelected(mData);
            SetItemData(mData.hero);
            SetLabelData(mData.hero.hero_id);
        }
    }

    void OnClickItemHead(string type, object data)
    {
        GeneralsCultureData mData = data as GeneralsCultureData;
        // Opens the slot popup only for pos from 0 to maxNum; with quality 4, slots 0 to 14
        // respond and 15 to 19 do nothing.
        if (mModel.maxNum != 0 && mModel.maxNum >= mData.pos)
        {
            GeneralsCulturePopup.Show(mData, transform);
        }
    }
    
    void OnClickShow()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("generalsHeroPopu_cultureDecs"), XmlModel.GetLanguage("family_bossRuleTitle"), null, true);
    }

    void OnClickAlchemy()
    {
        AudioManager.PlayButtonSound();
        AlchemySyntheticViewController.Show();
    }

    void OnClickGoShop()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Shop", false);
    }

    private void OnClickShowText(GameObject go)
    {
        // A click anywhere on the hero info area opens the attribute detail popup for the target
        // hero.
        GeneralsHeroAttributeDetailPopup.Show((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)));
    }

    void SetLabelData(int id)
    {
        XmlHero mXmlHero = XmlModel.Get<XmlHero>(id);
        // Bonuses are summed by stat type from the grid SetItemData built: type 1 into index 0,
        // type 2 into 1, type 3 into 2. Two type 2 slots worth 10 and 5 give bonuses[1] = 15.
        int[] bonuses = new int[3];
        if (null != mItemListContent.DataProvider)
        {
            for (int i = 0; i < mItemListContent.DataProvider.Count; i++)
            {
                if ((mItemListContent.DataProvider[i] as GeneralsCultureData).itemId != 0)
                {
                    XmlEquip mXmlEquip = XmlModel.Get<XmlEquip>((mItemListContent.DataProvider[i] as GeneralsCultureData).itemId);
                    string[] addData = mXmlEquip.contains_content.Split('_');
                    switch (addData[1])
                    {
                        case "1":
                            // int.Parse throws on a non-numeric amount; unknown types add nothing.
                            bonuses[0] += int.Parse(addData[2]);
                            break;
                        case "2":
                            bonuses[1] += int.Parse(addData[2]);
                            break;
                        case "3":
                            bonuses[2] += int.Parse(addData[2]);
                            break;
                    }
                }
            }
        }

        // The base figure comes from SLGMath.Total with the table stat, the target hero's
        // quality_id, a zero, star and new_star; slot bonuses appear only in the separate "+N"
        // labels.
        mLblCommanderNum.text = SLGMath.Total(mXmlHero.commander, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.quality_id, 0, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.star, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.new_star).ToString();
        // Bonus arrays map to labels as follows: type 2 (bonuses[1]) to the commander row, type 3
        // (bonuses[2]) to the strength row, type 1 (bonuses[0]) to the intelligence row. The animation
        // switch below uses the same mapping.
        mLblCommanderUp.text = "+" + bonuses[1].ToString();
        mLblStrengthNum.text = SLGMath.Total(mXmlHero.strength, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.quality_id, 0, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.star, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.new_star).ToString();
        mLblStrengthUp.text = "+" + bonuses[2].ToString();
        mLblIntelligenceNum.text = SLGMath.Total(mXmlHero.intelligence, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.quality_id, 0, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.star, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.new_star).ToString();
        mLblIntelligenceUp.text = "+" + bonuses[0].ToString();

        // Animates just the label matching the current item's type, and only when this call is not
        // the first after opening or a hero switch.
        if (!isFirst && mModel.mCurUseCulture.itemId != 0)
        {
            XmlEquip mXmlEquip = XmlModel.Get<XmlEquip>(mModel.mCurUseCulture.itemId);
            string[] addData = mXmlEquip.contains_content.Split('_');
            switch (addData[1])
            {
                case "2":
                    LabelAnimation(mLblCommanderUp, bonuses[1], "+");
                    break;
                case "3":
                    LabelAnimation(mLblStrengthUp, bonuses[2], "+");
                    break;
                case "1":
                    LabelAnimation(mLblIntelligenceUp, bonuses[0], "+");
                    break;
            }
        }
        isFirst = false;
    }

    /// <param name="label">标签</param>
    /// <param name="num">数字</param>
    /// <param name="str">特殊字符</param>
    void LabelAnimation(UILabel label, int num, string str)
    {
        // Counts the label up to num over 0.8 seconds with the str prefix, while the scale jumps
        // to 2, eases in to 0.8 over 0.3 seconds, then a one-shot finish handler eases it out to 1
        // over 0.1 seconds so the second tween does not retrigger it.
        UITweenNumber.Begin(label, num, 0.8f, str, true, null);
        label.transform.localScale = new Vector3(2, 2, 0.8f);
        TweenScale tween = TweenScale.Begin(label.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tween.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tween.onFinished, delegate {
            tween = TweenScale.Begin(label.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
    }

    void OpenHeroDetail(object data)
    {
        // Shows the hero popup for the model's current hero item and the target hero; FireHeroBack
        // runs when the popup reports back.
        GeneralsHeroPopup.Show(mModel.mCurHeroItem, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)), null, true, FireHeroBack, false);
    }

    void FireHeroBack(object data)
    {
        // Re-renders slots then labels for the target hero, in the same order OpenViewCallBack
        // uses.
        if ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)) != null)
        {
            SetItemData((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero);
            SetLabelData((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id);
        }
    }
    #endregion
}
