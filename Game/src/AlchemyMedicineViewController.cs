/*
 * Drives the medicine-making screen of the alchemy feature: it lists the recipes the player's
 * level unlocks, shows the chosen recipe's ingredients, and switches between make buttons and
 * rob/material buttons depending on whether every ingredient is in stock. Start wires labels and
 * buttons and asks the model for the material list; the model's "open_Medicine" reply lands in
 * SetData, which rebuilds the list and calls ChangeSelected. itemData is the shared current
 * selection that every button handler reads. Other model notifications open the rob popup, show
 * the make reward, and animate resource counters; OnDestroy removes every observer that Start
 * adds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyMedicineViewController : Script
{
	private AlchemyModel mModel;
	private GlobalModel mGlobalModel;
	
	private UILabel mLblLevel1;
	private UILabel mLblLevel2;
	
	private UILabel mLblName;
	private UILabel mLblTips;
	
	private UILabel mLblMake;
	private UILabel mLblMakeSP;
	private UILabel mLblMaterial;
	private UILabel mLblRob;
	
	private UILabel mLblDiamondNum;
	private UILabel mLblGoldNum;
	
	private UIProgressBar mProGold;
	
	private UIButton mBtnMake;
	private UIButton mBtnMakeSP;
	private UIButton mBtnMaterial;
	private UIButton mBtnRob;
	private UIButton mBtnHelp;
	
	private UIItemItemRenderer mItem;
	private UIListLayoutTiled mListTiled;
	private UIListContent mList;
	
	private AlchemyMedicineData itemData;
	
	/// <summary>
	/// Minimum player level per recipe quality, indexed by XmlAlchemySynthesis.quality; e.g. a
	/// quality-2 recipe is listed only from level 50 upward.
	/// </summary>
	public readonly int[] levelArr = new int[]{0, 24, 50, 70};

	protected override void Start()
	{
		base.Start();

		mModel = ModelManager.GetModel<AlchemyModel>();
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
		mItem.eventHandler = delegate(string type,object data) 
		{
			ItemDescPopup.Show(data,null);	
		};
		
		mListTiled = UnityHelper.GetObject(transform, "Left/ListScroll/List").GetComponent<UIListLayoutTiled>();
		mListTiled.ItemRenderer = AssetManager.LoadAtModule("AlchemyMedicineItemRenderer", "Alchemy");	
		mListTiled.DataProvider = new ListCollection();
		mListTiled.EventHandler = OnClickItem;
		
		mList = UnityHelper.GetObject(transform, "Right/ListMedicine/List").GetComponent<UIListContent>();
		mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyMedicineItemItemRenderer", "Alchemy");
		mList.DataProvider = new ListCollection();
		
		// The answer arrives later through the "open_Medicine" observer, so the recipe list stays
		// empty until SetData runs.
		mModel.RequestGetAllMaterial();
		
		XmlWarehouse mLevelUpWarehouseXml = XmlModel.Get<XmlWarehouse>(ModelManager.GetModel<CityModel>().storageLevel);
		mProGold = UnityHelper.GetObject(transform, "Bottom/Gold/Progress").GetComponent<UIProgressBar>();
		// Fill ratio of silver against the vault size of the current storage level, e.g. 3000
		// silver in a 10000 vault gives 0.3.
		mProGold.value = (float)GlobalModel.GetUser().silver / (float)mLevelUpWarehouseXml.vault;	
		
		// Marks the rob button once, when robbing is available (M_count above F_count); clearing
		// isFirst on the model keeps it from being added again while that model instance lives.
		if(mModel.isFirst && mModel.mTalchemyValue != null && (mModel.mTalchemyValue.M_count - mModel.mTalchemyValue.F_count) > 0){
			mModel.isFirst = false;
			CityController.AddFlag(mBtnRob.transform,65f,25f);
		}
		
		// Level of 70 or more hides both labels, 50 to 69 hides only Label1, and anything lower
		// shows both.
		if(GlobalModel.GetUser().level >= levelArr[3]){

			mLblLevel1.gameObject.SetActive(false);
			mLblLevel2.gameObject.SetActive(false);
		}else if(GlobalModel.GetUser().level < levelArr[3] && GlobalModel.GetUser().level >= levelArr[2]){

			mLblLevel1.gameObject.SetActive(false);
			mLblLevel2.gameObject.SetActive(true);
		}else{

			mLblLevel1.gameObject.SetActive(true);
			mLblLevel2.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Selects the clicked recipe, refreshes its row, then clears and refreshes the previous
	/// selection; the identity check avoids deselecting a row that was clicked twice.
	/// </summary>
	private void OnClickItem(string type,object data)
	{
		AlchemyMedicineData adata = data as AlchemyMedicineData;
		adata.isSelected = true;
		mListTiled.DataProvider.UpdateItem(adata);
		
		if(itemData != null && itemData != adata) {
			itemData.isSelected = false;
			mListTiled.DataProvider.UpdateItem(itemData);
		}
		
		itemData = adata;
		
		ChangeSelected();
	}
	
	private void MakeSPConfirm(int args)
	{
		if(args == 1){
			mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
		}
	}
	
	private void GetNeedMaterialFirstID(object data)
	{
		XmlAlchemySynthesis itemxml = data as XmlAlchemySynthesis;
		mModel.material_id = itemxml.item_id;
		
		mModel.RequestOpenRobMaterial(itemxml.item_id);
	}
	
	/// <summary>
	/// Rebuilds the recipe list from all synthesis XML rows, keeping only those whose quality
	/// threshold the player has reached, and recomputes each row's make flag from the model's
	/// current material counts.
	/// </summary>
	private void SetData(object data)
	{
		List<XmlAlchemySynthesis> xml = XmlModel.GetAll<XmlAlchemySynthesis>();
		mListTiled.DataProvider.Clear();
		for(int i = 0; i < xml.Count; i++) {
			if(GlobalModel.GetUser().level >= levelArr[xml[i].quality]) {
				AlchemyMedicineData amdata = new AlchemyMedicineData();
				amdata.xml = xml[i];
				amdata.isFlag = CalculateFlag(xml[i]);
				
				// An earlier selection is carried over by item_id, and itemData is pointed at the
				// new row object so later UpdateItem calls act on the object that is now in the
				// list.
				if(itemData != null) {
					if(xml[i].item_id == itemData.xml.item_id){
						amdata.isSelected = true;
						itemData = amdata;
					}
					else {
						amdata.isSelected = false;
					}
				}else {
					// With no prior selection, the first recipe that passes the level filter is
					// auto-selected.
					if(itemData == null) {
						amdata.isSelected = true;
						itemData = amdata;
					}else {
						amdata.isSelected = false;
					}
				}
				
				mListTiled.DataProvider.Add(amdata);
			}
		}
		
		ChangeSelected();
	}
	
	/// <summary>
	/// Returns true only when every ingredient in synthetic_consumption is in stock. Entries are
	/// separated by '|', and each entry is split on '_' with parts[1] as the item id and parts[2]
	/// as the required count. For example, "a_101_3|a_102_1" with 5 of item 101 and none of item
	/// 102 counts one satisfied entry out of two, so it returns false.
	/// </summary>
	private bool CalculateFlag(XmlAlchemySynthesis xml)
	{	
		string[] arr = xml.synthetic_consumption.Split('|');
		int num = 0;
		
		for(int i = 0; i < arr.Length; i++) {
			int nnum = 0;
			int pnum = 0;
			
		    string[] parts = arr[i].Split('_');
		    nnum = mModel.GetMaterialNum(int.Parse(parts[1]));
		    pnum = int.Parse(parts[2]);
			
			if(nnum >= pnum){
				num++;
			}
		}
		
		return num >= arr.Length;
	}
	
	/// <summary>
	/// Shows the selected recipe's name, icon and ingredient entries (the raw '|' pieces go to the
	/// ingredient list renderer). It requires itemData to be set.
	/// </summary>
	private void ChangeSelected()
	{
		mLblName.text = itemData.xml.item_name;
		mItem.Data = itemData.xml.item_id;
		
		mList.DataProvider.Clear();
		
		string[] arr = itemData.xml.synthetic_consumption.Split('|');
		for(int i = 0; i < arr.Length; i++){
			mList.DataProvider.Add(arr[i]);
		}
		
		// The make pair and the rob/material pair are always shown in opposite states, based on
		// the flag from CalculateFlag.
		mBtnMake.gameObject.SetActive(itemData.isFlag);
		mBtnMakeSP.gameObject.SetActive(itemData.isFlag);
		mBtnRob.gameObject.SetActive(!itemData.isFlag);
		mBtnMaterial.gameObject.SetActive(!itemData.isFlag);
	}
	
	private void OpenRob(object data)
	{
		// The popup is parented to this view's parent transform rather than to the view itself.
		AlchemyRobPopup.Show(data as TalchemyMulctListValue,null,gameObject.transform.parent.transform);
	}
	
	/// <summary>
	/// The pushed "gold" value feeds mLblDiamondNum and "silver" feeds mLblGoldNum, matching how
	/// Start fills those labels. The silver bar is recomputed from the user's current silver, not
	/// from the pushed value.
	/// </summary>
	private void ChangeResource(object data)
	{
		PushResourceValue[] arr = data as PushResourceValue[];
		if(arr != null && arr.Length > 0) {
			for(int i = 0; i < arr.Length; i++) {
				if(arr[i].type == "gold") {
					UITweenNumber.Begin(mLblDiamondNum, arr[i].value, 1f);
				}else if(arr[i].type == "silver") {
					XmlWarehouse mLevelUpWarehouseXml = XmlModel.Get<XmlWarehouse>(ModelManager.GetModel<CityModel>().storageLevel);
					UITweenNumber.Begin(mLblGoldNum, arr[i].value, 1f);
					UITweenBar.Begin(mProGold, (float)GlobalModel.GetUser().silver / (float)mLevelUpWarehouseXml.vault, 1f, 0, null);
				}
			}
		}
	}
	
	private void ShowMedicine(object data)
	{
		ActionResult ar = data as ActionResult;
		string[] arr = new string[1];
		// Builds one reward entry as "potionType,medicineId,coldTime"; medicine_id is the id
		// stored by the last RequestMakeMedicine call, so this relies on that request having been
		// sent from here.
		arr[0] = (int)ItemType.Potion + "," + mModel.medicine_id.ToString() + "," + ar.cold_time.ToString();
		
		RewardPopup.Show(arr, string.Empty, true, null, false);
	}
	
	#region event
	
	private void OnClickMake()
	{
		AudioManager.PlayButtonSound();
		// Type 1 is the plain make request; the gold-paid variant below sends type 3.
		mModel.RequestMakeMedicine(itemData.xml.item_id, 1);
	}
	
	/// <summary>
	/// Sends the type-3 make request after a local check for at least 100 gold, first through a
	/// confirmation dialog when SettingConfig.isGoldAlchemyPotion is set. When gold is short, an
	/// alert offers to hide the current module and open the "Pay" module.
	/// </summary>
	private void OnClickMakeSP()
	{
		AudioManager.PlayButtonSound();
		if(SettingConfig.isGoldAlchemyPotion){
			GoldAlert.Show(SettingConfig.isGoldAlchemyPotion,XmlModel.GetLanguage("alchemy_medicineSPCost"), XmlModel.GetLanguage("com_tips"), 
			3, null, 
			delegate(int args)
			{
				if(args == 1){
					if(GlobalModel.GetUser().gold >= 100){
						mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
					}else{
						Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail)
						{
							if(Detail == 1){
								ModuleManager.Hide();
								ModuleManager.Show("Pay", false);
							}
						},null,null,false);
						alert.LabelYes = XmlModel.GetLanguage("under_pay");
					}
				}
			});
		}else{
			if(GlobalModel.GetUser().gold >= 100){
				mModel.RequestMakeMedicine(itemData.xml.item_id, 3);
			}else{
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail)
				{
					if(Detail == 1){
						ModuleManager.Hide();
						ModuleManager.Show("Pay", false);
					}
				},null,null,false);
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}
	
	private void OnClickMaterial()
	{		
		AudioManager.PlayButtonSound();
		
		// Changes the parent Window's selectIndex to 0 instead of sending a request.
		gameObject.transform.parent.GetComponent<Window>().selectIndex = 0;
	}
	
	private void OnClickRob()
	{
		AudioManager.PlayButtonSound();
		
		// Removes the one-time flag added in Start before starting the rob flow.
		CityController.RemoveFlag(mBtnRob.transform);
		
		// Sends the rob-list request for the selected recipe; the reply comes back through
		// "open_Rob" to OpenRob.
		GetNeedMaterialFirstID(itemData.xml);
	}
	
	private void OnClickHelp()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("alchemy_alchemyMakeHelp"),XmlModel.GetLanguage("alchemy_makeTitle"));
	}
	
	#endregion
	
	/// <summary>
	/// Unregisters the same delegates registered in Start, so the models stop calling back into a
	/// destroyed view.
	/// </summary>
	protected void OnDestroy()
	{
		if(mModel != null) {
			mModel.RemoveObserver("open_Medicine", SetData);
			mModel.RemoveObserver("open_Rob", OpenRob);
			mModel.RemoveObserver("show_MedicineAward", ShowMedicine);
		}
		
		if(mGlobalModel != null) {
			mGlobalModel.RemoveObserver("UpdateResource", ChangeResource);
		}
	}
}
