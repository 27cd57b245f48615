/*
 * Shows a scrollable list of formations, lets the player pick one and open an upgrade popup, and
 * refreshes the list when an upgrade completes. Start runs Invalidate once, which wires observers
 * on the generals and global models, sets up the scroll view and asks the global model to open the
 * view; the "GetInfo" notification then fills the list through UpdateViewInfo. A click goes
 * through OnClickHead to the upgrade popup, whose "UPGRADE_TECHNOLOGY" reply asks the generals
 * model to upgrade, and the "Update_formation" notification lands in UpCallBack. mCurValue is
 * shared by all these handlers as the entry being acted on. Every table lookup uses a key of
 * form_id, an underscore, then level.
 */
using UnityEngine;

public class MeetingFormationController : Script
{
    private bool mInvalidate = false;
    private GeneralsModel mModel;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;

    private UIScrollView mListScrollView;
    private UIListContent mScrollView;
    /// <summary>
    /// Entry being acted on: set to the first entry by UpdateViewInfo, by a click in OnClickHead,
    /// or by UpdateSelected, and changed in place by UpCallBack.
    /// </summary>
    private FormData mCurValue;
    private ListCollection mListCollection;

    private UISprite mSpLeft;
    private UISprite mSpRight;

    /// <summary>
    /// Set only after Start has run Invalidate, so OnEnable does nothing until the models and list
    /// exist.
    /// </summary>
    private bool mIsInit = false;
    /// <summary>
    /// Read from the language table in Invalidate; an entry at or above this level is never flagged
    /// as upgradable.
    /// </summary>
    private int mMaxLevel = 0;

    /// <summary>
    /// One object reused for every click; OnClickHead refills it before passing it to the popup.
    /// </summary>
    private ProductItemValue mNowProductionItem;


    protected override void Start()
    {
        base.Start();

        if (!mInvalidate)
        {
            Invalidate();

            mIsInit = true;
        }
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so mIsInit keeps this from
        // running without models; on later activations each entry's flag is recomputed because the
        // building level may have changed while the panel was hidden.
        if (mIsInit && mListCollection != null && mListCollection.Count > 0)
        {
            foreach (FormData myType in mListCollection)
            {
                XmlUpdateFormation mXml = XmlModel.Get<XmlUpdateFormation>(myType.formValue.form_id + "_" + myType.formValue.level);
                if (mXml != null)
                {
                    int lvCondition = mXml.upgrade_limit;
                    // True only when the opened building's level meets the current level's
                    // upgrade_limit and the level is below the maximum, e.g. limit 10, building
                    // level 12, level 3, maximum 5 gives true, while level 5 gives false; entries
                    // with no row keep their old flag.
                    myType.isFlag = (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= lvCondition) && (myType.formValue.level < mMaxLevel);
                    mListCollection.UpdateItem(myType);
                }
            }
        }
    }

    private void Invalidate()
    {
        // int.Parse throws if the language entry is not an integer string.
        mMaxLevel = int.Parse(XmlModel.GetLanguage("meeting_formation_maxlevel"));
        mModel = ModelManager.GetModel<GeneralsModel>();
        mModel.AddObserver("Update_formation", new NotificationObserver(UpCallBack));
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("GetInfo", new NotificationObserver(UpdateViewInfo));

        mCityModel = ModelManager.GetModel<CityModel>();

        mSpLeft = UnityHelper.GetSprite(transform, "ArrowPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "ArrowPanel/right");
        // The list starts at its left edge, so only the left arrow is hidden here; the right arrow
        // is set once data arrives in UpdateViewInfo.
        mSpLeft.gameObject.SetActive(false);

        mListScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        // Arrow visibility is refreshed only when scrolling stops, not on every frame of a drag.
        mListScrollView.onStoppedMoving = DragScrollView;
        mScrollView = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
        mScrollView.eventHandler = OnClickHead;

        mListCollection = new ListCollection();
        mNowProductionItem = new ProductItemValue();

        mGlobalModel.RequestOpenView();
    }

    private void OnClickHead(string type, object data)
    {
		AudioManager.PlaySound("other");
        // While the queue bar still has time left, the click offers a speed-up instead of the
        // upgrade popup; button result 1 runs the same speed-up as the bar's own button.
        if (MeetingQueueBarController.Time > 0)
        {
            Alert.Show(XmlModel.GetLanguage("productionCenter_duiliezhanyongzhong"), XmlModel.GetLanguage("productionCenter_tishi"), 2, null, delegate(int detail)
            {
                if (detail == 1)
                {
                    MeetingQueueBarController.OnClickSpeedUp();
                }
            }, XmlModel.GetLanguage("productionCenter_jiasuwancheng"), XmlModel.GetLanguage("productionCenter_fanhui"), false);
            return;
        }
        FormData _value = data as FormData;
        int _stength = 0;
        // Strength is the sum of all kt entries; the same sum shortens the queue time computed in
        // UpCallBack.
        if (mCityModel.mapStrength != null)
        {
            TownAllTechSpeedValue[] TechStengthList = mCityModel.mapStrength.kt;
            if (TechStengthList != null)
            {
                foreach (TownAllTechSpeedValue _aec in TechStengthList)
                {
                    _stength += _aec.num;
                }
            }
        }
        mNowProductionItem.stength = _stength;
        mNowProductionItem.productListValue = _value;
        string key = _value.formValue.form_id + "_" + _value.formValue.level;
        // Next-level key, e.g. form_id 5 at level 2 gives "5_2" here and "5_3" for key2.
        string key2 = _value.formValue.form_id + "_" + (_value.formValue.level + 1);
        XmlUpdateFormation _xml = XmlModel.Get<XmlUpdateFormation>(key);
        XmlUpdateFormation _xml2 = XmlModel.Get<XmlUpdateFormation>(key2);
        // With no current row, xmlNow keeps whatever the previous click stored, since the object
        // is reused.
        if (_xml != null)
        {
            mNowProductionItem.xmlNow = _xml;
        }
        mNowProductionItem.xmlNext = _xml2;

        mCurValue = _value;
        // A current row with no next row means the top level is reached, so a short toast replaces
        // the popup.
        if (_xml != null && _xml2 == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("meeting_zuigaoji"), null, 1.5f, 888);
        }
        else
        {
            ProductionUpgradePopup.Show(mNowProductionItem, handler);
        }
    }

    void handler(string type, object data)
    {
        // Only this reply acts: it sends the upgrade request for mCurValue, and the result comes
        // back through UpCallBack.
        if (type == "UPGRADE_TECHNOLOGY")
        {
            mModel.UpdateForm(mCurValue.formValue.form_id);
        }
        else if (type == "UpdateResource")
        {
        }
    }

    void DragScrollView()
    {
        // The parent's x of -365 is the list's start: the left arrow shows once scrolled past it,
        // and the right arrow while x is above -365 minus content width plus view width, e.g. 10
        // items of 100 in a 600-wide view give -765.
        mSpLeft.gameObject.SetActive(mScrollView.transform.parent.localPosition.x < -365);
        mSpRight.gameObject.SetActive(mScrollView.transform.parent.localPosition.x > (-365 - mScrollView.DataProvider.Count * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
    }

    private void UpCallBack(object data)
    {
        // The level is raised on the shared entry first, so key holds the new level and oldKey
        // further down the previous one.
        mCurValue.formValue.level++;
        string key = mCurValue.formValue.form_id + "_" + mCurValue.formValue.level;
        XmlUpdateFormation mXml = XmlModel.Get<XmlUpdateFormation>(key);
        // A new level with no table row shows no gift animation.
        if (mXml != null && mXml.lvup_gift != string.Empty)
        {
            System.Collections.Generic.List<Vector3> _SetArrival = new System.Collections.Generic.List<Vector3>();
            System.Collections.Generic.List<CommonRewardValue> _SetAnimation = new System.Collections.Generic.List<CommonRewardValue>();
            CommonRewardValue cr = new CommonRewardValue();
            cr.bid = 16;
            _SetAnimation.Add(cr);
            _SetArrival.Add(Vector3.zero);
            RewardAnimationPopup.Show(_SetAnimation, _SetArrival);
        }
        string oldKey = mCurValue.formValue.form_id + "_" + (mCurValue.formValue.level - 1);
        XmlUpdateFormation old = XmlModel.Get<XmlUpdateFormation>(oldKey);
        if (old != null && mXml != null)
        {
            // The prosperity gain is shown only when positive, e.g. 120 after 100 shows 20.
            if ((mXml.prosperity_value - old.prosperity_value) > 0)
            {
                TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (mXml.prosperity_value - old.prosperity_value), Color.green, 45, null);
            }
        }
        // Past the maximum the whole view is requested again instead of patching the entry.
        if (mCurValue.formValue.level > mMaxLevel)
        {
            mGlobalModel.RequestOpenView();
        }
        else
        {
            updateLabelData(mCurValue);
            for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
            {
                if (mGlobalModel.mFormImg[i].form_id == mCurValue.formValue.form_id)
                {
                    if (mXml != null && old != null)
                    {
                        mGlobalModel.FormCold.tid = mCurValue.formValue.form_id;
                        mGlobalModel.FormCold.stype = 3;
                        mGlobalModel.FormCold.btype = 3;
                        // Queue time is the previous level's time_required shrunk by strength: 600
                        // with strength 200 gives ceil(600 / 1.2) = 500; assigning coolTime pushes
                        // it into the queue bar.
                        mGlobalModel.FormCold.ctime = Mathf.CeilToInt(old.time_required / (1 + mNowProductionItem.stength / 1000.0f));
                        mGlobalModel.FormCold.lv = mCurValue.formValue.level;
                        mGlobalModel.FormCold.quick = 1;
                        MeetingQueueBarController.coolTime = mGlobalModel.FormCold;
                    }
                    // The new level is mirrored into the global model's form array, which
                    // SetFormData then stores.
                    mGlobalModel.mFormImg[i].level = mCurValue.formValue.level;
                    break;
                }
            }
            mGlobalModel.SetFormData(mGlobalModel.mFormImg);
        }
        if (mXml != null)
        {
            int lvCondition = mXml.upgrade_limit;
            // Recomputed with the new level so a formation that just reached the maximum loses its
            // flag.
            mCurValue.isFlag = (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= lvCondition) && (mCurValue.formValue.level < mMaxLevel);
        }
        mListCollection.UpdateItem(mCurValue);
        AudioManager.PlaySound("item_up");
    }

    // 更新标签信息
    private void updateLabelData(FormData value)
    {
        // Uses the same test as isFlag, so a missing row counts as not upgradable.
        string key = value.formValue.form_id + "_" + value.formValue.level;
        int lvCondition = 0;
        XmlUpdateFormation mXml = XmlModel.Get<XmlUpdateFormation>(key);
        if (mXml != null)
        {
            lvCondition = mXml.upgrade_limit;
            if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= lvCondition && value.formValue.level < mMaxLevel)
            {
                CheckAddFlag();
            }
            else
            {
                RemoveCurFlag();
            }
        }
        else
        {
            RemoveCurFlag();
        }
    }

    private void UpdateViewInfo(object data)
    {
        UIHomeBuild mBuild = HomeController.GetBuildByName("Meeting");
        // The building's idle marker is cleared only once per time the flag was set.
        if (mGlobalModel.isMeetingFormation && mBuild != null)
        {
            CityController.RemoveIdle(mBuild);
            mGlobalModel.isMeetingFormation = false;
        }
        FormValue[] formValues = null;
        // Accepts either a result wrapper or a bare array of form values.
        if (data is ResultFormListValue)
        {
            formValues = (data as ResultFormListValue).formList;
        }
        else if (data is FormValue[])
        {
            formValues = data as FormValue[];
        }
        mListCollection.Clear();
        for (int i = 0; i < formValues.Length; i++)
        {
            FormData v = new FormData();
            v.formValue = formValues[i];
            // The first incoming entry becomes selected and mCurValue before its table row is
            // checked.
            if (i == 0)
            {
                v.isSelect = true;
                mCurValue = v;
            }
            else
            {
                v.isSelect = false;
            }
            string key = v.formValue.form_id + "_" + v.formValue.level;
            int lvCondition = 0;

            XmlUpdateFormation mXml = XmlModel.Get<XmlUpdateFormation>(key);
            if (mXml != null)
            {
                lvCondition = mXml.upgrade_limit;
                v.isFlag = mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= lvCondition && v.formValue.level < mMaxLevel;
                // Entries with no row for their current level are left out of the list.
                mListCollection.Add(v);
            }
        }
        mScrollView.DataProvider = mListCollection;
        mScrollView.InvalidAnimateNow(1);

        // The right arrow shows only when total content width exceeds the view, e.g. 8 items of
        // 120 give 960 against an 800-wide view.
        mSpRight.gameObject.SetActive(mScrollView.DataProvider.Count * mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x);

        updateLabelData(mCurValue);
        // Hands the global cooldown to the queue bar so its countdown matches the server data.
        MeetingQueueBarController.coolTime = mGlobalModel.FormCold;
    }

    public void UpdateSelected(FormData value)
    {
        // Reselecting the same entry does nothing; otherwise the old entry is cleared and
        // re-rendered before the new one is marked.
        if (mCurValue != value)
        {
            AudioManager.PlaySound("switch_interface");
            if (mCurValue != null)
            {
                mCurValue.isSelect = false;
                mListCollection.UpdateItem(mCurValue);
            }
            mCurValue = value;
            mCurValue.isSelect = true;
            mListCollection.UpdateItem(mCurValue);
        }
    }

    private void OnDestroy()
    {
        // mModel is set only in Invalidate, so observers are removed only if Start has run.
        if (mModel != null)
        {
            mGlobalModel.RemoveObserver("GetInfo", new NotificationObserver(UpdateViewInfo));
            mModel.RemoveObserver("Update_formation", new NotificationObserver(UpCallBack));
        }
    }

    private void CheckAddFlag()
    {
        RemoveCurFlag();
    }

    private void RemoveCurFlag()
    {
    }
}
