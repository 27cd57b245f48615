/*
 * Static help popup with three tabs. Start fills every label from language keys and links each tab
 * toggle to a handler. The handler shows its own view and hides the other two. Closing only
 * deactivates the object, so the palace popup that created it can activate the same instance
 * again.
 */
using UnityEngine;

public class BigMapPalaceDescriptionPopup : UIScriptBehaviour
{
	private GameObject mView1;
	private GameObject mView2;
	private GameObject mView3;
	
	protected override void Start()
	{
		UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_wangchengshuoming");
		UnityHelper.SetLabelText(transform, "Menu/Tab1/Label", "bigmap_desc_tab1");
		UnityHelper.SetLabelText(transform, "Menu/Tab2/Label", "bigmap_desc_tab2");
		UnityHelper.SetLabelText(transform, "Menu/Tab3/Label", "bigmap_desc_tab3");
		UnityHelper.SetLabelText(transform, "View/View1", "bigmap_view1");
		UnityHelper.SetLabelText(transform, "View/View2/Label1", "bigmap_view2_title1");
		UnityHelper.SetLabelText(transform, "View/View2/Label2", "bigmap_view2_title2");
		
		// Rows 0 to 4 pair the children ItemRender0 to ItemRender4 with the keys
		// bigmap_view2_text0 to bigmap_view2_text4 and bigmap_view2_value0 to bigmap_view2_value4,
		// so the prefab is expected to name its rows that way.
		for (int i = 0; i < 5; i++)
		{
			UnityHelper.SetLabelText(transform, "View/View2/Grid/ItemRender" + i + "/Time1", "bigmap_view2_text" + i);
			UnityHelper.SetLabelText(transform, "View/View2/Grid/ItemRender" + i + "/Time2", "bigmap_view2_value" + i);
		}
		
		UnityHelper.SetLabelText(transform, "View/View3/Title/Label1", "bigmap_quanli");
		UnityHelper.SetLabelText(transform, "View/View3/Title/Label2", "bigmap_shuoming");
		UnityHelper.SetLabelText(transform, "View/View3/Content/Label1", "bigmap_chenghao");
		UnityHelper.SetLabelText(transform, "View/View3/Content/Label2", "bigmap_chenghaoshuoming");
		UnityHelper.SetLabelText(transform, "View/View3/Content/Label3", "bigmap_gonggao");
		UnityHelper.SetLabelText(transform, "View/View3/Content/Label4", "bigmap_gonggaoshuoming");
		
		mView1 = UnityHelper.GetObject(transform, "View/View1");
		mView2 = UnityHelper.GetObject(transform, "View/View2");
		mView3 = UnityHelper.GetObject(transform, "View/View3");
		
		{
			UIToggle toggle1 = UnityHelper.Get<UIToggle>(transform, "Menu/Tab1");
			UIToggle toggle2 = UnityHelper.Get<UIToggle>(transform, "Menu/Tab2");
			UIToggle toggle3 = UnityHelper.Get<UIToggle>(transform, "Menu/Tab3");
			EventDelegate.Add(toggle1.onChange, new EventDelegate.Callback(OnChangeView1));
			EventDelegate.Add(toggle2.onChange, new EventDelegate.Callback(OnChangeView2));
			EventDelegate.Add(toggle3.onChange, new EventDelegate.Callback(OnChangeView3));
		}
		
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClickClose));
		
		base.Start();
	}
	
	#region UI Events
	
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		gameObject.SetActive(false);
	}
	
	private void OnChangeView1()
	{
		// NGUI raises onChange both for the tab being turned off and for the tab being turned on.
		// Checking UIToggle.current.value lets only the newly selected tab play the sound and
		// switch views.
		if (UIToggle.current.value)
		{
			AudioManager.PlayButtonSound();
			mView1.SetActive(true);
			mView2.SetActive(false);
			mView3.SetActive(false);
		}
	}
	
	private void OnChangeView2()
	{
		if (UIToggle.current.value)
		{
			AudioManager.PlayButtonSound();
			mView1.SetActive(false);
			mView2.SetActive(true);
			mView3.SetActive(false);
		}
	}
	
	private void OnChangeView3()
	{
		if (UIToggle.current.value)
		{
			AudioManager.PlayButtonSound();
			mView1.SetActive(false);
			mView2.SetActive(false);
			mView3.SetActive(true);
		}
	}
	
	#endregion
}
