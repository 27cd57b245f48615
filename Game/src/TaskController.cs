/*
 * Builds the task window: a title, a close button, and a tab strip. Each tab loads a view prefab
 * and carries a red-dot flag and count read from TaskModel. Tabs are added in order: main,
 * interior, family (only once the user level reaches the Family open point), then chest.
 * RefreshView then shows mStartIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskController : Window
{
    TaskModel mModel;

    protected override void Start()
    {
        mLbTitle = UnityHelper.GetLabel(transform , "background/Title/Label");
        mLbTitle.text = XmlModel.GetLanguage("task_title");
        UIButton btnClose = UnityHelper.GetButton(transform, "background/btnClose");
        EventDelegate.Add(btnClose.onClick, OnClose);
        mTabList = UnityHelper.Get<UIListContent>(transform, "TabView/listContent");
        mTabList.ItemRenderer = LoadItem("TaskTabItemRender");
        mTabList.eventHandler = OnSelectTab;
        mTabCollection = new ListCollection();
        mViewPrefabs = new Dictionary<int, GameObject>();
        mViewGos = new Dictionary<int, GameObject>();
        mModel = ModelManager.GetModel<TaskModel>();
        // The main tab is flagged when DicXmlCompleted is non-empty and always passes 0 as its
        // count, so the tab shows the exclamation mark, never a number.
        int num = mModel.DicXmlCompleted.Count;
        bool flag = 0 == num ? false: true;
        AddView(XmlModel.GetLanguage("task_title"), string.Empty, LoadView("TaskMainView"), flag, 0);
        // A claimable task forces the count to 0 but keeps the flag on. For example, CheckRedNum 3
        // with IsCanGet false shows "3"; with IsCanGet true the tab shows the exclamation mark
        // instead.
        num = mModel.GetTaskCache(ETaskType.Interior).CheckRedNum;
        if (mModel.GetTaskCache(ETaskType.Interior).IsCanGet)
            num = 0;
        flag = 0 == num && !mModel.GetTaskCache(ETaskType.Interior).IsCanGet ? false : true;
        AddView(XmlModel.GetLanguage("task_interior_title"), string.Empty, LoadView("TaskInteriorView"), flag, num);
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        if (GlobalModel.GetUser().level >= cityModel.GetXmlByName("Family").open_point)
        {
            num = mModel.GetTaskCache(ETaskType.Family).CheckRedNum;
            if (mModel.GetTaskCache(ETaskType.Family).IsCanGet)
                num = 0;
            flag = 0 == num && !mModel.GetTaskCache(ETaskType.Family).IsCanGet ? false : true;
            AddView(XmlModel.GetLanguage("task_family_title"), string.Empty, LoadView("TaskFamilyView"), flag, num);
        }
        // ChestDataCache is read directly, so a chest reply must have arrived before this window
        // starts.
        num = mModel.ChestDataCache.data.waitOrGetChestNum;
        flag = 0 == num ? false : true;
        AddView(XmlModel.GetLanguage("task_chest_title"), string.Empty, LoadView("TaskChestView"), flag , num);
        UIScrollView view = UnityHelper.Get<UIScrollView>(transform, "TabView");
        view.contentPivot = UIWidget.Pivot.Center;
        RefreshView(mStartIndex);
    }

    /// <summary>
    /// The selected tab's flag is read before the base selection runs. It is then written onto
    /// mLastTab, whose item is refreshed in the tab collection.
    /// </summary>
    protected override void ChangeSelect(TabData data)
    {
        bool isFlag = data.isFlag;
        base.ChangeSelect(data);
        mLastTab.isFlag = isFlag;
        mTabCollection.UpdateItem(mLastTab);
    }
}
