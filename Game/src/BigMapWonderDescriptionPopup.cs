/*
 * Shows a two-tab help popup. Start fills the fixed labels from language keys and writes each
 * XmlTargetTime2 entry's two display times into prebuilt rows named ItemRender0, ItemRender1 and
 * so on. The two tab toggles then switch which view is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigMapWonderDescriptionPopup : UIScriptBehaviour {
  private GameObject mView1;
  private GameObject mView2;

  protected override void Start() {
    UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_qiguanshuoming");
    UnityHelper.SetLabelText(transform, "Menu/Tab1/Label", "bigmap_desc_tab1");
    UnityHelper.SetLabelText(transform, "Menu/Tab2/Label", "bigmap_desc_tab2");
    UnityHelper.SetLabelText(transform, "View/View1", "bigmap_xiaoqiguanshuoming");

    UnityHelper.SetLabelText(transform, "View/View2/Label1", "bigmap_qiguan_view2_title1");
    UnityHelper.SetLabelText(transform, "View/View2/Label2", "bigmap_view2_title2");
    List<XmlTargetTime2> timeList = XmlModel.GetAll<XmlTargetTime2>();
    // Row i gets entry i, so the prefab needs at least one ItemRender row per config entry for the
    // label lookups to succeed.
    for (int i = 0; i < timeList.Count; i++) {
      UILabel time1 = UnityHelper.GetLabel(transform, "View/View2/Grid/ItemRender" + i + "/Time1");
      time1.text = timeList[i].passTime_show;
      UILabel time2 = UnityHelper.GetLabel(transform, "View/View2/Grid/ItemRender" + i + "/Time2");
      time2.text = timeList[i].changeTime_show;
    }
    mView1 = UnityHelper.GetObject(transform, "View/View1");
    mView2 = UnityHelper.GetObject(transform, "View/View2");

    UIToggle t1 = UnityHelper.Get<UIToggle>(transform, "Menu/Tab1");
    UIToggle t2 = UnityHelper.Get<UIToggle>(transform, "Menu/Tab2");
    EventDelegate.Add(t1.onChange, OnChangeView1);
    EventDelegate.Add(t2.onChange, OnChangeView2);

    UIButton close = UnityHelper.GetButton(transform, "Close");
    EventDelegate.Add(close.onClick, OnClickClose);

    base.Start();
  }

  private void OnClickClose() {
    AudioManager.PlayCloseSound();
    gameObject.SetActive(false);
  }

  private void OnChangeView1() {
    // onChange fires both for the tab turning on and for the other tab turning off; checking value
    // lets only the newly selected tab act, so the sound plays once per switch.
    if (UIToggle.current.value) {
      AudioManager.PlayButtonSound();
      mView1.SetActive(true);
      mView2.SetActive(false);
    }
  }

  private void OnChangeView2() {
    if (UIToggle.current.value) {
      AudioManager.PlayButtonSound();
      mView1.SetActive(false);
      mView2.SetActive(true);
    }
  }

  private void OnChangeView3() {
    // Hides both views when its toggle turns on.
    if (UIToggle.current.value) {
      AudioManager.PlayButtonSound();
      mView1.SetActive(false);
      mView2.SetActive(false);
    }
  }
}
