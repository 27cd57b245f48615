/*
 * A confirmation popup for refreshing tasks. Show loads the prefab, adds it as a popup, fills in
 * the title, text and button labels and records the task type; Start then shows how many of that
 * type's refresh item the user holds. The yes and no buttons report through closeHandler before
 * destroying the popup, while the close button destroys it without calling the handler. A static
 * counter of open alerts sets each new popup's panel depth, so later ones draw above earlier ones.
 */
using System;
using UnityEngine;

public class TaskRefreshAlert : DisableBehaviour
{
    public const int CLOSE = -1;
    /// <summary>
    /// NO and YES are what OnClickNo and OnClickYes pass to closeHandler; Show also compares its
    /// flag against them as a button count.
    /// </summary>
    public const int NO = 0;
    public const int YES = 1;

    public CloseEventHandler closeHandler;
    public UIGrid grid;
    public GameObject btnYes;
    public UILabel lbYes;
    public GameObject btnNo;
    public UILabel lbNo;
    public UILabel title;
    public UILabel text;
    public GameObject btnClose;
    public UIItemItemRenderer item;

    private ETaskType ViewType;

    public UILabel lbNum;
    /// <summary>
    /// Shared by every instance: the number of alerts whose Start has run and that have not been
    /// closed yet.
    /// </summary>
    private static int mCount = 0;

    
    protected override void Start()
    {
        // Counted in Start, so Show reads the count before the new alert adds itself.
        mCount++;
        int itemID = GetItemID();
        item.Data = itemID;
        ItemValue itemV = GlobalModel.GetInstance().GetItemById(itemID);

        int itemNum;
        // An item the user does not own shows as 0.
        if (itemV == null)
        {
            itemNum = 0;
        }
        else
        {
            itemNum = itemV.num;
        }
        lbNum.text = string.Format(XmlModel.GetLanguage("task_refresh_alert_tip"), itemNum);
        base.Start();
    }

    private int GetItemID()
    {
        // Interior, Family and Oders each map to a fixed item id; any other type gives 0.
        if (ViewType == ETaskType.Interior )
        {
            return 12030316;
        }
        else if (ViewType == ETaskType.Family)
        {
            return 12030317;
        }
        else if (ViewType == ETaskType.Oders)
        {
            return 12030002;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 关闭提示框
    /// </summary>
    /// <param name="detail">0.点击取消按钮 1.点击确认按钮</param>
    void Close(int detail)
    {
        if (closeHandler != null)
        {
            // The handler runs before the popup is destroyed, so it still sees the live component.
            closeHandler(detail);
        }

        GameObject.Destroy(gameObject);
        mCount--;
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // Closes without calling closeHandler, so the caller is not told.
        GameObject.Destroy(gameObject);
        mCount--;
    }
    /// <summary>
    /// 点击确定按钮
    /// </summary>
    public void OnClickYes()
    {
        AudioManager.PlayButtonSound();
        Close(YES);
    }

    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void OnClickNo()
    {
        AudioManager.PlayCloseSound();
        Close(NO);
    }

    /// <summary>
    /// 确认按钮文本
    /// </summary>
    public string LabelYes
    {
        set
        {
            lbYes.text = value;
        }
    }

    /// <summary>
    /// 取消按钮文本
    /// </summary>
    public string LabelNo
    {
        set
        {
            lbNo.text = value;
        }
    }

    /// <summary>
    /// 显示提示框
    /// </summary>
    /// <param name="text">显示文本</param>
    /// <param name="title">标题</param>
    /// <param name="flag">按钮显示标志 0.没有按钮 1.显示确认按钮 2.显示确认和取消按钮</param>
    /// <param name="parent">父类控件</param>
    /// <param name="handler">关闭事件处理</param>
    /// <param name="okLb">默认确认按钮</param>
    /// <param name="noLb">默认取消按钮</param>
    /// <param name="visitableClose">关闭按钮是否显示</param>
    public static TaskRefreshAlert Show(ETaskType viewType,String text = "", String title = "",int flag = YES, Transform parent = null,
        CloseEventHandler closeHandler = null, String okLb = null, String noLb = null, bool visitableClose = false)
    {
        GameObject binding = AssetManager.LoadAtModule("View/TaskRefreshAlert","Task");
        if (binding == null)
        {
            return null;
        }
        GameObject alert = GameObject.Instantiate(binding) as GameObject;
        PopupManager.AddPopup(alert, true,true,parent);

        UIPanel panel = alert.GetComponent<UIPanel>();
        // Depth grows with the open-alert count: with two alerts open, the next one gets 890.
        panel.depth = 888 + mCount;

        TaskRefreshAlert component = alert.GetComponent<TaskRefreshAlert>();
        component.closeHandler = closeHandler;
        component.text.text = text;
        component.title.text = title;

        //判断按钮显示
        component.btnYes.SetActive(flag > 0);
        component.btnNo.SetActive(flag > 1);
        component.grid.enabled = true;
        component.grid.Reposition();
        //设置按钮的文本
        if (XmlModel.GetLanguage("com_confirm") != null)
        {
            okLb = okLb == null ? XmlModel.GetLanguage("com_confirm"): okLb;
        }
        else
        {
            okLb = okLb == null ? "OK": okLb;
        }
        if (XmlModel.GetLanguage("com_cancel") != null)
        {
            noLb = noLb == null ? XmlModel.GetLanguage("com_cancel"): noLb;
        }
        else
        {
            noLb = noLb == null ? "Cancel": noLb;
        }
        component.lbYes.text = okLb;
        component.lbNo.text = noLb;

        component.btnClose.SetActive(visitableClose);

        // Stored for GetItemID, which Start uses to pick the item shown.
        component.ViewType = viewType;
        return component;
    }

}
