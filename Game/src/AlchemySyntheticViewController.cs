/*
 * Shows a popup for combining alchemy items: the left tiled list holds every XmlAlchemySynthesis2
 * recipe, and the right side shows the selected recipe, a one-entry list and a slider that picks
 * how many batches to make. Start wires the widgets and calls SetData, which builds the recipe
 * rows and marks one as itemData. ChangeSelected then rebuilds the right side and sizes the slider
 * from how many of the recipe's required item the player holds. Moving the slider updates the
 * label, the Make button and the entry's maxCount, and Make sends required_item with quantity
 * times the batch count to GeneralsModel. The combine callback shows the award and resizes the
 * slider, and an item push redraws matching rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlchemySyntheticViewController : Script
{
	/// <summary>
	/// Set by Show and cleared by OnDestroy, so Show creates a new popup only while no instance is
	/// recorded.
	/// </summary>
	private static AlchemySyntheticViewController mInstance;
	
	private AlchemyModel mModel;
	private GeneralsModel mGeneralsModel;
	private GlobalModel mGlobalModel;
	
	private UILabel mLblName;
	private UILabel mLblTips;
	private UILabel mLblMake;
	private UIButton mBtnMake;
	private UIItemItemRenderer mItem;	
	private UIListLayoutTiled mListTiled;
	private UIListContent mList;
	
	private UISlider mSlider;
	private UILabel mSliderValue;
	
	private UILabel mDesc;
	
	/// <summary>
	/// The selected recipe row; SetData sets it before ChangeSelected reads it, so it is non-null
	/// once Start has finished.
	/// </summary>
	private AlchemySyntheticData itemData;
	
	protected override void Start ()
	{	
		base.Start ();
		
		mModel = ModelManager.GetModel<AlchemyModel>();
		
		mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
		// Both observers are removed in OnDestroy with the same notification names.
		mGeneralsModel.AddObserver("CombaindMedicamentCallBack",new NotificationObserver(OnShowAward));
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("PushEquip",new NotificationObserver(OnRefreshItem));
		
		UnityHelper.GetLabel(transform,"Background/Title/Label").text = XmlModel.GetLanguage("alchemy_synthesisPopTitle");
		
		mLblName = UnityHelper.GetLabel(transform,"Right/Name");
		mLblTips = UnityHelper.GetLabel(transform,"Right/Tip/Label");
		mLblMake = UnityHelper.GetLabel(transform,"Right/Btn_make/Label");
		
		mLblTips.text = XmlModel.GetLanguage("alchemy_medicineTip");
		mLblMake.text = XmlModel.GetLanguage("alchemy_synthesisRefine");
		
		mBtnMake = UnityHelper.GetButton(transform,"Right/Btn_make");
		EventDelegate.Add(mBtnMake.onClick,OnClickMake);
		
		mItem = UnityHelper.GetObject(transform,"Right/ItemItemRender").GetComponent<UIItemItemRenderer>();
		mItem.eventHandler = delegate(string type, object data){ItemDescPopup.Show(data);};
		
		mListTiled = UnityHelper.GetObject(transform,"Left/ListScroll/List").GetComponent<UIListLayoutTiled>();
		mListTiled.ItemRenderer = AssetManager.LoadAtModule("AlchemyMedicineItemRenderer","Alchemy");
		mListTiled.DataProvider = new ListCollection();
		mListTiled.EventHandler = OnClickItem;
		
		mList = UnityHelper.GetObject(transform,"Right/ListMedicine/List").GetComponent<UIListContent>();
		mList.ItemRenderer = AssetManager.LoadAtModule("AlchemySynthesisItemItemRenderer","Alchemy");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = delegate(string type, object data){ItemDescPopup.Show(data);};
		
		UIButton mBtnClose = UnityHelper.GetButton(transform,"Background/Close");
		EventDelegate.Add(mBtnClose.onClick,OnClickClose);
		
		mSlider = UnityHelper.Get<UISlider>(transform,"Right/Control/Slider");
		// This starting value is replaced by ChangeSelected, which SetData calls at the end of
		// Start.
		mSlider.numberOfSteps = 5;
		EventDelegate.Add(mSlider.onChange,OnChangeSlider);
		
		UIButton mBtnAdd = UnityHelper.GetButton(transform,"Right/Control/Add");
		EventDelegate.Add(mBtnAdd.onClick,OnClickAdd);
		
		UIButton mBtnSub = UnityHelper.GetButton(transform,"Right/Control/Sub");
		EventDelegate.Add(mBtnSub.onClick,OnClickSub);
		
		mSliderValue = UnityHelper.GetLabel(mSlider,"Label");
		
		mDesc = UnityHelper.GetLabel(transform,"Desc/Label");
		
		SetData();
	}
	
	/// <summary>
	/// The batch count is Ceil(value*(steps-1)); with 3 steps and value 0.5 it is Ceil(1.0) = 1,
	/// shown as "1/2", and Make is enabled only when the count is above 0.
	/// </summary>
	private void OnChangeSlider()
	{
		mSliderValue.text = Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps-1)) + "/" + (mSlider.numberOfSteps - 1);
		mBtnMake.isEnabled = Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps-1)) > 0;
		
		AlchemySynthesisItemValue data = mList.DataProvider[0] as AlchemySynthesisItemValue;
			
		if(data == null)
		{
			return;
		}
		// maxCount stays at least 1, so a count of 0 still leaves the entry at 1.
		if(Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps - 1)) >= 1)
		{
			data.maxCount = (int)Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps - 1));
		}
		else
		{
			data.maxCount = 1;
		}
		mList.DataProvider.UpdateItem(data);
	}
	
	/// <summary>
	/// Each press moves one step of 1/(steps-1), which is 0.5 with 3 steps; with a single step the
	/// guard skips the division by zero.
	/// </summary>
	private void OnClickAdd()
	{
		if(mSlider.value < 1f && mSlider.value >=0 && mSlider.numberOfSteps > 1)
		{
			mSlider.value += 1f/(mSlider.numberOfSteps - 1);
		}
	}
	
	private void OnClickSub()
	{
		if(mSlider.value <=1f && mSlider.value >0 && mSlider.numberOfSteps > 1)
		{
			mSlider.value -= 1f/(mSlider.numberOfSteps - 1);
		}
	}
	
	/// <summary>
	/// Clears the observers and the instance before the popup is removed.
	/// </summary>
	private void OnClickClose()
	{
		OnDestroy();
		PopupManager.RemovePopup(gameObject);
	}
	
	private void OnShowAward(object data)
	{
		ItemValue[] item = data as ItemValue[];
		
		if(item != null && item.Length > 0)
		{
			ItemValue temp = item[0];
			// The reward count is productNum divided by the recipe quantity using integer
			// division; 8 made with quantity 4 gives 2.
			temp.num = mGeneralsModel.productNum / XmlModel.Get<XmlAlchemySynthesis2>(temp.item_id).quantity;
			AlchemySyntheticAwardPopup.Show(temp);
		}
		
		// Held counts have changed, so the slider is resized with the same formula as
		// ChangeSelected and reset to 0.
		mSlider.numberOfSteps = mGlobalModel.GetItemsCountByID(itemData.xml.required_item) / itemData.xml.quantity + 1;
		
		mSlider.value = 0;
	}
	
	/// <summary>
	/// Only rows whose recipe item_id equals the pushed item are redrawn; the right side is rebuilt
	/// afterwards whether or not any row matched.
	/// </summary>
	private void OnRefreshItem(object data)
	{
		ItemValue item = data as ItemValue;
		
		for(int i=0;i<mListTiled.DataProvider.Count;i++)
		{
			AlchemySyntheticData tempdata = mListTiled.DataProvider[i] as AlchemySyntheticData;
			if(item.item_id == tempdata.xml.item_id)
			{
				mListTiled.DataProvider.UpdateItem(tempdata);
			}
		}
		ChangeSelected();
	}
	
	/// <summary>
	/// The clicked row is marked and the previous one unmarked, and itemData switches before
	/// ChangeSelected rebuilds the right side.
	/// </summary>
	private void OnClickItem(string type,object data)
	{
		AlchemySyntheticData tempdata = data as AlchemySyntheticData;
		
		tempdata.isSelected = true; 		
		mListTiled.DataProvider.UpdateItem(tempdata);
		
		itemData.isSelected = false;
		mListTiled.DataProvider.UpdateItem(itemData);
		
		itemData = tempdata;
		
		ChangeSelected();
	}
	
	private void SetData()
	{		
		ArrayList allItems = GetItemDataForEquip();		
		mListTiled.DataProvider.Clear();
		
		for(int i=0;i<allItems.Count;i++)
		{
			AlchemySyntheticData tempData = new AlchemySyntheticData();
			tempData.xml = allItems[i] as XmlAlchemySynthesis2;
			
			// New row objects replace the old ones, so an earlier selection is carried over by
			// matching item_id; with no earlier selection the first row is selected.
			if(itemData != null)
			{
				if((allItems[i] as XmlAlchemySynthesis2).item_id == itemData.xml.item_id)
				{
					tempData.isSelected = true;
					itemData = tempData;
				}
				else
				{
					tempData.isSelected = false;
				}
			}
			else
			{
				if(i==0)
				{
					tempData.isSelected = true;
					itemData = tempData;
				}
				else
				{
					tempData.isSelected = false;
				}
			}
			
			// Rows at index 1, 4, 7 and so on get isShowBack.
			if(i%3==1)
			{
				tempData.isShowBack = true;
			}
			
			mListTiled.DataProvider.Add(tempData);
		}
		ChangeSelected();
	}
	
	private void ChangeSelected()
	{		
		mLblName.text = itemData.xml.item_name;
		mItem.Data = itemData.xml.item_id;
		
		// The right list holds exactly one entry for the selected recipe, which OnChangeSlider and
		// OnClickMake read as index 0.
		mList.DataProvider.Clear();
		
		AlchemySynthesisItemValue tempData = new AlchemySynthesisItemValue();
		tempData.xml = itemData.xml;
		tempData.maxCount = 1;
		mList.DataProvider.Add(tempData);
		
		// Each step stands for one batch of the recipe's quantity. With quantity 4, holding 9 gives 9/4+1 = 3 steps (0–2 batches).
		// Holding less than one batch gives 1 step, so the label reads "0/0" and Make stays disabled.
		mSlider.numberOfSteps = mGlobalModel.GetItemsCountByID(itemData.xml.required_item) / itemData.xml.quantity + 1;
		
		mSlider.value = 0;
		mSliderValue.text = Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps-1)) + "/" + (mSlider.numberOfSteps - 1);
	}
	
	private ArrayList GetItemDataForEquip()
	{
		return XmlModel.GetAll("XmlAlchemySynthesis2");
	}
	
	private void OnClickMake()
	{
		AudioManager.PlayButtonSound();
		
		AlchemySynthesisItemValue data = mList.DataProvider[0] as AlchemySynthesisItemValue;
		
		if(data == null)
		{
			return;
		}
		
		// The amount sent is quantity times batches; quantity 4 with the slider at 2 of 2 sends 8.
		ModelManager.GetModel<GeneralsModel>().compoundMedicament(data.xml.required_item,data.xml.quantity*(int)Mathf.Ceil(mSlider.value*(mSlider.numberOfSteps - 1)));
	}
	
	private void OnClickStore()
	{
		AudioManager.PlayButtonSound();
		Window.Show("Shop");
	}
	
	private void OnClickGrowth()
	{
		AudioManager.PlayButtonSound();
		Window.Show("Generals",4);
	}
	
	private void OnClickHelp()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("alchemy_synthesisHelp"),XmlModel.GetLanguage("alchemy_Title3"));
	}
	
	/// <summary>
	/// Does nothing while an instance exists; otherwise it instantiates the prefab, adds it through
	/// PopupManager and resets its local position and scale.
	/// </summary>
	public static void Show()
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("AlchemySyntheticView","Alchemy");
			GameObject go = Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(go);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			mInstance = go.GetComponent<AlchemySyntheticViewController>();
		}
	}
	
	/// <summary>
	/// Observers are removed by notification name and handler, and the static instance is cleared
	/// so Show can open the popup again.
	/// </summary>
	protected void OnDestroy()
	{		
		if(mGeneralsModel != null)
		{
			mGeneralsModel.RemoveObserver("CombaindMedicamentCallBack",new NotificationObserver(OnShowAward));
		}
		
		if(mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("PushEquip",new NotificationObserver(OnRefreshItem));
		}
		
		mInstance = null;
	}
}

#region data
public class AlchemyMedicineData
{
	public XmlAlchemySynthesis xml;
	public bool isSelected;
	public bool isFlag;
}

/// <summary>
/// Entry in the right list; maxCount follows the slider's batch count but never drops below 1.
/// </summary>
public class AlchemySynthesisItemValue
{
	public XmlAlchemySynthesis2 xml;
	public int maxCount;
}

/// <summary>
/// Row in the left recipe list; isSelected marks itemData, and isShowBack is set on every third row
/// starting at index 1.
/// </summary>
public class AlchemySyntheticData
{
	public XmlAlchemySynthesis2 xml;
	public bool isSelected;
	public bool isShowBack;
}
#endregion
