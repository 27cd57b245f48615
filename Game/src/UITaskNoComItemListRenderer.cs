/*
 * Row for one mission group: a title from the first mission's mission_belongname, and a nested
 * list of that group's missions. Child events are forwarded unchanged to this row's handler.
 */
using UnityEngine;
/// <summary>
/// 未完成列表ItemListRenderer
/// </summary>
public class UITaskNoComItemListRenderer : UIItemRenderer
{
    [Tooltip("任务栏背景"), SerializeField]
    private UISprite mSprBackground;

    [Tooltip("任务栏标题"), SerializeField]
    private UILabel mLbTitle;

    [SerializeField , Tooltip("任务列表")]
    private UIListContent mList;

    private int BG_HEIGHT;

    protected override void Start()
    {
        BG_HEIGHT = mSprBackground.height;
        mList.ItemRenderer = AssetManager.LoadAtModule("Item/TaskNoComItemRenderer", "Task");
        mList.eventHandler = TaskHandler;
        base.Start();
    }

    protected override void CommitData()
    {
        ListCollection data = mData as ListCollection;
        // The collection must be non-empty, since element 0 supplies the title and group id.
        mLbTitle.text = (data[0] as XmlMission).mission_belongname;
        mList.childrenCount = data.Count;
        mList.DataProvider = data;
        // BG_HEIGHT is the height for one item. For example, BG_HEIGHT 120, itemSize 60 and 3
        // items give 240.
        mSprBackground.height = (data.Count - 1) * mList.itemSize + BG_HEIGHT;
        eventHandler("InitComplete", (data[0] as XmlMission).mission_belong);
    }

    public void SetPosition(ref Vector3 pos)
    {
        transform.localPosition = pos;
        // Moves pos down by this row's height plus 10, so the next group starts below it.
        pos = pos - new Vector3(0, mSprBackground.height + 10);
    }

    private void TaskHandler(string type, object data)
    {
        eventHandler(type, data);
    }
}
