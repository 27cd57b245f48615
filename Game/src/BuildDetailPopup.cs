/*
 * Shows a popup listing every level above 0 of one city building, taken from that building's
 * config table. Show keeps a single instance in the static mInstanse: it creates the popup on
 * first use, then stores the BuildInfoData and calls InvalidNow on every call. CommitData picks
 * the table from the data's module string, adds a title row, fills mListCollection with one row
 * per level and hands it to the list content. When the list content signals it has validated,
 * OnFinishSetData springs the scroll panel toward the current level. Closing clears mInstanse so
 * the next Show builds a new popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 建筑细节页
/// </summary>
public class BuildDetailPopup : Popup
{
	/// <summary>
	/// Popup实例
	/// </summary>
	private static BuildDetailPopup mInstanse;
	/// <summary>
	/// 滚动框
	/// </summary>
	private UIListScrollView mUIScrollView;
	/// <summary>
	/// 列表
	/// </summary>
	private UIListContent mListContent;
	/// <summary>
	/// 不可滑动提示面板
	/// </summary>
	private UIPanel mPanelTips;
	/// <summary>
	/// 提示
	/// </summary>
	private UILabel mLblTips;
	/// <summary>
	/// 标题
	/// </summary>
	private UILabel mLblTitle;
	/// <summary>
	/// 关闭按钮
	/// </summary>
	private UIButton mBtnClose;
	/// <summary>
	/// 背景
	/// </summary>
	private UISprite mSprBackground;
	/// <summary>
	/// 滚动框panel
	/// </summary>
	private UIPanel mPanel;
	/// <summary>
	/// 基础item
	/// </summary>
	private GameObject mPrefab;
	/// <summary>
	/// 基础item实例
	/// </summary>
	private GameObject mGoItem;
	/// <summary>
	/// 数据
	/// </summary>
	private BuildInfoData mData;
	/// <summary>
	/// 数据集合
	/// </summary>
	private ListCollection mListCollection;
	/// <summary>
	/// item数据
	/// </summary>
	private BuildDetailValue mItemValue;

	/// <summary>
	/// Looks up every widget by its child path under this popup. CommitData later reads
	/// mListContent, mLblTips, mSprBackground and mListCollection, so all of them must be assigned
	/// here before it runs; base.Start is called last, once they are ready.
	/// </summary>
	protected override void Start()  
	{
		// The one collection reused for every data load; CommitData clears it instead of replacing
		// it.
		mListCollection = new ListCollection ();
		mUIScrollView = UnityHelper.Get<UIListScrollView> (transform, "ScrollView");
		mListContent = UnityHelper.Get<UIListContent> (transform, "ScrollView/ListContent");
		// Hooks the scroll jump to the list's validate event, so it runs only after rows exist.
		// With mData.level 3, OnFinishSetData springs the panel to y = 45 * 3 + 55 = 190.
		mListContent.onValidate = OnFinishSetData;
		mPanelTips = UnityHelper.Get<UIPanel> (transform, "ScrollTips");
		mLblTips = UnityHelper.GetLabel (transform, "ScrollTips/Tips");
		mSprBackground = UnityHelper.GetSprite (transform, "Background");
		mLblTitle = UnityHelper.GetLabel (mSprBackground, "Title/Label");
		// Title text comes from the language table by key, not from the building's data.
		mLblTitle.text = XmlModel.GetLanguage ("city_detail");
		mBtnClose = UnityHelper.GetButton (transform, "Close");
		UnityHelper.GetLabel (mBtnClose, "Label").text = XmlModel.GetLanguage ("com_close");
		// Reads the same "ScrollView" child as mUIScrollView, this time as its UIPanel.
		mPanel = UnityHelper.Get<UIPanel> (transform, "ScrollView");

		EventDelegate.Add (mBtnClose.onClick, OnClickClose);
		base.Start (); 
	}
	/// <summary>
	/// 数据设置完毕的事件
	/// </summary>
	private void OnFinishSetData()
	{
		//滚动到自己等级的位置,每个橙框的高为45,预留两个格
		SpringPanel.Begin (mUIScrollView.panel.cachedGameObject, new Vector3 (0, 45 * mData.level + 55), 10f);
	}
	/// <summary>
	/// 当关闭按钮被点击时
	/// </summary>
	private void OnClickClose()
	{
		// Clears the static instance before removing the popup, so a later Show builds a new one
		// instead of reusing a destroyed object.
		mInstanse = null;
		PopupManager.RemovePopup (gameObject, true);
	}
	/// <summary>
	/// 提交数据
	/// </summary>
	protected override void CommitData()
	{
		// With no data nothing is rebuilt and DataProvider keeps whatever it had.
		if (mData != null) {
			// Empties the rows from any earlier Show on this same instance so levels don't pile
			// up.
			mListCollection.Clear ();
			// The tips text comes from the build ID that CityModel has open, not from mData; when
			// no config entry is found, the label keeps its previous text.
			XmlBuild xml = XmlModel.Get<XmlBuild> (ModelManager.GetModel<CityModel>().openBuildID);
			if(xml != null)
			{
				mLblTips.text = xml.desc; 
			}
			// The module string picks the config table and layout. A module that matches no case
			// adds nothing, yet the cleared collection is still assigned below, so the list ends
			// up empty.
			switch (mData.module) {
			// Barracks levels. Each handled case repeats the same steps: add a title row, fill the
			// level rows, then set the widths.
			case "Camp":
				List<XmlBarracks> dataBarracks = XmlModel.GetAll<XmlBarracks> ();
				mItemValue = new BuildDetailValue ();
				// The same prefab serves both the standalone title row and the list's item
				// renderer.
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				// The title row is a direct child of the popup, fixed at y 121, outside the
				// scrolling list. It is flagged isTitle so the renderer draws a header.
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				// Adds one row per table entry, keeping the table's order. Level 0 entries are
				// skipped.
				foreach (XmlBarracks xmlBarracks in dataBarracks) {
					//0级不能显示
					if (xmlBarracks.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlBarracks;
						data.build = mData.module;
						// Marks the row whose level equals the building's current level; every
						// other row gets false.
						data.isNowLevel = mData.level == xmlBarracks.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				// This layout keeps a 574 wide background and a 528 wide tips label.
				mLblTips.width = 528;
				// Sets the label's x to a fixed -261 and keeps its y.
				mLblTips.transform.localPosition = new Vector3 (-261, mLblTips.transform.localPosition.y);
				break;
			// Castle levels, shown with a wider layout than the other buildings.
			case "Town":
				List<XmlCastle> dataCastle = XmlModel.GetAll<XmlCastle> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlCastle xmlCastle in dataCastle) {
					//0级不能显示
					if (xmlCastle.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlCastle;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlCastle.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 648;
				// The background is widened to 648 and the tips label to 606 to match.
				mLblTips.width = 606;
				// Integer division gives x = -606 / 2 = -303; y is kept.
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			case "Storage":
				List<XmlWarehouse> dataWarehouse = XmlModel.GetAll<XmlWarehouse> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlWarehouse xmlWarehouse in dataWarehouse) {
					//0级不能显示
					if (xmlWarehouse.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlWarehouse;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlWarehouse.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			// All four house modules share the residence table and one layout.
			case "House":
			case "House1":
			case "House2":
			case "House3":
				List<XmlResidence> dataResidence = XmlModel.GetAll<XmlResidence> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				// The name passed to the renderer is always "House", whichever variant was opened.
				mItemValue.build = "House";
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlResidence xmlResidence in dataResidence) {
					//居民点0级不能显示
					if (xmlResidence.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlResidence;
						data.build = "House";
						// The current level is still read from mData, so the variant's own level
						// decides which row is marked.
						data.isNowLevel = mData.level == xmlResidence.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			case "Farm":
				List<XmlFarm> dataFarm = XmlModel.GetAll<XmlFarm> ();
				break;
			// Training shows the arena table, with the same layout as barracks except that the
			// label x is centred from its width.
			case "Training":
				List<XmlArena> dataArena = XmlModel.GetAll<XmlArena> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlArena xmlArena in dataArena) {
					//0级不能显示
					if (xmlArena.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlArena;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlArena.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			// Meeting levels, built the same way.
			case "Meeting":
				List<XmlMeeting> dataMeeting = XmlModel.GetAll<XmlMeeting> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlMeeting xmlMeeting in dataMeeting) {
					//0级不能显示
					if (xmlMeeting.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlMeeting;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlMeeting.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			// War hall levels, built the same way.
			case "WarHall":
				List<XmlWarhall> dataWarhall = XmlModel.GetAll<XmlWarhall> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlWarhall xmlWarhall in dataWarhall) {
					//0级不能显示
					if (xmlWarhall.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlWarhall;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlWarhall.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3(-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			// Smithy levels, built the same way.
			case "Smithy":
				List<XmlSmithy> dataSmithy = XmlModel.GetAll<XmlSmithy> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlSmithy xmlSmithy in dataSmithy) {
					//0级不能显示
					if (xmlSmithy.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlSmithy;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlSmithy.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				mLblTips.transform.localPosition = new Vector3(-mLblTips.width/2, mLblTips.transform.localPosition.y);
				break;
			// Wall levels, built the same way.
			case "Wall":
				List<XmlWall> dataWall = XmlModel.GetAll<XmlWall> ();
				mItemValue = new BuildDetailValue ();
				mPrefab = AssetManager.LoadAtModule ("BuildDescItemRender", "City");
				mGoItem = NGUITools.AddChild (gameObject, mPrefab);
				mGoItem.transform.localPosition = new Vector3 (0, 121);
				mItemValue.build = mData.module;
				mItemValue.isTitle = true;
				mGoItem.GetComponent<UIBuildDescItemRenderer> ().Data = mItemValue;
				mListContent.ItemRenderer = mPrefab;
				foreach (XmlWall xmlWall in dataWall) {
					//0级不能显示
					if (xmlWall.level > 0) {
						BuildDetailValue data = new BuildDetailValue ();
						data.isTitle = false;
						data.xmlData = xmlWall;
						data.build = mData.module;
						data.isNowLevel = mData.level == xmlWall.level;
						mListCollection.Add (data);
					}
				}
				//一些调整
				mSprBackground.width = 574;
				mLblTips.width = 528;
				// With width 528 the label's x becomes -264.
				mLblTips.transform.localPosition = new Vector3 (-mLblTips.width / 2, mLblTips.transform.localPosition.y);
				break;
			}
			// Assigning the rebuilt collection is what fills the list. The validate callback set
			// in Start then reads mData.level, so mData must still hold the shown building at that
			// point.
			mListContent.DataProvider = mListCollection;
		}
	}
	/// <summary>
	/// 显示
	/// </summary>
	public static void Show(BuildInfoData data, Transform parent = null)
	{
		// Only the first call creates and registers the popup. Later calls reuse it and only swap
		// the data.
		if (mInstanse == null) {
			GameObject prefab = AssetManager.LoadAtModule ("BuildDetailPopup", "City");
			GameObject gameObject = GameObject.Instantiate (prefab);
			// The popup is registered with PopupManager under the optional parent before its
			// component is cached.
			PopupManager.AddPopup (gameObject, true, true, parent);
			mInstanse =  gameObject.GetComponent<BuildDetailPopup> ();
		}
		// The data is stored before InvalidNow, so the rebuild sees the new building. Calling Show
		// again with other data reuses the same popup.
		mInstanse.mData = data;
		mInstanse.InvalidNow ();
	}
}
