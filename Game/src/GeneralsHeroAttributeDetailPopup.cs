/*
 * Shows a hero's base and derived attributes in a popup. Show keeps one static instance, sets the
 * hero data and requests a refresh. Start caches three title labels and seven number labels in
 * fixed order and fills in the static names. CommitData then writes the values through SLGMath.
 * Confirm clears the data and the static instance, so the next Show builds a new popup.
 */
using UnityEngine;

/// <summary>
/// 属性详细界面Provider/属性提升界面Provider
/// </summary>
public class GeneralsHeroAttributeDetailPopup : Popup
{
	private static GeneralsHeroAttributeDetailPopup mInstance;
	
	// 数据
	private GeneralsItemValue mData;
	
	private System.Collections.Generic.List<UILabel> mLblTitleLabel2;
	private System.Collections.Generic.List<UILabel> mLblAttributeLabel2;
	private GameObject mGoAttribute;
	protected override void Start()
	{
		mLblTitleLabel2 = new System.Collections.Generic.List<UILabel>();
		mLblAttributeLabel2 = new System.Collections.Generic.List<UILabel>();
		
		mGoAttribute = UnityHelper.GetObject(transform,"Attribute");
		// Titles 1 to 3 map to commander, strength and intelligence, which are indices 0 to 2 in
		// CommitData.
		for (int i = 0; i < 3; i++)
		{
			mLblTitleLabel2.Add(UnityHelper.GetLabel(mGoAttribute,"Title"+(i+1)+"/Label2"));
		}
		// Names come from keys generals_attribute_1 to generals_attribute_7 and are set once,
		// because they do not depend on the hero.
		for (int i = 0; i < 7; i++)
		{
			
			UnityHelper.GetLabel(mGoAttribute,"Attribute"+(i+1)+"/Name").text =XmlModel.GetLanguage("generals_attribute_"+(i+1));
			mLblAttributeLabel2.Add(UnityHelper.GetLabel(mGoAttribute,"Attribute"+(i+1)+"/Number"));
		}
		EventDelegate.Add(UnityHelper.GetButton(transform,"Confirm").onClick,OnClickClose);
		UnityHelper.GetLabel(transform,"Confirm/Label").text = XmlModel.GetLanguage("com_close");
		base.Start();
	}
	void OnClickClose()
	{
		mData = null;
		// Clearing the static reference makes Show instantiate a new popup instead of reusing the
		// removed one.
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	protected override void CommitData()
	{
		if(mData == null) return;
		
		GeneralsModel model = ModelManager.GetModel<GeneralsModel>();
		XmlHero xhBase = XmlModel.Get<XmlHero>(mData.hero.hero_id);
		// CommitData reads entries 0 to 2 of this array, so it must hold at least three values.
		int[] cultureData = model.GetCurHeroCultureData(mData);
		
		// The [9a6b35] and [-] tags are NGUI color markup. The base total passes 0 as the added
		// value, so it shows the unboosted stat, and the green part appends the culture bonus.
		mLblTitleLabel2[0].text = "[9a6b35]"+XmlModel.GetLanguage("generals_base_1")+"[-] "+ 
		SLGMath.Total(xhBase.commander,mData.hero.quality_id,0,mData.hero.star,mData.hero.new_star)+XmlModel.GetLanguage("generals_jichu")+"[00ff00]  +"+cultureData[0]+XmlModel.GetLanguage("generals_yaoji");
		mLblTitleLabel2[1].text = "[9a6b35]"+XmlModel.GetLanguage("generals_base_2")+"[-] "+ 
		SLGMath.Total(xhBase.strength,mData.hero.quality_id,0,mData.hero.star,mData.hero.new_star)+XmlModel.GetLanguage("generals_jichu")+"[00ff00]  +"+cultureData[1]+XmlModel.GetLanguage("generals_yaoji");
		mLblTitleLabel2[2].text = "[9a6b35]"+XmlModel.GetLanguage("generals_base_3")+"[-] "+ 
		SLGMath.Total(xhBase.intelligence,mData.hero.quality_id,0,mData.hero.star,mData.hero.new_star)+XmlModel.GetLanguage("generals_jichu")+"[00ff00]  +"+cultureData[2]+XmlModel.GetLanguage("generals_yaoji");
		
		
		// Number rows use totals that include the hero's added points and then floor the result,
		// so 12.9 shows as " + 12".
		mLblAttributeLabel2[0].text = " + "+Mathf.FloorToInt( SLGMath.Hero_hp(SLGMath.Total(xhBase.commander,mData.hero.quality_id,mData.hero.commander_added,mData.hero.star,mData.hero.new_star),mData.hero.level));
		mLblAttributeLabel2[1].text = " + "+Mathf.FloorToInt( SLGMath.Phy_def(0,SLGMath.Total(xhBase.commander,mData.hero.quality_id,mData.hero.commander_added,mData.hero.star,mData.hero.new_star),mData.hero.level));
		mLblAttributeLabel2[2].text = " + "+Mathf.FloorToInt( SLGMath.Phy_def(0,SLGMath.Total(xhBase.commander,mData.hero.quality_id,mData.hero.commander_added,mData.hero.star,mData.hero.new_star),mData.hero.level));
		// Attack rows pass both the stat total and the raw table value of that stat.
		mLblAttributeLabel2[3].text = " + "+Mathf.FloorToInt( SLGMath.Phy_att(SLGMath.Total(xhBase.strength,mData.hero.quality_id,mData.hero.strength_added,mData.hero.star,mData.hero.new_star),xhBase.strength,mData.hero.level));
		mLblAttributeLabel2[4].text = " + "+Mathf.FloorToInt( SLGMath.Phy_def(SLGMath.Total(xhBase.strength,mData.hero.quality_id,mData.hero.strength_added,mData.hero.star,mData.hero.new_star),0,mData.hero.level));
		mLblAttributeLabel2[5].text = " + "+Mathf.FloorToInt( SLGMath.Phy_att(SLGMath.Total(xhBase.intelligence,mData.hero.quality_id,mData.hero.intelligence_added,mData.hero.star,mData.hero.new_star),xhBase.intelligence,mData.hero.level));
		mLblAttributeLabel2[6].text = " + "+Mathf.FloorToInt( SLGMath.Phy_def(SLGMath.Total(xhBase.intelligence,mData.hero.quality_id,mData.hero.intelligence_added,mData.hero.star,mData.hero.new_star),0,mData.hero.level));
	}
	
	public static void Show(GeneralsItemValue data)
	{
		if (mInstance == null) 
		{
			var res = AssetManager.LoadAtModule("GeneralsHeroAttributeDetailPopup", "Generals");
			var go = (GameObject)Instantiate(res);
			
			// This popup gets a null parent, unlike the skill preview, which attaches to a
			// caller-given transform.
			PopupManager.AddPopup(go, true, true, null);

			mInstance = go.GetComponent<GeneralsHeroAttributeDetailPopup>();
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
}
