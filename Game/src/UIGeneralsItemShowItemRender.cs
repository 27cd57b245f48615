/*
 * A list item that shows an item's description next to an equip button. CommitData hands the
 * ItemValue to the ItemDescView. A click on the button raises "OnClickEquip" through the list's
 * event handler.
 */
using UnityEngine;

public class UIGeneralsItemShowItemRender : UIItemRenderer
{
	private ItemValue mValue;
	private UIButton mBtnEquip;
	private ItemDescView mItemView;
	protected override void Start ()
	{
		// Keeps mValue non-null until the first CommitData replaces it.
		this.mValue = new ItemValue();
		this.mBtnEquip = UnityHelper.GetButton(this.transform,"BtnEquipment");
		EventDelegate.Add(this.mBtnEquip.onClick,new EventDelegate.Callback(OnClickEquip));
		UnityHelper.GetLabel(this.mBtnEquip.transform,"Label").text = XmlModel.GetLanguage("generalsHeroPopu_runes_equip");
		this.mItemView = UnityHelper.Get<ItemDescView>(this.transform,"ItemDescView");
		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			this.mValue = this.mData as ItemValue;
			this.mItemView.SetData(this.mValue, 0);
		}
	}
	private void OnClickEquip()
	{
		if(this.eventHandler != null)
		{
			// Sends mData as the list supplied it, not the mValue cast.
			this.eventHandler("OnClickEquip",this.mData);
		}
	}
}
