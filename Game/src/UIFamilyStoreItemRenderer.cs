/*
 * Renders one family store entry from a StoreValue. Its item_id keys both the XmlEquip record
 * (description, name, quality) and the XmlFamilyStorePrice record (sale price), and is also handed
 * to the nested item renderer. A click anywhere on the row raises "changeIcon" with the clicked
 * GameObject.
 */
using UnityEngine;

public class UIFamilyStoreItemRenderer : UIItemRenderer
{
	UIItemItemRenderer item;
	UILabel mLblName;
	UILabel mLblCost;
	UILabel mLblInfo;
	UISprite mSprBg;


	protected override void Start ()
	{

		item = UnityHelper.Get<UIItemItemRenderer> (transform, "ItemItemRender");
		mLblName = UnityHelper.GetLabel (transform, "LblName");
		mLblCost = UnityHelper.GetLabel (transform, "LblCost");
		mLblInfo = UnityHelper.GetLabel (transform, "ScrollText/LblInfo");
		mSprBg=UnityHelper.GetSprite(transform,"bgItem");
		UIEventListener.Get (gameObject).onClick = OnClickIcon;

		base.Start ();
	}

	void OnClickIcon (GameObject go)
	{
		this.eventHandler ("changeIcon", go);
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{	
			StoreValue sdata=mData as StoreValue;
			XmlEquip xml=XmlModel.Get<XmlEquip>(sdata.item_id);
			mLblInfo.text=xml.description;
			XmlFamilyStorePrice xmlp=XmlModel.Get<XmlFamilyStorePrice>(sdata.item_id);
			item.Data=sdata.item_id;
			// The quality color prefix opens a color tag that the trailing "[-]" closes, so only
			// the name is tinted.
			mLblName.text=ColorConfig.QulityStr[xml.quality_id]+xml.item_name+"[-]";
			mLblCost.text=xmlp.sale_price.ToString("N0");
			// Selected entries get panel27 as their background, the rest get panel26.
			mSprBg.spriteName=sdata.isSelect?"panel27":"panel26";
		}
	}
}
