/*
 * Shows inventory items of item_type 4 that are not temporary, grouped under three tabs, and lets
 * the player pick one to apply to the selected hero at a slot or to combine. Show records the slot
 * and whether it already holds an item. Start builds three fixed six-entry lists, with quantities
 * summed from inventory, and wires the buttons, tabs and model observers. A click marks the item
 * in the active tab's list, sets the button states and shows its stat bonus. Server replies arrive
 * through GeneralsModel observers, which patch counts in the active list; the use reply also
 * closes the popup.
 */
using System;
using System.Collections.Generic;

public class GeneralsCulturePopup : UIAutoCommitBehaviour
{
	private GlobalModel mModel;
	private GeneralsModel mGeneralsModel;
	
	private UIButton mBtnClose;
	private UIButton mBtnUse;
	private UIButton mBtnShop;
	private UIButton mBtnCombound;
	
	private UILabel mLblOne;
	private UILabel mLblTwo;
	private UILabel mLblThree;
	private UILabel mLblFour;
	private UILabel mLblShow;
	
	private UIToggle mTabCommand;
	private UIToggle mTabStrength;
	private UIToggle mTabIntelligences;
	
	private ListCollection mCommandData;
	private ListCollection mStrengthData;
	private ListCollection mIntenlligencesData;
	private UIListContent mListContent;
	
	/// <summary>
	/// The item picked in the list; it stays null until the first click, which keeps Use and
	/// Combine disabled.
	/// </summary>
	private ItemValue mCurItem;
	/// <summary>
	/// The item id captured when Combine is clicked, used by the combine reply when mCurItem's id
	/// has become 0.
	/// </summary>
	private int mCurItemPos;
	/// <summary>
	/// The slot index passed to TurnOnMedicament, set by Show.
	/// </summary>
	private int pos;
	/// <summary>
	/// True when the slot already holds an item; Use then only shows an alert.
	/// </summary>
	private bool isPosData;
	/// <summary>
	/// The count of mCurItem at selection time; checkIfDelete compares it with the current count to
	/// decide whether to deduct.
	/// </summary>
	private int curUpNum;
	private UILabel mLblTitle;
	
	protected override void Start ()
	{
		UIEventListener.Get(gameObject).onClick = delegate(UnityEngine.GameObject go)
		{
			Close();
		};
		
		mModel = ModelManager.GetModel<GlobalModel>();
		mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
		// These observers are removed in OnDestroy; without that, the model would call back into a
		// destroyed popup.
		mGeneralsModel.AddObserver("TurnOnMedicamentCallBack", UseItemCallBack);
		mGeneralsModel.AddObserver("CombaindMedicamentCallBack", ConbaindMedicamentCallBack);
		
		mBtnClose = UnityHelper.GetButton(transform, "btnClose");
		EventDelegate.Add(mBtnClose.onClick, Close);
		
		mBtnUse = UnityHelper.GetButton(transform, "Btn_use");
		EventDelegate.Add(mBtnUse.onClick, ClickUseMedicament);
		UnityHelper.GetLabel(mBtnUse, "Label").text = XmlModel.GetLanguage("bag_use");
		
		mBtnCombound = UnityHelper.GetButton(transform, "Btn_up");
		EventDelegate.Add(mBtnCombound.onClick, ClickCommbindMedicament);
		UnityHelper.GetLabel(mBtnCombound, "Label").text = XmlModel.GetLanguage("smithy_compose");
		
		mBtnShop = UnityHelper.GetButton(transform, "Btn_shop");
		EventDelegate.Add(mBtnShop.onClick, ClickGoToShop);
		UnityHelper.GetLabel(mBtnShop, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_shop");
		
		mLblOne = UnityHelper.GetLabel(transform, "OneLevel");
		mLblOne.text = XmlModel.GetLanguage("generalsHeroPopu_1");
		
		mLblTwo = UnityHelper.GetLabel(transform, "TwoLevel");
		mLblTwo.text = XmlModel.GetLanguage("generalsHeroPopu_2");

		mLblThree = UnityHelper.GetLabel(transform, "ThreeLevel");
		mLblThree.text = XmlModel.GetLanguage("generalsHeroPopu_3");

		mLblFour = UnityHelper.GetLabel(transform, "FourLevel");
		mLblFour.text = XmlModel.GetLanguage("generalsHeroPopu_4");
		
		mLblShow = UnityHelper.GetLabel(transform, "Add");
		
		mLblTitle = UnityHelper.GetLabel(transform, "title");
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_yaoji");
		
		mTabCommand = UnityHelper.Get<UIToggle>(transform, "Menu/TabCommand");
		EventDelegate.Add(mTabCommand.onChange, UpdateCommandTapData);
		UnityHelper.GetLabel(mTabCommand, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_commanders");
		
		mTabStrength = UnityHelper.Get<UIToggle>(transform, "Menu/TabStrength");
		EventDelegate.Add(mTabStrength.onChange, UpdateStrengthTapData);
		UnityHelper.GetLabel(mTabStrength, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_intelligences");
		
		mTabIntelligences = UnityHelper.Get<UIToggle>(transform, "Menu/TabIntelligence");
		EventDelegate.Add(mTabIntelligences.onChange, UpdateIntelligencesTapData);
		UnityHelper.GetLabel(mTabIntelligences, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_strengths");
		
		mCommandData = new ListCollection();
		mStrengthData = new ListCollection();
		mIntenlligencesData = new ListCollection();
		
		// This runs before mListContent is fetched; the list's DataProvider is only assigned
		// later, in the tab handlers.
		GetAllCultureItem();
		
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsCultureItemRenderer", "Generals");
		mListContent.eventHandler = ClickItemReturn;
		
		base.Start();
	}
	
	private void OnDestroy()
	{
		if(mGeneralsModel != null)
		{
			mGeneralsModel.RemoveObserver("TurnOnMedicamentCallBack", UseItemCallBack);
			mGeneralsModel.RemoveObserver("CombaindMedicamentCallBack", ConbaindMedicamentCallBack);
		}
	}
	
	public static void Show(GeneralsCultureData data,UnityEngine.Transform parent)
	{
		UnityEngine.GameObject asset = AssetManager.LoadAtModule("GeneralsCulturePopup", "Generals");
		UnityEngine.GameObject nob = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(asset);
		GeneralsCulturePopup script = nob.GetComponent<GeneralsCulturePopup>();
		PopupManager.AddPopup(nob);
		// These fields are set right after creation; Start reads neither of them, and they are
		// used later by ClickUseMedicament.
		script.pos = data.pos;
		// Any itemId above zero counts as occupied; zero or below means an empty slot.
		script.isPosData = data.itemId>0?true:false;
	}
	
	private void ClickItemReturn(string type, object data)
	{
		ItemValue curItem = data as ItemValue;
		// Each tab that is on routes the click to its own list; the three checks are not
		// exclusive.
		if (mTabCommand.value)
		{
			UpdateSelected(curItem,mCommandData);
		}
		if (mTabStrength.value)
		{
			UpdateSelected(curItem,mStrengthData);
		}
		if (mTabIntelligences.value)
		{
			UpdateSelected(curItem,mIntenlligencesData);
		}
	}
	
	public void UpdateSelected(ItemValue value, ListCollection listCollection)
	{
		if (mCurItem != value)
		{
			if (mCurItem != null) 
			{
				mCurItem.isSelect = false;
				listCollection.UpdateItem(mCurItem);
			}
			mCurItem = value;
			mCurItem.isSelect = true;
			mCurItem.isNew = false;
			listCollection.UpdateItem(mCurItem);
			if(mCurItem == null)
			{
				mBtnCombound.isEnabled = false;
				mBtnUse.isEnabled = false;
			}
			else
			{
				// Combine needs at least two copies and an id below 12030212; e.g. num 3 with id
				// 12030064 enables it, while ids 12030212 and 12030214 never do.
				if (mCurItem.num > 1 && mCurItem.item_id<12030212) {
					mBtnCombound.isEnabled = true;
				} else {
					mBtnCombound.isEnabled = false;
				}
				// Use needs at least one copy.
				mBtnUse.isEnabled = mCurItem.num>0?true:false;
			}
			
			XmlEquip equipXML = XmlModel.Get<XmlEquip>(mCurItem.item_id);
			// contains_content is underscore-separated: field 1 picks the stat label and field 2
			// is the amount shown. E.g. "a_3_10" gives the generalsHeroPopu_strengths text
			// followed by " + 10". Any other field 1 leaves the previous text in place.
			string[] containContents = equipXML.contains_content.Split('_');
			
			switch(containContents[1])
			{
			//统兵
			case "1":
				mLblShow.text = XmlModel.GetLanguage("generalsHeroPopu_commanders") + " + " + containContents[2];
				break;
			//智力
			case "2":
				mLblShow.text = XmlModel.GetLanguage("generalsHeroPopu_intelligences") + " + " + containContents[2];
				break;
			//武力
			case "3":
				mLblShow.text = XmlModel.GetLanguage("generalsHeroPopu_strengths") + " + " + containContents[2];
				break;
			default:
				break;
			}
			
			// The count is recorded so checkIfDelete can tell whether a reply has already changed
			// it.
			curUpNum = mCurItem.num;
		}
	}
	
	private void Close()
	{
		PopupManager.RemovePopup(gameObject);
	}
	
	private void ClickUseMedicament()
	{
		// When no hero is selected, the first entry of mHeroCollection is used.
		XmlHero heroXML = XmlModel.Get<XmlHero>((mModel.selectHero!=null?mModel.selectHero:(mModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id);
		XmlEquip equipXML = XmlModel.Get<XmlEquip>(mCurItem.item_id);
		if (!isPosData) {
			// The request goes to the model, and the result comes back through UseItemCallBack.
			mGeneralsModel.TurnOnMedicament((mModel.selectHero!=null?mModel.selectHero:(mModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id,mCurItem.item_id,pos);
		}else {
			LabelAlert.Show(XmlModel.GetLanguage("2_37"), null, 1.5f, 888);	
		}
	}
	
	private void ClickCommbindMedicament()
	{
		// This only records the id; no request is sent from here.
		mCurItemPos = mCurItem.item_id;//点击时给mCurItemPos赋值，返回赋给mCurValue
	}
	
	private void ClickGoToShop()
	{
		// Opens the shop module, then closes this popup.
		ModuleManager.Show ("Shop", false);
		Close ();
	}
	
	/// <summary>
	/// This runs on every change of the toggle, including switching off; only the toggle turning on
	/// swaps the list and resets the buttons. The other two tab handlers follow the same pattern.
	/// </summary>
	private void UpdateStrengthTapData()
	{
		if (mTabStrength.value)
		{
			AudioManager.PlaySound("switch_interface");
			mListContent.DataProvider = mStrengthData;
			// An empty list disables both buttons. Otherwise mCurItem, which may come from another
			// tab, sets them by count alone: Use when num > 0 and Combine when num > 1.
			if(mStrengthData.Count == 0)
			{
				mBtnUse.isEnabled = false;
				mBtnCombound.isEnabled = false;
			}
			else
			{
				if(mCurItem != null)
				{
					mBtnUse.isEnabled = mCurItem.num>0?true:false;
					if (mCurItem.num > 1) {
						mBtnCombound.isEnabled = true;
					} else {
						mBtnCombound.isEnabled = false;
					}
				}
				else
				{
					mBtnUse.isEnabled = false;
					mBtnCombound.isEnabled = false;
				}
			}
		}
	}
	
	private void UpdateIntelligencesTapData()
	{
		if (mTabIntelligences.value)
		{
			AudioManager.PlaySound("switch_interface");
			mListContent.DataProvider = mIntenlligencesData;
			if(mIntenlligencesData.Count == 0)
			{
				mBtnUse.isEnabled = false;
				mBtnCombound.isEnabled = false;
			}
			else
			{
				if(mCurItem != null)
				{
					mBtnUse.isEnabled = mCurItem.num>0?true:false;
					if (mCurItem.num > 1) {
						mBtnCombound.isEnabled = true;
					} else {
						mBtnCombound.isEnabled = false;
					}
				}
				else
				{
					mBtnUse.isEnabled = false;
					mBtnCombound.isEnabled = false;
				}
			}
		}
	}
	
	private void UpdateCommandTapData()
	{
		if (mTabCommand.value)
		{
			AudioManager.PlaySound("switch_interface");
			mListContent.DataProvider = mCommandData;
			if(mCommandData.Count == 0)
			{
				mBtnUse.isEnabled = false;
				mBtnCombound.isEnabled = false;
			}
			else
			{
				if(mCurItem != null)
				{
					mBtnUse.isEnabled = mCurItem.num>0?true:false;
					if (mCurItem.num > 1) {
						mBtnCombound.isEnabled = true;
					} else {
						mBtnCombound.isEnabled = false;
					}
				}
				else
				{
					mBtnUse.isEnabled = false;
					mBtnCombound.isEnabled = false;
				}
			}
		}
	}
	
	//取得药材数据
	private void GetAllCultureItem()
	{
		//所有药材数据
		List<ItemValue> InventoryData = new List<ItemValue>();
		// The lists are cleared first so that a second call does not append duplicates.
		mCommandData.Clear();
		mStrengthData.Clear();
		mIntenlligencesData.Clear();
		
		//取得背包内所有药材数据
		for(int i=0;i<mModel.Items.Count;i++)
		{
			if(mModel.Items[i].item_type == 4 && !mModel.Items[i].isTemp)
			{
				InventoryData.Add(mModel.Items[i]);
			}	
		}
		
		//统兵
		for(int i = 0; i < 6; i++)
		{
			// A fresh ItemValue is made for each slot; i runs from 0 to 5, so every case sets an
			// id and the default is never reached.
			ItemValue itemValue = new ItemValue();
			switch(i)
			{
			case 0:
				itemValue.item_id = 12030064;
				break;
			case 1:
				itemValue.item_id = 12030067;
				break;
			case 2:
				itemValue.item_id = 12030070;
				break;
			case 3:
				itemValue.item_id = 12030090;
				break;
			case 4:
				itemValue.item_id = 12030211;
				break;
			case 5:
				itemValue.item_id = 12030214;
				break;
			default:
				break;
			}
			// The quantity is the inventory total for that id and may be 0; entries with a zero
			// count stay in the list.
			itemValue.num = GetItemNum(itemValue.item_id);
			mCommandData.Add(itemValue);
		}
		
		//武力
		for(int i = 0; i < 6; i++)
		{
			ItemValue itemValue = new ItemValue();
			switch(i)
			{
				case 0:
					itemValue.item_id = 12030062;
					break;
				case 1:
					itemValue.item_id = 12030065;
					break;
				case 2:
					itemValue.item_id = 12030068;
					break;
				case 3:
					itemValue.item_id = 12030088;
					break;
				case 4:
					itemValue.item_id = 12030209;
					break;
				case 5:
					itemValue.item_id = 12030212;
					break;
				default:
					break;
			}
			itemValue.num = GetItemNum(itemValue.item_id);
			mStrengthData.Add(itemValue);
		}
		
		//智力
		for(int i = 0; i < 6; i++)
		{
			ItemValue itemValue = new ItemValue();
			switch(i)
			{
				case 0:
					itemValue.item_id = 12030063;
					break;
				case 1:
					itemValue.item_id = 12030066;
					break;
				case 2:
					itemValue.item_id = 12030069;
					break;
				case 3:
					itemValue.item_id = 12030089;
					break;
				case 4:
					itemValue.item_id = 12030210;
					break;
				case 5:
					itemValue.item_id = 12030213;
					break;
				default:
					break;
			}
			itemValue.num = GetItemNum(itemValue.item_id);
			mIntenlligencesData.Add(itemValue);
		}
		// At start-up mCurItem is null, so both buttons begin disabled.
		if (mCurItem == null)
		{
			mBtnCombound.isEnabled = false;
			mBtnUse.isEnabled = false;
		}
		else
		{
			if (mCurItem.num > 1) {
				mBtnCombound.isEnabled = true;
			} else {
				mBtnCombound.isEnabled = false;
			}
			mBtnUse.isEnabled = mCurItem.num>0?true:false;
		}
	}
	
	/// <summary>
	/// Adds up num over every non-temporary type 4 stack with this id; e.g. stacks of 3 and 2 give
	/// 5, and no matching stack gives 0.
	/// </summary>
	private int GetItemNum(int id)
	{
		int num = 0;
		for(int i=0;i<mModel.Items.Count;i++)
		{
			if((mModel.Items[i].item_type == 4) && (!mModel.Items[i].isTemp) && mModel.Items[i].item_id == id)
			{
				num += mModel.Items[i].num;
			}	
		}
		
		return num;
	}
	
	private void ConbaindMedicamentCallBack(System.Object data)
	{
		// The reply is expected to hold at least one item; result[0] describes the resulting item.
		ItemValue[] result = data as ItemValue[];
		// If the item's id has been reset, it is restored from the id recorded when Combine was
		// clicked.
		if(mCurItem.item_id == 0)
		{
			mCurItem.item_id = mCurItemPos;
		}
		XmlEquip oldItem = XmlModel.Get<XmlEquip>(mCurItem.item_id);
		// The message names the next_item of the consumed item when its config exists, and
		// otherwise the name of the result item.
		XmlEquip equipXMl = XmlModel.Get<XmlEquip>(oldItem!=null?oldItem.next_item:result[0].item_id);
		LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_medicainConbind"),equipXMl.item_name), null, 1.5f, 888);
		// A result with user_id 0 only shows the message; otherwise the matching entry in the
		// active tab gets the returned count.
		if(result[0].user_id != 0)
		{
			if (mTabCommand.value)
			{
				for(int i = 0;i<mCommandData.Count;i++)
				{
					if((mCommandData[i] as ItemValue).item_id == result[0].item_id)
					{
						(mCommandData[i] as ItemValue).num = result[0].num;
						mCommandData.UpdateItem(mCommandData[i]);
					}
				}
			}
			else if(mTabIntelligences.value)
			{
				for(int i = 0;i<mIntenlligencesData.Count;i++)
				{
					if((mIntenlligencesData[i] as ItemValue).item_id == result[0].item_id)
					{
						(mIntenlligencesData[i] as ItemValue).num = result[0].num;
						mIntenlligencesData.UpdateItem(mIntenlligencesData[i]);
					}
				}
			}
			else if (mTabStrength.value)
			{
				for(int i = 0;i<mStrengthData.Count;i++)
				{
					if((mStrengthData[i] as ItemValue).item_id == result[0].item_id)
					{
						(mStrengthData[i] as ItemValue).num = result[0].num;
						mStrengthData.UpdateItem(mStrengthData[i]);
					}
				}
			}
			// After that, mCurItem's own count is adjusted through checkIfDelete.
			checkIfDelete (2);
		}
	}
	
	private void UseItemCallBack(System.Object data)
	{
		// The list refresh happens just before the popup is removed.
		checkIfDelete (1);
		Close();
	}
	
	/// <summary>
	/// Deducts two from mCurItem only if its count still equals the one recorded at selection; e.g.
	/// recorded 5 and now 5 becomes 3, and the record becomes 3. If the count has already changed,
	/// it is left as it is. Either way the active tab's list redraws the item.
	/// </summary>
	private void checkIfDelete(int num) {
		if (curUpNum == mCurItem.num) {
			mCurItem.num = mCurItem.num - 2;
			curUpNum = mCurItem.num;
		}
		if (mTabCommand.value) 
		{
			mCommandData.UpdateItem(mCurItem);
		}
		else if(mTabIntelligences.value)
		{
			mIntenlligencesData.UpdateItem(mCurItem);
		}
		else if (mTabStrength.value)
		{
			mStrengthData.UpdateItem(mCurItem);
		}
	}
}
