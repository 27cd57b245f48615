/*
 * Renders one timed task row with a quality frame, name, duration, progress bar, countdown, start
 * or collect button and select toggle, reporting actions to the owner through eventHandler.
 * CommitData decides what is visible from the task's state and registers CounterComplete with
 * UpdateManager while time remains. CounterComplete counts down and, at zero, marks the task
 * finished and commits again. The static isPlay is shared by every row, so only one reward
 * animation runs at a time.
 */
using UnityEngine;

/// <summary>
/// 倒计时，单项任务渲染
/// </summary>
public class TaskCounterItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 任务图标边框的精灵名称
    /// </summary>
    private const string QUALITY_NAME = "item_{0}";

    /// <summary>
    /// 任务图标边框精灵
    /// </summary>
    [SerializeField]
    [Tooltip("任务图标品质边框精灵")]
    private UISprite mIconQualityBg;

    /// <summary>
    /// 任务品质图标
    /// </summary>
    [Tooltip("任务品质图标")]
    [SerializeField]
    private UISprite mIconQuality;

    /// <summary>
    /// 任务描述标签
    /// </summary>
    [SerializeField]
    [Tooltip("任务描述标签")]
    private UILabel mLbDescription;

    /// <summary>
    /// 任务所需时间标签
    /// </summary>
    [SerializeField]
    [Tooltip("任务所需要时间标签")]
    private UILabel mLbNeedTime;

    /// <summary>
    /// 任务进度条
    /// </summary>
    [SerializeField]
    [Tooltip("任务进度条")]
    private UIProgressBar mTimeSlider;

    /// <summary>
    /// 剩余时间
    /// </summary>
    private TimeValue mCountTime;

    /// <summary>
    /// 任务进度条时间标签
    /// </summary>
    [SerializeField]
    [Tooltip("任务进度条时间标签")]
    private UILabel mLbTime;

    /// <summary>
    /// 任务加速按钮
    /// </summary>
    [Tooltip("任务加速按钮")]
    [SerializeField]
    private UIButton mBtnFast;

    /// <summary>
    /// 任务开始获取按钮
    /// </summary>
    [Tooltip("任务开始获取按钮")]
    [SerializeField]
    private UIButton mBtnStartGet;

    /// <summary>
    /// 获取奖励动画
    /// </summary>
    [Tooltip("获取奖励动画")]
    [SerializeField]
    private TweenPosition mGetAnimation;

    /// <summary>
    /// 正在播动画
    /// </summary>
    private static bool isPlay = false;

    /// <summary>
    /// 任务开始获取按钮标签
    /// </summary>
    [SerializeField]
    [Tooltip("任务开始获取按钮标签")]
    private UILabel mLbBtnStartGet;

    /// <summary>
    /// 任务选中标识
    /// </summary>
    [Tooltip("任务选中标识")]
    [SerializeField]
    private UIToggle mSelectToggle;

    /// <summary>
    /// 我是任务数据
    /// </summary>
    private TaskInteriorValue data
    {
        get {
            // Null when mData is not a TaskInteriorValue; the handlers and CommitData read it
            // without a check.
            return mData as TaskInteriorValue;
        }
    }

    protected override void Start()
    {
        mCountTime = new TimeValue();
        EventDelegate.Add(mSelectToggle.onChange, () =>
        {
            if (mSelectToggle.value)
            {
                // Raised only when the toggle turns on, with the task's xml as data.
                eventHandler("OpenReward", data.xml);
            }
        });
        EventDelegate.Add(mBtnFast.onClick, () =>
        {
            // Writes the live remaining seconds back into the task data before the owner opens the
            // speed-up view.
            data.data.mtime = mCountTime.AllSecond;
            eventHandler("OpenFastInterior", mData);
        });
        EventDelegate.Add(mBtnStartGet.onClick, () =>
        {
            if (data.isQuickFinish || data.data.isFinishTask)
            {
                // Ignored while this row's tween runs or any row's animation is playing.
                if (mGetAnimation.enabled || isPlay)
                {
                    return;
                }
                isPlay = true;
                mGetAnimation.ResetToBeginning();
                mGetAnimation.enabled = true;
                // The GetReward event is raised only when the animation finishes, and the static
                // flag is cleared then.
                EventDelegate.Add(mGetAnimation.onFinished, () =>
                {
                    eventHandler("GetReward", data.xml);
                    isPlay = false;
                });
            }
            else
            {
                // A task that is neither finished nor quick-finished is started instead,
                // identified by its id.
                eventHandler("StartInteriorTask", data.id);
            }
        });
        mLbBtnStartGet.text = XmlModel.GetLanguage("task_finish");
        base.Start();
        this.enabled = true;
    }

    protected override void CommitData()
    {
        mIconQualityBg.spriteName = string.Format(QUALITY_NAME, data.xml.quality);
        mIconQuality.spriteName = data.xml.quality_client;
        mLbDescription.text = data.xml.name;
        bool isNotStarNow = data.data.isNotStart;
        // The bar shows only while the task has started and isn't finished.
        mTimeSlider.gameObject.SetActive(!isNotStarNow && !data.data.isFinishTask);
        // The button shows when the task hasn't started and isStartOrFinish is false, or when it
        // is finished or quick-finished.
        mBtnStartGet.gameObject.SetActive((isNotStarNow && !data.isStartOrFinish)|| data.data.isFinishTask || data.isQuickFinish);
        mLbNeedTime.text = mBtnStartGet.gameObject.activeInHierarchy ? TimeValue.FormatPrint(data.xml.times) : string.Empty;
        mSelectToggle.value = data.isSelect;
        //设置进度条
        if (!isNotStarNow)
        {
            // Filled fraction is elapsed over total time: with times 600 and mtime 150 remaining
            // the bar reads 0.75.
            mTimeSlider.value = 1 - (float)(data.data.mtime) / (float)(data.xml.times);
            mCountTime.SetTime(data.data.mtime);
            // Removed before any re-adding, so repeated commits never register the handler twice.
            UpdateManager.GetInstance().RemoveTimerHandler(CounterComplete);
            if (!mCountTime.IsEqualZero())
            {
                UpdateManager.GetInstance().AddTimerHandler(CounterComplete, 1, -1);
            }
            mLbTime.text = mCountTime.ToString();
        }
        string text;
        //设置按钮标签
        if (data.isQuickFinish)
        {
            text = "task_interior_automatic";
        }
        else
        {
            if (data.data.isFinishTask)
            {
                text = "task_finish";
            }
            else
            {
                text = "com_start";
            }
        }
        mLbBtnStartGet.text = XmlModel.GetLanguage(text);
    }

    /// <summary>
    /// 倒计时结束
    /// </summary>
    private void CounterComplete()
    {
        // Steps the countdown down one second and tweens the bar to the new fraction.
        mCountTime--;
        UITweenBar.Begin(mTimeSlider, 1 - (float)(mCountTime.AllSecond) / (float)(data.xml.times), 1f);
        mLbTime.text = mCountTime.ToString();
        if (mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(CounterComplete);
            // Marks the task finished and commits again, which hides the bar and shows the collect
            // button.
            data.data.isFinishTask = true;
            CommitData();
        }
    }

    private void OnDisable()
    {
        // Clears the shared flag so rows can play the animation again after this one is disabled
        // mid-play.
        isPlay = false;
        if (data == null)
        {
            return;
        }
        mSelectToggle.value = data.isSelect;
    }

    protected void OnDestroy()
    {
        isPlay = false;
        // Unregisters the timer so UpdateManager stops calling into a destroyed row.
        UpdateManager.GetInstance().RemoveTimerHandler(CounterComplete);
    }
}
