/*
 * Shows a drop-down with one entry per EPrisonSortType value and reports the picked one through a
 * callback. Show loads the prefab, places its background at the given position and stores the
 * handler. Start fills the list from Enum.GetValues. Clicking an entry stores its type, marks a
 * change and closes the popup. OnClose calls the handler only when such a choice was made, so
 * dismissing the popup by clicking the background reports nothing.
 */
using System;
using UnityEngine;

public class PrisonSortPopup : Popup
{
    #region 字段参数
    #region - 常量 -

    //按钮数量限制
    private const int ButtonNumLimit = 5;

    #endregion

    #region - 组件 -

    [Tooltip("背景精灵")]
    [SerializeField]
    private UISprite mSptBg;

    #endregion

    #region - 属性 -

    //数据处理事件器
    private DataChangeHandler mEventHandler;

    //需要返回的类型
    private EPrisonSortType mSortType;

    //是否需要通知改变
    private bool mIsChange;
    #endregion

    #endregion

    #region 数据绑定显示

    /// <summary>
    /// 初始化组件参数
    /// </summary>
    protected override void Start()
    {
        UIEventListener.Get(base.gameObject).onClick = (go) =>
        { 
            OnClose();
        };
        UIListContent list = UnityHelper.Get<UIListContent>(mSptBg, "ButtonPanel/list");
        list.ItemRenderer = AssetManager.LoadAtModule("HeroPrisonSortItemRender", "WarHall/item");
        list.DataProvider = new ListCollection();
        list.eventHandler = delegate(string type, object data)
        {
            //改变类型
            mSortType = (EPrisonSortType)(int)data;
            mIsChange = true;

            this.OnClose();
        };

        //初始化按钮显示
        int sum = 0;
        Array arrSortType = Enum.GetValues(typeof(EPrisonSortType));
        list.childrenCount = arrSortType.Length;
        foreach (object type in arrSortType)
        {
            list.DataProvider.Add(type);

            //未达到按钮数量限制则扩大背景
            if (++sum < ButtonNumLimit)
                mSptBg.height += list.itemSize;
        }
    }

    #endregion

    #region 事件处理
    /// <summary>
    /// 关闭面板时
    /// </summary>
    protected override void OnClose()
    {
        //通知勾选改变
        if (mIsChange && mEventHandler != null)
        {
            mEventHandler(mSortType);
        }

        AudioManager.PlayCloseSound();
        base.OnClose();
    }
    #endregion

    #region 其他逻辑

    /// <summary>
    /// 显示UI
    /// </summary>
    /// <param name="pos">背景位置</param>
    /// <param name="eventHandler">排序类型改变事件</param>
    public static void Show(Vector3 pos, DataChangeHandler eventHandler)
    {
        GameObject prefab = AssetManager.LoadAtModule("view/PrisonSortPopup", "WarHall");
        if (null == prefab)
            return;

        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(obj);
        PrisonSortPopup popup = obj.GetComponent<PrisonSortPopup>();

        // The position goes to the background sprite, not the popup root, so only the menu itself
        // moves to pos.
        popup.mSptBg.transform.position = pos;
        popup.mEventHandler = eventHandler;
    }
    #endregion
}
