/*
 * Passes its data unchanged to an embedded item icon and hands that icon the list handler, so
 * clicks go straight to the list.
 */
using UnityEngine;
/// <summary>
/// 英雄半价活动 半价出售列表渲染器
/// </summary>
public class UIAtvHeroExtraBuyItemRender : UIItemRenderer
{
    //出售英雄ITEM渲染物体
    [SerializeField]
    private UIItemItemRenderer mItem;

    protected override void Start()
    {
        mItem.eventHandler = eventHandler;
        base.Start();
    }

    protected override void CommitData()
    {
        mItem.Data = mData;    
    }
}
