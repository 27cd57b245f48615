/*
 * Lists normal activities as tabs and opens a detail view for the one picked, all inside one
 * popup. Start subscribes Display to the model's OpenNormalActivityView notification and requests
 * the list. Each reply rebuilds the tabs and refreshes every detail view created so far. Views are
 * created lazily, one per tab index, and kept in mDicView. The close button steps back from a view
 * to the tab list before it closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class NormalActivityPopup : Popup
{
	[SerializeField, Tooltip("活动标题标签")]
	private UILabel mLbTitle;
	[Tooltip("活动列表物体"), SerializeField]
	private GameObject mTabView;
	[Tooltip("活动类型列表"), SerializeField]
	private UIListContent mTabList;
	/// <summary>
	/// Detail views keyed by tab position as set in Display; mCurrentViewIndex is the key of the
	/// view on screen.
	/// </summary>
	private Dictionary<int, NormalActivityView> mDicView;
	private int mCurrentViewIndex;
	private ActivityModel mModel;
	protected override void Start()
	{
		this.mLbTitle.text = XmlModel.GetLanguage("activity_normal_title");
		UIButton button = UnityHelper.GetButton(base.transform, "btnClose");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickClose));
		UIScrollView scrollView = UnityHelper.Get<UIScrollView>(base.transform, "TabView");
		scrollView.contentPivot = UIWidget.Pivot.Center;
		this.mTabList.DataProvider = new ListCollection();
		this.mTabList.ItemRenderer = AssetManager.LoadAtModule("item/NormalAtyTabItemRender", "Activity");
		this.mTabList.eventHandler = new TypeEventHandler(this.TabClickHandler);
		this.mTabView.SetActive(true);
		this.mDicView = new Dictionary<int, NormalActivityView>();
		this.mModel = ModelManager.GetModel<ActivityModel>();
		this.mModel.AddObserver("OpenNormalActivityView", new NotificationObserver(this.Display));
		this.mModel.OpenNormalActivityView();
		base.Start();
	}
	private void Display(object obj)
	{
		EliteListValue[] array = obj as EliteListValue[];
		this.mTabList.DataProvider.Clear();
		for (int i = 0; i < array.Length; i++)
		{
			// The index is the entry's position in this reply, and it keys both the tab's data and
			// mDicView.
			array[i].index = i;
			this.mTabList.DataProvider.Add(array[i]);
		}
		this.mTabList.childrenCount = this.mTabList.DataProvider.Count;
		foreach (KeyValuePair<int, NormalActivityView> current in this.mDicView)
		{
			// Each created view is refreshed with the entry at its key, so every key must still be
			// a valid position in the new array. count_time is raised by 3 before the entry is
			// passed on.
			array[current.Key].count_time += 3;
			current.Value.Display(array[current.Key]);
		}
	}
	private void TabClickHandler(string name, object data)
	{
		switch (name)
		{
		case "OpenExpertActivityView":
			this.OpenView(data as EliteListValue);
			break;
		case "Update":
			// Update from a tab or a view re-requests the list, which comes back through Display.
			this.mModel.OpenNormalActivityView();
			break;
		}
	}
	private void OpenView(EliteListValue data)
	{
		AudioManager.PlayButtonSound();
		// The first open of an index instantiates its view; later opens only redisplay it with the
		// new data.
		if (!this.mDicView.ContainsKey(data.index))
		{
			GameObject go = AssetManager.LoadAtModule("view/ActivityNormalView", "Activity");
			this.CreateView(data, go);
		}
		else
		{
			this.mDicView[data.index].Display(data);
		}
		this.mTabView.SetActive(false);
		this.mDicView[data.index].gameObject.SetActive(true);
		this.mCurrentViewIndex = data.index;
		// The title key is the base key plus the index, for example activity_normal_title2 for
		// index 2.
		this.mLbTitle.text = XmlModel.GetLanguage("activity_normal_title" + data.index);
	}
	private void CreateView(EliteListValue data, GameObject go)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(go);
		// The parent is set before scale and position, so those values are local to the popup.
		gameObject.transform.parent = base.gameObject.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		NormalActivityView component = gameObject.GetComponent<NormalActivityView>();
		component.SetData(data);
		component.eventHandler = new TypeEventHandler(this.ViewHandler);
		this.mDicView.Add(data.index, component);
	}
	private void ViewHandler(string name, object data)
	{
		if (name == "Update")
		{
			this.mModel.OpenNormalActivityView();
		}
	}
	private void OnClickClose()
	{
		// With the tab list showing, the popup closes. With a detail view showing, that view is
		// hidden and the tabs and base title return.
		if (this.mTabView.activeInHierarchy)
		{
			this.OnClose();
		}
		else
		{
			this.mDicView[this.mCurrentViewIndex].gameObject.SetActive(false);
			this.mTabView.SetActive(true);
			this.mLbTitle.text = XmlModel.GetLanguage("activity_normal_title");
		}
	}
	protected override void OnClose()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("OpenNormalActivityView", new NotificationObserver(this.Display));
		}
		base.OnClose();
	}
	public static void Show()
	{
		GameObject original = AssetManager.LoadAtModule("view/NormalActivityPopup", "Activity");
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
		PopupManager.AddPopup(gameObject, true, true, null);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
	}
}
