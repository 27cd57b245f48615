/*
 * Offers one fixed item either to use from the bag or to buy and use at once. CommitData counts
 * how many of the item the player holds and picks the order row that sets the gold price and the
 * text. It then shows the Use button if any are held, or the Buy button if none are. Each of the
 * three actions closes the popup after it runs.
 */
using UnityEngine;

public class BuyOrdersPopup : UIScriptBehaviour
{
	private UIButton mUse;

	private UIButton mBuy;

	private UIItemItemRenderer mItem;

	private UILabel mText;

	private UILabel mNum;

	private UILabel mPrice;

	private int mItemTID;

	private int mItemID;

	private int mCost;

	private GlobalModel mGlobalModel;

	protected override void Start()
	{
		mUse = UnityHelper.GetButton(base.transform, "Use");
		mBuy = UnityHelper.GetButton(base.transform, "Buy");
		mItem = UnityHelper.Get<UIItemItemRenderer>(base.transform, "ItemItemRender");
		mText = UnityHelper.GetLabel(base.transform, "Text");
		mNum = UnityHelper.GetLabel(base.transform, "Num");
		mPrice = UnityHelper.Get<UILabel>(base.transform, "Buy/Price");
		UnityHelper.SetLabelText(base.transform, "Title", "com_tips");
		UnityHelper.SetLabelText(base.transform, "Cancel/Label", "com_cancel");
		UnityHelper.SetLabelText(base.transform, "Use/Label", "com_use");
		UnityHelper.SetLabelText(base.transform, "Buy/Label", "com_buy_and_use");
		UIButton button = UnityHelper.GetButton(base.transform, "Cancel");
		UIButton button2 = UnityHelper.GetButton(base.transform, "btnClose");
		EventDelegate.Add(button.onClick, OnClickClose);
		EventDelegate.Add(button2.onClick, OnClickClose);
		EventDelegate.Add(mUse.onClick, OnClickUse);
		EventDelegate.Add(mBuy.onClick, OnClickBuy);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Data is set to a fixed item id before base.Start, because Show passes no item id.
		Data = 12030002;
		base.Start();
	}

	protected override void CommitData()
	{
		int itemId = (int)mData;
		ItemValue itemById = mGlobalModel.GetItemById(itemId);
		int num = ((itemById != null) ? itemById.num : 0);
		// The order row key is the order count plus one, capped at 12. An orderCount of 3 reads
		// row 4, and an orderCount of 20 reads row 12.
		XmlOrder xmlOrder = XmlModel.Get<XmlOrder>(Mathf.Min(mGlobalModel.orderCount + 1, 12));
		XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(itemId);
		string content = string.Format(XmlModel.GetLanguage("expedition_maitili"), xmlEquip.item_name, xmlOrder.give_manual);
		mText.text = content;
		mItem.Data = itemId;
		mNum.text = "x " + num;
		mPrice.text = xmlOrder.Gold.ToString();
		// mItemTID stays 0 when the item is not held. In that case the Use button that would send
		// it is hidden.
		mItemTID = ((itemById == null) ? 0 : itemById.tid);
		mItemID = itemId;
		mCost = xmlOrder.Gold;
		// Exactly one of Buy and Use is active: Buy when num is 0, Use when num is positive.
		mBuy.gameObject.SetActive(num == 0);
		mUse.gameObject.SetActive(num > 0);
	}

	private void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}

	private void OnClickUse()
	{
		BagModel model = ModelManager.GetModel<BagModel>();
		model.RequestUseItem(mItemTID, 1, mItemID);
		OnClickClose();
	}

	private void OnClickBuy()
	{
		// mCost is the price cached by CommitData, so it matches the price label shown.
		if (mGlobalModel.User.gold >= mCost)
		{
			ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
		}
		else
		{
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
			{
				// Detail 1 is the confirming choice of the two-button alert. It swaps the current
				// module for the Pay module.
				if (Detail == 1)
				{
					ModuleManager.Hide();
					ModuleManager.Show("Pay");
				}
			});
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}
		// The popup closes in both branches, so when gold is short only the alert stays on screen.
		OnClickClose();
	}

	public static void Show()
	{
		GameObject gameObject = AssetManager.LoadAtControls("BuyOrdersPopup");
		GameObject go = Object.Instantiate(gameObject);
		PopupManager.AddPopup(go, true, true, UIRoot.list[0].transform);
	}
}
