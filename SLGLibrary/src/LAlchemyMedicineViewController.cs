/*
 * Drives the medicine-making panel of the alchemy screen. Start looks up the widgets, wires
 * buttons and model observers, asks AlchemyModel for all materials, and fills the resource labels
 * and silver bar. SetData runs on the "open_Medicine" notification, fills the left list and picks
 * a selection. ChangeSelected and ChangeBtnState redraw the right side from the selected row in
 * itemData, which every click handler reads. Making, robbing and resource changes go out as model
 * requests and come back through the "show_MedicineAward", "open_Rob" and "UpdateResource"
 * observers, which OnDestroy removes again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	class LAlchemyMedicineViewController : LSharpBehaviour
	{
		/// <summary>
		/// Minimum player level for each recipe quality, indexed by quality: SetData lists a
		/// quality-2 recipe only from level 50. Indices 2 and 3 also decide which level-hint labels
		/// Start shows.
		/// </summary>
		public readonly int[] levelArr = new int[] { 0, 38, 50, 70 };

		// Local variables.
		AlchemyModel mModel;
		GlobalModel mGlobalModel;

		UILabel mLblLevel1;
		UILabel mLblLevel2;
		UILabel mLblName;
		UILabel mLblTips;
		UILabel mLblMake;
		UILabel mLblMakeSP;
		UILabel mLblMaterial;
		UILabel mLblRob;
		UILabel mLblDiamondNum;
		UILabel mLblGoldNum;

		UIProgressBar mProGold;

		UIButton mBtnMake;
		UIButton mBtnMakeSP;
		UIButton mBtnMaterial;
		UIButton mBtnRob;
		UIButton mBtnHelp;

		UIItemItemRenderer mItem;
		UIListLayoutTiled mListTiled;
		UIListContent mList;

		/// <summary>
		/// Currently selected recipe row, or null until the first SetData selects row 0.
		/// OnClickItem, ChangeSelected, ChangeBtnState and the make and rob handlers all
		/// dereference it.
		/// </summary>
		AlchemyMedicineData itemData;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}

		// Use this for initialization
		protected override void Start()
		{
			base.Start();

			mModel = ModelManager.GetModel<AlchemyModel>();
			// Observers are keyed by string, so OnDestroy must remove each one with the same key
			// and delegate.
			mModel.AddObserver("open_Medicine", SetData);
			mModel.AddObserver("open_Rob", OpenRob);
			mModel.AddObserver("show_MedicineAward", ShowMedicine);

			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			mGlobalModel.AddObserver("UpdateResource", ChangeResource);

			mLblLevel1 = UnityHelper.GetLabel(transform, "Left/Label1");
			mLblLevel2 = UnityHelper.GetLabel(transform, "Left/Label2");
			mLblName = UnityHelper.GetLabel(transform, "Right/Name");
			mLblTips = UnityHelper.GetLabel(transform, "Right/Tip/Label");
			mLblMake = UnityHelper.GetLabel(transform, "Right/Btn_make/Label");
			mLblMakeSP = UnityHelper.GetLabel(transform, "Right/Btn_makeSP/Label");
			mLblMaterial = UnityHelper.GetLabel(transform, "Right/Btn_material/Label");
			mLblRob = UnityHelper.GetLabel(transform, "Right/Btn_rob/Label");
			mLblDiamondNum = UnityHelper.GetLabel(transform, "Bottom/Diamond/Num");
			mLblGoldNum = UnityHelper.GetLabel(transform, "Bottom/Gold/Num");

			mLblLevel1.text = XmlModel.GetLanguage("alchemy_alchemyPopTitleDesc2");
			mLblLevel2.text = XmlModel.GetLanguage("alchemy_alchemyPopTitleDesc3");
			mLblTips.text = XmlModel.GetLanguage("alchemy_medicineTip");
			mLblMake.text = XmlModel.GetLanguage("alchemy_medicineMake1");
			mLblMakeSP.text = XmlModel.GetLanguage("alchemy_medicineMake2");
			mLblMaterial.text = XmlModel.GetLanguage("alchemy_medicineMaterial");
			mLblRob.text = XmlModel.GetLanguage("alchemy_medicineRob");
			// The user's gold goes to the Diamond label and silver to the Gold label, and
			// ChangeResource keeps the same mapping.
			mLblDiamondNum.text = GlobalModel.GetUser().gold.ToString();
			mLblGoldNum.text = GlobalModel.GetUser().silver.ToString();

			mBtnMake = UnityHelper.GetButton(transform, "Right/Btn_make");
			mBtnMakeSP = UnityHelper.GetButton(transform, "Right/Btn_makeSP");
			mBtnMaterial = UnityHelper.GetButton(transform, "Right/Btn_material");
			mBtnRob = UnityHelper.GetButton(transform, "Right/Btn_rob");
			mBtnHelp = UnityHelper.GetButton(transform, "Bottom/Btn_help");

			EventDelegate.Add(mBtnMake.onClick, OnClickMake);
			EventDelegate.Add(mBtnMakeSP.onClick, OnClickMakeSP);
			EventDelegate.Add(mBtnMaterial.onClick, OnClickMaterial);
			EventDelegate.Add(mBtnRob.onClick, OnClickRob);
			EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);

			mItem = UnityHelper.GetObject(transform, "Right/ItemItemRender").GetComponent<UIItemItemRenderer>();
			// Clicking the recipe icon opens the item description popup for whatever data the
			// renderer passes back.
			mItem.eventHandler = (type, data) => {
				ItemDescPopup.Show(data, null, 1);
			};

			mListTiled = UnityHelper.GetObject(transform, "Left/ListScroll/List").GetComponent<UIListLayoutTiled>();
			mListTiled.ItemRenderer = AssetManager.LoadAtModule("AlchemyMedicineItemRenderer", "Alchemy");
			mListTiled.DataProvider = new ListCollection();
			mListTiled.EventHandler = OnClickItem;

			mList = UnityHelper.GetObject(transform, "Right/ListMedicine/List").GetComponent<UIListContent>();
			mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyMedicineItemItemRenderer", "Alchemy");
			mList.DataProvider = new ListCollection();

			mModel.RequestGetAllMaterial();

			XmlWarehouse warehouse = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().storageLevel) as XmlWarehouse;
			mProGold = UnityHelper.GetObject(transform, "Bottom/Gold/Progress").GetComponent<UIProgressBar>();
			// The bar fill is silver divided by the vault of the warehouse at the city's storage
			// level. For example, 500 silver in a 2000 vault gives 0.25.
			mProGold.value = (float)GlobalModel.GetUser().silver / (float)warehouse.vault;

			// The rob button gets a flag while M_count is greater than F_count, and OnClickRob
			// removes it.
			if (mModel.mTalchemyValue != null && mModel.mTalchemyValue.M_count - mModel.mTalchemyValue.F_count > 0) {
				CityController.AddFlag(mBtnRob.transform, 65f, 25f, "flag", 0);
			}

			// At level 70 or more both hint labels hide. From 50 to 69 only the second shows, and
			// below 50 both show.
			int level = GlobalModel.GetUser().level;
			if (level >= levelArr[3]) {
				mLblLevel1.gameObject.SetActive(false);
				mLblLevel2.gameObject.SetActive(false);
			} else if (level >= levelArr[2]) {
				mLblLevel1.gameObject.SetActive(false);
				mLblLevel2.gameObject.SetActive(true);
			} else {
				mLblLevel1.gameObject.SetActive(true);
				mLblLevel2.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Reselecting the current row does nothing. Otherwise the new and old rows are both
		/// reflagged and passed to UpdateItem so their renderers redraw, and only then does
		/// itemData move.
		/// </summary>
		void OnClickItem(string type, object data) {
			AlchemyMedicineData selected = data as AlchemyMedicineData;
			if (selected == itemData) {
				return;
			}
			selected.isSelected = true;
			mListTiled.DataProvider.UpdateItem(selected);
			itemData.isSelected = false;
			mListTiled.DataProvider.UpdateItem(itemData);
			itemData = selected;
			ChangeSelected();
		}

		void MakeSPConfirm(int args) {
			if (args == 1) {
				mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
			}
		}

		/// <summary>
		/// Stores the recipe's item_id as the model's material_id, which the rob popup reuses for
		/// its refresh and after battles. It then asks for the rob list, and the answer arrives
		/// through "open_Rob".
		/// </summary>
		void GetNeedMaterialFirstID(object data) {
			XmlAlchemySynthesis xml = data as XmlAlchemySynthesis;
			mModel.material_id = xml.item_id;
			mModel.RequestOpenRobMaterial(xml.item_id);
		}

		/// <summary>
		/// Rebuilds the list from every XmlAlchemySynthesis row. A previous selection is kept by
		/// matching item_id, and itemData is repointed to the new row object. When there is no
		/// previous selection, row 0 is selected.
		/// </summary>
		void SetData(object data) {
			List<XmlAlchemySynthesis> list = XmlModel.GetAll<XmlAlchemySynthesis>();
			mListTiled.DataProvider.Clear();
			for (int i = 0; i < list.Count; i++) {
				AlchemyMedicineData item = new AlchemyMedicineData();
				item.xml = list[i];
				if (itemData != null) {
					if (list[i].item_id == itemData.xml.item_id) {
						item.isSelected = true;
						itemData = item;
					} else {
						item.isSelected = false;
					}
				} else if (i == 0) {
					item.isSelected = true;
					itemData = item;
				} else {
					item.isSelected = false;
				}

				// Rows whose quality threshold in levelArr is above the user's level are left out
				// of the list.
				if (GlobalModel.GetUser().level >= levelArr[item.xml.quality]) {
					mListTiled.DataProvider.Add(item);
				}
			}
			ChangeSelected();
		}

		void ChangeSelected() {
			mLblName.text = itemData.xml.item_name;
			mItem.Data = itemData.xml.item_id;
			mList.DataProvider.Clear();
			// synthetic_consumption holds '|'-separated entries, and each raw entry string goes
			// into the material list unparsed.
			string[] consumptions = itemData.xml.synthetic_consumption.Split('|');
			for (int i = 0; i < consumptions.Length; i++) {
				mList.DataProvider.Add(consumptions[i]);
			}
			ChangeBtnState();
		}

		void ChangeBtnState() {
			XmlAlchemySynthesis xml = itemData.xml;
			// Each entry is split on '_', with parts[1] read as the material id and parts[2] as
			// the amount needed. For example, an entry whose parts[1] is 12 and parts[2] is 3
			// counts as enough when GetMaterialNum(12) returns 3 or more.
			string[] consumptions = xml.synthetic_consumption.Split('|');
			int enough = 0;
			for (int i = 0; i < consumptions.Length; i++) {
				string[] parts = consumptions[i].Split('_');
				int owned = mModel.GetMaterialNum(int.Parse(parts[1]));
				int needed = int.Parse(parts[2]);
				if (owned >= needed) {
					enough++;
				}
			}

			// All four buttons are hidden first, so exactly one pair is visible afterwards.
			mBtnMake.gameObject.SetActive(false);
			mBtnMakeSP.gameObject.SetActive(false);
			mBtnRob.gameObject.SetActive(false);
			mBtnMaterial.gameObject.SetActive(false);

			// The make pair shows only when every entry is covered; otherwise the rob and material
			// pair shows.
			if (enough >= consumptions.Length) {
				mBtnMake.gameObject.SetActive(true);
				mBtnMakeSP.gameObject.SetActive(true);
			} else {
				mBtnRob.gameObject.SetActive(true);
				mBtnMaterial.gameObject.SetActive(true);
			}
		}

		void OpenRob(object data) {
			// The rob popup is placed under this panel's parent transform.
			AlchemyRobPopup.Show(data as TalchemyMulctListValue, null, gameObject.transform.parent.transform);
		}

		void ChangeResource(object data) {
			PushResourceValue[] resources = data as PushResourceValue[];
			if (resources != null && resources.Length > 0) {
				for (int i = 0; i < resources.Length; i++) {
					if (resources[i].type == "gold") {
						// Pushed values are tweened into the labels over one second. The silver
						// bar is recomputed from the user's current silver, not from the pushed
						// value.
						UITweenNumber.Begin(mLblDiamondNum, resources[i].value, 1f, "", true, null);
					} else if (resources[i].type == "silver") {
						XmlWarehouse warehouse = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().storageLevel) as XmlWarehouse;
						UITweenNumber.Begin(mLblGoldNum, resources[i].value, 1f, "", true, null);
						UITweenBar.Begin(mProGold, (float)GlobalModel.GetUser().silver / (float)warehouse.vault, 1f, 0, null);
					}
				}
			}
		}

		void ShowMedicine(object data) {
			ActionResult result = data as ActionResult;
			// The reward string joins a fixed 7, the model's medicine_id and the result's
			// cold_time with commas.
			RewardPopup.Show(new string[] { "7," + mModel.medicine_id.ToString() + "," + result.cold_time.ToString() }, "", true, null);
		}

		void OnClickMake() {
			AudioManager.PlayButtonSound();
			// Normal making passes 1 as the second argument, where OnClickMakeSP passes 3.
			mModel.RequestMakeMedicine(itemData.xml.item_id, 1);
		}

		void OnClickMakeSP() {
			AudioManager.PlayButtonSound();
			// With isGoldAlchemyPotion set, a confirmation dialog runs the gold check after a yes;
			// otherwise the check runs at once. In both paths, fewer than 100 gold opens an alert
			// whose confirm hides the current module and shows "Pay".
			if (SettingConfig.isGoldAlchemyPotion) {
				GoldAlert.Show(SettingConfig.isGoldAlchemyPotion, XmlModel.GetLanguage("alchemy_medicineSPCost"), XmlModel.GetLanguage("com_tips"), (int)Alert.ALERT_TYPE.YES, null, (args) => {
					if (args == 1) {
						if (GlobalModel.GetUser().gold >= 100) {
							mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
						} else {
							Alert overAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, (int)Alert.ALERT_TYPE.YES_NO, null, (Detail) => {
								if (Detail == 1) {
									ModuleManager.Hide();
									ModuleManager.Show("Pay", false);
								}
							}, "com_confirm", "com_cancel");
							overAlert.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				});
			} else {
				if (GlobalModel.GetUser().gold >= 100) {
					mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
				} else {
					Alert overAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, (int)Alert.ALERT_TYPE.YES_NO, null, (Detail) => {
						if (Detail == 1) {
							ModuleManager.Hide();
							ModuleManager.Show("Pay", false);
						}
					}, "com_confirm", "com_cancel");
					overAlert.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}

		void OnClickMaterial() {
			AudioManager.PlayButtonSound();
			// Sets selectIndex 0 on the Window component of the parent, so the parent must carry a
			// Window.
			gameObject.transform.parent.GetComponent<Window>().selectIndex = 0;
		}

		void OnClickRob() {
			AudioManager.PlayButtonSound();
			CityController.RemoveFlag(mBtnRob.transform);
			GetNeedMaterialFirstID(itemData.xml);
		}

		void OnClickHelp() {
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show(XmlModel.GetLanguage("alchemy_alchemyMakeHelp"), XmlModel.GetLanguage("alchemy_makeTitle"), null, true);
		}

		protected override void OnDestroy ()
		{
			// The null checks cover destruction before Start has assigned the models.
			if (mModel != null) {
				mModel.RemoveObserver("open_Medicine", SetData);
				mModel.RemoveObserver("open_Rob", OpenRob);
				mModel.RemoveObserver("show_MedicineAward", ShowMedicine);
			}

			if (mGlobalModel != null) {
				mGlobalModel.RemoveObserver("UpdateResource", ChangeResource);
			}
		}
	}
}
