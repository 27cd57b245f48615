/*
 * Fills the resource package template. updataInfo shows the resource name, amount and icon from
 * the package's resources string. It lists a gem entry taken from the recharge record first,
 * followed by the award items, and sets the info text to the whole activity description.
 * DragScrollView toggles the left and right arrows from the scroll position after scrolling stops.
 */
using UnityEngine;

public class ShopPackageViewGoldPackageTemplateController : ShopPackageViewTemplateController
{
    private UILabel mLblResources;
    private UISprite mSprResourcesIcon;
    private UIListContent mUIListContent;
    private ListCollection mListCollection;
    private UIListScrollView mScrollView;
    private UISprite mSpLeft;
    private UISprite mSpRight;
    private float leftNum;
    private float rightNum;
    protected override void Start()
    {
        base.Start();
        Debug.Log("ShopPackageViewGoldPackageTemplateController");
        mLblResources = UnityHelper.GetLabel(transform, "LabelGold");
        mLblResources.gameObject.SetActive(false);
        // The icon is a child of the resource label, so it stays hidden with the label until data
        // arrives.
        mSprResourcesIcon = UnityHelper.GetSprite(mLblResources, "Gold");
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        // Left-end scroll threshold for this layout; rightNum is derived from it in
        // DragScrollView.
        leftNum = -161.0f;
        mUIListContent = UnityHelper.GetObject(transform, "ScrollView/GameObject").GetComponent<UIListContent>();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mUIListContent.eventHandler = OnClickListItem;
        mUIListContent.DataProvider = null;
        mSpLeft = UnityHelper.GetSprite(transform, "Left");
        mSpRight = UnityHelper.GetSprite(transform, "Right");
        mSpLeft.gameObject.SetActive(false);
        mSpRight.gameObject.SetActive(false);
    }

    public override void updataInfo(object obj)
    {
        base.updataInfo(obj);
        PresultPackageListValue npackageListValue = obj as PresultPackageListValue;
        mLblTitle.text = XmlModel.GetLanguage("shop_resources") + XmlModel.GetLanguage("shop_package_title");
        mLblResources.gameObject.SetActive(true);
        // resources has '_' separated fields. The first is parsed as an int key into
        // XmlResourcesId, so a non-numeric value makes int.Parse throw. The third is appended as
        // the amount text, and the second is not read.
        string[] resources = npackageListValue.listvo.resources.Split('_');
        XmlResourcesId xmlresources = XmlModel.Get("XmlResourcesId", int.Parse(resources[0])) as XmlResourcesId;
        mLblResources.text = xmlresources.item_name + resources[2];
        mSprResourcesIcon.spriteName = xmlresources.item_icon.ToString();

        mListCollection = new ListCollection();
        XmlRecharge xmlrecharge = XmlModel.Get("XmlRecharge", npackageListValue.listvo.price) as XmlRecharge;
        
        // A made-up reward with id and bid 1, holding the recharge record's gem count, so the gems
        // appear as the first list item.
        CommonRewardValue gem = new CommonRewardValue();
        gem.bid = 1;
        gem.id = 1;
        gem.num = xmlrecharge.gem;
        mListCollection.Add(gem);
        foreach (var item in npackageListValue.listvo.awardList)
        {
            mListCollection.Add(item);
        }

        mSpLeft.gameObject.SetActive(false);
        // The right arrow shows when the entries, including the gem, at least fill the rendered
        // children.
        mSpRight.gameObject.SetActive(mListCollection.Count >= mUIListContent.childrenCount);

        SetListSize(mUIListContent, mListCollection, 3,mScrollView);
        mUIListContent.DataProvider = mListCollection;
        XmlActiveConfig mCondition = XmlModel.Get("XmlActiveConfig", npackageListValue.listvo.active_id) as XmlActiveConfig;
        // Unlike the staged template, the description is used whole, without splitting.
        mLblInfo.text = mCondition.desc;
    }

    //点击显示物品信息
    private void OnClickListItem(string type, object obj)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj, null, 1);
    }

    /// <summary>
    /// 滚动是否显示左右箭头
    /// </summary>
    private void DragScrollView()
    {
        // Example: with leftNum -161 and content width 500, rightNum is -339, and the arrows
        // switch at -339 and -161.
        rightNum = -(mScrollView.bounds.size.x + leftNum);
        if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x <= rightNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(false);
        }
        else if (mScrollView.transform.localPosition.x >= leftNum)
        {
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
        }
    }
}
