/*
 * Popup showing one item's details, with a button that places the item in the slot. Show sets
 * mValue and eventHandler. CommitData draws the description view, the item icon and a label saying
 * whether a hero wears the item. The button sends "OnClickChooseEquip" with the item to
 * eventHandler, if one is set, and then closes the popup.
 */
using UnityEngine;

public class SmithyWashToNewItemShowPopup : Popup
{
    private ItemValue mValue;
    private UIButton mBtnEquip;
    private ItemDescView mItemView;
    private UIItemItemRenderer mItem;

    private UILabel mIsEquipmentLbl;
    public TypeEventHandler eventHandler;

    protected override void Start()
    {
        mBtnEquip = UnityHelper.GetButton(transform, "Others/BtnEquipment");
        EventDelegate.Add(mBtnEquip.onClick, OnClickEquip);
        UnityHelper.GetLabel(mBtnEquip, "Label").text = XmlModel.GetLanguage("smithy_enchantfangru");

        UIButton btnClose = UnityHelper.GetButton(transform, "Others/close");
        EventDelegate.Add(btnClose.onClick, OnClose);
        mItemView = UnityHelper.Get<ItemDescView>(transform, "ItemDescView");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemDescView/Item");
        mIsEquipmentLbl = UnityHelper.GetLabel(transform, "Others/isEquipmentLbl");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mValue != null)
        {
            mItemView.SetData(mValue, 0);
            mItem.Data = mValue;
            // A hero_id of zero or less picks the not-equipped text; any positive id picks the
            // equipped text.
            mIsEquipmentLbl.text = mValue.hero_id <= 0 ? XmlModel.GetLanguage("generalsHeroPopu_weizhuang") : XmlModel.GetLanguage("generalsHeroPopu_haszhuang");
        }
    }

    private void OnClickEquip()
    {
        if (eventHandler != null)
        {
            eventHandler("OnClickChooseEquip", mValue);
        }
        // The popup closes whether or not a handler is set.
        OnClose();
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(ItemValue itemValue, TypeEventHandler handler)
    {
        GameObject perfb = AssetManager.LoadAtModule("SmithyWashToNewItemShowPopup", "Smithy");
        GameObject item = GameObject.Instantiate(perfb) as GameObject;
        SmithyWashToNewItemShowPopup popup = item.GetComponent<SmithyWashToNewItemShowPopup>();
        PopupManager.AddPopup(item);
        popup.mValue = itemValue;
        popup.eventHandler = handler;
        popup.InvalidNow();
    }

}
