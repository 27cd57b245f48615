/*
 * Shows a purchase dialog for a hero package's extra rewards: title, gem amount, a reward list, a
 * price and a buy button. Show instantiates the prefab and then sets the private fields. Start
 * runs after instantiation returns, so it reads those fields when building the labels and list. A
 * buy tap starts a platform payment only on one build target and then closes the dialog.
 */
using UnityEngine;
using System;

/// <summary>
/// 武将礼包额外奖励购买
/// </summary>
public class AtvHeroExtraBuyPopup : Popup
{
    private string title;
    private string[] rewards;
    private int payid; // 支付id
    private int aty_id; // 礼包活动id
    private bool isCanBuy; // 是否能购买

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "lbTitle").text = title;
        {
            UILabel lbl = UnityHelper.GetLabel(transform, "lbClose");
            lbl.text = XmlModel.GetLanguage("com_close");
            {
                UIButton btnClose = UnityHelper.GetButton(lbl, "btnClose");
                EventDelegate.Add(btnClose.onClick, delegate() { OnClose(); });
            }
            // Tapping anywhere on the popup's own object also closes it.
            UIEventListener.Get(gameObject).onClick = delegate(GameObject go) { OnClose(); };
        }
        UILabel lblText = UnityHelper.GetLabel(transform, "lbGiveTip");
        lblText.text = XmlModel.GetLanguage("shop_pay_newheropackage_give");
        {
            UILabel lbl = UnityHelper.GetLabel(transform, "lbGemNum");
            // The gem amount and the price both come from the recharge config for payid.
            XmlRecharge recharge = XmlModel.Get<XmlRecharge>(payid);
            lbl.text = recharge.gem.ToString();
        }
        UILabel lblItemText = UnityHelper.GetLabel(transform, "ExtraRewardView/lbExtraGive");
        lblItemText.text = XmlModel.GetLanguage("shop_pay_newheropackage_extragive");
        {
            UIListLayoutTiled list = UnityHelper.Get<UIListLayoutTiled>(transform, "ExtraRewardView/RewardView/list");
            list.ItemRenderer = AssetManager.LoadAtModule("item/AtvHeroExtraBuyItemRender", "Activity");
            list.DataProvider = new ListCollection();
            list.EventHandler = OnClickRewardItem;
            foreach (string item in rewards)
            {
                // Duplicate reward strings are shown once.
                if (!list.DataProvider.Contains(item)) 
                    list.DataProvider.Add(item);
            }
            // Rounds the slot count up to whole rows and always adds an extra row when the count
            // divides evenly. With 5 rewards and 4 columns the count is (1+1)*4 = 8, and with 4
            // rewards it is also 8. The count uses the array length, so it includes duplicates.
            list.childrenCount = (rewards.Length / list.columnLimit + 1) * list.columnLimit;
        }
        {
            UILabel lbl = UnityHelper.GetLabel(transform, "lbBuy");
            XmlRecharge recharge = XmlModel.Get<XmlRecharge>(payid);
            lbl.text = XmlModel.GetLanguage("com_money") + recharge.price;
            {
                UIButton btnBuy = UnityHelper.GetButton(lbl, "btnBuy");
                btnBuy.isEnabled = isCanBuy;
                EventDelegate.Add(btnBuy.onClick, OnClickBuy);
            }
        }
    }

    private void OnClickRewardItem(string type, object obj)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj);
    }

    private void OnClickBuy()
    {
        // On any other build target the button does nothing.
        if (Config.Target == PlatformTarget.LordenixGoogle)
        {
            XmlRecharge recharge = XmlModel.Get<XmlRecharge>(payid);
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            if (recharge != null)
            {
                AudioManager.PlayButtonSound();
                // The last argument joins the recharge pid and the package activity id with an
                // empty field between them.
                PlatformManager.GetInstance().Pay(recharge.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id, recharge.pid + ",," + aty_id);
                // base.OnClose skips the close sound that this class's own OnClose plays.
                base.OnClose();
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }

    public static void Show(string title, string[] rewards, int payid, int aty_id, bool isCanBuy)
    {
        GameObject prefab = AssetManager.LoadAtModule("AtvHeroExtraBuyPopup", "Activity");
        // A missing prefab just means no popup is shown.
        if (null == prefab)
        {
            return;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go);
        AtvHeroExtraBuyPopup popup = go.GetComponent<AtvHeroExtraBuyPopup>();
        popup.title = title;
        popup.rewards = rewards;
        popup.payid = payid;
        popup.aty_id = aty_id;
        popup.isCanBuy = isCanBuy;
    }
}
