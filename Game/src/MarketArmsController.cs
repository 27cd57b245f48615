/*
 * Shows the arms store as a list and a scrollable block of info text. Start subscribes to the
 * model's "openArmsView" notice, builds stacked labels from a '|'-separated language string, sets
 * up the scroll arrows and then asks the model for the store. The model answers either from its
 * cache or after a server reply, and UpdateData wraps each item for the list. Clicking an item
 * asks the model to exchange one unit, and the model's reply republishes "openArmsView", so the
 * list rebuilds through the same callback. OnDestroy removes the observer.
 */
using System;
using UnityEngine;

public class MarketArmsController : Controller
{
	private MarketModel mModel;
	private UIListContent mListContent;
	private ListCollection mArmsCollection;
	private Transform mParent;
	private GameObject mPrefab;
	private UISprite mSprArrowUp;
	private UISprite mSprArrowDown;
	private float mViewInfoHight;
	private float mViewInfoTopNum = -32;
	
	protected override void Start ()
	{
		base.Start ();
		mModel = ModelManager.GetModel<MarketModel>();
		// Subscribed before the request at the end of Start, because a cached store is delivered
		// to UpdateData synchronously during that call.
		mModel.AddObserver("openArmsView", UpdateData);
		mListContent = UnityHelper.GetObject (base.transform, "ScrollView/ListContent").GetComponent<UIListContent>();
		mListContent.ItemRenderer = 
			AssetManager.LoadAtModule ("MarketArmsItemRender" ,"Market");
		mListContent.eventHandler = OnClickItem;
		mListContent.DataProvider = null;
		
		mParent = UnityHelper.GetObject(base.transform, "EquipmentInfo/Panel/Info").transform;
		mPrefab = AssetManager.LoadAtControls("LabelScrollItem");
		// y is the running offset down from the top: each label goes at -y, then y grows by that
		// label's height plus 10, e.g. heights 26 and 52 place labels at -10 and -46 and leave y
		// at 108.
		float y = 10;
		string[] strs = XmlModel.GetLanguage("marker_armsInfo").Split('|');
		for (int i = 0; i < strs.Length; i++) {
			GameObject binfo=GameObject.Instantiate(mPrefab)as GameObject;
			binfo.transform.parent = mParent;
			binfo.transform.localScale = Vector3.one;
			binfo.transform.localPosition = new Vector3(0,-y);
			UILabel label=binfo.GetComponent<UILabel>();
			// Width is fixed at 380 before the text is set; the height read after MakePixelPerfect
			// is what spaces the next label.
			label.SetDimensions(380 , 26);
			label.text = strs[i];
			label.MakePixelPerfect();
			y += label.height +10;

		}
		// Must run after the labels are created, since initArrow sums their heights.
		initArrow();
		mModel.RequestOpenMunitionsStoreView();
	}
	protected override void OnDestroy ()
	{
		if(mModel!=null)
		{
			mModel.RemoveObserver("openArmsView", UpdateData);
		}
		
		base.OnDestroy ();
	}
	private void UpdateData(object data)
	{
		PmunitionValue[] mArmsValues=data as PmunitionValue[];
		// The whole collection is rebuilt on each notice; every item starts unlit and gets a
		// 1-based position in num.
		mArmsCollection = new ListCollection();
		for (int i = 0; i < mArmsValues.Length; i++) {
			MarketArmsItemValue mArmsItemValues = new MarketArmsItemValue();
			mArmsItemValues.value = mArmsValues[i];
			mArmsItemValues.isLight = false;
			mArmsItemValues.num = i+1;
			mArmsCollection.Add (mArmsItemValues);
		}
		this.mListContent.DataProvider = mArmsCollection;
	}
	
	private void OnClickItem(string type, object data) {
		MarketArmsItemValue mArmsItemValue = data as MarketArmsItemValue;
		// The quantity is the literal 1, and the model sends only the wrapped item's item_id.
		mModel.RequestOnExchangeMunitions (mArmsItemValue,1);
	}

	/// <summary>
	/// After summing the label heights, the arrows compare the scroll panel's y with
	/// mViewInfoTopNum (-32) and with -32 plus that total, using exact float equality: up hides
	/// only at exactly -32, down hides only at exactly -32 plus the total.
	/// </summary>
	private void initArrow(){
		mSprArrowUp=UnityHelper.GetSprite(base.transform,"EquipmentInfo/Up");
		mSprArrowDown=UnityHelper.GetSprite(base.transform,"EquipmentInfo/Down");
		// Counts and reads the children of mParent.
		for (int i = 0; i < mParent.childCount; i++) 
		{
			mViewInfoHight += mParent.GetChild(i).GetComponent<UILabel>().localSize.y;
		}
		mSprArrowDown.gameObject.SetActive(mViewInfoTopNum+mViewInfoHight != mParent.parent.localPosition.y);
		// Both arrows are re-evaluated each time the scroll view stops; at setup only the down
		// arrow is set.
		mParent.parent.GetComponent<UIScrollView>().onStoppedMoving =() =>{
			mSprArrowUp.gameObject.SetActive(mViewInfoTopNum != mParent.parent.localPosition.y);
			mSprArrowDown.gameObject.SetActive(mViewInfoTopNum+mViewInfoHight != mParent.parent.localPosition.y);
		};
	}
}
