/*
 * List cell for one XmlAlchemySeed, showing its icon, name, yield range, make time, price and the
 * item it combines into, plus a make button. The price string is split on '_': field 0 is the
 * currency ("1" for diamond, anything else gold) and field 2 is the amount. On click the cell
 * checks the player's balance and may ask for confirmation. It then reports "makeMaterial" to the
 * owner's eventHandler. When diamonds run short it offers the Pay module and reports "close".
 * Tapping the embedded item opens ItemDescPopup.
 */
using UnityEngine;
using System;

public class UIAlchemyMaterialItemRenderer : UIItemRenderer
{
	private UISprite mSprBack;
    private UISprite mSprIcon;
    private UISprite mSprMoney;
    private UILabel mLblName;
    private UILabel mLblNumTitle;
    private UILabel mLblNum;
    private UILabel mLblTimeTitle;
    private UILabel mLblTime;
    private UILabel mLblCost;
    private UILabel mLblCombo;
    private UIButton mBtn;
	private UIItemItemRenderer mItem;
	
	protected override void Start()
	{
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
		mSprIcon = UnityHelper.GetSprite(transform, "icon");
        mSprMoney = UnityHelper.GetSprite(transform, "Btn/Sprite");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblNumTitle = UnityHelper.GetLabel(transform, "NumTitle");
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        mLblTimeTitle = UnityHelper.GetLabel(transform, "TimeTitle");
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mLblCost = UnityHelper.GetLabel(transform, "Btn/Label");
        mLblCombo = UnityHelper.GetLabel(transform, "Combo");

        mLblNumTitle.text = XmlModel.GetLanguage("alchemy_alchemyPopNum");
        mLblTimeTitle.text = XmlModel.GetLanguage("alchemy_alchemyPopTime");
        mLblCombo.text = XmlModel.GetLanguage("alchemy_alchemyCombo");

        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickItem);
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
		// Item taps skip the list's handler and open the item description directly.
		mItem.eventHandler = delegate(string type, object data) 
		{
			ItemDescPopup.Show(data, null, 1);
		};
	    base.Start();
	}
    private void OnClickItem()
    {
        XmlAlchemySeed data = mData as XmlAlchemySeed;
        // Only fields 0 and 2 are read; for a split of ["1", ..., "50"] the cost is 50 diamonds.
        string[] prices = data.price.Split('_');
        if (prices[0] == "1")
        {
            // With this setting on, a GoldAlert confirmation comes first, and the balance is
            // checked only when the user confirms inside the callback.
            if (SettingConfig.isGoldAlchemyGrass)
            {
                GoldAlert.Show(SettingConfig.isGoldAlchemyGrass, string.Format(XmlModel.GetLanguage("alchemy_alchemyPopAlertAcessDiamond"), prices[2]), XmlModel.GetLanguage("family_hint"), 3, null, delegate(int args) {
                    // 1 is the confirm result; any other result ends without action.
                    if (args == 1)
                    {
                        if (GlobalModel.GetUser().gold >= int.Parse(prices[2]))
                        {
                            eventHandler("makeMaterial", mData);
                        }
                        else
                        {
                            // Not enough diamonds: offer payment; confirming hides the current
                            // module, shows Pay and tells the owner to close.
                            Alert alert1 = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
                            {
                                if (Detail == 1)
                                {
                                    ModuleManager.Hide();
                                    ModuleManager.Show("Pay", false);
                                    eventHandler("close", null);
                                }
                            });
                            alert1.LabelYes = XmlModel.GetLanguage("under_pay");
                        }
                    }
                });
            }
            else
            {
                // With the setting off, a diamond price goes straight to the handler when the
                // balance covers it.
                if (GlobalModel.GetUser().gold >= int.Parse(prices[2]))
                {
                    eventHandler("makeMaterial", mData);
                }
                else
                {
                    Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
                    {
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                            eventHandler("close", null);
                        }
                    });
                    alert.LabelYes = XmlModel.GetLanguage("under_pay");
                }
            }
        }
        else 
        {
            // Gold-priced seeds are checked against the silver field. If the player can afford it,
            // a confirmation goes through MakeMaterial; otherwise only a short LabelAlert appears.
            if (GlobalModel.GetUser().silver >= int.Parse(prices[2]))
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("alchemy_alchemyPopAlertAcessGold"), prices[2]), XmlModel.GetLanguage("family_hint"), 3, null, MakeMaterial);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("alchemy_alchemyPopAlertLessGold"));
            }
        }
    }
    /// <summary>
    /// Alert callback: only the confirm result 1 triggers making.
    /// </summary>
    private void MakeMaterial(int args)
    {
        if (args == 1)
        {
            eventHandler("makeMaterial", mData);
        }
    }
    /// <summary>
    /// Alert callback: on confirm it asks the owner to close, then opens Pay.
    /// </summary>
    private void GotoShop(int args )
    {
        if (args == 1)
        {
            eventHandler("close", null);
            ModuleManager.Show("Pay",false);
        }
    }
	protected override void CommitData()
	{
        if (mData != null)
        {
            XmlAlchemySeed data = mData as XmlAlchemySeed;

            mSprIcon.spriteName = data.icon.ToString();
            mLblName.text = data.name;

            if (data.price.Split('_')[0] == "1")
            {
                // Diamond-priced seeds get a grey tint instead of white, matching the diamond icon
                // set below.
                mSprBack.color = new Color(0.85882354f, 0.84313726f, 0.8745098f);
                mSprMoney.spriteName = "diamond";
            }
            else
            {
                mSprBack.color = ColorConfig.White;
                mSprMoney.spriteName = "gold";
            }
            mLblCost.text = data.price.Split('_')[2];

            // num holds the low and high yield joined by '_'; for example "3_5" is shown as "3-5".
            string[] strs = data.num.Split('_');
            mLblNum.text = strs[0] + "-" + strs[1];
            mLblTime.text = TimeHelper.GetString(data.make_time);
            // combo_to feeds the embedded item renderer, whose tap opens the description popup.
            mItem.Data = data.combo_to;
        }
	}
}
