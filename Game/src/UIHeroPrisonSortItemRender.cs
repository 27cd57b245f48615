/*
 * A single sort-option button. CommitData shows the name of the EPrisonSortType held in mData. A
 * click hands that same mData to the owning list's eventHandler with an empty type string, and the
 * list treats it as the chosen sort.
 */
using UnityEngine;

public class UIHeroPrisonSortItemRender : UIItemRenderer
{
    #region 字段参数
    #region - 组件 -

    [Tooltip("按钮标签")]
    [SerializeField]
    private UILabel mLbName;

    #endregion
    #endregion

    #region 数据绑定显示

    /// <summary>
    /// 初始化组件参数
    /// </summary>
    protected override void Start()
    {
        UIButton button = this.GetComponent<UIButton>();
        if (null != button)
        {
            EventDelegate.Add(button.onClick, delegate()
            {
                //通知容器数据改变
                if (this.eventHandler != null)
                    this.eventHandler(string.Empty, mData);
            });
        }
        base.Start();
    }

    /// <summary>
    /// 设置数据并显示
    /// </summary>
    protected override void CommitData()
    {
        EPrisonSortType data = (EPrisonSortType)(int)mData;
        mLbName.text = CFormatPrisonSort.GetName(data);
    }

    #endregion
}
