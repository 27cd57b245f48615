using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the buffs of one mid-type group and lets the player use or buy each one. CommitData
/// expects a List&lt;BigMapBuffTypeValue&gt;; it shows the first entry's mid_inside text and feeds
/// the list to a UIListContent. Render events pass through OnRenderTrigger, then DoUseItem, then
/// OnUseItem, and each step may insert an OK/Cancel confirmation. "Use" sends DoBuyBuff at once.
/// "Buy" keeps the entry in mSave and asks BagModel to buy the item; OnBuyItem then sends DoBuyBuff
/// when the bag reports a matching item_id.
/// </summary>
public class BigMapBuffDetailPopup : UIScriptBehaviour {

	private UILabel mLabel;
	private UIListContent mLayout;

	/// <summary>
	/// Entry waiting for its item purchase to finish; cleared once DoBuyBuff is sent.
	/// </summary>
	private BigMapBuffTypeValue mSave;
	
	//--------------------
	private BigMapModel mModel;
	private BagModel mBagModel;
	protected override void Start()
	{
		UnityHelper.SetLabelText(transform, "Canvas/Title/Label", "bigmap_title1");

		mLabel = UnityHelper.GetLabel(transform, "Canvas/Label");
		mLayout = UnityHelper.Get<UIListContent>(transform, "Canvas/ScrollView/Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapBuffDetailRender", "BigMap");
		mLayout.eventHandler = OnRenderTrigger;

		mModel = ModelManager.GetModel<BigMapModel>();
		mBagModel = ModelManager.GetModel<BagModel>();

		mBagModel.AddObserver("BuyItem", OnBuyItem);

		UIButton mClose = UnityHelper.GetButton(transform, "Canvas/btnClose");
		EventDelegate.Add(mClose.onClick, OnClickClose);


		base.Start();
	}

	protected override void CommitData()
	{
		List<BigMapBuffTypeValue> vals = mData as List<BigMapBuffTypeValue>;

		// Reads the first entry, so the list is expected to be non-empty.
		mLabel.text = vals[0].xml.mid_inside;
		mLayout.DataProvider = new ListCollection(vals);
	}

	void OnDestroy()
	{
		if(mBagModel != null) mBagModel.RemoveObserver("BuyItem", OnBuyItem);
	}

	private void OnRenderTrigger(string type, object data)
	{
		BigMapBuffTypeValue buff = data as BigMapBuffTypeValue;

		// Asks before replacing a buff of the same mid_type that is already active; Cancel drops
		// the action.
		if(mModel.IsHasMiddleTypeBuff(buff.xml.mid_type))
		{
			Alert.Show(XmlModel.GetLanguage("bigmap_bufffugai"), XmlModel.GetLanguage("com_tips"), 
				(int)Alert.ButtonFlags.OKCancel, null, (detail)=>{
					if(detail == (int)Alert.ButtonFlags.OK)
					{
						DoUseItem(buff, type, data);
					}
			});
		}
		else
		{
			DoUseItem(buff, type, data);
		}
	}

	/// <summary>
	/// Second check for world buffs while a cross buff exists, so one click can show two
	/// confirmations in a row.
	/// </summary>
	private void DoUseItem(BigMapBuffTypeValue buff, string type, object data)
	{
		// 增减物品判断是否有世界BUFF
		if(buff.xml.big_type == (int)BigMapType.WorldBuff && mModel.IsHasCrossBuff()) // 世界BUFF
		{
			Alert.Show(XmlModel.GetLanguage("bigmap_yiyoubuff"), XmlModel.GetLanguage("com_tips"), 
				(int)Alert.ButtonFlags.OKCancel, null, (detail)=>{
					if(detail == (int)Alert.ButtonFlags.OK)
					{
						OnUseItem(type, data);
					}
			});
		}
		else
		{
			OnUseItem(type, data);
		}
	}
	private void OnUseItem(string type, object data)
	{
		mSave = data as BigMapBuffTypeValue;

		if(type == "Use")
		{
			mModel.DoBuyBuff(mSave.value.id);
			// Cleared so that a later BuyItem notification cannot send a second DoBuyBuff.
			mSave = null;
		}
		else if(type == "Buy")
		{
			// Buys one item; mSave stays set until OnBuyItem sees that item.
			mBagModel.RequestBuyItem(mSave.xml.equip_id, 1, 1);
		}
	}

	private void OnBuyItem(object data)
	{
		ASObject obj = data as ASObject;
		// Purchases of other items, or any purchase when nothing is pending, are ignored.
		if(mSave != null && (int)obj["item_id"] == mSave.xml.equip_id)
		{
			mModel.DoBuyBuff(mSave.value.id);
			mSave = null;
		}
	}

	private void OnClickClose()
	{
		// Only deactivates, because the controller keeps and reuses this instance.
		gameObject.SetActive(false);
	}
}
