/*
 * Base class for the activity tabs. Start gets the shared ActivityModel and finds the tips label,
 * the tips button and the list inside ScrollView. It takes the tip text from the tab's ActTabData
 * and sends list clicks to the virtual OnClickButton, which subclasses override.
 */
using UnityEngine;

public class ActivityCommonView : TabView
{
	protected UILabel mLbTips;

	protected string mTips;

	protected UIPanel mScrollPanel;

	protected UIListContent mList;

	protected ListCollection mListCollection;

	protected ActivityModel mModel;

	protected override void Start()
	{
		base.Start();
		this.mModel = ModelManager.GetModel<ActivityModel>();
		this.mLbTips = UnityHelper.GetLabel(base.transform, "TipsScrollView/lbTips");
		UIButton button = UnityHelper.GetButton(base.transform, "TipsScrollView/btnTips");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickTipsButton));
		// mTabData must be an ActTabData; otherwise the cast gives null and reading desc throws.
		ActTabData actTabData = this.mTabData as ActTabData;
		this.mTips = actTabData.desc;
		this.mScrollPanel = UnityHelper.Get<UIPanel>(base.transform, "ScrollView");
		this.mList = UnityHelper.Get<UIListContent>(this.mScrollPanel, "ListContent");
		this.mList.ItemRenderer = this.LoadItem("ActivityCommonItemRenderer");
		this.mList.eventHandler = new TypeEventHandler(this.OnClickButton);
	}

	/// <summary>
	/// Loads a renderer prefab from the Activity module; subclasses call it to replace the default
	/// renderer.
	/// </summary>
	protected GameObject LoadItem(string name)
	{
		return base.LoadItemAtModule(name, "Activity");
	}

	protected override void OnDestroy()
	{
	}

	protected virtual void OnClickButton(string type, object data)
	{
	}

	protected void OnClickTipsButton()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(this.mTips, XmlModel.GetLanguage("activity_slotshuomingtips"), null, true);
	}
}
