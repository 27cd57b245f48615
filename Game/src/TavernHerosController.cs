/*
 * Shows the player's heroes in a tiled grid on the tavern screen, filtered by tab. Start copies
 * every entry of the global hero collection into mAllData and wires up the grid renderer, the
 * scroll callback and six tab toggles. Each tab handler refills the shared mChooseList from
 * mAllData, sorts it with HeroComparer, hands it to the grid, selects its first entry and
 * recomputes the scroll arrows. HeroComparer lets the non-generic sort use HeroValueComparer,
 * which puts switched-on heroes first and then orders by star, quality, level and id, all
 * descending. Clicking a head selects that hero and opens its popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TavernHerosController : Controller
{
    private TavernModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Private wrappers built in Start; the tab handlers only read this list and never change its
    /// membership.
    /// </summary>
    List<GeneralsItemValue> mAllData = null;
    private UIListLayoutTiled mListContent; //武将列表
    /// <summary>
    /// Reused by every tab handler: it is cleared and refilled in place, and it is the object set
    /// as the grid's DataProvider, so ListArrow counts its entries.
    /// </summary>
    private ListCollection mChooseList;
    private GeneralsItemValue mCurSelete = null; //当前武将
    private bool mIsSelectHero = false;

    UIToggle mTabAll;
    UIToggle mTabInfantry;
    UIToggle mTabHorsemen;
    UIToggle mTabBowman;
    UIToggle mTabMage;
    UIToggle mTabSupport;

    UISprite mListUp = null;        //武将面板向上箭头
    UISprite mListDown = null;      //武将面板向下箭头

    /// <summary>
    /// Total content height set by ListArrow; RefreshListPanelCuesArrow uses the value from the
    /// most recent ListArrow call.
    /// </summary>
    float mListPanelHeight;
    /// <summary>
    /// Local y of the scroll panel that counts as the top of the list: the up arrow shows once the
    /// panel has moved above it.
    /// </summary>
    float mTopNum = 300;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TavernModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mChooseList = new ListCollection();
        mAllData = new List<GeneralsItemValue>();

        mChooseList.Clear();
        // Each entry becomes a new GeneralsItemValue carrying the same isOn and hero, so the tab
        // lists hold their own wrapper objects rather than the entries of mHeroCollection.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            GeneralsItemValue temp = new GeneralsItemValue();            
            temp.isOn = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isOn;
            temp.hero = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero;
            mAllData.Add(temp);
        }

        mListUp = UnityHelper.GetSprite(transform, "Up");
        mListDown = UnityHelper.GetSprite(transform, "Down");
        mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/ListContent");
        // The grid builds its cells from this prefab and reports clicks to OnClickHeadHandler.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.EventHandler = OnClickHeadHandler;
        // Arrow visibility is refreshed only when the scroll view comes to rest, not on every
        // scrolled frame.
        mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;

        mTabAll = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabAll");
        // NGUI raises onChange for both the toggle being checked and the one being unchecked; each
        // handler tests its own toggle's value, so only the newly active tab rebuilds the list.
        EventDelegate.Add(mTabAll.onChange, SeleteAllHeroData);
        // The normal and selected sprites each carry a label, so the text is set on both.
        UnityHelper.GetLabel(mTabAll.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("tavern_allBing");
        UnityHelper.GetLabel(mTabAll.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("tavern_allBing");

        mTabInfantry = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabInfantry");
        EventDelegate.Add(mTabInfantry.onChange, SeleteInfantryHeroData);
        mTabHorsemen = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabHorsemen");
        EventDelegate.Add(mTabHorsemen.onChange, SeleteHorsemenHeroData);
        mTabBowman = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabBowman");
        EventDelegate.Add(mTabBowman.onChange, SeleteBowmanHeroData);
        mTabMage = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabMage");
        EventDelegate.Add(mTabMage.onChange, SeleteMageHeroData);
        mTabSupport = UnityHelper.Get<UIToggle>(transform, "TabMenu/TabSupport");
        EventDelegate.Add(mTabSupport.onChange, SeleteSupportHeroData);
        mCurSelete = null;

        base.Start();
    }



    /// <summary>
    /// Rebuilds the list with every hero. Like the other tab handlers, it clears mChooseList,
    /// refills and sorts it, reassigns it to the grid, selects the first hero if there is one and
    /// recomputes the arrows; an empty result skips only the selection step.
    /// </summary>
    void SeleteAllHeroData()
    {
        if (mTabAll.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                mChooseList.Add(mAllData[i]);
            }

            // Sorting after filtering makes the selected first entry the top-ranked hero under
            // HeroValueComparer.
            mChooseList.Sort(HeroComparer.Instance);

            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }

    /// <summary>
    /// Keeps only heroes whose XmlHero arms_id is 91; the other tab handlers differ only in the
    /// arms_id they match.
    /// </summary>
    void SeleteInfantryHeroData()
    {
        if (mTabInfantry.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                // The hero's static row is looked up by hero_id for every entry on each tab
                // switch.
                XmlHero hero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (hero.arms_id == 91)
                {
                    mChooseList.Add(mAllData[i]);
                }
            }

            mChooseList.Sort(HeroComparer.Instance);

            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }

    /// <summary>
    /// Same steps as the infantry tab, matching arms_id 93.
    /// </summary>
    void SeleteHorsemenHeroData()
    {
        if (mTabHorsemen.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (hero.arms_id == 93)
                {
                    mChooseList.Add(mAllData[i]);
                }
            }
            mChooseList.Sort(HeroComparer.Instance);
            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }

    /// <summary>
    /// Same steps as the infantry tab, matching arms_id 92.
    /// </summary>
    void SeleteBowmanHeroData()
    {
        if (mTabBowman.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (hero.arms_id == 92)
                {
                    mChooseList.Add(mAllData[i]);
                }
            }

            mChooseList.Sort(HeroComparer.Instance);

            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }

    /// <summary>
    /// Same steps as the infantry tab, matching arms_id 94.
    /// </summary>
    void SeleteMageHeroData()
    {
        if (mTabMage.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (hero.arms_id == 94)
                {
                    mChooseList.Add(mAllData[i]);
                }
            }

            mChooseList.Sort(HeroComparer.Instance);

            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }

    /// <summary>
    /// Same steps as the infantry tab, matching arms_id 95.
    /// </summary>
    void SeleteSupportHeroData()
    {
        if (mTabSupport.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (hero.arms_id == 95)
                {
                    mChooseList.Add(mAllData[i]);
                }
            }

            mChooseList.Sort(HeroComparer.Instance);

            mListContent.DataProvider = mChooseList;
            if (mChooseList.Count > 0)
            {
                UpdateSelected(mChooseList[0] as GeneralsItemValue);
            }
            ListArrow();
        }
    }    

    /// <summary>
    /// The type argument is ignored, and data that is not a GeneralsItemValue, null included, is
    /// dropped. The selection is updated before the popup opens.
    /// </summary>
    void OnClickHeadHandler(string type, object data)
    {
        if (data is GeneralsItemValue)
        {
            UpdateSelected(data as GeneralsItemValue);
            TavernHeroShowPopup.Show(data as GeneralsItemValue);
        }
    }

    public void UpdateSelected(GeneralsItemValue value)
    {
    }

    private void ListArrow()
    {
        // Height assumes five cells per row at 155 units per row: 12 heroes give ceil(12/5) = 3
        // rows, so 465.
        mListPanelHeight = Mathf.Ceil(mListContent.DataProvider.Count / 5f) * 155;
        // The up arrow is hidden here; the down arrow shows only when the content is taller than
        // the panel's visible height.
        mListUp.gameObject.SetActive(false);
        mListDown.gameObject.SetActive(mListPanelHeight > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
    }

    private void RefreshListPanelCuesArrow()
    {
        // The up arrow shows once the panel's y passes mTopNum, meaning the list has been scrolled
        // down from its top.
        mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum);
        // The down arrow stays while the panel's y is below the point where the list bottom meets
        // the view bottom: with height 465 and a view height of 400, that point is 300 + 465 - 400
        // = 365.
        mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
    }


    #region 界面提交数据

    protected override void CommitData()
    {
    }

    #endregion

    /// <summary>
    /// Drops the model reference before the base teardown runs.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            this.mModel = null;
        }
        base.OnDestroy();
    }
}

/// <summary>
/// Orders heroes for display; a negative result puts valueA first.
/// </summary>
public class HeroValueComparer : IComparer<GeneralsItemValue>
{
    private static HeroValueComparer mInstance;
    /// <summary>
    /// Created lazily on first use and then shared; the comparer holds no state, so one instance
    /// serves every sort.
    /// </summary>
    public static HeroValueComparer Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new HeroValueComparer();
            return mInstance;
        }
    }

    public int Compare(GeneralsItemValue valueA, GeneralsItemValue valueB)
    {
        XmlHero xmlHeroA = XmlModel.Get<XmlHero>(valueA.hero.hero_id);
        XmlHero xmlHeroB = XmlModel.Get<XmlHero>(valueB.hero.hero_id);

        int result = 0;
        // Heroes with isOn true come before those with false; when both flags match, the
        // tie-breakers below decide.
        if (valueA.isOn == true && valueB.isOn == false)
        {
            result = -1;
        }
        else if (valueA.isOn == false && valueB.isOn == true)
        {
            result = 1;
        }

        if (result == 0)
        {
            // Each tie-breaker compares B with A, so larger values sort first: with A at star 5
            // and B at star 4, 4.CompareTo(5) is -1, so A comes first. An equal star falls through
            // to quality_id, then level, then hero_id.
            result = valueB.hero.star.CompareTo(valueA.hero.star);
            if (result == 0)
                result = valueB.hero.quality_id.CompareTo(valueA.hero.quality_id);
            if (result == 0)
                result = valueB.hero.level.CompareTo(valueA.hero.level);
            if (result == 0)
                result = valueB.hero.hero_id.CompareTo(valueA.hero.hero_id);
        }

        return result;
    }
}

/// <summary>
/// Non-generic adapter that lets ListCollection.Sort use HeroValueComparer; items that are not
/// GeneralsItemValue become null before the comparison.
/// </summary>
public class HeroComparer : IComparer
{
    private static HeroComparer mInstance;
    public static HeroComparer Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new HeroComparer();
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        GeneralsItemValue valueA = objA as GeneralsItemValue;
        GeneralsItemValue valueB = objB as GeneralsItemValue;
        return HeroValueComparer.Instance.Compare(valueA, valueB);
    }
}
