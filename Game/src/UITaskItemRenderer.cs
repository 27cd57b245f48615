using UnityEngine;

/// <summary>
/// 任务列表项: one task (TaskListValue) of the task list, with its mission's name and description,
/// and a button that claims the reward through eventHandler("RequstGetReward", this).
/// A task with no XmlMission row asks the list to drop it (eventHandler("DeleteNull", data)).
/// </summary>
public class UITaskItemRenderer : UIItemRenderer
{
    private UILabel mLbName;
    private UILabel mLbDescription;

    protected override void Start()
    {
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbDescription = UnityHelper.GetLabel(transform, "lbDescription");
        UIButton btnGet = UnityHelper.GetButton(transform, "btnGet");
        UnityHelper.GetLabel(btnGet, "Label").text = XmlModel.GetLanguage("task_finish");
        EventDelegate.Add(btnGet.onClick, delegate()
        {
            AudioManager.PlayButtonSound();
            if (eventHandler != null)
            {
                eventHandler("RequstGetReward", this);
            }
        });
        base.Start();
    }

    protected override void CommitData()
    {
        TaskListValue task = mData as TaskListValue;
        if (task == null)
        {
            return;
        }
        XmlMission xml = XmlModel.Get<XmlMission>(task.task_id);
        if (xml == null)
        {
            if (eventHandler != null)
            {
                eventHandler("DeleteNull", task);
            }
            return;
        }
        mLbName.text = xml.mission_name;
        mLbDescription.text = xml.description;
    }
}
