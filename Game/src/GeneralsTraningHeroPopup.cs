/*
 * Popup that lets the player pick a hero for training. It copies the global hero collection into a
 * private list, filters that list by tab, and passes the picked hero to the training type popup.
 * Show stores the training data and a callback before the popup is added, so Start can build the
 * tabs and mark the global model as in training. A click on a head is rejected when the hero is
 * already in training. Otherwise the type popup's callback stores the chosen type on the hero, and
 * Close reports it through the stored handler and resets the type and the training flag.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GeneralsTraningHeroPopup : UIAutoCommitBehaviour
{
    private GeneralsModel mModel;
    UIListLayoutTiled mListContent;
    private UIButton mBtnClose;

    private UIToggle mTabAll;
    private UIToggle mTabInfantry;
    private UIToggle mTabHorsemen;
    private UIToggle mTabBowman;
    private UIToggle mTabMage;
    private UIToggle mTabSupport;

    /// <summary>
    /// Filtered list shown by the layout; each tab handler clears it and refills it with references
    /// from mAllData.
    /// </summary>
    private ListCollection mChooseList;

    /// <summary>
    /// Hero last clicked; its type field carries the training type chosen in the type popup until
    /// Close reports it, and is reset to 0 afterward.
    /// </summary>
    private GeneralsItemValue mCurSelete;

    TypeEventHandler eventHandler;

    private bool isSelectHero = false;



    private GeneralsTrainingData mTraningValue;

    private UILabel mLblTitle;

    private UILabel mLblShow;

    private GlobalModel mGlobalModel;

    /// <summary>
    /// Copies of the global collection's entries, built once in SetPopupListData. Only isOn,
    /// isTraning and hero are copied, so other fields start at their defaults; the hero reference
    /// is shared, but flags set on these objects, such as type, stay local.
    /// </summary>
    private List<GeneralsItemValue> mAllData;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.EventHandler = OnClickHeadHandler;
        mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, Close);
        mChooseList = new ListCollection();

        // Cleared again in Close, so the flag stays set for as long as this popup is open and
        // closed through that path.
        mGlobalModel.isInTraining = true;

        // Must run after mChooseList is created, because it clears that list.
        SetPopupListData();

        mLblTitle = UnityHelper.GetLabel(transform,"title");
        mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_xuanzheng");


        mLblShow = UnityHelper.GetLabel(transform, "Label");
        mLblShow.text = XmlModel.GetLanguage("generalsHeroPopu_man");
        mCurSelete = null;
        base.Start();
    }

    /// <summary>
    /// Finds the six tab toggles, hooks each onChange to its filter and builds mAllData; the
    /// visible list is filled only when a toggle's onChange fires with its value on.
    /// </summary>
    private void SetPopupListData()
    {
        mTabAll = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabAll");
        EventDelegate.Add(mTabAll.onChange, SeleteAllHeroData);
        // Only the all tab gets its label text set here; the other tabs keep the text their labels
        // already have.
        UnityHelper.GetLabel(mTabAll.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("tavern_allBing");
        UnityHelper.GetLabel(mTabAll.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("tavern_allBing");

        mTabInfantry = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabInfantry");
        EventDelegate.Add(mTabInfantry.onChange, SeleteInfantryHeroData);

        mTabHorsemen = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabHorsemen");
        EventDelegate.Add(mTabHorsemen.onChange, SeleteHorsemenHeroData);

        mTabBowman = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabBowman");
        EventDelegate.Add(mTabBowman.onChange, SeleteBowmanHeroData);

        mTabMage = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabMage");
        EventDelegate.Add(mTabMage.onChange, SeleteMageHeroData);

        mTabSupport = UnityHelper.Get<UIToggle>(transform, "popupLists/tabMenu/TabSupport");
        EventDelegate.Add(mTabSupport.onChange, SeleteSupportHeroData);

        mAllData = new List<GeneralsItemValue>();
        mChooseList.Clear();
        // Each entry is cast with as, so an entry of another type yields null and the field read
        // throws.
        for(int i = 0;i < mGlobalModel.mHeroCollection.Count;i++)
        {
            GeneralsItemValue gvalue = new GeneralsItemValue();
            gvalue.isOn = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isOn;
            gvalue.isTraning = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning;
            gvalue.hero = (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero;
            mAllData.Add(gvalue);
        }
    }

    /// <summary>
    /// onChange runs on every change, so the value check skips the toggle being switched off and
    /// only the newly active tab rebuilds the list.
    /// </summary>
    private void SeleteAllHeroData()
    {
        if (mTabAll.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                // Only heroes below the user's level are listed: with user level 30, a level 29
                // hero shows and a level 30 hero does not.
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    mChooseList.Add(mAllData[i]);
                }
                
            }
            // Shows the empty-list label when no hero qualifies; the type tabs below do not touch
            // this label.
            mLblShow.gameObject.SetActive(mChooseList.Count <= 0);
            mListContent.DataProvider = mChooseList;
        }
    }

    /// <summary>
    /// Same level rule as the all tab, plus the hero's XML entry must have arms_id 91; the four
    /// other type tabs differ only in that id (93, 92, 94 and 95).
    /// </summary>
    private void SeleteInfantryHeroData()
    {
        if (mTabInfantry.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                // The lookup runs for every hero, including those the level test then rejects.
                XmlHero mOHero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    if (mOHero.arms_id == 91)
                    {
                        mChooseList.Add(mAllData[i]);
                    }
                }
            }
            mListContent.DataProvider = mChooseList;
        }
        
    }

    private void SeleteHorsemenHeroData()
    {
        if (mTabHorsemen.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero mOHero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    if (mOHero.arms_id == 93)
                    {
                        mChooseList.Add(mAllData[i]);	
                    }
                }
            }
            mListContent.DataProvider = mChooseList;
        }
    }

    private void SeleteBowmanHeroData()
    {
        if (mTabBowman.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero mOHero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    if (mOHero.arms_id == 92)
                    {
                        mChooseList.Add(mAllData[i]);
                    }
                }
            }
            mListContent.DataProvider = mChooseList;
        }
    }

    private void SeleteMageHeroData()
    {
        if (mTabMage.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero mOHero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    if (mOHero.arms_id == 94)
                    {
                        mChooseList.Add(mAllData[i]);
                    }
                }
            }
            mListContent.DataProvider = mChooseList;		
        }
    }
    private void SeleteSupportHeroData()
    {
        if (mTabSupport.value)
        {
            AudioManager.PlaySound("switch_interface");
            mChooseList.Clear();
            for (int i = 0; i < mAllData.Count; i++)
            {
                XmlHero mOHero = XmlModel.Get<XmlHero>(mAllData[i].hero.hero_id);
                if (mAllData[i].hero.level < mGlobalModel.User.level)
                {
                    if (mOHero.arms_id == 95)
                    {
                        mChooseList.Add(mAllData[i]);
                    }
                }
            }
            mListContent.DataProvider = mChooseList;
        } 
    }




    /// <summary>
    /// Sets the callback and training data on the new component before AddPopup, so both are in
    /// place for Start and later clicks. When Close reports a choice, the handler receives
    /// "chooseFriend" and the picked hero.
    /// </summary>
    public static void Show(GeneralsTrainingData traningValue,TypeEventHandler handler, Transform parent)
    {

       GameObject mObj = Instantiate(AssetManager.LoadAtModule("GeneralsTraningHeroPopup", "Generals")) as GameObject;
        GeneralsTraningHeroPopup mPopup = mObj.GetComponent<GeneralsTraningHeroPopup>();
        
        mPopup.eventHandler = handler;
        mPopup.mTraningValue = traningValue;
        PopupManager.AddPopup(mObj, true, true, parent);
    }

    /// <summary>
    /// Reports the current hero only when a training type was set on it (type not 0). The type is
    /// then reset so the same object is not reported twice, and the handler runs before the popup
    /// is removed.
    /// </summary>
    private void Close()
    {
        mGlobalModel.isInTraining = false;
        if (mCurSelete != null && mCurSelete.type != 0 && eventHandler != null)
        {
            eventHandler("chooseFriend", mCurSelete);
            mCurSelete.type = 0;
        }
       
        mCurSelete = null;
       
        // Passes every global entry back through UpdateItem so views bound to that collection
        // redraw; a null collection skips this step.
        if (mGlobalModel.mHeroCollection!=null)
        {
            foreach (GeneralsItemValue v in mGlobalModel.mHeroCollection)
            {
                mGlobalModel.mHeroCollection.UpdateItem(v);
            }
        }
        PopupManager.RemovePopup(this.gameObject);

    }

    /// <summary>
    /// Selects the clicked hero, then blocks it when its hero_id is in the model's mHasTraningPos
    /// list: an alert shows and its type is reset to 0. Otherwise the type popup opens for the
    /// hero, with SelectTypeCallBack as its callback.
    /// </summary>
    private void OnClickHeadHandler(string type, object data)
    {
        if (data is GeneralsItemValue)
        {
            bool isBreak = false;
            UpdateSelected(data as GeneralsItemValue);
            if (mModel.mHasTraningPos != null)
            {
                for (int j = 0; j < mModel.mHasTraningPos.Count; j++)
                {
                    if (mCurSelete.hero.hero_id == mModel.mHasTraningPos[j])
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("2_47"), null, 1.5f, 888);
                        isBreak = true;
                        if (mCurSelete != null)
                        {
                            mCurSelete.type = 0;
                        }                        
                        break;
                    }
                }
            }
            if (!isBreak)
            {
                GeneralsTraningTypePopup.Show(mTraningValue, mCurSelete,SelectTypeCallBack, this.transform);
            }
                
            
        }
    }

    /// <summary>
    /// A non-zero type is written onto the hero and Close reports it. Close also nulls mCurSelete,
    /// so the reset below is skipped. Type 0 only resets the hero's type and leaves this popup
    /// open. The data must be a boxed int.
    /// </summary>
    private void SelectTypeCallBack(object data)
    {
        if ((int)data != 0)
        {
            mCurSelete.type = (int)data;
            Close();
        }
        if (mCurSelete != null)
        {
            mCurSelete.type = 0;
        }
        
    }

    /// <summary>
    /// Switches mCurSelete to a different item, sets its isSelected to false and asks mChooseList
    /// to redraw it; clicking the current item again changes nothing here.
    /// </summary>
    public void UpdateSelected(GeneralsItemValue value)
    {
       
       
        if (mCurSelete != value)
        {
            mCurSelete = value;
            mCurSelete.isSelected = false;
            mChooseList.UpdateItem(mCurSelete);
        }
        if (isSelectHero)
        {
            isSelectHero = true;
        }
        
    }
}
