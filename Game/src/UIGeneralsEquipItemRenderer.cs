/*
 * Fills equipment labels from the XmlEquip row whose id is the int boxed in mData; Start wires the
 * Equipment and Sale buttons to their click handlers.
 */
using UnityEngine;

public class UIGeneralsEquipItemRenderer : UIItemRenderer
{
    UILabel mLblheroName;//heroNameLbl
    UILabel mLblLv;//lvLbl
    UILabel mLblEquipType;//equipTypeLbl
    UILabel mLblLimitLv;//limitLvLbl
    UILabel mLblJobLimit;//jobLimitLbl
    UILabel mLblGold;//goldNumberLbl
    UIButton mBtnEquipment;//BtnEquipment
    UIButton mBtnSale;//BtnSale

    protected override void Start()
    {
        mLblheroName = UnityHelper.GetLabel (transform, "heroNameLbl");
        mLblLv = UnityHelper.GetLabel (transform, "lvLbl");
        mLblEquipType = UnityHelper.GetLabel (transform, "equipTypeLbl");
        mLblLimitLv = UnityHelper.GetLabel (transform, "limitLvLbl");
        mLblJobLimit = UnityHelper.GetLabel (transform, "jobLimitLbl");
        mLblGold = UnityHelper.GetLabel (transform, "goldNumberLbl");
        mBtnEquipment = UnityHelper.GetButton (transform, "BtnEquipment");
        EventDelegate.Add (mBtnEquipment.onClick, OnEquipment);
        mBtnSale = UnityHelper.GetButton (transform, "BtnSale");
        EventDelegate.Add (mBtnSale.onClick, OnSale);
    }

    protected override void CommitData()
    {
        // mData must be a boxed int; any other value fails the cast.
        var id = (int)mData;
        XmlEquip xml = XmlModel.Get<XmlEquip>(id);
        mLblheroName.text = xml.item_name;
        mLblLv.text = xml.item_name;
        // item_type is shown as its raw value.
        mLblEquipType.text = "" +xml.item_type;
        mLblLimitLv.text = XmlModel.GetLanguage("marker_lvlimit")+ xml.limit_lv; 
        // Job limit text uses the first career entry only, so careers needs at least one.
        mLblJobLimit.text = XmlModel.GetLanguage ("bag_zhiyexianzhi")+xml.careers[0];
        mLblGold.text = "" + xml.sale_price;
    }

    private void OnEquipment()
    {
    }

    private void OnSale()
    {
    }
}
