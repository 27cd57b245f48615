/*
 * Draws one points reward row from an EliteTargetValue: a tick when the target is completed, the
 * points, the total worth, and a list of reward icons that open item descriptions when clicked.
 */
using UnityEngine;

//专属活动的积分奖励渲染器
public class UIActivityNorRewardItemRenderer : UIItemRenderer
{
    [Tooltip("完成积分标记物体")]
    [SerializeField]
    private GameObject mObjTick;

    [Tooltip("积分标签")]
    [SerializeField]
    private UILabel mLbPoint;

    [Tooltip("总价值标签")]
    [SerializeField]
    private UILabel mLbWorth;

    [Tooltip("奖励列表")]
    [SerializeField]
    private UIListContent mListReward;

    protected override void Start()
    {
        // The list gets its own collection and uses the shared item prefab as its renderer.
        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mListReward.eventHandler = ShowItemDesc;
        
        base.Start();
    }

    private void ShowItemDesc(string type, object data)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(data);
    }

    protected override void CommitData()
    {
        EliteTargetValue value = mData as EliteTargetValue;
        // The tick is shown only while isCompleted is true.
        mObjTick.SetActive(value.isCompleted);
        // The localized templates receive the point value and the worth as {0}.
        mLbPoint.text = string.Format(XmlModel.GetLanguage("activity_normal_point"), value.point);
        mLbWorth.text = string.Format(XmlModel.GetLanguage("activity_normal_worth"), value.value_worth);
        mListReward.DataProvider.Clear();
        foreach (string t in value.GetReward)
            mListReward.DataProvider.Add(t);
        // The child count equals the number of rewards exactly, with no padding to whole rows.
        mListReward.childrenCount =  (mListReward.DataProvider.Count);
    }
}
