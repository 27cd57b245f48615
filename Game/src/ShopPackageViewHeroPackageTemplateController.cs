/*
 * Displays a hero limited-time package. Start must run before updataInfo, because it finds the
 * icon, scroll view, list and arrow sprites that updataInfo fills. updataInfo builds the reward
 * list in a fixed order: the hero item first, then the gem amount from the recharge record, then
 * the package's own awards. It also sets the hero body image, title and description. After that,
 * DragScrollView runs each time the scroll view stops moving and decides which side arrows are
 * shown, measuring from leftNum.
 */
using UnityEngine;

/// <summary>
/// 
///     限定礼包
///     
/// </summary>
public class ShopPackageViewHeroPackageTemplateController : ShopPackageViewTemplateController
{
	private UITexture mHeroIcon;
	private UIListContent mUIListContent;

	private ListCollection mListCollection;
	private UIListScrollView mScrollView;
	private UISprite mSpLeft;
	private UISprite mSpRight;
	/// <summary>
	/// Local x of the scroll view at its left edge, set once in Start; rightNum is derived from it
	/// and the content width on every drag stop.
	/// </summary>
	private float leftNum;
	private float rightNum;

	protected override void Start()
	{
		base.Start();
		mHeroIcon = UnityHelper.GetObject(transform, "Texture").GetComponent<UITexture>(); ;
		// Kept hidden until updataInfo assigns a texture, so nothing is shown beforehand.
		mHeroIcon.gameObject.SetActive(false);
		mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
		mScrollView.onStoppedMoving = DragScrollView;
		leftNum = -216.0f;
		mUIListContent = UnityHelper.GetObject (transform, "ScrollView/GameObject").GetComponent<UIListContent> ();
		mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
		mUIListContent.eventHandler = OnClickListItem;
		mUIListContent.DataProvider = null;
		mSpLeft = UnityHelper.GetSprite(transform, "Left");
		mSpRight = UnityHelper.GetSprite(transform, "Right");
		mSpLeft.gameObject.SetActive(false);
		mSpRight.gameObject.SetActive(false);
	}
	
	override public void updataInfo(object obj)
	{
		base.updataInfo(obj);

		PresultPackageListValue resultData = obj as PresultPackageListValue;

		mListCollection = new ListCollection ();

		CommonRewardValue heroCommonRewardValue = new CommonRewardValue();
		heroCommonRewardValue.bid = 7;
		XmlHeropag xmlHeropag=XmlModel.Get("XmlHeropag",resultData.listvo.hero_id) as XmlHeropag;
		// The part after the first underscore is parsed: an item_id of "x_12" gives 12. A value
		// with no underscore throws IndexOutOfRangeException, and a non-numeric part throws
		// FormatException.
		heroCommonRewardValue.id=int.Parse(xmlHeropag.item_id.Split('_')[1]);
		heroCommonRewardValue.num=1;
		mListCollection.Add (heroCommonRewardValue);
		// The recharge record is keyed by the package's price field; its gem count becomes the
		// quantity of the second list entry.
		XmlRecharge xxr=XmlModel.Get("XmlRecharge",resultData.listvo.price) as XmlRecharge;
		CommonRewardValue gemCommonRewardValue=new CommonRewardValue();
		gemCommonRewardValue.bid=1;
		gemCommonRewardValue.id=1;
		gemCommonRewardValue.num=xxr.gem;
		mListCollection.Add (gemCommonRewardValue);

		foreach (CommonRewardValue vo in resultData.listvo.awardList) {
			mListCollection.Add (vo);
		}

		// SetListSize only switches the content pivot: centered when there are fewer items than
		// list children, left-aligned otherwise; the limit argument is not read by it.
		SetListSize (mUIListContent, mListCollection, 4, mScrollView);

		mSpLeft.gameObject.SetActive(false);
		// The list starts at its left edge, so only the right arrow can apply here; it shows once
		// the items reach the child count.
		mSpRight.gameObject.SetActive(mListCollection.Count >= mUIListContent.childrenCount);
		mUIListContent.DataProvider = mListCollection;

		XmlHero xmlHero = XmlModel.Get ("XmlHero", resultData.listvo.hero_id) as XmlHero;
		mHeroIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(xmlHero.body_photo_id));
		mHeroIcon.MakePixelPerfect(); 
		mHeroIcon.gameObject.SetActive(true);
		mLblTitle.text = xmlHero.name + XmlModel.GetLanguage ("shop_package_title");

		// Same hero record fetched again through the generic overload; its stunt key selects the
		// speciality text.
		XmlHero hero = XmlModel.Get<XmlHero>(resultData.listvo.hero_id);
		XmlSpeciality specialityData = XmlModel.Get<XmlSpeciality>(hero.stunt);
		XmlActiveConfig xac = XmlModel.Get ("XmlActiveConfig", resultData.listvo.active_id) as XmlActiveConfig;
		// The description's format string takes {0}..{3} as star, arms, hero name and speciality
		// text, in that order.
		mLblInfo.text = string.Format (xac.desc, hero.star, hero.arms, hero.name, specialityData.stunt);
	}

	private void OnClickListItem(string type, object obj)
	{
        AudioManager.PlayButtonSound();
		ItemDescPopup.Show (obj, null, 1);
	}

    private void DragScrollView()
    {
        // With a bounds width of 900 and leftNum -216, rightNum is -684. Strictly between -684 and
        // -216 both arrows show; at or below -684 only the left one shows; at or above -216 only
        // the right one shows.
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
