/*
 * Drives a hero's six-slot rune popup: a bag list filtered to the current slot, a detail panel for
 * a chosen bag rune with equip, strengthen and sell buttons, a detail panel for the rune already
 * in the slot, and a row of active suit bonuses. Start looks up every widget and subscribes to
 * four model notifications. CommitData then rebuilds the slot array from the model's equipped list
 * before picking a slot, so the slot panel and suit row read fresh data. The equip, unload and
 * sell buttons only send requests through the model; the matching success callbacks move runes
 * between the model's unequipped and equipped lists and redraw. Shared state is mNum (current
 * slot, 0 to 5), mRunesEquip (slot contents) and mRunesItem (the selected bag rune), and Close
 * must run to remove the observers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GeneralsRunesPopup : UIAutoCommitBehaviour {
	/// <summary>
	/// Index of the current slot, 0 to 5; it indexes mRunesEquip and the toggle arrays, and a rune
	/// belongs to it when its runes_position equals mNum + 1.
	/// </summary>
	public int mNum;
	/// <summary>
	/// Hero whose runes are shown; its hero_id is matched against each rune's heroid and sent with
	/// equip requests.
	/// </summary>
	public GeneralsItemValue mSelectHero;
	public GeneralsModel mModel;
	public GlobalModel mGlobalModel;
	public UIListLayoutTiled			mUIListContent;
	public ListCollection				mListCollection;
	public UIButton						mBtnClose;
	public GameObject[] mToggle;
	public UILabel[] mLblToggle;
	public UILabel mLblBagNum;

	/// <summary>
	/// Last strengthen result from the model; UpdateEffect and UpdateStrengSuccessRunesInfo read
	/// its success flag and new attributes.
	/// </summary>
	public StoneFuIntensifyInfoValue mStrengInfo;

	/// <summary>
	/// False until the bag list has played its entry animation once; UpdataItem sets it so later
	/// refreshes skip the animation.
	/// </summary>
	public bool mIsOpenTab;

	public GameObject[] mRunes;
	public GameObject[] mSprRunesIcon;
	public UISprite[] mRunesIcon;
	public UISprite[] mRunesSelect;
	/// <summary>
	/// Rune in each slot for mSelectHero, indexed by runes_position - 1; null where the slot is
	/// empty.
	/// </summary>
	public StoneFuInfoVOListValue[] mRunesEquip;

	public UILabel mLblTitle;
	public UISprite[] mSprRunesSuit;
	public UILabel[] mLblSuitInfo;
	public UILabel[] mLblSuitInfoNum;
	public UILabel mLblHeroName;

	/// <summary>
	/// Bag rune whose detail panel is open; null after a sale. Equip, strengthen and sell all act
	/// on it.
	/// </summary>
	public StoneFuInfoVOListValue mRunesItem;

	public GameObject			RunesInfo;
	public UIButton mBtnEquipViewClose;
	public UILabel mLblEquipViewRunesName;
	public UILabel mLblEquipViewRunesSuit;
	public UILabel mLblEquipViewRunesMain;
	public UILabel[] mLblEquipViewRunesAttribute;
	public UIButton mBtnEquipViewEquip;
	public UIButton mBtnEquipViewStrengthen;
	public UIButton mBtnEquipViewSale;
	public UILabel mLblEquipViewBtnEquip;
	public UILabel mLblEquipViewBtnStrengthen;
	public UILabel mLblEquipViewBtnSale;
	public UIItemItemRenderer mEquipViewRunesIcon;
	public UILabel mLblEquipViewMax;


	public GameObject			RunesEquip;

	public UIButton mBtnUnloadViewClose;
	public UILabel mLblUnloadViewRunesName;
	public UILabel mLblUnloadViewRunesSuit;
	public UILabel mLblUnloadViewRunesMain;
	public UILabel[] mLblUnloadViewRunesAttribute;
	public UIButton mBtnUnloadViewUnload;
	public UIButton mBtnUnloadViewStrengthen;
	public UILabel mLblUnloadViewBtnUnload;
	public UILabel mLblUnloadViewBtnStrengthen;
	public UIItemItemRenderer mUnloadViewRunesIcon;
	public UILabel mLblUnloadViewMax;
	public UISlider mEquipRunesSprEffect;
	public UISlider mRunesEquipInfoSprEffect;
	public UISlider mSprEffect;
	public GameObject mWindowLock;

	/// <summary>
	/// Tick counter for the strengthen animation; starts at -1 so the first tick lands on index 0
	/// of the curve tables.
	/// </summary>
	public int mEffectTime = -1;
	/// <summary>
	/// Gate for every slot switch; cleared while the bag list animates and set again by the
	/// IsChange timer.
	/// </summary>
	public bool mIsChangeTab = true;

	/// <summary>
	/// Slider values for the 20 ticks of a successful strengthen, one per 0.1 s tick, indexed 0 to
	/// 19 by mEffectTime.
	/// </summary>
	public static float[] Success = {0.2f, 0.4f, 0.6f, 0.7f, 0.75f, 0.77f,
		                             0.78f, 0.79f, 0.8f, 0.82f, 0.8f, 0.82f, 
		                             0.8f, 0.82f, 0.8f, 0.9f, 0.95f, 1.8f, 1f, 0f};

	/// <summary>
	/// Slider values for the 20 ticks of a failed strengthen; same indexing as Success.
	/// </summary>
	public static float[] NoSuccess = {0.2f, 0.4f, 0.6f, 0.7f, 0.75f, 0.77f,
		                               0.78f, 0.79f, 0.8f, 0.82f, 0.8f, 0.82f,
		                               0.8f, 0.82f, 0.7f, 0.2f, 0, 0, 0, 0};

	private UISprite mListUp,mListDown;
	/// <summary>
	/// Local y of the scroll panel at its top position; the arrow checks compare the panel's y
	/// against it.
	/// </summary>
	private float mTopNum = 217f;

	/// <summary>
	/// Sets the slot and hero on the new instance before Start runs, since Unity calls Start on a
	/// later frame and not during Instantiate.
	/// </summary>
	public static void Show(int num, GeneralsItemValue hero, Transform parent = null) {
		GameObject prefab = AssetManager.LoadAtModule("GeneralsRunesPopup", "Generals");
		GameObject obj = (GameObject)Instantiate(prefab);
		PopupManager.AddPopup(obj, true, true, parent);
		GeneralsRunesPopup script = obj.GetComponent<GeneralsRunesPopup>();
		script.mNum = num;
		script.mSelectHero = hero;
		script.InvalidNow();
	}

	/// <summary>
	/// Maps a level to one of six bands: below 3, below 6, below 9, below 12, below 15, and 15 or
	/// more. Level 7 falls in the below-9 band, and level 15 shares the last band's color with the
	/// initial value, so negative levels get the first band.
	/// </summary>
	public static Color RunesColor(int level)
	{
		Color color = new Color (246 / 255.0f, 32 / 255.0f, 32 / 255.0f);
		if (level < 3) {
			color = new Color (240 / 255.0f, 234 / 255.0f, 234 / 255.0f);
		} else if (level < 6) {
			color = new Color (47 / 255.0f, 221 / 255.0f, 39 / 255.0f);
		} else if (level < 9) {
			color = new Color (26 / 255.0f, 187 / 255.0f, 202 / 255.0f);
		} else if (level < 12) {
			color = new Color (202 / 255.0f, 26 / 255.0f, 197 / 255.0f);
		} else if (level < 15) {
			color = new Color (246 / 255.0f, 170 / 255.0f, 36 / 255.0f);
		}
		else
		{
			color = new Color (246 / 255.0f, 32 / 255.0f, 32 / 255.0f);
		}
		return color;
	}
	/// <summary>
	/// Registers the four model callbacks first; each must be removed again in Close with the same
	/// delegate.
	/// </summary>
	protected override void Start() {
		mModel = ModelManager.GetModel<GeneralsModel>();
		mModel.AddObserver("Strengthen_runes_success", this.StrengthenSuccess);
		mModel.AddObserver("Equip_runes_success", this.EquipSuccess);
		mModel.AddObserver("Unload_runes_success", this.UnloadEquipSuccess);
		mModel.AddObserver("Sale_runes_success", this.SaleEquipSuccess);


		mGlobalModel = ModelManager.GetModel<GlobalModel>();


		mBtnClose = UnityHelper.GetButton(this.transform, "BtnClose");
		EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.Close));

		// Six toggles named Toggle0 to Toggle5; OnToggle recovers the slot index by comparing the
		// clicked object's name.
		mToggle = new GameObject [6];
		mLblToggle = new UILabel [6];
		for(int i = 0; i < 6; i++){
			mToggle [i] = UnityHelper.GetObject(this.transform, "Toggle/Toggle" + i);
			UIEventListener.Get (mToggle[i]).onClick = this.OnToggle;
			mLblToggle[i] = UnityHelper.GetLabel(this.transform, "Toggle/Toggle" + i + "/Label");
			mLblToggle [i].text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1));
		}

		// Every bag cell click is routed to OnClickItem; when the scroll view stops moving, the up
		// and down arrows are recalculated.
		mUIListContent      = UnityHelper.GetObject(this.transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
		mUIListContent.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		mUIListContent.EventHandler = new TypeEventHandler(this.OnClickItem);
		mUIListContent.DataProvider = null;
		mUIListContent.transform.parent.GetComponent<UIScrollView> ().onStoppedMoving = this.RefreshListPanelCuesArrow;

		#region 右
		mLblTitle = UnityHelper.GetLabel(this.transform, "RunesInfo/LblTitle");
		mLblTitle.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_runes_info_title");

		// Six slot buttons named Runes0 to Runes5 on the rune disk. Icons and selection frames
		// start hidden until UpdataRunesInfoIcon and a slot switch show them.
		mRunes = new GameObject[6];
		mSprRunesIcon = new GameObject[6];
		mRunesIcon = new UISprite[6];
		mRunesSelect = new UISprite[6];
		for (int i = 0; i < 6; i++) {
			mRunes[i] = UnityHelper.GetObject(this.transform, "RunesInfo/RunesDise/Runes"+i);
			UIEventListener.Get(mRunes[i]).onClick=OnChangeRunes;
			mSprRunesIcon[i] = UnityHelper.GetObject(mRunes[i], "SprRunesIcon");
			mSprRunesIcon[i].SetActive(false);
			mRunesIcon[i] = UnityHelper.GetSprite(mSprRunesIcon[i], "Icon");
			mRunesSelect[i] = UnityHelper.GetSprite(mRunes[i], "Select");
			mRunesSelect[i].gameObject.SetActive(false);
		}

		mLblTitle = UnityHelper.GetLabel(this.transform, "RunesInfo/LblTitle");
		mLblTitle.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_runes_info_title");


		// Three suit badges, so the suit row can show at most three active suits.
		mSprRunesSuit = new UISprite[3];
		mLblSuitInfo = new UILabel[3];
		mLblSuitInfoNum = new UILabel[3];
		for (int i = 0 ; i < 3; i++) {
			mSprRunesSuit[i] = UnityHelper.GetSprite(this.transform, "RunesInfo/SprRunes"+i);
			mLblSuitInfo[i] = UnityHelper.GetLabel(mSprRunesSuit[i], "LabelSuitInfo");
			mLblSuitInfoNum[i] = UnityHelper.GetLabel(mSprRunesSuit[i], "Label");
		}


		mLblHeroName = UnityHelper.GetLabel (this.transform, "RunesInfo/LblHeroName");
		#endregion 
		#region 符文信息
		RunesInfo		= UnityHelper.GetObject(this.transform, "EquipRunes");
		mBtnEquipViewClose = UnityHelper.GetButton(RunesInfo, "BtnClose");
		EventDelegate.Add(this.mBtnEquipViewClose.onClick, new EventDelegate.Callback(this.OnBtnRunesInfoClose));

		mLblEquipViewRunesName = UnityHelper.GetLabel(RunesInfo, "LblRunesName");
		mLblEquipViewRunesSuit = UnityHelper.GetLabel(RunesInfo, "LblRunesSuit");
		mLblEquipViewRunesMain = UnityHelper.GetLabel(RunesInfo, "LblRunesAttributeMain");
		// Only indices 0 and 1 are filled: index 0 holds attribute names and index 1 the matching
		// values, each as newline-separated text built by UpdateRunesInfo.
		mLblEquipViewRunesAttribute = new UILabel[5];
		for (int i = 0; i < 6; i++) {
			if(i > 1)
				continue;
			mLblEquipViewRunesAttribute[i] = UnityHelper.GetLabel(RunesInfo, "LblRunesAttribute"+(i+1));
		}

		mBtnEquipViewEquip = UnityHelper.GetButton(RunesInfo, "BtnEquip");
		EventDelegate.Add(this.mBtnEquipViewEquip.onClick, new EventDelegate.Callback(this.OnBtnEquipViewEquip));
		mBtnEquipViewStrengthen = UnityHelper.GetButton(RunesInfo, "BtnStrengthen");
		EventDelegate.Add(this.mBtnEquipViewStrengthen.onClick, new EventDelegate.Callback(this.OnBtnEquipViewStrengthen));
		mBtnEquipViewSale = UnityHelper.GetButton(RunesInfo, "BtnSale");
		EventDelegate.Add(this.mBtnEquipViewSale.onClick, new EventDelegate.Callback(this.OnBtnEquipViewSale));

		mLblEquipViewBtnEquip = UnityHelper.GetLabel(mBtnEquipViewEquip, "Lbl");
		mLblEquipViewBtnEquip.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_equip");
		mLblEquipViewBtnStrengthen = UnityHelper.GetLabel(mBtnEquipViewStrengthen, "Lbl");
		mLblEquipViewBtnStrengthen.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_strengthen");
		mLblEquipViewBtnSale = UnityHelper.GetLabel(mBtnEquipViewSale, "Lbl");
		mLblEquipViewBtnSale.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_sale");

		mEquipViewRunesIcon = UnityHelper.Get<UIItemItemRenderer>(RunesInfo, "ItemItemRender");

		mLblEquipViewMax = UnityHelper.GetLabel(mBtnEquipViewStrengthen, "LblMax");
		mLblEquipViewMax.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_streng_max");
		#endregion

		#region 已装备的符文
		RunesEquip = UnityHelper.GetObject(this.transform, "RunesEquipInfo/RunesEquip");

		mLblUnloadViewRunesName = UnityHelper.GetLabel(RunesEquip, "LblRunesName");
		mLblUnloadViewRunesSuit = UnityHelper.GetLabel(RunesEquip, "LblRunesSuit");
		mLblUnloadViewRunesMain = UnityHelper.GetLabel(RunesEquip, "LblRunesAttributeMain");
		// As above, only the name column (0) and value column (1) are filled, and
		// UpdataRunesEquipInfo writes into them.
		mLblUnloadViewRunesAttribute = new UILabel[5];
		for (int i = 0; i < 6; i++) {
			if(i > 1)
				continue;
			mLblUnloadViewRunesAttribute[i] = UnityHelper.GetLabel(RunesEquip, "LblRunesAttribute"+(i+1));
		}

		mBtnUnloadViewUnload = UnityHelper.GetButton(RunesEquip, "BtnUnload");
		EventDelegate.Add(this.mBtnUnloadViewUnload.onClick, new EventDelegate.Callback(this.OnBtnUnloadViewUnload));
		mBtnUnloadViewStrengthen = UnityHelper.GetButton(RunesEquip, "BtnStrengthen");
		EventDelegate.Add(this.mBtnUnloadViewStrengthen.onClick, new EventDelegate.Callback(this.OnBtnUnloadViewStrengthen));

		mLblUnloadViewBtnUnload = UnityHelper.GetLabel(mBtnUnloadViewUnload, "Lbl");
		mLblUnloadViewBtnUnload.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_unload");
		mLblUnloadViewBtnStrengthen = UnityHelper.GetLabel(mBtnUnloadViewStrengthen, "Lbl");
		mLblUnloadViewBtnStrengthen.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_strengthen");

		mUnloadViewRunesIcon = UnityHelper.Get<UIItemItemRenderer>(RunesEquip, "ItemItemRender");

		mLblUnloadViewMax = UnityHelper.GetLabel(mBtnUnloadViewStrengthen, "LblMax");
		mLblUnloadViewMax.text = XmlModel.GetLanguage ("generalsHeroPopu_runes_streng_max");

		#endregion
		// Sliders used by the strengthen animation; UpdateEffect writes to mSprEffect, which is
		// not assigned in this class.
		mEquipRunesSprEffect = UnityHelper.GetObject(this.transform, "EquipRunes/SprEffect").GetComponent<UISlider>();
		mRunesEquipInfoSprEffect = UnityHelper.GetObject(this.transform, "RunesEquipInfo/SprEffect").GetComponent<UISlider>();
		// Lock overlay shown while the strengthen animation runs, so input is held until tick 19
		// hides it.
		mWindowLock = UnityHelper.GetObject(this.transform, "PanelLock");

		InitPanelCuesArrow ();

		// Called last, after every reference above is looked up.
		base.Start();
	}
	#region 数据显示
	/// <summary>
	/// Order matters: UpdataRunesInfoIcon must fill mRunesEquip and the model's hero list before
	/// OnChangeToggle redraws the slot panel and suit row from them.
	/// </summary>
	protected override void CommitData() {
		UpdataRunesInfoIcon ();
		OnChangeToggle (mNum);
		UpdataRunesEquipInfo ();
		// The bag label is looked up here and not in Start; later handlers reuse this reference.
		mLblBagNum = UnityHelper.GetLabel(this.transform, "Panel/LblBagNum");
		mLblBagNum.text = mModel.mBag_num + "/" + mModel.mBag_num_max;

		// The name comes from the global model's selected hero, not from mSelectHero.
		XmlHero hero = XmlModel.Get("XmlHero", mGlobalModel.selectHero.hero.hero_id) as XmlHero;
		mLblHeroName.text = hero.name;
	}

	// 点击符文 
	public void OnClickItem(string type, object data) {
		AudioManager.PlaySound ("switch_interface");
		// Clears the highlight on the previous selection and pushes that change to its cell before
		// the new item is marked.
		if (mRunesItem != null) {
			mRunesItem.isSelect = false;
			mUIListContent.DataProvider.UpdateItem (mRunesItem);
		}
		mRunesItem = data as StoneFuInfoVOListValue;
		// A bag rune is unequipped, so its heroid is reset to 0 before it is shown.
		mRunesItem.heroid = 0;
		mRunesItem.isSelect = true;
		mUIListContent.DataProvider.UpdateItem (mRunesItem);
		// Opens and fills the detail panel for the newly selected rune.
		UpdateRunesInfo ();
	}

	// 点击符文详情 切换
	public void OnToggle(GameObject data)
	{
		AudioManager.PlaySound ("switch_interface");
		// The click sound plays before this gate, so a blocked switch still gives audio feedback.
		if (mIsChangeTab == false)
			return;
		// Highlights the toggle whose name is "Toggle" + i and resets the other five; the
		// bracketed hex codes are NGUI color tags ended by [-]. A name that matches none of them
		// leaves mNum unchanged but still dims every toggle.
		for (int i = 0; i < 6; i++) {
			if (data.name.Equals ("Toggle"+i)) {
				mNum = i;
				mRunesSelect [i].gameObject.SetActive (true);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle1";
				mLblToggle [i].text = "[fa8c00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			} else {
				mRunesSelect [i].gameObject.SetActive (false);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle2";
				mLblToggle [i].text = "[ffff00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			}
		}
		// After a slot switch, the selected bag rune is deselected, its detail panel hidden, and
		// the bag list, slot panel and suit row redrawn for the new mNum.
		UpdataItemSelect ();
		RunesInfo.gameObject.SetActive (false);
		UpdataListRunes ();
		UpdataRunesEquipInfo ();

		UpdataRunesSuit ();
	}

	// 使用toggle功能 初始化信息
	public void OnChangeToggle(int num){
		// Same redraw as OnToggle, but the slot is passed as an index; CommitData uses it to apply
		// the initial slot from Show.
		AudioManager.PlaySound ("switch_interface");
		if (mIsChangeTab == false)
			return;
		for (int i = 0; i < 6; i++) {
			if (num == i) {
				mNum = i;
				mRunesSelect [i].gameObject.SetActive (true);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle1";
				mLblToggle [i].text = "[fa8c00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			} else {
				mRunesSelect [i].gameObject.SetActive (false);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle2";
				mLblToggle [i].text = "[ffff00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			}
		}
		UpdataItemSelect ();
		RunesInfo.gameObject.SetActive (false);
		UpdataListRunes ();
		UpdataRunesEquipInfo ();

		UpdataRunesSuit ();
	}

	//选择需要替换的符文
	public void OnChangeRunes (GameObject data)
	{
		// Unlike the toggles, a click on the rune disk plays no sound.
		if (mIsChangeTab == false)
			return;
		// Slot objects are named "Runes" + i, so the disk and the toggle strip stay in step on the
		// same index.
		for (int i = 0; i < 6; i++) {
			if (data.name.Equals ("Runes"+i)) {
				mNum = i;
				mRunesSelect [i].gameObject.SetActive (true);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle1";
				mLblToggle [i].text = "[fa8c00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			} else {
				mRunesSelect [i].gameObject.SetActive (false);
				mToggle [i].GetComponent<UISprite> ().spriteName = "toggle2";
				mLblToggle [i].text = "[ffff00]"+string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_popup_toggle_label"), (i+1))+"[-]";
			}
		}
		UpdataItemSelect ();
		RunesInfo.gameObject.SetActive (false);
		UpdataListRunes ();
		UpdataRunesEquipInfo ();

		UpdataRunesSuit ();

	}

	// 更新符文所选择 选择后改为未选中状态
	public void UpdataItemSelect(){
		// Only the flag is cleared; the cell is redrawn when the next UpdataListRunes rebuilds the
		// list.
		if (mRunesItem != null) {
			mRunesItem.isSelect = false;
		}
	}

	// 更新符文界面显示已装备符文的图片信息
	public void UpdataRunesInfoIcon()
	{
		// Starts from an empty array, so a slot whose rune left this hero becomes null again.
		mRunesEquip = new StoneFuInfoVOListValue[6];
		for (int i = 0; i < 6; i++) {
			mSprRunesIcon [i].SetActive (false);
		}
		// Replaces the model's per-hero list each time; UpdataRunesSuit reads it, so this method
		// must run first whenever equipment changes.
		mModel.mListHeroEquipRunes = new List<StoneFuInfoVOListValue>();
		if (mModel.mListAllEquipRunes != null) {
			for (int i = 0; i < mModel.mListAllEquipRunes.Count; i++) {
				// Keeps only runes whose heroid is the selected hero's; the config's
				// runes_position is 1-based, so position 1 fills index 0.
				if (mModel.mListAllEquipRunes [i].heroid == mSelectHero.hero.hero_id) {
					XmlRunesEquip pEquip = XmlModel.Get("XmlRunesEquip", mModel.mListAllEquipRunes [i].itemid) as XmlRunesEquip;
					// Shows the slot icon, using the suit id as the sprite name and the level band
					// as the tint.
					mSprRunesIcon [pEquip.runes_position - 1].SetActive (true);
					mRunesEquip [pEquip.runes_position - 1] = mModel.mListAllEquipRunes [i];
					mRunesIcon [pEquip.runes_position - 1].spriteName = pEquip.belong_suit.ToString();
					mRunesIcon [pEquip.runes_position - 1].color = RunesColor(mModel.mListAllEquipRunes[i].level);
					mModel.mListHeroEquipRunes.Add (mModel.mListAllEquipRunes [i]);
				}
			}
		}
	}

	// 初始化符文信息界面
	public void UpdateRunesInfo(){
		RunesInfo.gameObject.SetActive (true);
		// Looks up the config entry by item id for quality prefix, name, suit and slot position.
		XmlRunesEquip rune = XmlModel.Get ("XmlRunesEquip", mRunesItem.itemid) as XmlRunesEquip;
		// Title is quality color tag + name + "+" + level, closed by [-]; a level 7 rune reads
		// name+7.
		mLblEquipViewRunesName.text = ColorConfig.QulityStr[rune.quality_id]+ rune.item_name+"+";
		mLblEquipViewRunesName.text += mRunesItem.level + "[-]";
		mLblEquipViewRunesMain.text = "[f6e27d]"+XmlModel.GetLanguage ("generalsHeroPopu_runes_main")+"[-]\n";

		XmlRunesAttribute pAttribute = XmlModel.Get ("XmlRunesAttribute", mRunesItem.att.main.attribute_type) as XmlRunesAttribute;
		mLblEquipViewRunesAttribute [0].text = "[f6e27d]" + XmlModel.GetLanguage (pAttribute.name) + "[-]\n";
		// Main attribute value is divided by ten and shown as a percent; secondary lines below
		// follow the same rule.
		mLblEquipViewRunesAttribute [1].text = "[f6e27d]+ " + mRunesItem.att.main.attribute_val / 10 + "%[-]\n";

		mLblEquipViewRunesMain.text += XmlModel.GetLanguage ("generalsHeroPopu_runes_secondary");
		// Appends up to four secondary attributes; a null array shows the no-secondary text
		// instead, and entries past the fourth are not shown.
		if (mRunesItem.att.two != null) {
			for (int i = 0; i < 4; i++) {
				if(mRunesItem.att.two.Length > i)
				{
					pAttribute = XmlModel.Get ("XmlRunesAttribute", mRunesItem.att.two [i].attribute_type) as XmlRunesAttribute;
					mLblEquipViewRunesAttribute [0].text += XmlModel.GetLanguage (pAttribute.name) + "\n";
					mLblEquipViewRunesAttribute [1].text += "+ " + mRunesItem.att.two [i].attribute_val / 10;
					mLblEquipViewRunesAttribute [1].text += "%\n";
				}
			}
		} else {
			mLblEquipViewRunesAttribute [0].text += XmlModel.GetLanguage ("generalsHeroPopu_runes_no_two_attritube");
		}



		// Suit text shows how many pieces the suit needs (combination) and its description.
		XmlRunesSuit pSuit = XmlModel.Get ("XmlRunesSuit", rune.belong_suit) as XmlRunesSuit;
		mLblEquipViewRunesSuit.text = "[6eb6c9]" + string.Format(XmlModel.GetLanguage ("generalsHeroPopu_runes_suit_num"), pSuit.combination) ;
		mLblEquipViewRunesSuit.text += "\n"+ pSuit.suit_describe;
		mLblEquipViewRunesSuit.text += "[-]";
		mEquipViewRunesIcon.Data = mRunesItem;
		// At level 15 or higher strengthening is disabled and the max label replaces the button
		// text.
		if (mRunesItem.level >= 15) {
			mBtnEquipViewStrengthen.isEnabled = false;
			mLblEquipViewMax.gameObject.SetActive (true);
			mLblEquipViewBtnStrengthen.gameObject.SetActive (false);
		} else {
			mBtnEquipViewStrengthen.isEnabled = true;
			mLblEquipViewMax.gameObject.SetActive (false);
			mLblEquipViewBtnStrengthen.gameObject.SetActive (true);
		}
	}

	// 更新右下角已装备符文信息
	public void UpdataRunesEquipInfo(){
		// The panel is visible only when the current slot holds a rune; with an empty slot the
		// method returns before reading anything.
		RunesEquip.gameObject.SetActive (mRunesEquip [mNum] != null);
		if (mRunesEquip [mNum] == null) {
			return;
		}
		if(mRunesEquip [mNum] != null){
			XmlRunesEquip rune = XmlModel.Get ("XmlRunesEquip", mRunesEquip [mNum].itemid) as XmlRunesEquip;
			mLblUnloadViewRunesName.text = ColorConfig.QulityStr[rune.quality_id]+ rune.item_name+"+";
			mLblUnloadViewRunesName.text += mRunesEquip [mNum].level + "[-]";
			mLblUnloadViewRunesMain.text = "[f6e27d]"+XmlModel.GetLanguage ("generalsHeroPopu_runes_main")+"[-]\n";
			XmlRunesSuit pSuit = XmlModel.Get ("XmlRunesSuit", rune.belong_suit) as XmlRunesSuit;
			mLblUnloadViewRunesSuit.text = "[6eb6c9]" + string.Format(XmlModel.GetLanguage ("generalsHeroPopu_runes_suit_num"), pSuit.combination) ;
			mLblUnloadViewRunesSuit.text += "\n"+ pSuit.suit_describe;
			mLblUnloadViewRunesSuit.text += "[-]";
			mUnloadViewRunesIcon.Data = mRunesEquip [mNum];
			XmlRunesAttribute pAttribute = XmlModel.Get ("XmlRunesAttribute", mRunesEquip [mNum].att.main.attribute_type) as XmlRunesAttribute;
			mLblUnloadViewRunesAttribute [0].text = "[f6e27d]" + XmlModel.GetLanguage (pAttribute.name) + "[-]\n";
			mLblUnloadViewRunesAttribute [1].text = "[f6e27d]+ " + mRunesEquip [mNum].att.main.attribute_val / 10 + "%[-]\n";

			mLblUnloadViewRunesMain.text += XmlModel.GetLanguage ("generalsHeroPopu_runes_secondary");
			// Mirrors UpdateRunesInfo for the equipped rune, filling the unload panel's name and
			// value columns.
			if (mRunesEquip [mNum].att.two != null) {
				for (int i = 0; i < 4; i++) {
					if(mRunesEquip [mNum].att.two.Length > i)
					{
						pAttribute = XmlModel.Get ("XmlRunesAttribute", mRunesEquip [mNum].att.two [i].attribute_type) as XmlRunesAttribute;
						mLblUnloadViewRunesAttribute [0].text += XmlModel.GetLanguage (pAttribute.name) + "\n";
						mLblUnloadViewRunesAttribute [1].text += "+ " + mRunesEquip [mNum].att.two [i].attribute_val / 10;
						mLblUnloadViewRunesAttribute [1].text += "%\n";
					}
				}
			} else {
				mLblUnloadViewRunesAttribute [0].text += XmlModel.GetLanguage ("generalsHeroPopu_runes_no_two_attritube");
			}

			// Same level 15 cap as the bag rune panel.
			if (mRunesEquip [mNum].level >= 15) {
				mBtnUnloadViewStrengthen.isEnabled = false;
				mLblUnloadViewMax.gameObject.SetActive (true);
				mLblUnloadViewBtnStrengthen.gameObject.SetActive (false);
			} else {
				mBtnUnloadViewStrengthen.isEnabled = true;
				mLblUnloadViewMax.gameObject.SetActive (false);
				mLblUnloadViewBtnStrengthen.gameObject.SetActive (true);
			}
		}
	}

	// 更新左侧的符文套装
	public void UpdataRunesSuit()
	{
		// Hides all three badges first, so suits that are no longer complete disappear.
		for (int i = 0; i < 3; i++) {
			mSprRunesSuit [i].gameObject.SetActive (false);
		}

		// Groups the hero's equipped runes by suit id. Each group counts its pieces and keeps the
		// lowest slot pos among them, which later sets its display order.
		List<GeneralsRunesEquipSuit> listSuit = new List<GeneralsRunesEquipSuit>();
		for (int i = 0; i < mModel.mListHeroEquipRunes.Count; i++) {
			// The first rune always opens a new group; later runes reuse a group from IsAddList or
			// open one.
			if (i == 0) {
				GeneralsRunesEquipSuit suit = new GeneralsRunesEquipSuit ();
				suit.runesNum = 1;
				suit.runesSuitId = (XmlModel.Get ("XmlRunesEquip", mModel.mListHeroEquipRunes [0].itemid) as XmlRunesEquip).belong_suit;
				XmlRunesSuit runesSuit = XmlModel.Get ("XmlRunesSuit", suit.runesSuitId) as XmlRunesSuit;
				suit.runesNumMax = runesSuit.combination;
				suit.pos = mModel.mListHeroEquipRunes [0].pos;
				listSuit.Add (suit);
			} else {
				GeneralsRunesEquipSuit suit = IsAddList(listSuit, (XmlModel.Get ("XmlRunesEquip", mModel.mListHeroEquipRunes [i].itemid) as XmlRunesEquip).belong_suit);
				if(suit != null)
				{
					suit.runesNum += 1;
					// Keeps the smaller pos: a group at pos 3 joined by a rune at pos 1 moves to
					// pos 1.
					suit.pos = mModel.mListHeroEquipRunes [i].pos >= suit.pos ? suit.pos: mModel.mListHeroEquipRunes [i].pos;
				}
				else
				{
					GeneralsRunesEquipSuit suitInfo = new GeneralsRunesEquipSuit ();
					suitInfo.runesNum = 1;
					suitInfo.runesSuitId = (XmlModel.Get ("XmlRunesEquip", mModel.mListHeroEquipRunes [i].itemid) as XmlRunesEquip).belong_suit;
					XmlRunesSuit runesSuit = XmlModel.Get ("XmlRunesSuit", suitInfo.runesSuitId) as XmlRunesSuit;
					suitInfo.runesNumMax = runesSuit.combination;
					suitInfo.pos = mModel.mListHeroEquipRunes [i].pos;
					listSuit.Add (suitInfo);
				}
			}
		}

		int index = 0;
		// Sorts groups by lowest pos, so badges follow slot order.
		listSuit.Sort(delegate (GeneralsRunesEquipSuit x , GeneralsRunesEquipSuit y){
			return x.pos.CompareTo(y.pos);
		});
		for (int i = 0; i < listSuit.Count; i++) {
			XmlRunesSuit runeSuit = XmlModel.Get ("XmlRunesSuit", listSuit [i].runesSuitId) as XmlRunesSuit;		
			// A suit is shown when its count reaches the combination size. With a combination of
			// 2, four pieces still show one badge; the bonus is not counted twice.
			if (listSuit [i].runesNum >= runeSuit.combination) {

				mSprRunesSuit [index].spriteName = listSuit [i].runesSuitId.ToString();
				mSprRunesSuit [index].gameObject.SetActive (true);

				// The description is split on '+': text before the first '+' goes to the label,
				// and the part after it is shown as "+ " plus that part; the description needs a
				// '+' for index 1 to exist.
				string[] strInfo = runeSuit.suit_describe.Split('+');
				mLblSuitInfo [index].text = strInfo [0];
				mLblSuitInfoNum[index].text = "+ "+strInfo [1];

				// Puts the number label right after the text label's width and 2 units higher, so
				// both read as one line.
				mLblSuitInfoNum [index].transform.localPosition = new Vector3 (mLblSuitInfo[index].transform.localPosition.x + mLblSuitInfo[index].localSize.x,mLblSuitInfo [index].transform.localPosition.y + 2 );
				// Active suit badges always use the top level band color.
				mSprRunesSuit[index].color = RunesColor(15);
				index++;

			}
		}
	}
	// 使用已添加符文套装 判断符文套装已添加
	public GeneralsRunesEquipSuit IsAddList(List<GeneralsRunesEquipSuit> list, int id)
	{
		// Linear search by suit id; returns the existing group so the caller updates it in place,
		// or null when the suit is new.
		for (int i = 0; i < list.Count; i++) {
			if (list [i].runesSuitId == id) {
				return list [i];
			}
		}
		return null;
	}

	// 更新符文背包
	public void UpdataListRunes(){
		// Rebuilds the collection on every call, so the list always reflects the model's current
		// unequipped runes.
		mListCollection = new ListCollection ();
		List<StoneFuInfoVOListValue> list = new List<StoneFuInfoVOListValue> ();
		// With an empty bag, the data provider is cleared and nothing else runs, so the arrows and
		// first-open animation are not updated.
		if (mModel.mListAllRunes.Count < 1) {
			mUIListContent.DataProvider = null;
			return;
		}

		for (int i = 0; i < mModel.mListAllRunes.Count; i++) {
			XmlRunesEquip pEquip = XmlModel.Get("XmlRunesEquip", mModel.mListAllRunes [i].itemid) as XmlRunesEquip;
			if (pEquip == null)
				continue;
			// Keeps runes for the current slot only; runes without a config entry are skipped.
			if (pEquip.runes_position == mNum + 1) {
				list.Add (mModel.mListAllRunes [i]);
			}
		}
		UpdataItem (list);
	}

	/// <summary>
	/// Bubble sort in descending level order: levels 3, 7, 5 become 7, 5, 3. Equal levels are never
	/// swapped, so they keep their model order.
	/// </summary>
	public void UpdataItem(List<StoneFuInfoVOListValue> list){
		for (int i = 0; i < list.Count - 1; i++) {
			for (int j = 0; j < list.Count - 1 - i; j++) {
				if (list [j].level < list [j + 1].level) {
					StoneFuInfoVOListValue r = list [j];
					list [j] = list [j + 1];
					list [j + 1] = r;
				}
			}
		}
		for (int i = 0; i < list.Count; i++) {
			mListCollection.Add (list [i]);
		}
		// The list object is turned off while the new provider is set and the arrows recalculated,
		// then turned back on.
		mUIListContent.gameObject.SetActive (false);
		mUIListContent.DataProvider = mListCollection;

		ListArrow ();
		mUIListContent.gameObject.SetActive (true);
		// On the first fill only, plays the entry animation and blocks slot switching until it
		// ends.
		if (mIsOpenTab == false) {
			mIsOpenTab = true;
			mUIListContent.InvalidAnimateNow (1);
			mIsChangeTab = false;
			// The lock lasts 0.2 s per animated cell, capped at one row. With columnLimit 4 and 10
			// runes that is 4 × 0.2 = 0.8 s, and with 2 runes 0.4 s.
			int tAniCount = mUIListContent.columnLimit <= mListCollection.Count ? mUIListContent.columnLimit : mListCollection.Count;
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.IsChange), (tAniCount * 0.2f), 1);
		}
	}
	/// <summary>
	/// Timer callback that releases the slot switch gate set during the list animation.
	/// </summary>
	public void IsChange()
	{
		mIsChangeTab = true;
	}
	#endregion
	#region 强化符文 通过成功 分
	/// <summary>
	/// Handler for the strengthen notification; on success it applies the new level and attributes
	/// at once.
	/// </summary>
	public void StrengthenSuccess(System.Object data) {
		mStrengInfo = data as StoneFuIntensifyInfoValue;
		if (mStrengInfo.intensifySuc == 1) {
			UpdateStrengSuccessRunesInfo();
		}
	}
	#endregion
	#region 装备 更新信息
	/// <summary>
	/// Handler for the equip notification sent after OnBtnEquipViewEquip's request. A rune already
	/// in the slot is unequipped first: heroid 0 in both models and moved back to the bag list.
	/// </summary>
	public void EquipSuccess(System.Object data = null) {
		AudioManager.PlaySound ("item_load");
		if (mRunesEquip [mNum] != null) {
			mGlobalModel.UpdateFuWenEquipByTid (mRunesEquip [mNum].id, 0);
			mRunesEquip [mNum].heroid = 0;
			mModel.mListAllRunes.Add (mRunesEquip [mNum]);
			mModel.mListAllEquipRunes.Remove (mRunesEquip [mNum]);
		}
		// The selected bag rune takes the slot, gets the hero's id, and moves from the unequipped
		// list to the equipped list.
		mRunesItem.isSelect = false;
		mRunesEquip [mNum] = mRunesItem;
		mRunesEquip [mNum].heroid = mSelectHero.hero.hero_id;
		mGlobalModel.UpdateFuWenEquipByTid (mRunesEquip [mNum].id, mSelectHero.hero.hero_id);
		//把选中的符文 从未装备列表 中 转移到 已装备列表中
		mModel.mListAllRunes.Remove(mRunesItem);
		mModel.mListAllEquipRunes.Add (mRunesItem);
		//更新背包列表
		UpdataListRunes();
		UpdataRunesEquipInfo ();
		// UpdataRunesInfoIcon rebuilds mRunesEquip from the model lists changed above, then the
		// suit row reads its fresh hero list.
		UpdataRunesInfoIcon ();
		RunesInfo.gameObject.SetActive (false);


		UpdataRunesSuit ();
		// The bag count is taken from the global rune collection instead of being adjusted by
		// hand.
		mModel.mBag_num = mGlobalModel.FuWens.Count;
		mLblBagNum.text = mModel.mBag_num + "/" + mModel.mBag_num_max;
	}

	#endregion
	#region 符文卸下
	/// <summary>
	/// Handler for the unload notification. It moves the slot rune back to the bag list, clears its
	/// hero in both models, and empties the slot.
	/// </summary>
	public void UnloadEquipSuccess(System.Object data = null) {
		AudioManager.PlaySound ("item_unload");
		mModel.mListAllRunes.Add (mRunesEquip [mNum]);
		mModel.mListAllEquipRunes.Remove (mRunesEquip [mNum]);
		mGlobalModel.UpdateFuWenEquipByTid (mRunesEquip [mNum].id, 0);
		mRunesEquip [mNum].heroid = 0;
		mRunesEquip [mNum] = null;
		// The icons are rebuilt before the suit row, because UpdataRunesSuit reads the per-hero
		// list that UpdataRunesInfoIcon produces.
		UpdataRunesInfoIcon ();
		UpdataListRunes ();
		UpdataRunesEquipInfo ();
		UpdataRunesSuit ();

	}
	#endregion
	#region 卖了个 符文... 更新背包物品
	/// <summary>
	/// Handler for the sale notification: the sold rune is removed from the model's bag list and
	/// from the global collection.
	/// </summary>
	public void SaleEquipSuccess(System.Object data = null) {
		mModel.mListAllRunes.Remove (mRunesItem);
		ModelManager.GetModel<GlobalModel>().FuWens.Remove(mRunesItem);
		// The count is decremented here, while equip recomputes it from the global collection.
		mModel.mBag_num --;
		mLblBagNum.text = mModel.mBag_num + "/" + mModel.mBag_num_max;
		// Clears the selection so no later action targets the sold rune.
		mRunesItem = null;
		UpdataListRunes();
		RunesInfo.gameObject.SetActive (false);
	}

	#endregion
	//关闭界面
	public void Close() {
		// Removes the same four delegates registered in Start, so the model stops calling into
		// this destroyed popup.
		if (mModel != null) {
			mModel.RemoveObserver("Strengthen_runes_success", this.StrengthenSuccess);
			mModel.RemoveObserver("Equip_runes_success", this.EquipSuccess);
			mModel.RemoveObserver("Unload_runes_success", this.UnloadEquipSuccess);
			mModel.RemoveObserver("Sale_runes_success", this.SaleEquipSuccess);
		}

		// Lets the model refresh hero data after changes made in this popup.
		mModel.UpdataHeroInfo();
		// Clears the selection flag, because the rune object stays in the model after the popup
		// closes.
		if (mRunesItem != null) {
			mRunesItem.isSelect = false;
		}
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(this.gameObject, true);
	}
	#region 符文信息界面 功能
	public void OnBtnRunesInfoClose()
	{
		AudioManager.PlayCloseSound ();
		RunesInfo.gameObject.SetActive (false);
	}
	// 装备符文
	public void OnBtnEquipViewEquip()
	{
		// Sends the equip request with the rune's config slot position; the panels change only
		// when EquipSuccess is notified.
		AudioManager.PlayButtonSound ();
		XmlRunesEquip pEquip = XmlModel.Get ("XmlRunesEquip", mRunesItem.itemid) as XmlRunesEquip;
		mModel.EquipRunes(mRunesItem.id, mSelectHero.hero.hero_id, pEquip.runes_position);
	}
	//强化该符文
	public void OnBtnEquipViewStrengthen()
	{
		// Opens the strengthen popup near the button; results come back through StrengthenSuccess.
		GeneralsRunesStringthenPopup.Show(mRunesItem, mBtnEquipViewStrengthen.transform.position);
		AudioManager.PlayButtonSound ();
	}
	//出售符文
	public void OnBtnEquipViewSale()
	{
		AudioManager.PlayButtonSound ();
		XmlRunesStrengthenSell qSell = XmlModel.Get<XmlRunesStrengthenSell>( mRunesItem.level);
		// Asks for confirmation with the sell price text; only a result of 1 sends the sale
		// request, which then reaches SaleEquipSuccess.
		Alert.Show(string.Format(string.Format(XmlModel.GetLanguage("generals_qudingchushou"), GetSellMoney(mRunesItem))), XmlModel.GetLanguage("generalsHeroPopu_sale_runes_title"), 3, null, delegate (int detail) {
			if (detail  == 1) {
				mModel.SaleRunes(mRunesItem.id);
			}
		});
	}
	#endregion
	#region 已装备 符文信息界面 功能
	// 卸下符文
	public void OnBtnUnloadViewUnload()
	{
		AudioManager.PlayButtonSound ();
		// Sends the unload request for the current slot's rune; the button lives on a panel shown
		// only when that slot is filled.
		mModel.UnloadRunes (mRunesEquip [mNum].id);
	}
	//强化该符文
	public void OnBtnUnloadViewStrengthen()
	{
		// Strengthens the equipped rune; UpdateStrengSuccessRunesInfo later picks the slot branch
		// for it when the model's mIsEquipPopup is false.
		GeneralsRunesStringthenPopup.Show (mRunesEquip [mNum], mBtnUnloadViewStrengthen.transform.position);
		AudioManager.PlayButtonSound ();
	}
	#endregion
	// 强化符文特效
	public void Effect()
	{
		// Runs 20 ticks at 0.1 s, so indices 0 to 19 of the curve tables are used, and locks the
		// window for about 2 s.
		mEffectTime = -1;
		UpdateManager.GetInstance ().AddTimerHandler (new VoidEventHandler (this.UpdateEffect), 0.1f, 20);
		mWindowLock.gameObject.SetActive (true);
	}
	/// <summary>
	/// Each tick advances mEffectTime and sets the slider from the success or failure table, chosen
	/// by the last strengthen result.
	/// </summary>
	public void UpdateEffect()
	{
		mEffectTime++;
		if (mStrengInfo.intensifySuc == 1) {
			mSprEffect.value = Success [mEffectTime];
			// The last tick, index 19, shows the result text, applies the upgrade on success,
			// resets the counter, and unlocks the window.
			if (mEffectTime == 19) {
				LabelAlert.Show (XmlModel.GetLanguage ("generalsHeroPopu_strengthen_success"), null, 1.5f, 888);

				UpdateStrengSuccessRunesInfo ();
				mEffectTime = -1;
				mSprEffect = null;
				mWindowLock.gameObject.SetActive (false);
				AudioManager.PlaySound ("rune_suc");
			}
		} else {
			mSprEffect.value = NoSuccess [mEffectTime];
			if (mEffectTime == 19) {
				LabelAlert.Show (XmlModel.GetLanguage ("generalsHeroPopu_strengthen_failure"), null, 1.5f, 888);
				mEffectTime = -1;
				mSprEffect = null;
				mWindowLock.gameObject.SetActive (false);
				AudioManager.PlaySound ("rune_lose");
			}
		}
	}


	/// <summary>
	/// Applies a successful strengthen: raises the level by one and replaces the attributes with
	/// the server's list.
	/// </summary>
	public void UpdateStrengSuccessRunesInfo()
	{
		// The equipped rune is updated when the model is not in its equip-popup mode and the slot
		// is filled; otherwise the selected bag rune is updated and its list cell redrawn.
		if (!mModel.mIsEquipPopup && mRunesEquip [mNum] != null) {
			mRunesEquip [mNum].level++;
			mRunesEquip [mNum].att = mStrengInfo.list_vo;
			// Recolors the slot icon, since the new level may cross into the next color band.
			mRunesIcon [mNum].color = RunesColor (mRunesEquip [mNum].level);
			UpdataRunesEquipInfo ();
		} else {
			mRunesItem.level++;
			mRunesItem.att = mStrengInfo.list_vo;
			UpdateRunesInfo ();
			mUIListContent.DataProvider.UpdateItem (mRunesItem);
		}
	}


	// 符文 升星 符
	public void SetStarPoint(UISprite[] spr, int straNum, float point)
	{
		// Shows the first straNum of six sprites and lays them out in a row centered on point.
		for (int i = 0; i < 6; i++) {
			spr [i].gameObject.SetActive (straNum > i);
			if (i == 0) {
				// The first sprite is moved left by half a width per extra star. With width 20,
				// scale 1, 3 stars and point 0 it sits at -20, and the others follow at 0 and 20.
				spr [i].transform.localPosition = new Vector3 (point - (spr [0].localSize.x / 2 * (straNum - 1)) * spr [0].transform.localScale.x, spr [0].transform.localPosition.y, 1);
			} else {
				spr [i].transform.localPosition = new Vector3 (spr [i - 1].transform.localPosition.x + spr [i].localSize.x * spr [0].transform.localScale.x, spr [0].transform.localPosition.y, 1);
			}
		}
	}

	/// <summary>
	/// Reads the upgrade column for the rune's star count (1 to 6) from the row for its level and
	/// returns the number after the first '_'. Any other star count returns 0.
	/// </summary>
	public int GetStrengthenCost(StoneFuInfoVOListValue value)
	{
		if (value.star == 1) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s1_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		} else if (value.star == 2) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s2_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		} else if (value.star == 3) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s3_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		} else if (value.star == 4) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s4_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		} else if (value.star == 5) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s5_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		}  else if (value.star == 6) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenCost = strengthen.s6_upgrade.Split ('_');
			return int.Parse (strengthenCost [1]);
		} 
		return 0;
	}
	/// <summary>
	/// Same lookup on the sell column: the number after '_' is joined with the item name looked up
	/// by the part before it, with no space between. Star counts outside 1 to 6 return an empty
	/// string.
	/// </summary>
	public string GetSellMoney(StoneFuInfoVOListValue value)
	{
		if (value.star == 1) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s1_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} else if (value.star == 2) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s2_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} else if (value.star == 3) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s3_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} else if (value.star == 4) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s4_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} else if (value.star == 5) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s5_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} else if (value.star == 6) {
			XmlRunesStrengthenSell strengthen = XmlModel.Get<XmlRunesStrengthenSell> ( value.level);
			string[] strengthenSell = strengthen.s6_sell.Split ('_');
			return strengthenSell[1]+XmlModel.Get<XmlEquip>(strengthenSell[0]).item_name;
		} 
		return string.Empty;
	}

	private void InitPanelCuesArrow() {
		// Up and down scroll arrows for the bag list.
		mListUp = UnityHelper.GetSprite(this.transform, "Up");
		mListDown = UnityHelper.GetSprite(this.transform, "Down");
	}
	/// <summary>
	/// Called after a refill: the list starts at the top, so the up arrow is hidden.
	/// </summary>
	public void ListArrow()
	{
		mListUp.gameObject.SetActive(false);
		// Down arrow shows when the rows outgrow the panel. With 10 runes and columnLimit 4 there
		// are 3 rows; at cellHeight 100 that is 300, which beats a 250 view.
		mListDown.gameObject.SetActive(mUIListContent.cellHeight *  Mathf.Ceil((float)mUIListContent.DataProvider.Count / mUIListContent.columnLimit) > mUIListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
	}

	/// <summary>
	/// Runs when scrolling stops: the up arrow shows once the panel has moved past mTopNum.
	/// </summary>
	private void RefreshListPanelCuesArrow()
	{
		mListUp.gameObject.SetActive (mUIListContent.transform.parent.localPosition.y > mTopNum);
		// The down arrow stays while the panel is above mTopNum + content height − view height,
		// meaning rows remain below the view.
		mListDown.gameObject.SetActive (mUIListContent.transform.parent.localPosition.y < mTopNum + mUIListContent.cellHeight *  Mathf.Ceil((float)mUIListContent.DataProvider.Count / mUIListContent.columnLimit) - mUIListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
	}
}
