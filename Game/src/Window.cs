using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A module window with a title, a close button and a row of tabs, each tab showing its own view.
/// Subclasses add their tabs in InitView (AddView); the tab opened first is the page given to
/// Window.Show. A tab's view is made from its prefab the first time the tab is selected, as a child
/// of the window at the tab's position and scale, and is hidden (or destroyed, with isDestroy)
/// when another tab is selected.
/// </summary>
public class Window : Controller
{
    protected UILabel mLbTitle;
    protected UIListContent mTabList;
    protected ListCollection mTabCollection;
    // View prefab and live view of each tab, by tab index
    protected Dictionary<int, GameObject> mViewPrefabs;
    protected Dictionary<int, GameObject> mViewGos;
    protected GameObject mCurView;
    // The selected tab
    protected TabData mLastTab;
    // Tab selected when the window starts
    protected int mStartIndex;
    // The window's own object
    protected GameObject mWindow;
    protected CityModel kc;

    /// <summary>
    /// Opens the module name (see ModuleManager.Show) at tab page; with a parent it opens as a
    /// popup under it.
    /// </summary>
    public static void Show(string name, int page = 0, Transform parent = null)
    {
        // A building's window shows that building (BuildDecsController reads it)
        CityModel city = ModelManager.GetModel<CityModel>();
        XmlBuild build = city.GetXmlByName(name);
        if (build != null)
        {
            city.openBuildID = build.id;
        }
        GameObject go = null;
        if (parent != null)
        {
            go = ModuleManager.Show(name, parent);
        }
        else
        {
            ModuleManager.Show(name, false);
            go = ModuleManager.Current;
        }

        if (go != null && go.name == name)
        {
            Window window = go.GetComponent<Window>();
            if (window != null)
            {
                window.mStartIndex = page;
            }
        }
    }

    protected override void Start()
    {
        mTabCollection = new ListCollection();
        mViewPrefabs = new Dictionary<int, GameObject>();
        mViewGos = new Dictionary<int, GameObject>();
        mWindow = gameObject;
        kc = ModelManager.GetModel<CityModel>();

        mLbTitle = UnityHelper.GetLabel(transform, "background/Title/Label");
        UIButton btnClose = UnityHelper.GetButton(transform, "background/btnClose");
        EventDelegate.Add(btnClose.onClick, OnClose);

        mTabList = UnityHelper.Get<UIListContent>(transform, "TabView/listContent");
        mTabList.ItemRenderer = AssetManager.LoadAtControls("TogglePageRenderer");
        mTabList.eventHandler = OnSelectTab;

        InitView();
        RefreshView(mStartIndex);

        base.Start();
    }

    /// <summary>
    /// Adds the tabs (AddView), and anything else the window shows.
    /// </summary>
    protected virtual void InitView()
    {
    }

    public string title
    {
        get { return mLbTitle.text; }
        set { mLbTitle.text = value; }
    }

    /// <summary>
    /// Index of the selected tab; setting it selects that tab.
    /// </summary>
    public int selectIndex
    {
        get { return mLastTab == null ? mStartIndex : mLastTab.index; }
        set { RefreshView(value); }
    }

    /// <summary>
    /// Adds a tab showing view (a prefab, or null for a tab whose content the window changes
    /// itself). isFlag and num are its red dot, viewId the server id of its content, openLv and
    /// openBuildId the building level it opens at; a zero position keeps the tab's default one.
    /// </summary>
    public void AddView(string title, string icon, GameObject view = null, bool isFlag = false, int num = 0, bool isDestroy = false, int viewId = 0, int openLv = 0, int openBuildId = 0, int shopTabRage = 0, Vector3 position = default(Vector3))
    {
        TabData data = new TabData();
        data.index = mTabCollection.Count;
        data.title = title;
        data.icon = icon;
        data.isFlag = isFlag;
        data.num = num;
        data.isDestroy = isDestroy;
        data.viewId = viewId;
        data.openLv = openLv;
        data.openBulidId = openBuildId;
        data.shopTabRage = shopTabRage;
        if (position != Vector3.zero)
        {
            data.position = position;
        }
        data.window = this;
        data.eventHandler = OnUpdateTabViewData;

        mViewPrefabs[data.index] = view;
        mTabCollection.Add(data);
    }

    /// <summary>
    /// Removes every tab and its view, so the tabs can be added again.
    /// </summary>
    protected void ClearView()
    {
        foreach (GameObject view in mViewGos.Values)
        {
            if (view != null)
            {
                Destroy(view);
            }
        }
        mViewGos.Clear();
        mViewPrefabs.Clear();
        mTabCollection.Clear();
        mLastTab = null;
        mCurView = null;
    }

    /// <summary>
    /// Redraws every tab, e.g. after a building upgrade opened a tab that was locked.
    /// </summary>
    protected void UpdateTabData()
    {
        for (int i = 0; i < mTabCollection.Count; i++)
        {
            mTabCollection.UpdateItem(mTabCollection[i]);
        }
    }

    /// <summary>
    /// Hides the row of tabs, for windows with a single view.
    /// </summary>
    public void HideTab()
    {
        mTabList.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the tabs and selects the tab at index (the first one when there is no such tab).
    /// </summary>
    public void RefreshView(int index)
    {
        if (mTabList != null && mTabList.DataProvider != mTabCollection)
        {
            mTabList.DataProvider = mTabCollection;
        }
        if (mTabCollection.Count == 0)
        {
            return;
        }
        if (index < 0 || index >= mTabCollection.Count)
        {
            index = 0;
        }
        ChangeSelect(mTabCollection[index] as TabData);
    }

    /// <summary>
    /// The tab renderers raise "Select" with their TabData.
    /// </summary>
    protected void OnSelectTab(string type, object data)
    {
        if (type == "Select")
        {
            TabData tab = data as TabData;
            ChangeSelect(tab);
            // A tab the window didn't select (it asks first, or was refused) shows unselected
            if (tab != null && tab != mLastTab)
            {
                tab.isSelect = false;
                mTabCollection.UpdateItem(tab);
            }
        }
    }

    /// <summary>
    /// The tabs' views call their TabData.eventHandler: "UPDATE_TABVIEW_DATA" redraws the tab (its
    /// red dot), "Delete" removes the selected tab and its view and selects the first tab.
    /// </summary>
    protected void OnUpdateTabViewData(string type, object data)
    {
        if (type == "UPDATE_TABVIEW_DATA")
        {
            mTabCollection.UpdateItem(data);
        }
        else if (type == "Delete" && mLastTab != null)
        {
            TabData tab = mLastTab;
            mLastTab = null;
            if (mCurView != null)
            {
                Destroy(mCurView);
                mCurView = null;
            }
            mViewGos.Remove(tab.index);
            mViewPrefabs.Remove(tab.index);
            mTabCollection.Remove(tab);
            RefreshView(0);
        }
    }

    /// <summary>
    /// Selects the tab: the last tab's view is hidden (or destroyed) and this tab's view shown,
    /// made from its prefab the first time and named "TabView" + the tab's index. Afterwards
    /// mLastTab is this tab and mCurView its view.
    /// </summary>
    protected virtual void ChangeSelect(TabData data)
    {
        if (data == null || data == mLastTab)
        {
            return;
        }

        if (mLastTab != null)
        {
            mLastTab.isSelect = false;
            mTabCollection.UpdateItem(mLastTab);
            if (mCurView != null)
            {
                if (mLastTab.isDestroy)
                {
                    mViewGos.Remove(mLastTab.index);
                    Destroy(mCurView);
                }
                else
                {
                    mCurView.SetActive(false);
                }
            }
        }

        mLastTab = data;
        data.isSelect = true;
        mTabCollection.UpdateItem(data);

        GameObject view;
        if (mViewGos.TryGetValue(data.index, out view) && view != null)
        {
            view.SetActive(true);
        }
        else
        {
            view = null;
            GameObject prefab;
            if (mViewPrefabs.TryGetValue(data.index, out prefab) && prefab != null)
            {
                view = Instantiate(prefab) as GameObject;
                view.name = "TabView" + data.index;
                view.transform.parent = transform;
                view.transform.localPosition = data.position;
                view.transform.localScale = data.scale;
                TabView tabView = view.GetComponent<TabView>();
                if (tabView != null)
                {
                    tabView.SetTabData(data);
                }
                mViewGos[data.index] = view;
            }
        }
        mCurView = view;
    }

    /// <summary>
    /// A view of this module: the prefab "view/name" in the module's assets.
    /// </summary>
    public GameObject LoadView(string name)
    {
        return Load("view/" + name);
    }

    /// <summary>
    /// An item of this module: the prefab "item/name" in the module's assets.
    /// </summary>
    protected GameObject LoadItem(string name)
    {
        return Load("item/" + name);
    }

    /// <summary>
    /// Closes the window as a module (ModuleManager.Hide), showing the city again.
    /// </summary>
    protected override void OnClose()
    {
        ModuleManager.Hide(gameObject, true);
    }
}
