/*
 * List row for an unfinished mission: it shows the description, and a click raises "OpenReward"
 * with its XmlMission.
 */
using UnityEngine;

/// <summary>
/// 未完成任务ItemRenderer
/// </summary>
public class UITaskNoComItemRenderer : UIItemRenderer
{
    [SerializeField, Tooltip("任务描述标签")]
    private UILabel mLbDescription;

    protected override void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {
            eventHandler("OpenReward", mData);
        };
        base.Start();
    }

    protected override void CommitData()
    {
        mLbDescription.text = (mData as  XmlMission).description;
    }
}
