/*
 * Shows one user's expedition details: heroes in the head slots prebuilt under the hero grid, and
 * a scrollable list of soldiers. CommitData looks up hero ids in the player's hero data and
 * attaches each soldier's training config by type and level. Soldier row renderers are created on
 * demand and reused across calls. An arrow hint appears when there are more than four soldier rows
 * and is hidden when a scroll stops.
 */
using UnityEngine;
using System;
using ProtoBuf;
using System.Collections.Generic;

public class BigMapUserDetailPopup : UIScriptBehaviour {
  private UIGrid mHeroGrid;
  private UIBigMapDetailHeadRender[] mHeroes;
  private UIGrid mSoldierGrid;
  private GameObject mArrow;
  private GameObject mSoldierPrefab;
  private List<UIBigMapDetailSoldierRender> mSoldiers;
  private List<XmlSTrain> mXmls;
  private GlobalModel mGlobalModel;

  protected override void Start() {
    mHeroGrid = UnityHelper.Get<UIGrid>(this.transform, "Canvas/Detail/Heroes/Grid");
    // Passing true also finds slots that start inactive; the array length caps how many heroes can
    // be shown.
    mHeroes = mHeroGrid.GetComponentsInChildren<UIBigMapDetailHeadRender>(true);
    mSoldierGrid = UnityHelper.Get<UIGrid>(this.transform, "Canvas/Detail/Soldiers/ScrollView/Grid");
    mArrow = UnityHelper.GetObject(this.transform, "Canvas/Detail/Soldiers/Arrow");
    mSoldierPrefab = AssetManager.LoadAtModule("BigMapDetaiSoldierlRender", "BigMap");
    mSoldiers = new List<UIBigMapDetailSoldierRender>();
    mXmls = XmlModel.GetAll<XmlSTrain>();
    mGlobalModel = GlobalModel.GetInstance();

    UIScrollView sv = UnityHelper.Get<UIScrollView>(this.transform, "Canvas/Detail/Soldiers/ScrollView");
    sv.onStoppedMoving = OnStopScroll;
    UIButton close = UnityHelper.GetButton(this.transform, "Canvas/btnClose");
    EventDelegate.Add(close.onClick, OnClickClose);

    UnityHelper.SetLabelText(this.transform, "Canvas/Title/Label", "bigmap_title5");
    UnityHelper.SetLabelText(this.transform, "Canvas/Detail/Heroes/Sprite/Label", "bigmap_chuzhan");
    UnityHelper.SetLabelText(this.transform, "Canvas/Detail/Soldiers/Sprite/Label", "bigmap_juntuanziliao");

    base.Start();
  }

  protected override void CommitData() {
    BigMapUserDetailValue value = mData as BigMapUserDetailValue;
    int length = 0;
    string[] heroes = null;
    // heroes is a comma-separated id list; "12,7" fills two slots, while null or empty hides every
    // slot.
    if (!string.IsNullOrEmpty(value.heroes)) {
      heroes = value.heroes.Split(',');
      length = heroes.Length;
    }
    for (int i = 0; i < mHeroes.Length; i++) {
      mHeroes[i].gameObject.SetActive(i < length);
      if (i < length) {
        HeroValue heroValue = mGlobalModel.GetHeroByHeroid(int.Parse(heroes[i]));
        // An id that GetHeroByHeroid cannot resolve leaves its slot hidden, and Reposition then
        // closes the gap.
        if (heroValue != null){
          mHeroes[i].Data = heroValue;
        }else{
          mHeroes[i].gameObject.SetActive(false);
        }
      }
    }
    mHeroGrid.Reposition();

    // A null soldier array counts as empty, which hides all rows.
    length = value.soldiers == null ? 0 : value.soldiers.Length;
    for (int i = mSoldiers.Count; i < length; i++) {
      GameObject go = NGUITools.AddChild(mSoldierGrid.gameObject, mSoldierPrefab);
      UIBigMapDetailSoldierRender soldier = go.GetComponent<UIBigMapDetailSoldierRender>();
      soldier.index = i;
      mSoldiers.Add(soldier);
    }

    for (int i = 0; i < mSoldiers.Count; i++) {
      mSoldiers[i].gameObject.SetActive(i < length);
      if (i < length) {
        BigMapSoldierInfoValue info = value.soldiers[i];
        // Writes the config back onto the soldier value itself; it stays null when no config
        // matches.
        info.xml = GetSoldierXml(info.army_type, info.level);
        mSoldiers[i].Data = info;
      }
    }
    // The arrow hints that more rows are below when there are more than four.
    mArrow.SetActive(length > 4);
    mSoldierGrid.repositionNow = true;
  }

  /// <summary>
  /// Linear scan that returns the first config whose type and level both match, or null if none
  /// does.
  /// </summary>
  private XmlSTrain GetSoldierXml(int type, int level) {
    for (int i = 0; i < mXmls.Count; i++) {
      if (mXmls[i].s_type == type && mXmls[i].s_lv == level) {
        return mXmls[i];
      }
    }
    return null;
  }

  private void OnStopScroll() {
    if (mArrow.activeSelf) {
      mArrow.SetActive(false);
    }
  }

  private void OnClickClose() {
    // Hides the popup instead of destroying it, so its created rows are kept for the next
    // CommitData.
    this.gameObject.SetActive(false);
  }
}
