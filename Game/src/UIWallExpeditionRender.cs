/*
 * Shows one soldier type with a slider for its share, from 0 to 100. mValue keeps that share as a
 * number from 0 to 100, while the slider works in 0..1, so every path divides or multiplies by
 * 100. Dragging the slider, the minus and plus buttons, and the Value setter each update the
 * slider, the percentage label and mValue together, then report the change. The two buttons move
 * the value in steps of 1 and stop at 0 and 100.
 */
using UnityEngine;

/// <summary>
/// 远征士兵条目
/// </summary>
public class UIWallExpeditionRender : UIItemRenderer
{
    /// <summary>
    /// 头像背景
    /// </summary>
    private UISprite mHeadBG;

    /// <summary>
    /// 头像图标
    /// </summary>
    private UISprite mHeadIcon;

    /// <summary>
    /// 滑动条
    /// </summary>
    private UISlider mSlider;

    /// <summary>
    /// 兵种名字
    /// </summary>
    private UILabel mCareer;

    /// <summary>
    /// 参战数量
    /// </summary>
    private UILabel mCount;

    /// <summary>
    /// 减少
    /// </summary>
    private UIButton mReduce;

    /// <summary>
    /// 增加
    /// </summary>
    private UIButton mIncrease;

    /// <summary>
    /// 当前值
    /// </summary>
    private float mValue;

    protected override void Start()
    {
        //初始化内部数据
        if (!mIsStart)
        {
            mHeadBG = UnityHelper.GetSprite(transform, "Head");
            mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
            mSlider = UnityHelper.Get<UISlider>(transform, "Slider");
            mCareer = UnityHelper.GetLabel(transform, "Career");
            mCount = UnityHelper.GetLabel(transform, "Count/Label");
            //初始化加减按钮
            mReduce = UnityHelper.GetButton(transform, "Slider/Reduce");
            mIncrease = UnityHelper.GetButton(transform, "Slider/Increase");
            mReduce.onClick.Add(new EventDelegate(OnReduceChangeSlider));
            mIncrease.onClick.Add(new EventDelegate(OnIncreaseChangeSlider));

            mSlider.onChange.Add(new EventDelegate(OnChangeSlider));
            base.Start();
        }
    }
    protected override void CommitData()
    {
        WallSoliderData wall = mData as WallSoliderData;
        // useNum is scaled into the slider range. For example, useNum 40 gives a slider value of
        // 0.4.
        mSlider.value = (float)wall.useNum / 100f;
        // The label shows mValue as it is, not useNum. P0 turns a fraction into a whole percent,
        // so mValue 40 gives 0.4, shown as "40%".
        mCount.text = (mValue / 100f).ToString("P0");
        mCareer.text = wall.name;
    }

    /// <summary>
    /// 发生改变
    /// </summary>
    private void OnChangeSlider()
    {
        if (mData == null)
        {
            return;
        }
        WallSoliderData wall = mData as WallSoliderData;
        if (wall != null)
        {
            // For example, a slider at 0.37 gives mValue 37 and the label "37%".
            mValue = mSlider.value * 100;
            mCount.text = (mValue / 100f).ToString("P0");
            if (eventHandler != null)
            {
                // The renderer itself is passed, so listeners can read Value.
                eventHandler("Change", this);
            }
        }
    }

    /// <summary>
    /// 减少
    /// </summary>
    private void OnReduceChangeSlider()
    {
        AudioManager.PlayButtonSound();
        WallSoliderData wall = mData as WallSoliderData;
        // The lower bound stops the value from going below 0.
        if (wall != null && mValue > 0)
        {
            mValue -= 1;
            // mValue already holds the new number, so the setter's equality check makes this
            // assignment do nothing. The next lines update the slider and label themselves.
            this.Value = mValue;
            mSlider.value = (float)mValue / 100f;
            mCount.text = (mValue / 100f).ToString("P0");
            eventHandler("Change", this);
        }
    }

    /// <summary>
    /// 增加
    /// </summary>
    private void OnIncreaseChangeSlider()
    {
        AudioManager.PlayButtonSound();
        WallSoliderData wall = mData as WallSoliderData;
        // The upper bound caps the value at 100.
        if (wall != null && mValue < 100)
        {
            mValue += 1;
            this.Value = mValue;
            mSlider.value = (float)mValue / 100f;
            mCount.text = (mValue / 100f).ToString("P0");
            eventHandler("Change", this);
        }
    }

    /// <summary>
    /// 设置值
    /// </summary>
    public float Value
    {
        get
        {
            return mValue;
        }
        set
        {
            // Assigning an unchanged value is skipped. Otherwise Start runs first if needed, so
            // the slider and label exist before they are written. For example, 25 sets the slider
            // to 0.25 and the label to "25%".
            if (mValue != value)
            {
                if (!mIsStart)
                {
                    this.Start();
                }
                mSlider.value = (float)value / 100f;
                mCount.text = (value / 100f).ToString("P0");
                mValue = value;
            }
        }
    }
}
