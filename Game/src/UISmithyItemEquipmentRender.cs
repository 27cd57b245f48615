  /*
   * Shows one equipment entry in the smithy list. Start finds the child widgets and hooks the
   * click, CommitData fills them from the bound ItemValue, and a click forwards that item to the
   * event handler as "Select".
   */
  using UnityEngine;

public class UISmithyItemEquipmentRender : UIItemRenderer {
	private UIItemItemRenderer mItemItemRenderer;
	private UISprite mSprLight;
	private UILabel mlblName;
	private UILabel mLblLv;
	private UILabel mLblHero;
	private UISprite mFlag;//红点

	protected override void Start ()
	{
		mItemItemRenderer = UnityHelper.Get<UIItemItemRenderer> (transform, "ItemItemRender");
		mSprLight = UnityHelper.GetSprite (transform, "light");
		mlblName = UnityHelper.GetLabel (transform, "LblName");
		mLblLv = UnityHelper.GetLabel (transform, "LblLv");
		mLblHero = UnityHelper.GetLabel (transform, "LblHeroEquip");
		mFlag = UnityHelper.GetSprite (transform, "Flag");
		UIEventListener.Get (gameObject).onClick = OnClickItem;
		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) 
		{
			ItemValue item = mData as ItemValue;

			// Both branches give the icon the same data string; for a selected item, isSelect is
			// false only while that string is assigned and is restored before the light below
			// reads it.
			if(item.isSelect)
			{item.isSelect = false;
			 	mItemItemRenderer.Data = "7," + item.item_id + ",1";//品质是1是因为屏蔽了提示信息,放哪一个值都行
				item.isSelect = true;}
			else
			{mItemItemRenderer.Data = "7," + item.item_id + ",1";
			}
			mlblName.text = XmlModel.GetLanguage("smithy_stringthen_equipment");

			mLblLv.text = XmlModel.GetLanguage("smithy_lv") + item.intensifyLv;
			
			// A hero_id of 0 means no hero wears the item, so the hero text is cleared and the
			// name label is hidden.
			if(item.hero_id!=0)
			{
				XmlHero hero = XmlModel.Get<XmlHero> (item.hero_id);
				if(hero!=null)
				{
					// quality_id indexes a colour prefix in QulityStr, and "[-]" closes that NGUI
					// colour tag.
					mLblHero.text =  ColorConfig.QulityStr[hero.quality_id] + hero.name + "[-]";
				}
				mlblName.gameObject.SetActive(true);
			}else
			{
				mLblHero.text = string.Empty;
				mlblName.gameObject.SetActive(false);
			}

			mSprLight.gameObject.SetActive(item.isSelect);

			// The flag shows only when the item has a property, and is skipped if the prefab has
			// no "Flag" child.
			if(mFlag!=null){
				mFlag.gameObject.SetActive(item.property!=null);
			}
		}
	}
		
	private void OnClickItem(GameObject go)
	{
		if (eventHandler != null) 
		{
			eventHandler.Invoke("Select", mData);
		}
	}
}
