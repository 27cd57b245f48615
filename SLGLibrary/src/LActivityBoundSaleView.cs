/*
 * Bundled-sale activity page built on LActivityCommonView. Start registers two observers, clears
 * the list and requests the view, and UpdateData fills the rows from the reply. A click buys the
 * clicked bundle, and the success event marks that same bundle as bought.
 */
namespace SLGLibrary
{
	internal class LActivityBoundSaleView : LActivityCommonView
	{
		private BundledItemListValue mValue;
		private BundledItemValue mItemValue;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start() {
			base.Start();
			mModel.AddObserver("Get_bound_sale_view", UpdateData);
			mModel.AddObserver("Buy_bound_sale_equip_success", BuySuccess);
			
			mList.ItemRenderer = LoadItem("ActivityBoundSaleItemRender");
			mList.eventHandler = OnClickButton;
			// The list stays empty until the model's reply arrives.
			mList.DataProvider = null;
			
			mModel.OpenBundledItemView();
		}
		
		protected override void OnDestroy() {
			if (mModel != null) {
				mModel.RemoveObserver("Get_bound_sale_view", UpdateData);
				mModel.RemoveObserver("Buy_bound_sale_equip_success", BuySuccess);
			}
			base.OnDestroy();
		}
		
		private void UpdateData(object data) {
			mListCollection = new ListCollection();
			mValue = data as BundledItemListValue;
			// The time text is placed above the tab description kept in mTips.
			mLbTips.text = mValue.time_str + "\n" + mTips;
			
			for (int i = 0; i < mValue.listvalue.Length; i++) {
				mListCollection.Add(mValue.listvalue[i]);
			}
			
			mList.DataProvider = mListCollection;
			mList.InvalidAnimateNow(1);
		}
		
		private void BuySuccess(object data = null) {
			// Relies on mItemValue having been set by the click that started this purchase.
			mItemValue.buy = 2;
			mList.DataProvider.UpdateItem(mItemValue);
		}
		
		protected override void OnClickButton(string type,object data){
			mItemValue = data as BundledItemValue;
			mModel.BuyBundledItem(mItemValue.id);
		}
	}
}
