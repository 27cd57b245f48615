/*
 * Reward cell whose data is a comma-separated string. The split fields go to the icon renderer,
 * and a click opens ItemDescPopup with the raw string.
 */
using UnityEngine;
/// <summary>
/// 任务奖励ItemRenderer
/// </summary>
public class UITaskRewardItemRenderer : UIItemRenderer
{
    [SerializeField, Tooltip("奖励图标")]
    private UIItemItemRenderer mSpIcon;

    [SerializeField, Tooltip("数量")]
    private UILabel mLblText;

    protected override void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {
            ItemDescPopup.Show(mData, null, 1);
        };
        mSpIcon.CompleteIconEvent = CompleteIconEvent;
        base.Start();
    }

    protected override void CommitData()
    {
        string itemString = mData as string;
        string[] vec = itemString.Split(',');
        mSpIcon.Data = vec;
        // Needs at least three fields; a third field of 5 shows "+5".
        mLblText.text = string.Format("+{0}", vec[2]);
    }

    private void CompleteIconEvent(object data)
    {
        mSpIcon.SetLbFastTimeNoActive();
    }
}
