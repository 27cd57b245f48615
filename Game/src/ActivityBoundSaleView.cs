/// <summary>
/// Shows a list of bundled sale items. On start it subscribes to the model's view and purchase
/// notifications and asks the model to open the bundle view. The reply fills the list and the tips
/// label. Clicking a row requests a purchase of that row's id and keeps the row, so the purchase
/// notification can mark it bought.
/// </summary>
public class ActivityBoundSaleView : ActivityCommonView
{
	private BundledItemListValue mValue;

	private BundledItemValue mItemValue;

	protected override void Start()
	{
		base.Start();
		this.mModel.AddObserver("Get_bound_sale_view", new NotificationObserver(this.UpdateData));
		this.mModel.AddObserver("Buy_bound_sale_equip_success", new NotificationObserver(this.BuySuccess));
		this.mList.ItemRenderer = base.LoadItem("ActivityBoundSaleItemRender");
		this.mList.eventHandler = new TypeEventHandler(this.OnClickButton);
		// The list stays empty until the Get_bound_sale_view notification hands data to
		// UpdateData.
		this.mList.DataProvider = null;
		this.mModel.OpenBundledItemView();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("Get_bound_sale_view", new NotificationObserver(this.UpdateData));
			this.mModel.RemoveObserver("Buy_bound_sale_equip_success", new NotificationObserver(this.BuySuccess));
		}
	}

	private void UpdateData(object data)
	{
		this.mListCollection = new ListCollection();
		this.mValue = (data as BundledItemListValue);
		this.mLbTips.text = this.mValue.time_str + "\n" + this.mTips;
		for (int i = 0; i < this.mValue.listvalue.Length; i++)
		{
			this.mListCollection.Add(this.mValue.listvalue[i]);
		}
		this.mList.DataProvider = this.mListCollection;
		this.mList.InvalidAnimateNow(1);
	}

	private void BuySuccess(object data = null)
	{
		// Works on the row stored by the last OnClickButton, sets its buy state to 2 and redraws
		// only that row.
		this.mItemValue.buy = 2;
		this.mList.DataProvider.UpdateItem(this.mItemValue);
	}

	protected override void OnClickButton(string type, object data)
	{
		this.mItemValue = (data as BundledItemValue);
		this.mModel.BuyBundledItem(this.mItemValue.id);
	}
}
