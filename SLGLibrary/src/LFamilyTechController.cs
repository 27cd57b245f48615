/*
 * Runs a family tech list panel. Start gets the shared family model, registers for its tech-list
 * and level-up notices, wires the list, the donate label and the donate button, and then asks the
 * model for the tech list. Each reply rebuilds the list from the techs the family level has
 * unlocked and marks the model's current tech as selected. Item clicks move that selection or ask
 * for the list again. Donating opens a popup whose amount goes back to the model as a request for
 * the current tech. OnDestroy unregisters and resets the model's current tech and popup flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	internal class LFamilyTechController : LSharpBehaviour
	{
		/// <summary>
		/// Shared state: nowTechData on this model is the selected tech that every handler below
		/// reads or replaces.
		/// </summary>
		private FamilyModel mModel;

		private UIListContent mList;

		private UILabel mLblDonate;

		private UIButton mBtnDonate;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			base.Start();
			this.mModel = ModelManager.GetModel<FamilyModel>();
			// Registered before the request at the end of Start, so the reply reaches
			// OnGetAllTech.
			this.mModel.AddObserver("getAllTech", new NotificationObserver(this.OnGetAllTech));
			this.mModel.AddObserver("techLevelUp", new NotificationObserver(this.OnTechLevelUp));
			this.mList = UnityHelper.GetObject(base.transform, "ListTech/List").GetComponent<UIListContent>();
			this.mList.DataProvider = new ListCollection();
			this.mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTechItemRenderer", "Family");
			this.mList.eventHandler = new TypeEventHandler(this.OnClickTechItem);
			this.mLblDonate = UnityHelper.GetLabel(base.transform, "Btn_donate/Label");
			this.mLblDonate.text = XmlModel.GetLanguage("family_techDonate");
			this.mBtnDonate = UnityHelper.GetButton(base.transform, "Btn_donate");
			EventDelegate.Add(this.mBtnDonate.onClick, new EventDelegate.Callback(this.OnClickDonate));
			this.mModel.RequestGetFamilyTech();
		}

		protected override void OnDestroy()
		{
			if (this.mModel != null)
			{
				// A new delegate still removes the earlier one, because delegates compare equal by
				// target and method.
				this.mModel.RemoveObserver("getAllTech", new NotificationObserver(this.OnGetAllTech));
				this.mModel.RemoveObserver("techLevelUp", new NotificationObserver(this.OnTechLevelUp));
				this.mModel.nowTechData = new FamilyTechData();
				this.mModel.nowTechData.techValue = new TechValue();
				this.mModel.isNeedResetTechPopup = false;
			}
		}

		private void OnGetAllTech(object data)
		{
			TechValue[] array = data as TechValue[];
			this.mList.DataProvider.Clear();
			// No tech is selected yet. In that case the tech with tid 19000101 becomes the
			// selection and is listed without an open-level check.
			if (this.mModel.nowTechData.techValue.tid == 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					FamilyTechData familyTechData = new FamilyTechData();
					if (array[i].tid == 19000101)
					{
						this.mModel.nowTechData.techValue = array[i];
						this.mModel.nowTechData.isSelected = true;
						this.mList.DataProvider.Add(this.mModel.nowTechData);
					}
					else
					{
						// A tech is listed only if the family level meets its open level. For
						// example, a family at level 3 hides a tech that opens at level 5.
						XmlFamilyTechOpen xmlFamilyTechOpen = XmlModel.Get("XmlFamilyTechOpen", array[i].tid) as XmlFamilyTechOpen;
						if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen.level)
						{
							familyTechData.isSelected = false;
							familyTechData.techValue = array[i];
							this.mList.DataProvider.Add(familyTechData);
						}
					}
				}
			}
			else
			{
				// A current selection already exists, so it is kept and refreshed with the new
				// values, but only while it is still unlocked. Otherwise it is left out and keeps
				// its old values.
				for (int j = 0; j < array.Length; j++)
				{
					FamilyTechData familyTechData2 = new FamilyTechData();
					if (array[j].tid == this.mModel.nowTechData.techValue.tid)
					{
						XmlFamilyTechOpen xmlFamilyTechOpen2 = XmlModel.Get("XmlFamilyTechOpen", array[j].tid) as XmlFamilyTechOpen;
						if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen2.level)
						{
							this.mModel.nowTechData.techValue = array[j];
							this.mModel.nowTechData.isSelected = true;
							this.mList.DataProvider.Add(this.mModel.nowTechData);
						}
					}
					else
					{
						XmlFamilyTechOpen xmlFamilyTechOpen3 = XmlModel.Get("XmlFamilyTechOpen", array[j].tid) as XmlFamilyTechOpen;
						if (this.mModel.levelTechData.lv >= xmlFamilyTechOpen3.level)
						{
							familyTechData2.isSelected = false;
							familyTechData2.techValue = array[j];
							this.mList.DataProvider.Add(familyTechData2);
						}
					}
				}
			}
			// A one-shot flag: the list animates once and the flag is cleared.
			if (this.mModel.isAnimate3)
			{
				this.mList.InvalidAnimateNow(1);
				this.mModel.isAnimate3 = false;
			}
			// Reopens the donate popup for the current tech after a refresh, and clears the flag
			// first so the popup opens only once.
			if (this.mModel.isNeedResetTechPopup)
			{
				this.mModel.isNeedResetTechPopup = false;
				FamilyTechPopup.Show(this.mModel.nowTechData.techValue, new TypeEventHandler(this.OnDonateTechHandler));
			}
		}

		private void OnTechLevelUp(object data)
		{
			TechValue techValue = data as TechValue;
			// The old level must be read before it is overwritten below. The renderer gets true
			// only when the level actually rose.
			// FindItem returns null when no rendered item has this tid; there is none to update.
			UIFamilyTechItemRenderer item = this.FindItem(techValue.tid);
			if (item != null)
			{
				if (this.mModel.nowTechData.techValue.lv < techValue.lv)
				{
					item.ChangePro(techValue, true);
				}
				else
				{
					item.ChangePro(techValue, false);
				}
			}
			this.mModel.nowTechData.techValue = techValue;
		}

		/// <summary>
		/// Walks the rendered items in order and returns the first one whose tech tid matches.
		/// </summary>
		private UIFamilyTechItemRenderer FindItem(int id)
		{
			UIFamilyTechItemRenderer[] componentsInChildren = this.mList.GetComponentsInChildren<UIFamilyTechItemRenderer>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
                if((componentsInChildren[i].Data as FamilyTechData).techValue.tid == id)
                {
                    return componentsInChildren[i];
                }
			}
			return null;
		}

		private void OnClickTechItem(string type, object data)
		{
			// The new item is flagged and redrawn, then the old selection is unflagged and
			// redrawn, and only then does the model point at the new item.
			if (type == "changeIcon")
			{
				FamilyTechData familyTechData = data as FamilyTechData;
				familyTechData.isSelected = true;
				this.mList.DataProvider.UpdateItem(familyTechData);
				this.mModel.nowTechData.isSelected = false;
				this.mList.DataProvider.UpdateItem(this.mModel.nowTechData);
				this.mModel.nowTechData = familyTechData;
			}
			else if (type == "refreshTech")
			{
				this.mModel.RequestGetFamilyTech();
			}
		}

		private void OnClickDonate()
		{
			AudioManager.PlayButtonSound();
			// Donating is refused once the current tech's level reaches the family level, for
			// example tech level 4 with family level 4. The tech with tid 19000101 is exempt.
			if (this.mModel.nowTechData.techValue.lv >= this.mModel.levelTechData.lv && this.mModel.nowTechData.techValue.tid != 19000101)
			{
				Alert.Show(XmlModel.GetLanguage("family_techCantUp"), "", 1, null, null, "com_confirm", "com_cancel");
			}
			else
			{
				FamilyTechPopup.Show(this.mModel.nowTechData.techValue, new TypeEventHandler(this.OnDonateTechHandler));
			}
		}

		private void OnDonateTechHandler(string type, object data)
		{
			// The popup passes the amount as an object whose text must parse as an int. int.Parse
			// throws otherwise.
			int num = int.Parse(data.ToString());
			this.mModel.RequestDonateTech(this.mModel.nowTechData.techValue.tid, num);
		}
	}
}
