/*
 * Lists the resources carried by a transport queue. CommitData builds one entry per non-zero
 * amount, in the fixed order gold, food, wood, iron, silver, and shows them in a grid of row
 * renderers that are created on demand and reused across calls.
 */
using UnityEngine;
using System;
using ProtoBuf;
using System.Collections.Generic;

public class BigMapTransportDetailPopup : UIScriptBehaviour {
  private UIGrid mGrid;
  private GameObject mSoldierPrefab;
  private List<UIBigMapDetailSoldierRender> mResources;
  private GlobalModel mGlobalModel;

  protected override void Start() {
    mGrid = UnityHelper.Get<UIGrid>(this.transform, "Canvas/Resources/ScrollView/Grid");
    mSoldierPrefab = AssetManager.LoadAtModule("BigMapDetaiSoldierlRender", "BigMap");
    mResources = new List<UIBigMapDetailSoldierRender>();
    mGlobalModel = GlobalModel.GetInstance();

    UIButton close = UnityHelper.GetButton(this.transform, "Canvas/btnClose");
    EventDelegate.Add(close.onClick, OnClickClose);

    UnityHelper.SetLabelText(this.transform, "Canvas/Title/Label", "bigmap_title5");
    UnityHelper.SetLabelText(this.transform, "Canvas/Resources/Sprite/Label", "bigmap_yunshuziyuan");

    base.Start();
  }

  protected override void CommitData() {
    BigMapArmyQueueValue value = mData as BigMapArmyQueueValue;
    List<BigMapSoldierInfoValue> list = new List<BigMapSoldierInfoValue>();
    // Example: gold 500, wood 0 and iron 20 give two rows, gold then iron; the ids are the
    // resource type ids also used for the supermine icons.
    if (value.gold > 0) {
      list.Add(CreateInfo(2, value.gold));
    }
    if (value.food > 0) {
      list.Add(CreateInfo(27, value.food));
    }
    if (value.wood > 0) {
      list.Add(CreateInfo(28, value.wood));
    }
    if (value.iron > 0) {
      list.Add(CreateInfo(29, value.iron));
    }
    if (value.silver > 0) {
      list.Add(CreateInfo(30, value.silver));
    }
    // Creates only the renderers still missing, so repeated calls reuse earlier rows; each new
    // row's index is its position in the list.
    for (int i = mResources.Count; i < list.Count; i++) {
      GameObject go = NGUITools.AddChild(mGrid.gameObject, mSoldierPrefab);
      UIBigMapDetailSoldierRender resource = go.GetComponent<UIBigMapDetailSoldierRender>();
      resource.index = i;
      mResources.Add(resource);
    }

    for (int i = 0; i < mResources.Count; i++) {
      // Rows beyond the current list stay allocated but are hidden.
      mResources[i].gameObject.SetActive(i < list.Count);
      if (i < list.Count) {
        mResources[i].Data = list[i];
      }
    }
    // Asks the grid to lay out the visible rows on its next update.
    mGrid.repositionNow = true;
  }

  /// <summary>
  /// Wraps a resource's configured name and an amount in the soldier-row value type, so the soldier
  /// renderer prefab can show resources; only name and num are filled in.
  /// </summary>
  private BigMapSoldierInfoValue CreateInfo(int id, int num) {
    BigMapSoldierInfoValue value = new BigMapSoldierInfoValue();
    XmlResourcesId xml = XmlModel.Get<XmlResourcesId>(id);
    value.name = xml.item_name;
    value.num = num;
    return value;
  }

  private void OnClickClose() {
    GameObject.Destroy(this.gameObject);
  }
}
