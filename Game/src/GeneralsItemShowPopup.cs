/*
 * Compares the item a hero wears, on the left, with a candidate item, on the right, and equips the
 * candidate when the hero may use it. Show stores both values before opening the popup, and
 * CommitData fills the two panels. Equipping sends a take-down request for any worn item, then a
 * take-on request, and GeneralsItemPopup handles the replies through its GeneralsModel observers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralsItemShowPopup : Popup
{
	
	UIGeneralsItemShowItemRender mLeft;
	UIGeneralsItemShowItemRender mRight;
	
	/// <summary>
	/// Worn items; only index 0 is shown, and an empty list or a null first entry means nothing is
	/// worn.
	/// </summary>
	List<ItemValue> mLeftValue;
	ItemValue mRightValue;
    GlobalModel mModel;
	GeneralsModel mGenralsModel;
	
	UIButton mBtnCLose;
	
	UIItemItemRenderer mLeftItem;
	UIItemItemRenderer mRightItem;
	
	UILabel mLblLeftTitle;
	UILabel mLblRightTitle;
	
	protected override void Start()
	{
		// Clicking the popup background or the close button on the right panel closes it.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go){
			Close();
		};
		
		mModel = ModelManager.GetModel<GlobalModel>();
		mGenralsModel = ModelManager.GetModel<GeneralsModel>();
		mLeft = UnityHelper.Get<UIGeneralsItemShowItemRender>(transform, "Grid/left");
		mLeft.eventHandler = OnClickEquip;
		mRight = UnityHelper.Get<UIGeneralsItemShowItemRender>(transform, "Grid/right");
		mRight.eventHandler = OnClickEquip;
		
		mLeftItem = UnityHelper.Get<UIItemItemRenderer>(transform, "Grid/left/ItemDescView/Item");
		mRightItem = UnityHelper.Get<UIItemItemRenderer>(transform, "Grid/right/ItemDescView/Item");
		
		mLblLeftTitle = UnityHelper.GetLabel(transform, "Grid/left/isEquipmentLbl");
		mLblLeftTitle.text = XmlModel.GetLanguage("generalsHeroPopu_haszhuang");
		mLblRightTitle = UnityHelper.GetLabel(transform, "Grid/right/isEquipmentLbl");
		mLblRightTitle.text = XmlModel.GetLanguage("generalsHeroPopu_weizhuang");
		
		mBtnCLose = UnityHelper.GetButton(mRight, "close");
		EventDelegate.Add(mBtnCLose.onClick,Close);
		
		base.Start();
	}

	protected override void CommitData ()
	{
		// With nothing worn, the left panel is hidden and the grid, if found, is re-enabled and
		// repositioned so the right panel is laid out alone.
		if(mLeftValue.Count <= 0 || mLeftValue[0] == null)
		{
			mLeft.gameObject.SetActive(false);
			UIGrid grid = transform.GetComponentInChildren<UIGrid>();
			if(grid != null)
			{
				grid.enabled = true;
				grid.Reposition();
			}
		}
		else
		{
			mLeft.Data = mLeftValue[0];
			mLeftItem.Data = mLeftValue[0];
		}
		
		mRight.Data = mRightValue;
		mRightItem.Data = mRightValue;
	}
	
	public static void Show(List<ItemValue> left,ItemValue right )
	{
		GameObject prefab = AssetManager.LoadAtModule("GeneralsItemShowView","Generals");
		GameObject go = Instantiate<GameObject>(prefab);
		GeneralsItemShowPopup item = go.GetComponent<GeneralsItemShowPopup>();
		item.mLeftValue = left;
		item.mRightValue = right;
		PopupManager.AddPopup(go,true,true);
		item.InvalidNow();
	}
	
	void OnClickEquip(string type,object data)
	{
		switch(type)
		{
		case "OnClickEquip":
			// The hero is selectHero, or the first hero in mHeroCollection when none is selected.
			XmlHero hero = XmlModel.Get<XmlHero>(mModel.selectHero != null?mModel.selectHero.hero.hero_id:(mModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id) ;
			XmlEquip item = XmlModel.Get<XmlEquip>(mRightValue.item_id);
			// An att_type of 0 fits any hero; otherwise it must match the hero's att_typeid, and
			// the hero's level must also reach limit_lv.
			if(item.att_type == hero.att_typeid || item.att_type == 0)
			{
				if((mModel.selectHero != null?mModel.selectHero.hero.level:(mModel.mHeroCollection[0] as GeneralsItemValue).hero.level) >= item.limit_lv)
				{
					// Any worn item is taken off first, then the candidate is requested for its
					// place, and the popup closes.
					if(mLeftValue.Count > 0 && mLeftValue[0] != null)
						mGenralsModel.RequestTakeDown(mLeftValue[0].tid );
					mGenralsModel.RequestTakeOn(mRightValue.tid,mModel.selectHero != null?mModel.selectHero.hero.hero_id:(mModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id, mRightValue.place );
					Close();
				}
			}
			// Each failed check shows its own message, so a candidate failing both checks shows
			// two.
			if(item.att_type != hero.att_typeid && item.att_type != 0)
			{
                LabelAlert.Show(XmlModel.GetLanguage("5_30")); 
			}
			if((mModel.selectHero != null?mModel.selectHero.hero.level:(mModel.mHeroCollection[0] as GeneralsItemValue).hero.level) < item.limit_lv)
			{
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_yaoqiu")); 
			}
			break;
		}
	}
	
	void Close()
	{
		PopupManager.RemovePopup(gameObject, true);
	}
	
}
