/*
 * Lists the business entries from TrainingModel in a horizontally scrolling head list and drives
 * their upgrades. Start runs Invalidate, which subscribes to "BusinessView" and "UpdateBusy" and
 * asks the model for the list; UpdateViewInfo then rebuilds mListCollection, and clicking a head
 * opens an upgrade popup. Confirming the popup stores the clicked entry in mUpValue and sends the
 * request. UpCallBack then raises that same entry's level, shows gift and prosperity notices and
 * fills in the queue cooldown. mCurValue is the selected or last clicked entry, and each entry's
 * isFlag records whether its next upgrade is currently allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeetingBusinessController : Script
{
    // 第一次初始化
    private bool mInvalidate = false;

    private TrainingModel mModel;
    // 建筑数据
    private CityModel mCityModel;
    // 全球数据
    private GlobalModel mGloablModel;

    #region 上方滚动
    // 头像显示框
    private UIListContent mScrollView;

    #endregion

    #region 正中显示界面

    // 当前数据
    private BusinessViewData mCurValue;

    // the item whose upgrade request is out
    private BusinessViewData mUpValue;

    #endregion

    //  国策数据
    private UIScrollView mListScrollView;
    private ListCollection mListCollection;

    // 箭头
    private UISprite mSpLeft;
    private UISprite mSpRight;

    /// <summary>
    /// Set after the first Invalidate; it gates the refresh in OnEnable.
    /// </summary>
    private bool mIsInit;
    /// <summary>
    /// Highest business level, read from the language table in Invalidate; entries at this level
    /// cannot upgrade.
    /// </summary>
    private int mMaxLevel;
    // new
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

    /// <summary>
    /// 当别的界面添加内政建设的时候重新判断显示升级按钮
    /// </summary>
    void OnEnable()
    {
        // mIsInit skips the first OnEnable, which Unity calls before Start has fetched the models
        // and built the list.
        if (mIsInit && mListCollection != null && mListCollection.Count > 0)
        {
            foreach (BusinessViewData data in mListCollection)
            {
                // Config rows are keyed as business id, underscore, level, e.g. "3_2" for business
                // 3 at level 2.
                XmlConstruction cur = XmlModel.Get<XmlConstruction>(data.busValue.business_id + "_" + data.busValue.cur_level);
                if (cur != null)
                {
                    string[] conditions = cur.upgrade_limit.Split(':');
                    // isFlag is true when the level of building mCityModel.openBuildID reaches the
                    // third colon-separated field of upgrade_limit and the entry is below
                    // mMaxLevel; e.g. "1:1:5" needs building level 5.
                    data.isFlag = mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(conditions[2]) && data.busValue.cur_level < mMaxLevel;
                    mListCollection.UpdateItem(data);
                }
            }
        }
    }

    /// <summary>
    /// init view
    /// </summary>
    private void Invalidate()
    {
        mMaxLevel = int.Parse(XmlModel.GetLanguage("meeting_business_maxlevel"));
        mCityModel = ModelManager.GetModel<CityModel>();
        mGloablModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<TrainingModel>();
        mModel.OpenBusyView();
        mModel.AddObserver("BusinessView", UpdateViewInfo);
        mModel.AddObserver("UpdateBusy", UpCallBack);
        #region 滚动相关初始化

        mSpLeft = UnityHelper.GetSprite(transform, "ArrowPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "ArrowPanel/right");
        // DragScrollView shows the left arrow again once the list parent has moved past x -365.
        mSpLeft.gameObject.SetActive(false);

        mListScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        // The arrows are updated only when dragging stops.
        mListScrollView.onStoppedMoving = DragScrollView;

        mScrollView = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
        mScrollView.eventHandler = OnClickHead;
        mListCollection = new ListCollection();
        #endregion
        mNowProductionItem = new ProductItemValue();
    }

    /// <summary>
    /// 点击头像列表进行升级
    /// </summary>
    /// <param name="type">点击事件</param>
    /// <param name="data">数据</param>
    private void OnClickHead(string type, object data)
    {
        AudioManager.PlaySound("other");
        // 判断队列是否正在占用
        if (MeetingQueueBarController.Time > 0)
        {
            // While the queue is busy no popup opens; picking option 1 in the alert speeds up the
            // running item.
            Alert.Show(XmlModel.GetLanguage("productionCenter_duiliezhanyongzhong"), XmlModel.GetLanguage("productionCenter_tishi"), 2, null, delegate(int detail)
            {
                if (detail == 1)
                {
                    MeetingQueueBarController.OnClickSpeedUp();
                }
            }, XmlModel.GetLanguage("productionCenter_jiasuwancheng"), XmlModel.GetLanguage("productionCenter_fanhui"));
        }
        else
        {
            BusinessViewData bus = data as BusinessViewData;
            // 计算出综合军事力量
            // 国策研究加成
            int sumStrength = 0;
            // Strength is the sum of num over every kt entry of mapStrength, or 0 if either is
            // missing; UpCallBack later uses it to shorten the cooldown.
            if (mCityModel.mapStrength != null)
            {
                TownAllTechSpeedValue[] kts = mCityModel.mapStrength.kt;
                if (kts != null)
                {
                    foreach (TownAllTechSpeedValue kt in kts)
                    {
                        sumStrength += kt.num;
                    }
                }
            }
            mNowProductionItem.stength = sumStrength;
            mNowProductionItem.productListValue = bus;
            string xmlID = bus.busValue.business_id + "_" + bus.busValue.cur_level; // 当前等级字符串
            string next = bus.busValue.business_id + "_" + (bus.busValue.cur_level + 1); // 下一等级字符串
            XmlConstruction xmlTemp = XmlModel.Get<XmlConstruction>(xmlID); // 当前等级实体类
            XmlConstruction xmlNext = XmlModel.Get<XmlConstruction>(next); // 下一等级实体类
            // If the current level has no row, xmlNow keeps the row set by an earlier click.
            if (xmlTemp != null)
            {
                mNowProductionItem.xmlNow = xmlTemp;
            }
            mNowProductionItem.xmlNext = xmlNext;
            mCurValue = bus;
            // 如果当前等级存在而下一等级为空，那么表示到达最高等级
            if (xmlTemp != null & xmlNext == null)
            {
                LabelAlert.Show(XmlModel.GetLanguage("meeting_zuigaoji"), null, 1.5f, 888);
                return;
            }
            // The popup reports back through handler.
            ProductionUpgradePopup.Show(mNowProductionItem, handler);
        }
    }
    private void handler(string type, object data)
    {
        // Only an upgrade confirmation acts here: the last clicked entry becomes mUpValue, so
        // UpCallBack knows which entry the reply belongs to.
        if (type == "UPGRADE_TECHNOLOGY")
        {
            mUpValue = mCurValue;
            mModel.UpdateBusy(mCurValue.busValue.business_id);
        }
    }

    /// <summary>
    /// 拖动的时候更新左右箭头
    /// </summary>
    private void DragScrollView()
    {
        // The list parent's x decides both arrows: the left one shows once x is below -365, and
        // the right one while x is above -365 minus the list width plus the view width; e.g. 6
        // items of size 100 in a 400 wide view keep the right arrow until x reaches -565.
        mSpLeft.gameObject.SetActive(mScrollView.transform.parent.localPosition.x < -365);
        mSpRight.gameObject.SetActive(mScrollView.transform.parent.localPosition.x > (-365 - mScrollView.DataProvider.Count * mScrollView.itemSize
            + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
    }

    /// <summary>
    /// 升级回调
    /// </summary>
    /// <param name="data"></param>
    private void UpCallBack(object data)
    {
        // 获取技术倒计时实体类
        mUpValue.busValue.cur_level++;
        // mUpValue has just been raised by one level, so this key names the new level's row.
        string xmlID = mUpValue.busValue.business_id + "_" + mUpValue.busValue.cur_level;
        XmlConstruction xml = XmlModel.Get<XmlConstruction>(xmlID); // 获取升级后的实体类
        // 如果有升级礼包
        if (xml != null && xml.lvup_gift != string.Empty)
        {
            // 初始化图片
            List<Vector3> listVector = new List<Vector3>();
            // A non-empty lvup_gift plays a single reward with bid 16 at the origin; the gift
            // string itself is not read.
            List<CommonRewardValue> reward = new List<CommonRewardValue>();
            CommonRewardValue tempReward = new CommonRewardValue();
            tempReward.bid = 16;
            reward.Add(tempReward);
            listVector.Add(Vector3.zero);
            RewardAnimationPopup.Show(reward, listVector);
        }
        string last = mUpValue.busValue.business_id + "_" + (mUpValue.busValue.cur_level - 1);
        XmlConstruction xmlLevel = XmlModel.Get<XmlConstruction>(last); // 获取升级前的实体类
        // 为了在下方界面更新其提高数据
        if (xmlLevel != null && xml != null && (xml.prosperity_value - xmlLevel.prosperity_value) > 0)
        {
            // The green notice shows the prosperity gain from the old row to the new one, and only
            // when it is positive; e.g. 120 against 100 shows 20.
            TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (xml.prosperity_value - xmlLevel.prosperity_value), Color.green, 45);
        }
        // 更新国策显示数据，如果数据不存在，那么需要重新更新最高等级
        if (mUpValue.busValue.cur_level > mMaxLevel)
        {
            // Past mMaxLevel the whole list is requested again and UpdateViewInfo rebuilds it.
            mModel.OpenBusyView();
        }
        else
        {
            // Otherwise the matching BusinessData entry gets the new level, and the loop stops at
            // the first matching business_id.
            for (int i = 0; i < mModel.BusinessData.Length; i++)
            {
                if (mModel.BusinessData[i].business_id == mUpValue.busValue.business_id)
                {
                    if (xml != null && xmlLevel != null)
                    {
                        // FormCold is filled only when both the old and new rows exist, then
                        // handed to MeetingQueueBarController.coolTime; its strength comes from
                        // the last head click.
                        mGloablModel.FormCold.tid = mUpValue.busValue.business_id;
                        mGloablModel.FormCold.btype = 3;
                        mGloablModel.FormCold.stype = 1;
                        // Cooldown is the old level's time divided by the strength factor, plus a
                        // fixed extra: e.g. 600 s with strength 500 gives 600/1.5 = 400, plus the
                        // extra, rounded up. With no old level's row the cooldown is skipped.
                        mGloablModel.FormCold.ctime = Mathf.CeilToInt((xmlLevel.time_required / (1 + mNowProductionItem.stength / 1000f)) + int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        mGloablModel.FormCold.lv = mUpValue.busValue.cur_level;
                        mGloablModel.FormCold.quick = 1;
                        MeetingQueueBarController.coolTime = mGloablModel.FormCold;
                    }
                    mModel.BusinessData[i].cur_level = mUpValue.busValue.cur_level;
                    break;
                }
            }
            // Refreshes from mCurValue, which can differ from mUpValue if UpdateSelected changed
            // the selection while the request was out.
            updateLabelData(mCurValue);
        }

        // isFlag is recomputed for the new level with the same rule as in OnEnable; if the new
        // level has no row, the flag keeps its old value.
        if (xml != null)
        {
            string[] conditions = (xml != null ? xml.upgrade_limit : string.Empty).Split(':');
            mUpValue.isFlag = mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(conditions[2]) && mUpValue.busValue.cur_level < mMaxLevel;
        }
        mListCollection.UpdateItem(mUpValue);

        AudioManager.PlaySound("item_up");
    }

    /// <summary>
    /// 更新下方显示的信息，这里的数据都是使用可升级的数据
    /// </summary>
    /// <param name="value"></param>
    private void updateLabelData(BusinessViewData value)
    {
        // Uses the entry's current level row and the same condition as isFlag to choose
        // CheckAddFlag or RemoveCurFlag; it also uses RemoveCurFlag when no row exists.
        string xmlID = value.busValue.business_id + "_" + value.busValue.cur_level;
        string[] cost = new string[2];
        string[] conditions = new string[6];
        XmlConstruction curService = XmlModel.Get<XmlConstruction>(xmlID); // 获取实体类数据
        if (curService != null)
        {
            cost = (curService != null ? curService.cost : string.Empty).Split(':');
        }
        // 为了解决没有实体类，那么本来不点击下方界面就会显示上一个
        if (curService != null)
        {
            conditions = curService.upgrade_limit.Split(':');
            // 如果等级满足要求以及不超过最高等级则允许升级
            if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(conditions[2]) && value.busValue.cur_level < mMaxLevel)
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

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="data"></param>
    private void UpdateViewInfo(object data)
    {
        // data is expected to be a ResultBusinessListValue; its coldteam becomes the queue
        // cooldown at the end.
        ResultBusinessListValue mListData = data as ResultBusinessListValue;
        UIHomeBuild build = HomeController.GetBuildByName("Meeting");
        // A pending Meeting flag is used up here: the idle figure on the Meeting building is
        // removed and the flag is cleared.
        if (mGloablModel.isMeetingBussine && build != null)
        {
            CityController.RemoveIdle(build);
            mGloablModel.isMeetingBussine = false;
        }
        mListCollection.Clear();
        // The first BusinessData entry always becomes mCurValue, but it is listed, like every
        // entry, only if its current level has a config row.
        for (int i = 0; i < mModel.BusinessData.Length; i++)
        {
            BusinessViewData tmpValue = new BusinessViewData();
            tmpValue.busValue = mModel.BusinessData[i];
            // 设置默认值（为了防止其他建筑发生更改，那么左右移动将会变化）
            if (i == 0)
            {
                tmpValue.isSelect = true;
                mCurValue = tmpValue;
            }
            else
            {
                tmpValue.isSelect = false;
            }
            string xmlID = tmpValue.busValue.business_id + "_" + tmpValue.busValue.cur_level;
            XmlConstruction xml = XmlModel.Get<XmlConstruction>(xmlID);
            if (xml != null)
            {
                string[] conditions = xml.upgrade_limit.Split(':');
                tmpValue.isFlag = mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(conditions[2]) && tmpValue.busValue.cur_level < mMaxLevel;
                mListCollection.Add(tmpValue);
            }
        }
        // e.g. 5 items of size 120 need 600, which is wider than a 500 wide view, so the right
        // arrow shows.
        mScrollView.DataProvider = mListCollection;
        mScrollView.InvalidAnimateNow(1);
        // 如果滚动框的数据大于当前Drag窗口的大小，那么才显示右边的进度条
        mSpRight.gameObject.SetActive(mScrollView.DataProvider.Count * mScrollView.itemSize >
            mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x);

        updateLabelData(mCurValue); // 更新右边的显示数据，会默认为选中第一个
        MeetingQueueBarController.coolTime = mListData.coldteam;
    }
    /// <summary>
    /// 升级点击
    /// </summary>
    private void ClickUp()
    {
        // Uses the same request path as handler, but once the selected entry is at mMaxLevel it
        // shows a notice instead.
        if (mCurValue.busValue.cur_level >= mMaxLevel)
        {
            LabelAlert.Show(XmlModel.GetLanguage("8_4"), null, 1.5f, 888);
        }
        else {
            mUpValue = mCurValue;
            mModel.UpdateBusy(mCurValue.busValue.business_id);
        }
    }

    /// <summary>
    /// 更新选中状态
    /// </summary>
    /// <param name="value"></param>
    public void UpdateSelected(BusinessViewData value)
    {
        // Compared by reference: picking the already selected entry does nothing; otherwise the
        // old entry is unselected and both entries are redrawn.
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
        if (mModel != null)
        {
            // Removes both observers that Invalidate added.
            mModel.RemoveObserver("BusinessView", UpdateViewInfo);
            mModel.RemoveObserver("UpdateBusy", UpCallBack);
        }
    }

    // 设置打开按钮
    private void CheckAddFlag()
    {
        // Delegates to RemoveCurFlag.
        RemoveCurFlag();
    }

    // 隐藏打开按钮
    private void RemoveCurFlag()
    {
    }
}
