/*
 * Runs the market's arms exchange tab. Start points the list at its row prefab, fills a scrolling
 * info panel with one label per '|'-separated language line, sets up the scroll arrows and asks
 * MarketModel to open the store. The model answers through "openArmsView" with a PmunitionValue
 * array that becomes the list rows. A row click requests an exchange of one unit, and OnDestroy
 * removes the observer.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LMarketArmsController : LSharpBehaviour
    {
        private MarketModel mModel;

        private UIListContent mListContent;
        private ListCollection mArmsCollection;

		private Transform mParent;
		private GameObject mPrefab;
		private UISprite mSprArrowUp;
		private UISprite mSprArrowDown;
		/// <summary>
		/// Panel y that counts as the top; the up arrow hides exactly at this value.
		/// </summary>
		private float mViewInfoTopNum = -32f;
		/// <summary>
		/// Sum of the info labels' heights, set once in initArrow. Top plus this sum is the y that
		/// counts as the bottom.
		/// </summary>
		private float mViewInfoHight = 0;
		
		protected override void InitLSharp(object data)
        {
			base.InitLSharp(data);	
        }

		protected override void Start()
		{
			base.Start();
			this.mModel = ModelManager.GetModel<MarketModel>();
            this.mModel.AddObserver("openArmsView", UpdateData);

            this.mListContent = UnityHelper.GetObject(this.transform, "ScrollView/ListContent").GetComponent<UIListContent>();
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("MarketArmsItemRender", "Market");
            this.mListContent.eventHandler = this.OnClickItem;
            this.mListContent.DataProvider = null;
			
            this.mParent = UnityHelper.GetObject(this.transform, "EquipmentInfo/Panel/Info").transform;
            this.mPrefab = AssetManager.LoadAtControls("LabelScrollItem");
            // Running offset. The first label sits 10 below the origin and each next label sits
            // below the previous one by its height plus 10, so heights 26 and 52 place the labels
            // at -10, -46 and -108.
            float newHight = 10f;
            string[] infos = XmlModel.GetLanguage("marker_armsInfo").Split('|');
            for (int i = 0; i < infos.Length; i++) {
                GameObject obj = GameObject.Instantiate(mPrefab) as GameObject;
				obj.transform.parent = this.mParent;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = new Vector3(0f, -newHight);
                UILabel label = obj.GetComponent<UILabel>();
				label.SetDimensions(380, 26);
				label.text = infos[i];
				label.MakePixelPerfect();
				newHight += label.height + 10;
            }

            // Must follow the label loop, because initArrow sums the heights of those child
            // labels.
            this.initArrow();

            this.mModel.RequestOpenMunitionsStoreView();
		}

		protected override void OnDestroy ()
		{
			if(null != this.mModel) {
				this.mModel.RemoveObserver("openArmsView", UpdateData);
			}
			base.OnDestroy();
		}

        private void UpdateData(object data)
        {
            PmunitionValue[] value = data as PmunitionValue[];
            this.mArmsCollection = new ListCollection();
            for (int i = 0; i < value.Length; i++) {
                MarketArmsItemValue itemValue = new MarketArmsItemValue();
				itemValue.value = value[i];
                itemValue.isLight = false;
                // num is the 1-based row position, and every row starts unlit.
                itemValue.num = i + 1;
                this.mArmsCollection.Add(itemValue);
            }
            this.mListContent.DataProvider = this.mArmsCollection;
        }

		private void OnClickItem(string type, object data)
		{
			MarketArmsItemValue itemValue = data as MarketArmsItemValue;
			// Always asks for a quantity of 1 of the clicked row's item.
			this.mModel.RequestOnExchangeMunitions(itemValue, 1);
        }

		private void initArrow()
		{
            this.mSprArrowUp = UnityHelper.GetSprite(this.transform, "EquipmentInfo/Up");
            this.mSprArrowDown = UnityHelper.GetSprite(this.transform, "EquipmentInfo/Down");
            for (int i = 0; i < mParent.childCount; i++) {
                this.mViewInfoHight += mParent.GetChild(i).GetComponent<UILabel>().localSize.y;
            }
            // The down arrow starts visible unless the panel's y already equals top plus total
            // height.
            this.mSprArrowDown.gameObject.SetActive(mViewInfoTopNum + mViewInfoHight != mParent.parent.localPosition.y);

            UIScrollView scrollView = mParent.parent.GetComponent<UIScrollView>();
            // After each scroll stop, both arrows are worked out again from the panel's y: up
            // hides only at mViewInfoTopNum, and down only at mViewInfoTopNum + mViewInfoHight.
            scrollView.onStoppedMoving = delegate
            {
                this.mSprArrowUp.gameObject.SetActive(mViewInfoTopNum != mParent.parent.localPosition.y);
                this.mSprArrowDown.gameObject.SetActive(mViewInfoTopNum + mViewInfoHight != mParent.parent.localPosition.y);
            };
		}
    }
}
