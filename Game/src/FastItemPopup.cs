/*
 * Shows a dialog for choosing how many of one speed-up item to spend against a running countdown,
 * and reports the choice to a caller-supplied handler. Show instantiates the prefab and fills
 * Data, FREE_TIME and the handler before Unity runs Start. Start wires the buttons and slider, and
 * ChangeDisplay picks the starting count. When a free-time threshold is given, Counter ticks once
 * a second through UpdateManager: it refreshes the free-time tip, re-derives the usable count from
 * Data, and closes the popup when the countdown reaches zero. The chosen count lives in
 * mSliderNum, which the plus and minus buttons, the slider and the display logic all write.
 */
using System;
using UnityEngine;

/// <summary>
/// 加速道具弹出框
/// </summary>
public class FastItemPopup : Popup
{
    /// <summary>
    /// 每次减少或增加显示使用道具的个数
    /// </summary>
    private const int DEFAULT_CHANGE = 1;
    /// <summary>
    /// 免费时间提示语
    /// </summary>
    [SerializeField, Tooltip("免费时间提示语")]
    private UILabel mLbFreeTip;
    /// <summary>
    /// 使用道具加速总时间
    /// </summary>
    [SerializeField, Tooltip("使用道具加速总时间")]
    private UILabel mLbSubTime;
    /// <summary>
    /// 道具使用个数拖动条
    /// </summary>
    [SerializeField, Tooltip("道具使用个数拖动条")]
    private UISlider mUseSlider;
    /// <summary>
    /// 道具使用个数拖动条加按钮
    /// </summary>
    [SerializeField, Tooltip("道具使用个数拖动条加按钮")]
    private UIButton mBtnAddSlider;
    /// <summary>
    /// 道具使用个数拖动条减按钮
    /// </summary>
    [SerializeField, Tooltip("道具使用个数拖动条减按钮")]
    private UIButton mBtnSubSlider;
    /// <summary>
    /// 道具使用个数拖动条标签
    /// </summary>
    [SerializeField, Tooltip("道具使用个数拖动条标签")]
    private UILabel mLbSlider;
    /// <summary>
    /// 使用按钮
    /// </summary>
    [SerializeField, Tooltip("使用按钮")]
    private UIButton mBtnUse;
    /// <summary>
    /// 当前正在使用道具个数
    /// </summary>
    private int mSliderNum;
    /// <summary>
    /// 动态道具使用数量
    /// </summary>
    private int MAX_USE_NUM;
    /// <summary>
    /// 加速时间的cd数据
    /// </summary>
    private SFastItemData Data;
    /// <summary>
    /// 免费时间
    /// </summary>
    private int FREE_TIME;
    /// <summary>
    /// 回调事件
    /// </summary>
    private TypeEventHandler eventHandler;
    /// <summary>
    /// 倒计时
    /// </summary>
    private TimeValue mCountTime;
    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void Start()
    {
        // Clicking the popup's own background closes it.
        UIEventListener.Get(this.gameObject).onClick = delegate
        {
            this.OnClose();
        };

        // Data is assigned by Show before Unity calls Start, so maxUse already holds the cap for
        // the remaining time; ChangeDisplay reads it again later.
        mSliderNum = MAX_USE_NUM = Data.maxUse;
        // Data.lastTime carries the remaining seconds handed over by the caller, so the local
        // countdown starts from the same value as the parent popup.
        mCountTime = TimeValue.CalculateTime(Data.lastTime);
        UIItemItemRenderer item = UnityHelper.Get<UIItemItemRenderer>(transform, "InfoView/ItemRender");
        item.Data = Data.xml.ItemValueType;
        UILabel itemTime = UnityHelper.GetLabel(item, "lbFastTime");
        // FastEffect is formatted as a time span and elsewhere compared with remaining seconds, so
        // it is the seconds that one item removes.
        itemTime.text = TimeValue.FormatSimpleTime(Data.xml.FastEffect);
        UILabel itemNum = UnityHelper.GetLabel(item, "lbFastNum");
        itemNum.text = MAX_USE_NUM.ToString();
        itemNum.gameObject.SetActive(DEFAULT_CHANGE >= Data.xml.Num);

        UILabel desc = UnityHelper.GetLabel(transform, "InfoView/lbDesc");
        desc.text = Data.xml.description;
        //取消按钮
        UIButton btnCancel = UnityHelper.GetButton(transform, "btnCancel");
        EventDelegate.Add(btnCancel.onClick, delegate
        {
            this.OnClose();
        });
        UILabel labelCancel = UnityHelper.GetLabel(btnCancel, "lbName");
        labelCancel.text = XmlModel.GetLanguage("com_cancel");

        //使用按钮
        EventDelegate.Add(mBtnUse.onClick, OnClickUse);
        UILabel labelUse = UnityHelper.GetLabel(mBtnUse, "lbName");
        labelUse.text = XmlModel.GetLanguage("com_use");


        //增加按钮
        EventDelegate.Add(mBtnAddSlider.onClick, delegate
        {
            OnChangeSlider(DEFAULT_CHANGE);
        });

        //减少按钮
        EventDelegate.Add(mBtnSubSlider.onClick, delegate
        {
            OnChangeSlider(-DEFAULT_CHANGE);
        });

        //拖动条
        EventDelegate.Add(mUseSlider.onChange, OnSliderChange);

        // base.Start runs after every handler is wired. ChangeDisplay then moves the slider, and
        // the slider's onChange handler fills the count, tip and time labels.
        base.Start();
        ChangeDisplay();
        // A FREE_TIME of int.MinValue means there is no free threshold; then no countdown is
        // started and the popup stays open until the player closes it.
        if (FREE_TIME != int.MinValue)
        {
            // Any pending Counter is removed before scheduling, so only one once-a-second chain is
            // alive.
            UpdateManager.GetInstance().RemoveDelayCall(Counter);
            if (!mCountTime.IsEqualZero())
            {
                UpdateManager.GetInstance().DelayCall(Counter, 1f);
            }
            else
            {
                // If the remaining time is already zero there is nothing left to speed up, so the
                // popup closes at once.
                OnClose();
            }
        }
    }
    /// <summary>
    /// 更新使用个数等必要显示信息
    /// </summary>
    protected void ChangeDisplay()
    {
        // The cap is reloaded from Data on every call, because Counter may have lowered it through
        // CalculateUse.
        mSliderNum = MAX_USE_NUM = Data.maxUse;
        // is_lack is true when spending every usable item still leaves time on the clock; e.g. a
        // cap of 3 sixty-second items against 300 seconds gives 180 < 300.
        bool is_lack = MAX_USE_NUM * Data.xml.FastEffect < Data.lastTime;
        // With a threshold and enough items, the preselection holds back part of the cap: a cap of
        // 10 gives 4 for the one-minute item, 8 for the five-minute item, and 9 for any other item
        // (0 when the cap is 1).
        if (FREE_TIME != int.MinValue && !is_lack)
        {
            switch ((EFastItemID)Data.xml.item_id)
            {
                case EFastItemID._1_minute:
                    mSliderNum = MAX_USE_NUM - 6;
                    break;
                case EFastItemID._5_minute:
                    mSliderNum = MAX_USE_NUM - 2;
                    break;
                default:
                    mSliderNum = (MAX_USE_NUM == DEFAULT_CHANGE) ? 0 : (MAX_USE_NUM - DEFAULT_CHANGE);
                    break;
            }
        }
        else
        {
            // Without a threshold, or when the items fall short, the preselection is one less than
            // the cap if the items cover the time and the cap is above one; otherwise it is the
            // full cap. For example, a cap of 4 that covers the time gives 3, and a cap of 1 gives
            // 1.
            mSliderNum = (!is_lack && MAX_USE_NUM != DEFAULT_CHANGE) ? (MAX_USE_NUM - DEFAULT_CHANGE) : MAX_USE_NUM;
        }
        // The fixed subtractions above can go below zero for small caps; a cap of 4 one-minute
        // items gives -2, which is raised to 0 here.
        if (mSliderNum < 0)
        {
            mSliderNum = 0;
        }
        mLbSlider.text = FormatString("arena_format", mSliderNum, MAX_USE_NUM);
        // The slider position is the count as a fraction of the cap, so 3 of 4 gives 0.75.
        mUseSlider.value = mSliderNum * 1f / MAX_USE_NUM;
        // There is one stop per whole count from 0 to the cap inclusive, so a cap of 4 gives 5
        // stops.
        mUseSlider.numberOfSteps = MAX_USE_NUM + DEFAULT_CHANGE;
    }
    /// <summary>
    /// 倒计时减1
    /// </summary>
    private void Counter()
    {
        // The countdown is decremented first, so the tip and the cap both use the new remaining
        // time.
        --mCountTime;
        SetFreeTimeTip();
        // CalculateUse returns true only when the cap changed with the falling time, so the
        // player's selection is reset only then.
        if (Data.CalculateUse(mCountTime.AllSecond))
        {
            ChangeDisplay();
        }
        if (!mCountTime.IsEqualZero())
        {
            // Counter reschedules itself each second until the countdown reaches zero.
            UpdateManager.GetInstance().DelayCall(Counter, 1f);
        }
        else
        {
            OnClose();
        }
    }
    /// <summary>
    /// 设置免费时间提示语
    /// </summary>
    private void SetFreeTimeTip()
    {
        if (FREE_TIME == int.MinValue) { return; }
        // after_use is what would remain if the selected items were spent. For example, with 900
        // seconds left, 2 items of 300 and a threshold of 120, 300 remain; that is above 120, so
        // the tip shows 180 more seconds until free.
        int after_use = mCountTime.AllSecond - mSliderNum * Data.xml.FastEffect;
        if (after_use > FREE_TIME)
        {
            mLbFreeTip.text = string.Format(XmlModel.GetLanguage("arena_free_cd_tip"), TimeValue.FormatPrint(after_use - FREE_TIME, true));
        }
        else if (0 <= after_use)
        {
            // If 0 ≤ after_use ≤ FREE_TIME, the selection brings the timer into the free window.
            mLbFreeTip.text = XmlModel.GetLanguage("arena_free_cd_desc_can");
        }
        else
        {
            // A negative after_use means the selection removes more time than is left.
            mLbFreeTip.text = XmlModel.GetLanguage("arena_free_over");
        }
    }
    /// <summary>
    /// 格式化数字字符
    /// </summary>
    private string FormatString(string xmlString, int num1, int num2 = int.MinValue)
    {
        // int.MinValue marks an absent second number and selects the one-argument format.
        if (num2 == int.MinValue)
        {
            return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1));
        }
        return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1), StringHelper.FormatNumber(num2));
    }
    /// <summary>
    /// 增减使用个数
    /// </summary>
    /// <param name="num">增或减的数量</param>
    private void OnChangeSlider(int num)
    {
        AudioManager.PlayButtonSound();
        // The new count is clamped into 0..MAX_USE_NUM, so pressing minus at 0 stays at 0 and
        // pressing plus at the cap stays at the cap.
        int change = mSliderNum + num;
        if (0 > change)
        {
            change = 0;
        }
        if (MAX_USE_NUM < change)
        {
            change = MAX_USE_NUM;
        }
        mSliderNum = change;
        // Only the slider position is set here; the count label, tip and time text are refreshed
        // by OnSliderChange when the slider raises onChange.
        mUseSlider.value = change * 1f / MAX_USE_NUM;
    }
    /// <summary>
    /// 拖动条滑动
    /// </summary>
    private void OnSliderChange()
    {
        // The slider position is converted back into a fractional count; e.g. a cap of 10 at
        // position 0.37 gives 3.7.
        float value = mUseSlider.value * MAX_USE_NUM;
        //只有当滑动超过1才改变
        if (Math.Abs(value - mSliderNum) >= 1 || value == 0)
        {
            // The count is truncated. From 2, a value of 3.7 moves more than one whole item and
            // becomes 3. From 3, a value of 3.7 is less than one item away and is left unchanged.
            mSliderNum = (int)value;
        }
        mLbSlider.text = FormatString("arena_format", mSliderNum, MAX_USE_NUM);
        // The Use button is disabled at a count of zero.
        mBtnUse.isEnabled = 0 != mSliderNum;
        SetFreeTimeTip();
        // The total time shown is the count times the per-item effect; e.g. 3 items of 300 show
        // 900 seconds.
        string time = TimeValue.FormatPrint(mSliderNum * Data.xml.FastEffect, true);
        mLbSubTime.text = string.Format(XmlModel.GetLanguage("arena_fast_time"), time);
    }
    /// <summary>
    /// 使用
    /// </summary>
    private void OnClickUse()
    {
        AudioManager.PlayButtonSound();
        SFastClearCD data = new SFastClearCD();
        // The payload carries the item id and the chosen count. FastPopup passes its OnItemClick
        // as the handler, and OnItemClick forwards this event to the global model.
        data.itemID = Data.xml.item_id;
        data.number = mSliderNum;
        if (eventHandler != null)
        {
            eventHandler("FastClearCD", data);
        }
        // The popup closes whether or not a handler was supplied.
        OnClose();
    }
    /// <summary>
    /// 销毁时
    /// </summary>
    protected override void OnClose()
    {
        // Removing the pending tick stops Counter from running on a closed popup.
        UpdateManager.GetInstance().RemoveDelayCall(Counter);
        base.OnClose();
        AudioManager.PlayCloseSound();
    }
    /// <summary>
    /// 显示页面
    /// </summary>
    /// <param name="data">道具对象，定义好初始化带使用最大数量</param>
    /// <param name="free_time">免费时间</param>
    /// <param name="eventHandler">回调事件</param>
    public static void Show(SFastItemData data, int free_time, TypeEventHandler eventHandler)
    {
        // If the prefab fails to load, the method returns without showing anything.
        GameObject original = AssetManager.LoadAtModule("FastItemPopup", "Controls");
        //实现新的对象
        if (null == original)
        {
            return;
        }
        GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;
        //设置该对象的父结点
        PopupManager.AddPopup(go, true, true, null);

        FastItemPopup script = go.GetComponent<FastItemPopup>();
        // These fields are assigned right after instantiation, before Unity calls Start, which
        // reads all three.
        script.Data = data;
        script.FREE_TIME = free_time;
        script.eventHandler = eventHandler;
    }
}
