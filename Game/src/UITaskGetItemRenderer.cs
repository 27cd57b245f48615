/*
 * List row for a mission the server reports as ready. It shows the description and selection
 * state. Clicking the row raises "OpenComReward". Clicking the get button plays a tween, and only
 * when the tween finishes does it raise "GetReward" with the row's data.
 */
using UnityEngine;

/// <summary>
/// 已完成任务ItemRenderer
/// </summary>
public class UITaskGetItemRenderer : UIItemRenderer
{
    [SerializeField, Tooltip("任务描述标签")]
    private UILabel mLbDescription;

    [Tooltip("任务选中标识"), SerializeField]
    private UIToggle mSelectToggle;

    [Tooltip("获取奖励动画"), SerializeField]
    private TweenPosition mGetAnimation;

    /// <summary>
    /// Static, so while one row's animation runs every row's get button is ignored. Disable and
    /// destroy clear it.
    /// </summary>
    private static bool isPlay = false;

    protected override void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = delegate (GameObject go) 
        {
            eventHandler("OpenComReward", mData);
        };
        UIButton btn = UnityHelper.GetButton(this.transform, "btnGet");
        EventDelegate.Add(btn.onClick, delegate()
        {
            if (mGetAnimation.enabled || isPlay)
            {
                return;
            }
            isPlay = true;
            mGetAnimation.ResetToBeginning();
            mGetAnimation.enabled = true;
            // The reward event fires only after the animation completes; the lock is released
            // there too.
            EventDelegate.Add(mGetAnimation.onFinished, delegate()
            {
                eventHandler("GetReward", mData);
                isPlay = false;
            } );
        });
        UILabel lbBtnText = UnityHelper.GetLabel(btn, "Label");
        lbBtnText.text = XmlModel.GetLanguage("task_finish");
        base.Start();
        enabled = true;
    }

    protected override void CommitData()
    {
        mLbDescription.text = (mData as XmlMission).description;
        mSelectToggle.value = (mData as XmlMission).isSelect;
    }

    void OnDisable()
    {
        isPlay = false;
        if (mData == null)
        {
            return;
        }
        // The toggle is reset to the mission's isSelect whenever the row is disabled.
        mSelectToggle.value = (mData as XmlMission).isSelect;
    }

    protected void OnDestroy()
    {
        isPlay = false;
    }
}
