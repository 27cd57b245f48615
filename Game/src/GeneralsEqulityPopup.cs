/*
 * Lists items of item_type 2 that are not temporary and whose first career matches the selected
 * hero's arms id, shows one item's details, and lets the player learn it or preview its skill.
 * Start builds the list through itemData, which also fills the detail panel from the first entry.
 * Clicks go through OnChooseItem to SetGridData and UpdateSelected. Learning asks for confirmation
 * and then calls ItemLearn. The model's "SkillTuFei" notification closes the popup, and Close
 * removes that observer.
 */
using System;
using System.Collections.Generic;

public class GeneralsEqulityPopup : Popup
{
	private UIListLayoutTiled mListContent;
	private GlobalModel mGlobalModel;
	private GeneralsModel mModel;

	private UIButton mBtnBack;

	/// <summary>
	/// The id shown in the detail panel; OnClickLearn learns this id, so it follows the last real
	/// item shown and not placeholder clicks.
	/// </summary>
	private int currentId;

	private UIButton mBtnLearn;
	private UIButton mBtnLook;
	
	private float hero_panel_phy_att;
	private float hero_panel_phy_def;
	private float hero_panel_magic_att;
	private float hero_panel_magic_def;
	private float hero_panel_hp;
	private float hero_panel_miss;
	private float hero_panel_hit;
	private float hero_panel_crit;
	private float hero_panel_cat;
	private ItemDescView mItemDesc;

	private ItemValue mCurValue;
	
	private ListCollection mItemList;
	private UIItemItemRenderer mItem;
	private UILabel mLblTitle;
	private UILabel mLblNull;
	
	protected override void Start()
	{
		UIEventListener.Get(gameObject).onClick = delegate(UnityEngine.GameObject go)
		{
			Close();
		};
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mModel = ModelManager.GetModel<GeneralsModel>();
		mModel.AddObserver("SkillTuFei", UpdateSkillDesc);

		mBtnBack = UnityHelper.GetButton(transform, "Back");
		EventDelegate.Add(mBtnBack.onClick, Close);

		mBtnLearn = UnityHelper.GetButton(transform, "Learn");
		EventDelegate.Add(mBtnLearn.onClick, OnClickLearn);
		UnityHelper.GetLabel(mBtnLearn, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_learn");

		mBtnLook = UnityHelper.GetButton(transform, "Look");
		EventDelegate.Add(mBtnLook.onClick, OnClickLook);
		UnityHelper.GetLabel(mBtnLook, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_skillLook");
		
		mLblTitle = UnityHelper.GetLabel(transform, "nameBg/Label");
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_changskill");
		
		mLblNull = UnityHelper.GetLabel(transform, "bg/Label");
		mLblNull.text = XmlModel.GetLanguage("generalsHeroPopu_wujineng");
		
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemDescView/Item");
		mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
		mItemList = new ListCollection();
		mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ItemListPanel/Layout");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
		mListContent.DataProvider = itemData(mGlobalModel.Items);
		mListContent.EventHandler = OnChooseItem; 
		base.Start();
	}
	
	private ListCollection itemData(List<ItemValue> value){
		// Falls back to the first hero in mHeroCollection when none is selected.
		XmlHero hero_xml = XmlModel.Get<XmlHero>((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:(mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id);
		mItemList.Clear();
		
		for (int i = 0; i < value.Count; i++) {
			XmlEquip xml = XmlModel.Get<XmlEquip> (value [i].item_id);
			// Keeps items whose first career string equals the hero's arms_id as text, whose type
			// is 2 and which are not temporary.
			if (xml.careers[0] == hero_xml.arms_id.ToString()  && value [i].item_type == 2 && !value[i].isTemp) {
				mItemList.Add (value [i]);
			}
		}
		
		// Pads the grid to 24 cells with placeholder items of id 0; e.g. 5 matches add 19
		// placeholders whose num runs from 0 to 18. With 24 or more matches, none are added.
		int i_num = 24 - mItemList.Count;
		if (mItemList.Count < 24) {
			for (int i = 0; i < i_num; i++) {
				ItemValue iv = new ItemValue ();
				iv.num = i;
				iv.item_id = 0;
				mItemList.Add (iv);
			}
		}
		
		// Real items come first, so a placeholder at index 0 means nothing matched, and both
		// buttons and the item icon are hidden.
		ItemValue data = (mItemList [0] as ItemValue);
		if (data.item_id == 0) {
			mBtnLearn.isEnabled = false;
			mBtnLook.isEnabled = false;
			mItem.gameObject.SetActive(false);
		} else {
			mBtnLearn.isEnabled = true;
			mBtnLook.isEnabled = true;
			mItem.gameObject.SetActive(true);
		}
		SetGridData (mItemList [0] as ItemValue);
		
		mLblNull.gameObject.SetActive(mItemList.Count <= 0);
		return mItemList;
	}
	
	private void SetGridData(ItemValue data){
		// A placeholder hides the detail panel and leaves currentId unchanged.
		if (data.item_id > 0) {
			data.isSelect = false;
			mItemDesc.gameObject.SetActive(true);
			mItemDesc.SetData (data,0);
			mItem.Data = data;
			currentId = data.item_id;
		} else {
			mItemDesc.gameObject.SetActive(false);
		}
	}
	
	protected override void CommitData ()
	{
		base.CommitData();
	}

	private void OnChooseItem(string type, object data)
	{
		ItemValue curItem = (ItemValue)data;
		SetGridData(curItem);
		UpdateSelected(curItem);
	}
	
	public void UpdateSelected(ItemValue value)
	{
		if (mCurValue != value)
		{
			if (mCurValue != null) 
			{
				mCurValue.isSelect = false;
				mItemList.UpdateItem(mCurValue);
			}
			mCurValue = value;
			mCurValue.isSelect = true;
			mCurValue.isNew = false;
			mItemList.UpdateItem(mCurValue);
		}
	}
	
	private void OnClickLearn()
	{
		AudioManager.PlayButtonSound();
		XmlEquip equipXml = XmlModel.Get<XmlEquip>(currentId);
		Alert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_skillTip"),equipXml.quality,equipXml.item_name), null, 3, null, delegate(int delait) {
			if(delait == 1){
				mModel.ItemLearn((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:(mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.hero_id,currentId);
			}
		});
	}
	
	private void OnClickLook()
	{
		AudioManager.PlayButtonSound();
		// Before any click, the preview uses the first list entry; after a click on a placeholder,
		// nothing happens.
		if (mCurValue == null) {
			XmlEquip xmlEquip1 = XmlModel.Get<XmlEquip>((mItemList[0] as ItemValue).item_id);
			string[] s = xmlEquip1.contains_content.Split('_');
			// Only a contains_content whose first field is "6" is previewed, with the second field
			// parsed as the skill id and shown at the hero's skill_lv.
			if (s[0] == "6") {
				XmlSkill xmlSkill1 = XmlModel.Get<XmlSkill>(int.Parse(s[1]));
				FightShowPopup.Show((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:(mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.skill_lv, xmlSkill1);
			}
		}else if (mCurValue.item_id > 0) {
			XmlEquip xmlEquip1 = XmlModel.Get<XmlEquip>(mCurValue.item_id);
			string[] s = xmlEquip1.contains_content.Split('_');
			if (s[0] == "6") {
				XmlSkill xmlSkill1 = XmlModel.Get<XmlSkill>(int.Parse(s[1]));
				FightShowPopup.Show((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:(mGlobalModel.mHeroCollection[0] as GeneralsItemValue)).hero.skill_lv, xmlSkill1);
			}
		}
	}
	
	private void UpdateSkillDesc(System.Object data)
	{
		Close();
	}
	
	public static void Show(UnityEngine.Transform parent=null)
	{
		UnityEngine.GameObject asset = AssetManager.LoadAtModule("GeneralsEqulityPopup", "Generals");
		UnityEngine.GameObject nob = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(asset);
		PopupManager.AddPopup(nob, true, true, parent);
	}
	
	private void Close()
	{
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject);
		// The observer is dropped here rather than on destroy, so a reply that arrives after
		// closing is not handled.
		if (mModel!=null) {
			mModel.RemoveObserver("SkillTuFei", UpdateSkillDesc);
		}
		// Real entries are the ItemValue objects from mGlobalModel.Items, so the selection flag is
		// cleared to stop it staying set there.
		if (mCurValue != null) {
			mCurValue.isSelect = false;
		}
	}
}
