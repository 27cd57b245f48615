/*
 * Renders one equipment slot in a list and reports clicks through the inherited eventHandler.
 * Start caches the child widgets and hooks the click before base.Start. CommitData fills the
 * widgets from mData, which is either an ItemValue or an underscore-separated string.
 */
using UnityEngine;

/// <summary>
/// 穿装备界面上一个装备筐
/// </summary>
public class UIEquipmentItemRender : UIItemRenderer
{
    private ItemValue mItemValue;
    private UILabel mlblName;
    private UILabel mlblLv;
    private UILabel mLblEquipment;
    private UIItemItemRenderer mItemrender;

	protected override void Start() 
	{
        mlblName = UnityHelper.GetLabel(transform, "lblName");
        mlblLv = UnityHelper.GetLabel(transform, "lblLv");
        mItemrender = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");

        //点击
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        mLblEquipment = UnityHelper.GetLabel(transform, "IsEquipment");

        base.Start();
        
	}

    protected override void CommitData()
    {
        if (mData != null)
        {

            //装备高级数据
            if (mData is ItemValue)
            {
                mItemValue = mData as ItemValue;
                XmlEquip xhero = XmlModel.Get<XmlEquip>(mItemValue.item_id);

                mlblName.text = ColorConfig.QulityStr[xhero.quality_id] + xhero.item_name + "[-]";
                mlblLv.text = XmlModel.GetLanguage("smithy_lv2") + mItemValue.intensifyLv.ToString();
                // Hands the nested item renderer a comma-separated descriptor built around the
                // item id.
                mItemrender.Data = "7," + mItemValue.item_id + ",1";
                // The "E" marker appears whenever hero_id is nonzero and is cleared when it is
                // zero.
                if (mItemValue.hero_id == 0)
                {
                    mLblEquipment.text = string.Empty;
                }
                else
                {
                    mLblEquipment.text = "E";
                }
            }
            //装备低级数据
            if (mData is string)
            {
                // Expects at least two parts; for "101_5", the item id is 101 and the name label
                // shows "X5".
                string[] equipString = mData.ToString().Split('_');
                mItemrender.Data = "7," + equipString[0] + ",1";
                mlblName.text = "X" + equipString[1];
                // The string form hides the level label.
                mlblLv.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler!=null)
        {
            // Passes the ItemValue last assigned by CommitData, together with the "Select" key.
            eventHandler("Select",mItemValue);
        }
    }
}
