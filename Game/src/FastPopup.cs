/*
 * Shows the cooldown-clearing dialog. It has a countdown with a progress bar, a gem price for
 * clearing at once, an optional free-clear row that unlocks near the end, and a list of speed-up
 * items. Show instantiates the prefab and calls SetData; Start then uses those values to label the
 * view, load item definitions and call DisplayView. DisplayView rebuilds the item list and starts
 * Counter, which ticks each second through UIDelayCall. Outside code pushes a new remaining time
 * through the "UpdateFastPopup" observer, and user actions leave through the global model as
 * "FastClearCD", "CloseFastPopup" or whatever an item popup reports. CDGemCost turns remaining
 * seconds into a gem price from a table, and SFastItemData caps how many of one item can be spent
 * on the remaining time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
/// <summary>
/// 消除cdPopup
/// </summary>
public class FastPopup : Popup
{
    /// <summary>
    /// 拖动条的反弹力度
    /// </summary>
    private const int SPRING_STRENGTH = 8;
    /// <summary>
    /// 消除CD宝石消耗标签
    /// </summary>
    [SerializeField, Tooltip("消除CD宝石消耗标签")]
    private UILabel mLbGemCost;
    /// <summary>
    /// 免费加速栏描述标签
    /// </summary>
    [SerializeField, Tooltip("免费加速栏描述标签")]
    private UILabel mLbFreeClear;
    /// <summary>
    /// 免费加速栏加速按钮
    /// </summary>
    [SerializeField, Tooltip("免费加速栏加速按钮")]
    private UIButton mBtnFreeUpgrade;
    /// <summary>
    /// 免费加速栏加速按钮锁
    /// </summary>
    [SerializeField, Tooltip("免费加速栏加速按钮锁")]
    private GameObject mSprLock;
    /// <summary>
    /// CD进度条
    /// </summary>
    [SerializeField, Tooltip("CD进度条")]
    private UIProgressBar mCDSlider;
    /// <summary>
    /// CD进度条标签
    /// </summary>
    [SerializeField, Tooltip("CD进度条标签")]
    private UILabel mLbSlider;
    /// <summary>
    /// 宝石加速栏动画
    /// </summary>
    [SerializeField, Tooltip("宝石加速栏动画")]
    private TweenAlpha mGemClear;
    /// <summary>
    /// 免费加速栏
    /// </summary>
    [SerializeField, Tooltip("免费加速栏")]
    private GameObject mFreeClear;
    /// <summary>
    /// 加速道具列表
    /// </summary>
    [SerializeField, Tooltip("加速道具列表")]
    private UIListContent mFastItemList;
    /// <summary>
    /// 加速道具列表窗口
    /// </summary>
    [SerializeField, Tooltip("加速道具列表窗口")]
    private GameObject mFastItemView;
    /// <summary>
    /// 文字节点
    /// </summary>
    [SerializeField, Tooltip("文字节点")]
    private Transform mFastText;
    /// <summary>
    /// 加速道具列表窗口的默认位置
    /// </summary>
    private Vector3 ORIGIN_ITEMPOS;
    /// <summary>
    /// 各种可用加速物品
    /// </summary>
    private List<XmlEquip> mListItemXml;
    /// <summary>
    /// 训练所可用加速物品
    /// </summary>
    private List<XmlEquip> mListTrainingItemXml;
    /// <summary>
    /// 功能介绍
    /// </summary>
    private string mFunctionInfo;
    /// <summary>
    /// 最大加速时间
    /// </summary>
    private int MaxTime;
    /// <summary>
    /// 免费加速时间
    /// </summary>
    private int FREE_TIME;
    /// <summary>
    /// 加速类型
    /// </summary>
    private EFastType Fast_Type;
    /// <summary>
    /// 消除CD消耗
    /// </summary>
    private CDGemCost mCalculator;
    /// <summary>
    /// 倒计时
    /// </summary>
    private TimeValue mCountTime;
    /// <summary>
    /// Read in OnGemClick to compare the player's gold with the current price.
    /// </summary>
    private UserValue mUserData;
    /// <summary>
    /// Cached in Start so OnDestroy can unregister the same observer.
    /// </summary>
    private GlobalModel mGlobalModel;
    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void Start()
    {
        // The observer is registered first, and OnDestroy removes it.
        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("UpdateFastPopup", DisplayView);
        mUserData = GlobalModel.GetInstance().User;
        // Passing false selects the XmlCDTime table rather than the coin-count table.
        mCalculator = new CDGemCost(false);
        //关闭按钮
        UIButton btnClose = UnityHelper.GetButton(transform, "btnCloce");
        EventDelegate.Add(btnClose.onClick, delegate
        {
            OnClose();
        });
        // Clicking the background closes the popup, the same as the close button.
        UIEventListener.Get(this.gameObject).onClick = delegate
        {
            this.OnClose();
        };
        //标题
        UILabel lbTitle = UnityHelper.GetLabel(transform, "lbTitle");
        lbTitle.text = XmlModel.GetLanguage("arena_fast_title");
        //功能名称
        UILabel lbFunction = UnityHelper.GetLabel(transform, "TopInfo/lbFunction");
        // mFunctionInfo comes from SetData and stays null when no name was given.
        lbFunction.text = mFunctionInfo;
        //使用金币动画结束事件
        EventDelegate.Add(mGemClear.onFinished, OnAnimFinish);
        //宝石加速钮
        UIButton btnGem = UnityHelper.GetButton(mGemClear, "btnGem");
        EventDelegate.Add(btnGem.onClick, OnGemClick);
        //宝石加速文字
        UILabel lbGemClear = UnityHelper.GetLabel(mGemClear, "lbDesc");
        lbGemClear.text = XmlModel.GetLanguage("arena_gem_cost_cd");
        //免费加速栏
        if (FREE_TIME == int.MinValue)
        {
            // Without a free row, the row is hidden and the item list moves up by one item height
            // to fill the gap.
            mFreeClear.SetActive(false);
            mFastItemList.transform.localPosition += new Vector3(0, mFastItemList.itemSize);
        }
        else
        {
            UILabel lbFreeClear = UnityHelper.GetLabel(mFreeClear, "Icon/lbFastTime");
            lbFreeClear.text = XmlModel.GetLanguage("arena_free_icon_tip");
            // The free button starts locked; SetLabelDisplay unlocks it once the remaining time is
            // at or below FREE_TIME.
            mBtnFreeUpgrade.isEnabled = false;
            mSprLock.SetActive(true);
            //免费加速钮
            EventDelegate.Add(mBtnFreeUpgrade.onClick, () => { mGlobalModel.NotifyAnObserver("FastClearCD", default(SFastClearCD)); });
            //免费
            UILabel lbFreeUp = UnityHelper.GetLabel(mBtnFreeUpgrade, "lbName");
            lbFreeUp.text = XmlModel.GetLanguage("city_mianfeijiasu");
        }

        // This position is kept so SetLabelDisplay can spring the list back to it when the free
        // row unlocks.
        ORIGIN_ITEMPOS = mFastItemView.transform.localPosition;
        mFastItemList.DataProvider = new ListCollection();
        // One renderer slot is reserved for every regular and every training item id.
        mFastItemList.childrenCount = Enum.GetValues(typeof(EFastItemID)).Length
            + Enum.GetValues(typeof(EFastTrainingItemID)).Length;
        //获取加速物品
        mFastItemList.ItemRenderer = AssetManager.LoadAtModule("FastItemRenderer", "Controls");
        mFastItemList.eventHandler = OnItemClick;
        mListItemXml = new List<XmlEquip>();
        // One definition is loaded per EFastItemID, keyed by its numeric value as a string; each
        // one is listed whatever its count.
        foreach (EFastItemID item in Enum.GetValues(typeof(EFastItemID)))
        {
            XmlEquip xml = XmlModel.Get<XmlEquip>(((int)item).ToString());
            mListItemXml.Add(xml);
        }
        switch (Fast_Type)
        {
            // Training items are loaded only for the Traning type. Otherwise mListTrainingItemXml
            // stays null, which DisplayView checks.
            case EFastType.Traning:
                mListTrainingItemXml = new List<XmlEquip>();
                foreach (EFastTrainingItemID item in Enum.GetValues(typeof(EFastTrainingItemID)))
                {
                    XmlEquip xml = XmlModel.Get<XmlEquip>(((int)item).ToString());
                    mListTrainingItemXml.Add(xml);
                }
                break;
            default:
                break;
        }
        // The first call passes no argument, so the countdown set by SetData is kept.
        DisplayView();
    }
    void OnDestroy()
    {
        // mGlobalModel is null if Start never ran, in which case no observer was registered.
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateFastPopup", DisplayView);
        }
    }
    /// <summary>
    /// countTime is null on the call from Start. From the observer it carries the new remaining
    /// seconds, unboxed as an int.
    /// </summary>
    private void DisplayView(object countTime = null)
    {
        if (countTime != null)
        {
            //倒计时设定为0时， 加速完成
            if ((int)countTime == 0)
            {
                // Zero means the clearing is done. A close is scheduled after 2.4 seconds, and
                // every active transform, root included, is hidden. The root and the text node are
                // then switched back on so only the text and the success alert show. OnClose
                // cancels this delayed close if the popup closes first.
                UpdateManager.GetInstance().DelayCall(OnClose, 2.4f);
                var items = gameObject.GetComponentsInChildren<Transform>();
                foreach (Transform item in items)
                {
                    item.gameObject.SetActive(false);
                }
                gameObject.SetActive(true);
                mFastText.gameObject.SetActive(true);
                TextAlert.Show(XmlModel.GetLanguage("com_fast_success"), ColorConfig.Green, 45);
                return;
            }
            else
            {
                // A nonzero value restarts the countdown from the pushed time. MaxTime is
                // unchanged, so the progress bar keeps measuring against the original span.
                mCountTime = TimeValue.CalculateTime((int)countTime);
                TextAlert.Show(XmlModel.GetLanguage("com_fast_success"), ColorConfig.Green, 45);
            }
        }
        // A MaxTime of zero means nothing was to be cleared; the popup closes before
        // SetLabelDisplay, which divides by MaxTime.
        if (MaxTime == 0)
        {
            OnClose();
            return;
        }
        SetLabelDisplay();
        // The list is rebuilt from scratch, with fresh SFastItemData made at the current remaining
        // time.
        mFastItemList.DataProvider.Clear();
        if (mListTrainingItemXml != null)
        {
            // Training items go first, and only those with a nonzero count. Regular items follow,
            // each one listed, including those with a count of zero.
            mListTrainingItemXml.Sort(SortFastItem);
            foreach (XmlEquip xml in mListTrainingItemXml)
            {
                if (xml.Num != 0)
                {
                    mFastItemList.DataProvider.Add(new SFastItemData(xml, mCountTime.AllSecond));
                }
            }
        }
        mListItemXml.Sort(SortFastItem);
        foreach (XmlEquip xml in mListItemXml)
        {
            mFastItemList.DataProvider.Add(new SFastItemData(xml, mCountTime.AllSecond));
        }

        if (!mCountTime.IsEqualZero())
        {
            // The first tick is scheduled one second out.
            UIDelayCall.Begin(gameObject, 1f, Counter);
        }
        else
        {
            OnClose();
        }
    }
    /// <summary>
    /// 倒计时
    /// </summary>
    private void Counter()
    {
        // The countdown is decremented before the labels and item caps are recomputed.
        --mCountTime;
        SetLabelDisplay();
        for (int i = 0; i < mFastItemList.DataProvider.Count; i++)
        {
            // Only entries whose cap changed are re-rendered.
            if ((mFastItemList.DataProvider[i] as SFastItemData).CalculateUse(mCountTime.AllSecond))
            {
                mFastItemList.DataProvider.UpdateItem(mFastItemList.DataProvider[i]);
            }
        }
        if (!mCountTime.IsEqualZero())
        {
            UIDelayCall.Begin(gameObject, 1f, Counter);
        }
        else
        {
            // The popup closes when the countdown reaches zero.
            OnClose();
        }
    }
    /// <summary>
    /// 设置倒计时标签，宝石显示，免费显示，进度条
    /// </summary>
    private void SetLabelDisplay()
    {
        // CalculateCost also stores the price in mCalculator.LastCost, which OnGemClick reads.
        mLbGemCost.text = mCalculator.CalculateCost(mCountTime.AllSecond).ToString();
        if (FREE_TIME != int.MinValue)
        {
            // While above the threshold, the wait until free is shown; e.g. 300 left with a
            // threshold of 120 shows 180.
            if (mCountTime.AllSecond - FREE_TIME > 0)
            {
                string time = TimeValue.FormatPrint(mCountTime.AllSecond - FREE_TIME, true);
                mLbFreeClear.text = string.Format(XmlModel.GetLanguage("arena_free_cd_desc"), time);
            }
            else
            {
                // Within the threshold, the free button unlocks, the list springs back to its
                // start position, and the gem row starts its fade, whose end runs OnAnimFinish.
                // This branch runs again on every later tick.
                mBtnFreeUpgrade.isEnabled = true;
                mSprLock.SetActive(false);
                SpringPanel.Begin(mFastItemView, ORIGIN_ITEMPOS, SPRING_STRENGTH);
                mGemClear.enabled = true;
                mLbFreeClear.text = XmlModel.GetLanguage("arena_free_cd_desc_can");
            }
        }
        mLbSlider.text = mCountTime.ToString();
        // The bar shows the elapsed share; e.g. MaxTime 600 with 150 left gives 1 - 0.25 = 0.75.
        UITweenBar.Begin(mCDSlider, 1 - mCountTime.AllSecond * 1f / MaxTime);
    }
    /// <summary>
    /// 排序加速物品
    /// </summary>
    private int SortFastItem(XmlEquip left, XmlEquip right)
    {
        // Items with Num above zero sort before those with Num zero or below, and each group is
        // ordered by ascending FastEffect. For example, owned 300 and 60 and unowned 3600 order as
        // 60, 300, 3600.
        if (left.Num <= 0)
        {
            if (right.Num <= 0)
            {
                return left.FastEffect.CompareTo(right.FastEffect);
            }
            return 1;
        }
        if (right.Num <= 0)
        {
            return -1;
        }
        return left.FastEffect.CompareTo(right.FastEffect);
    }
    /// <summary>
    /// 使用金币动画结束
    /// </summary>
    private void OnAnimFinish()
    {
        //隐藏使用金币
        mGemClear.gameObject.SetActive(false);
        // The shift is one item height, the same offset Start applies when there is no free row.
        Vector3 vector = new Vector3(0, mFastItemList.itemSize);
        //发生位移
        TweenPosition.Begin(mFreeClear, mGemClear.duration, mFreeClear.transform.localPosition + vector);
        TweenPosition.Begin(mFastItemList.gameObject, mGemClear.duration, mFastItemList.transform.localPosition + vector);
    }
    /// <summary>
    /// 宝石钮点击事件
    /// </summary>
    private void OnGemClick()
    {
        // LastCost is the price computed by the latest SetLabelDisplay, that is, for the current
        // remaining time.
        if (mUserData.gold < mCalculator.LastCost)
        {
            Alert.Show(XmlModel.GetLanguage("under_payTip"), XmlModel.GetLanguage("com_tips"),
                2, null, delegate(int select)
                {
                    // A choice of 1 accepts the offer: other listeners are told to close the fast
                    // popup, the Pay module opens, and this popup closes.
                    if (select == 1)
                    {
                        mGlobalModel.NotifyAnObserver("CloseFastPopup", null);
                        ModuleManager.Show("Pay", false);
                        OnClose();
                    }
                });
        }
        else
        {
            // The gem count is read back from the label, which SetLabelDisplay fills with the
            // price as a plain integer string.
            int gem = int.Parse(mLbGemCost.text);
            GoldAlert.Show(SettingConfig.isGoldClearCD, string.Format(XmlModel.GetLanguage("arena_cost_gem_confirm"), gem),
                XmlModel.GetLanguage("com_tips"), 2, null, delegate(int select)
                {
                    if (select == 1)
                    {
                        // On confirmation, FastClearCD goes out with a default payload, the same
                        // as the free path.
                        mGlobalModel.NotifyAnObserver("FastClearCD", default(SFastClearCD));
                    }
                });
        }
    }
    /// <summary>
    /// 子物品点击事件更改页面显示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnItemClick(string type, object data)
    {
        if ("OpenFastItemPopup" == type)
        {
            //页面更改
            SFastItemData item = data as SFastItemData;
            // lastTime is overwritten with the current remaining seconds. FastItemPopup starts its
            // countdown from it and uses it to judge whether the items cover the time.
            item.lastTime = mCountTime.AllSecond;
            // This method is passed as the child's handler, so the child's FastClearCD event comes
            // back here.
            FastItemPopup.Show(item, FREE_TIME, OnItemClick);
        }
        else
        {
            // Every other event type is forwarded unchanged to the global model, and
            // "CloseFastPopup" also closes this popup.
            mGlobalModel.NotifyAnObserver(type, data);
            if ("CloseFastPopup" == type)
            {
                OnClose();
            }
        }
    }
    /// <summary>
    /// 销毁方法
    /// </summary>
    protected override void OnClose()
    {
        //销毁加倒计时事件
        UpdateManager.GetInstance().RemoveDelayCall(OnClose);
        base.OnClose();
        AudioManager.PlayCloseSound();
    }
    /// <summary>
    /// 更改数据，初始化参数
    /// </summary>
    public void SetData(int countTime, string name, int level, int time, bool isShowLv = true, EFastType type = EFastType.Normal)
    {
        // A null name leaves mFunctionInfo null.
        if (name != null)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(name);
            // A level of int.MinValue adds no suffix. With a level but isShowLv false, only a
            // trailing space is appended; with both, the text becomes the name, a space and the
            // formatted com_lv text.
            if (level != int.MinValue)
            {
                builder.Append(' ');
                if (isShowLv)
                {
                    builder.Append(string.Format(XmlModel.GetLanguage("com_lv"), level));
                }
            }
            mFunctionInfo = builder.ToString();
        }
        // countTime is both the countdown start and MaxTime, the full span the progress bar
        // measures against.
        mCountTime = TimeValue.CalculateTime(countTime);
        MaxTime = countTime;
        // A time of int.MinValue means the free row is hidden.
        FREE_TIME = time;
        Fast_Type = type;
    }
    /// <summary>
    /// 显示消除CD弹出框
    /// </summary>
    /// <param name="countTime">加速时间</param>
    /// <param name="name">加速类型标签文字</param>
    /// <param name="level">加速类型标签后等级数</param>
    /// <param name="isFreeUp">免费冷却数值</param>
    /// <param name="isShowLv">加速类型标签后是否显示等级数</param>
    /// <param name="type">加速类型</param>
    public static void Show(int countTime, string name = null, int level = int.MinValue, int isFreeUp = int.MinValue,
        bool isShowLv = true, EFastType type = EFastType.Normal)
    {
        GameObject original = AssetManager.LoadAtModule("FastPopup", "Controls");
        if (null == original)
        {
            return;
        }
        GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;
        PopupManager.AddPopup(go, true, true, null);
        FastPopup script = go.GetComponent<FastPopup>();
        // Show's isFreeUp argument becomes FREE_TIME through SetData.
        script.SetData(countTime, name, level, isFreeUp, isShowLv, type);
    }
}
/// <summary>
/// 消除CDGem消耗计算類
/// </summary>
public class CDGemCost
{
    /// <summary>
    /// Each row's Y1 is a time threshold, Y2 a base cost and Y3 a divisor, as read by the two cost
    /// methods.
    /// </summary>
    private List<XmlCDTime> listXml;
    /// <summary>
    /// lastCost stays int.MinValue until a row matches, and is returned unchanged when no row does.
    /// </summary>
    private int lastCost = int.MinValue;
    public CDGemCost(bool isCoinType)
    {
        // The coin-count rows are copied into a list of XmlCDTime; otherwise the list from
        // XmlModel is kept as returned.
        if (isCoinType)
        {
            listXml = new List<XmlCDTime>();
            foreach (XmlCoinCount item in XmlModel.GetAll<XmlCoinCount>())
            {
                listXml.Add(item);
            }
        }
        else
        {
            listXml = XmlModel.GetAll<XmlCDTime>();
        }
    }
    public int LastCost
    {
        get { return lastCost; }
    }
    ~CDGemCost()
    {
        listXml = null;
    }
    public int CalculateCost(int time)
    {
        // i-- and i++ cancel, so i stays 0. The loop keeps testing the first row and removes it
        // whenever its Y1 is above time, so rows removed here are absent from every later call on
        // this instance.
        for (int i = 0; i < listXml.Count; i--, i++)
        {
            if (time >= listXml[i].Y1)
            {
                // The cost is Y2 plus the time over Y1 divided by Y3, raised by one when the
                // quotient has a fractional part. For example, Y1 60, Y2 5 and Y3 35 at time 130
                // give 70 / 35 = 2 and a cost of 7.
                float plus = (time - listXml[i].Y1) / listXml[i].Y3;
                if (plus != (int)plus)
                {
                    ++plus;
                }
                lastCost = listXml[i].Y2 + (int)plus;
                break;
            }
            listXml.RemoveAt(i);
        }
        return lastCost;
    }
    public int CalculateCostAll(int time)
    {
        // This performs the same lookup without removing rows, so any row in the list can match.
        for (int i = 0; i < listXml.Count; i++)
        {
            if (time >= listXml[i].Y1)
            {
                float plus = (time - listXml[i].Y1) / listXml[i].Y3;
                if (plus != (int)plus)
                {
                    ++plus;
                }
                lastCost = listXml[i].Y2 + (int)plus;
                break;
            }
        }
        return lastCost;
    }
}
/// <summary>
/// 可被设置为data的对象，用来初始化可加速列表
/// </summary>
public class SFastItemData
{
    /// <summary>
    /// The item definition: Num bounds the usable count, and FastEffect is the seconds each item
    /// removes.
    /// </summary>
    public XmlEquip xml;
    /// <summary>
    /// 阶段中剩余时间
    /// </summary>
    private int border = 0;
    /// <summary>
    /// 最大使用数
    /// </summary>
    public int maxUse;
    /// <summary>
    /// 上一次使用时间
    /// </summary>
    public int lastTime = int.MaxValue;
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="xml">物品</param>
    /// <param name="nowTime">当前总时间</param>
    public SFastItemData(XmlEquip xml, int nowTime)
    {
        this.xml = xml;
        // With a count of zero, lastTime is pinned to the current time, CalculateUse always
        // returns false, and maxUse stays 0.
        if ((maxUse = xml.Num) == 0)
        {
            lastTime = nowTime;
        }
        // For a nonzero count, lastTime is int.MaxValue and border is 0, so this first call always
        // recomputes.
        CalculateUse(nowTime);
    }
    /// <summary>
    /// 计算使用数
    /// </summary>
    /// <param name="nowTime">现在总时间</param>
    /// <returns>如果改变个数则返回真，否返回假</returns>
    public bool CalculateUse(int nowTime)
    {
        if (maxUse == 0)
        {
            return false;
        }
        // The cap is recomputed only after the remaining time has fallen more than border seconds
        // since the last recompute.
        if (lastTime - nowTime <= border)
        {
            return false;
        }
        maxUse = xml.Num;
        lastTime = nowTime;
        // The cap is the smaller of Num and now / FastEffect + 1; e.g. a 300-second item with 700
        // left and Num 5 gives 3.
        int time_number = nowTime / xml.FastEffect + 1;
        if (time_number < xml.Num)
        {
            maxUse = time_number;
        }
        // border is the number of seconds until now / FastEffect drops. At 700, 700 % 300 = 100,
        // so the next recompute happens at 599, where the cap becomes 2. An exact multiple uses
        // the full FastEffect instead.
        border = nowTime % xml.FastEffect;
        if (border == 0)
        {
            border = xml.FastEffect;
        }
        return true;
    }
}
