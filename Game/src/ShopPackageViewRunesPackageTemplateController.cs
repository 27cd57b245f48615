/*
 * Displays the runes package. Start loads every XmlRunesSuit record into a tiled list. updataInfo
 * sets the title, the gem item and the description, then selects the first suit. Selection works
 * by setting isSelect on the suit record and refreshing that list item, and OnDestroy clears the
 * flag. A ShopModel "show_package_reward_info" notice opens the reward popup.
 */
using System.Collections;

/// <summary>
/// 符文礼包
/// </summary>
public class ShopPackageViewRunesPackageTemplateController : ShopPackageViewTemplateController
{
	private UIItemItemRenderer mItem;
	private UILabel mLblRunesInfo;
	private UIListLayoutTiled mUIListContent;
	private ListCollection mListCollection;
    private ShopModel mShopModel;
	/// <summary>
	/// Selected suit; the selection flag lives on the record itself, so it is reset in OnDestroy.
	/// </summary>
	private XmlRunesSuit mXmlRunesSuit;

    protected override void Start ()
	{
		base.Start ();
        mShopModel = ModelManager.GetModel<ShopModel>();
        mShopModel.AddObserver("show_package_reward_info", ShopReward);
		mLblRunesInfo = UnityHelper.GetLabel (transform, "LabelListInfo");
		mItem = UnityHelper.GetObject (transform, "ItemItemRender").GetComponent<UIItemItemRenderer> ();
		mItem.gameObject.SetActive (false);
		mUIListContent = UnityHelper.GetObject (transform, "ScrollView/GameObject").GetComponent<UIListLayoutTiled> ();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ShopPackageViewRunesPackageTemplateItemRender", "Shop");
		mUIListContent.EventHandler = OnClickListItem;
		mUIListContent.DataProvider = null;

		mListCollection = new ListCollection();
		ArrayList runesSuitAll = XmlModel.GetAll("XmlRunesSuit");
		foreach (XmlRunesSuit vo in runesSuitAll) {
			mListCollection.Add (vo);
		}
		mUIListContent.DataProvider=mListCollection;
	}

	/// <summary>
	/// Returns null until a suit has been selected through OnClickListItem or updataInfo.
	/// </summary>
	public XmlRunesSuit GetRunesInfo()
	{
		return mXmlRunesSuit;
	}

	private void OnClickListItem(string type, object obj)
	{
		if (mXmlRunesSuit != null) {
			// The previous suit is unmarked and redrawn first, so only one item appears selected.
			mXmlRunesSuit.isSelect = false;
			mUIListContent.DataProvider.UpdateItem(mXmlRunesSuit);
		}
		mXmlRunesSuit = obj as XmlRunesSuit;
		mXmlRunesSuit.isSelect = true;
		mUIListContent.DataProvider.UpdateItem(mXmlRunesSuit);
		mLblRunesInfo.text = string.Format(XmlModel.GetLanguage("shop_package_runes_suit_info"), mXmlRunesSuit.suit_name, mXmlRunesSuit.combination, mXmlRunesSuit.suit_describe);
	}

	override public void updataInfo(object obj)
	{
		base.updataInfo(obj);
		PresultPackageListValue resultData = obj as PresultPackageListValue;
		mLblTitle.text = XmlModel.GetLanguage("shop_runes") + XmlModel.GetLanguage ("shop_package_title");
		XmlRecharge recharge= XmlModel.Get("XmlRecharge",resultData.listvo.price) as XmlRecharge;
		// Comma-separated item data of bid, id and count, matching the gem entry the hero package
		// builds with bid 1, id 1.
		mItem.Data = "1,1," + recharge.gem;
        mItem.gameObject.SetActive(true);
		// Uses the list filled in Start to select the first suit and fill the info label; an empty
		// suit table throws here.
		OnClickListItem (string.Empty, mListCollection [0]);//获得物品和描述
		XmlActiveConfig xac = XmlModel.Get ("XmlActiveConfig", resultData.listvo.active_id) as XmlActiveConfig;
		mLblInfo.text = xac.desc;
	}

    private void ShopReward(object obj)
    {
        QuestRewardPopup.Show(obj, XmlModel.GetLanguage("activity_reward"), 1.5f, true, null);
    }

    protected override void OnDestroy()
    {
        if (mShopModel != null)
        {
            mShopModel.RemoveObserver("show_package_reward_info", ShopReward);
        }
        if (mXmlRunesSuit != null)
        {
            mXmlRunesSuit.isSelect = false;
        }
        base.OnDestroy();
    }
}
