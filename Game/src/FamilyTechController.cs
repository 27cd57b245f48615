/*
 * Shows the family technology list by pairing each server TechValue with the XmlAllianceTechnology
 * row that has the same id and level. A tech is only listed once the level in levelTechData
 * reaches its XmlFamilyTechOpen level. The selected tech is kept in the model's nowTechData, which
 * list rebuilds, level-up notices, item clicks and the donate button all read or replace.
 * OnDestroy resets that selection, so the next screen starts unselected.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyTechController : Script {

	private FamilyModel mModel;

	private UIListContent mList;

	private UILabel mLblDonate;

	private UIButton mBtnDonate;

	private List<XmlAllianceTechnology> mXmlsAllianceTechnology;

	protected override void Start() {
		base.Start();
		this.mXmlsAllianceTechnology = XmlModel.GetAll<XmlAllianceTechnology>();
		this.mModel = ModelManager.GetModel<FamilyModel>();
		this.mModel.AddObserver("getAllTech", new NotificationObserver(this.OnGetAllTech));
		this.mModel.AddObserver("techLevelUp", new NotificationObserver(this.OnTechLevelUp));
		this.mList = UnityHelper.Get<UIListContent>(base.transform, "ListTech/List");
		this.mList.DataProvider = new ListCollection();
		this.mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTechItemRenderer", "Family");
		this.mList.eventHandler = new TypeEventHandler(this.OnClickTechItem);
		this.mLblDonate = UnityHelper.GetLabel(base.transform, "Btn_donate/Label");
		this.mLblDonate.text = XmlModel.GetLanguage("family_techDonate");
		this.mBtnDonate = UnityHelper.GetButton(base.transform, "Btn_donate");
		EventDelegate.Add(this.mBtnDonate.onClick, new EventDelegate.Callback(this.OnClickDonate));
	}

	protected void OnDestroy() {
		if (this.mModel != null) {
			this.mModel.RemoveObserver("getAllTech", new NotificationObserver(this.OnGetAllTech));
			this.mModel.RemoveObserver("techLevelUp", new NotificationObserver(this.OnTechLevelUp));
			// Reset to a blank value with tid 0, which makes the next OnGetAllTech pick the
			// default selection branch.
			this.mModel.nowTechData = new FamilyTechData();
			this.mModel.nowTechData.techValue = new TechValue();
			this.mModel.isNeedResetTechPopup = false;
		}
	}

	/// <summary>
	/// Rebuilds the list from the server array (cast with "as", so it must be a TechValue[]). With
	/// no selection (tid 0), tech 19000101 becomes the selected item. Otherwise the current
	/// selection is kept by tid and refreshed with its new value. Either way, every other open tech
	/// is added unselected.
	/// </summary>
	private void OnGetAllTech(object data) {
		TechValue[] array = data as TechValue[];
		this.mList.DataProvider.Clear();
		if (this.mModel.nowTechData.techValue.tid == 0) {
			for (int i = 0; i < array.Length; i++) {
				FamilyTechData familyTechData = new FamilyTechData();
				using (IEnumerator<XmlAllianceTechnology> enumerator = this.mXmlsAllianceTechnology.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						XmlAllianceTechnology current = enumerator.Current;
						// This check runs before the open-level check, so tech 19000101 is added
						// and selected even when levelTechData.lv is below its open level.
						if (array[i].tid == 19000101 && array[i].tid == current.technology_id && array[i].lv == current.technology_lv) {
							this.mModel.nowTechData.techValue = array[i];
							this.mModel.nowTechData.isSelected = true;
							this.mModel.nowTechData.xml = current;
							this.mList.DataProvider.Add(this.mModel.nowTechData);
							break;
						}
						XmlFamilyTechOpen xmlFamilyTechOpen = XmlModel.Get<XmlFamilyTechOpen>(array[i].tid);
						// A tech is skipped until the level is high enough, e.g. levelTechData.lv
						// 3 with open level 5 leaves it out.
						if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen.level && array[i].tid == current.technology_id && array[i].lv == current.technology_lv) {
							familyTechData.isSelected = false;
							familyTechData.techValue = array[i];
							familyTechData.xml = current;
							this.mList.DataProvider.Add(familyTechData);
							break;
						}
					}
				}
			}
		}
		else {
			for (int j = 0; j < array.Length; j++) {
				FamilyTechData familyTechData2 = new FamilyTechData();
				using (IEnumerator<XmlAllianceTechnology> enumerator2 = this.mXmlsAllianceTechnology.GetEnumerator()) {
					while (enumerator2.MoveNext())
					{
						XmlAllianceTechnology current2 = enumerator2.Current;
						if (array[j].tid == current2.technology_id && array[j].lv == current2.technology_lv) {
							if (array[j].tid == this.mModel.nowTechData.techValue.tid) {
								XmlFamilyTechOpen xmlFamilyTechOpen2 = XmlModel.Get<XmlFamilyTechOpen>(array[j].tid);
								if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen2.level) {
									this.mModel.nowTechData.techValue = array[j];
									this.mModel.nowTechData.isSelected = true;
									this.mModel.nowTechData.xml = current2;
									this.mList.DataProvider.Add(this.mModel.nowTechData);
								}
							}
							else {
								XmlFamilyTechOpen xmlFamilyTechOpen3 = XmlModel.Get<XmlFamilyTechOpen>(array[j].tid);
								if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen3.level) {
									familyTechData2.isSelected = false;
									familyTechData2.techValue = array[j];
									familyTechData2.xml = current2;
									this.mList.DataProvider.Add(familyTechData2);
								}
							}
						}
					}
				}
			}
		}
		if (this.mModel.isAnimate3) {
			this.mList.InvalidAnimateNow(1);
			this.mModel.isAnimate3 = false;
		}
		// Cleared before showing the popup so it reopens only once, for the selected tech, after
		// the rebuild.
		if (this.mModel.isNeedResetTechPopup) {
			this.mModel.isNeedResetTechPopup = false;
			FamilyTechPopup.Show(this.mModel.nowTechData.techValue, new TypeEventHandler(this.OnDonateTechHandler));
		}
	}

	/// <summary>
	/// Updates the visible row for the tech in place instead of rebuilding the list. It passes true
	/// to ChangePro when the new level is above the stored one (e.g. 2 to 3), then stores the
	/// incoming value as the selected tech's value.
	/// </summary>
	private void OnTechLevelUp(object data) {
		TechValue techValue = data as TechValue;
		UIFamilyTechItemRenderer item = this.FindItem(techValue.tid);
		if (item != null) {
			if (this.mModel.nowTechData.techValue.lv < techValue.lv) {
				item.ChangePro(techValue, true);
			}
			else {
				item.ChangePro(techValue, false);
			}
		}
		this.mModel.nowTechData.techValue = techValue;
	}

	/// <summary>
	/// Scans the renderer components that currently exist under the list and returns the first
	/// whose data has the tid, or null when none matches.
	/// </summary>
	private UIFamilyTechItemRenderer FindItem(int id) {
		UIFamilyTechItemRenderer[] componentsInChildren = this.mList.GetComponentsInChildren<UIFamilyTechItemRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++) {
			if ((componentsInChildren[i].Data as FamilyTechData).techValue.tid == id) {
				return componentsInChildren[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Moves the selection: the new item is marked and redrawn, the old one is unmarked and
	/// redrawn, and then the model's reference is switched. The old item must be cleared before the
	/// reference is replaced, or it would stay marked.
	/// </summary>
	private void OnClickTechItem(string type, object data) {
		if (type == "changeIcon") {
			FamilyTechData familyTechData = data as FamilyTechData;
			familyTechData.isSelected = true;
			this.mList.DataProvider.UpdateItem(familyTechData);
			this.mModel.nowTechData.isSelected = false;
			this.mList.DataProvider.UpdateItem(this.mModel.nowTechData);
			this.mModel.nowTechData = familyTechData;
		}
	}

	private void OnClickDonate() {
		AudioManager.PlayButtonSound();
		// Donating is refused once the selected tech's level reaches levelTechData.lv (e.g. 4
		// against 4), except for tech 19000101.
		if (this.mModel.nowTechData.techValue.lv >= this.mModel.levelTechData.lv && this.mModel.nowTechData.techValue.tid != 19000101) {
			Alert.Show(XmlModel.GetLanguage("family_techCantUp"), string.Empty, 1, null, null, null, null, false);
		}
		else {
			FamilyTechPopup.Show(this.mModel.nowTechData.techValue, new TypeEventHandler(this.OnDonateTechHandler));
		}
	}

	/// <summary>
	/// The popup returns the amount as text; int.Parse throws on non-numeric input. The request
	/// goes to the tech selected when the popup returns.
	/// </summary>
	private void OnDonateTechHandler(string type, object data) {
		int num = int.Parse(data.ToString());
		this.mModel.RequestDonateTech(this.mModel.nowTechData.techValue.tid, num);
	}
}
