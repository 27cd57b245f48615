/*
 * List row for one equipment attribute. CommitData titles it from the enchant description with '+'
 * turned into a full-width colon. For row index 1 and types 9 or 11–14, the value is recomputed
 * from the strengthen table as field × (intensifyLv − 1) plus the parsed baseValue; other rows
 * show baseValue. The change is shown from addValue, and odd rows get a background.
 */
using UnityEngine;

public class UISmithyAttributeItemRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mValue;
    private UILabel mValueAdd;
    private UISprite mBg;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mValue = UnityHelper.GetLabel(transform, "Value");
        mValueAdd = UnityHelper.GetLabel(transform, "ValueAdd");
        mBg = UnityHelper.GetSprite(transform, "Bg");
        base.Start();
    }

    protected override void CommitData()
    {
        // Null data, or data that is not a SmithyAttributeItemValue, leaves the labels unchanged.
        if (mData != null)
        {
            SmithyAttributeItemValue smithyAttributeItemValue = mData as SmithyAttributeItemValue;
            if (smithyAttributeItemValue == null)
            {
                return;
            }
            XmlEnchant enchantData = XmlModel.Get<XmlEnchant>(smithyAttributeItemValue.type);
            mTitle.text = enchantData.description.Replace('+', '：');
            string valueString = string.Empty;
            // Example: equip_phy_att 12, intensifyLv 4 and baseValue "50" give 12 × 3 + 50 = 86;
            // at level 1 only the base remains.
            if (smithyAttributeItemValue.index == 1)
            {
                // Strengthen record keyed by equipment id; for index 1 with a type outside 9 and
                // 11–14, valueString stays empty.
                XmlStrengthen forgeData = XmlModel.Get<XmlStrengthen>(smithyAttributeItemValue.equipId);
                if (smithyAttributeItemValue.type == 11)
                {
                    float v = (forgeData.equip_phy_att * (smithyAttributeItemValue.intensifyLv - 1) + float.Parse(smithyAttributeItemValue.baseValue));
                    valueString = v.ToString();
                }
                else if (smithyAttributeItemValue.type == 12)
                {
                    float v = (forgeData.equip_phy_def * (smithyAttributeItemValue.intensifyLv - 1) + float.Parse(smithyAttributeItemValue.baseValue));
                    valueString = v.ToString();
                }
                else if (smithyAttributeItemValue.type == 13)
                {
                    float v = (forgeData.equip_magic_att * (smithyAttributeItemValue.intensifyLv - 1) + float.Parse(smithyAttributeItemValue.baseValue));
                    valueString = v.ToString();
                }
                else if (smithyAttributeItemValue.type == 14)
                {
                    float v = (forgeData.equip_magic_def * (smithyAttributeItemValue.intensifyLv - 1) + float.Parse(smithyAttributeItemValue.baseValue));
                    valueString = v.ToString();
                }
                else if (smithyAttributeItemValue.type == 9)
                {
                    float v = (forgeData.equip_hp * (smithyAttributeItemValue.intensifyLv - 1) + float.Parse(smithyAttributeItemValue.baseValue));
                    valueString = v.ToString();
                }
            }
            // Null or empty addValue shows "+0". Positive values get a "+" prefix ("15" → "+15");
            // negative ones already carry their "-". A value parsing to exactly 0 matches no
            // branch, so both labels keep their earlier text. A non-numeric value throws
            // FormatException.
            if (smithyAttributeItemValue.addValue == null || smithyAttributeItemValue.addValue == string.Empty)
            {
                if (smithyAttributeItemValue.index == 1)
                {
                    mValue.text = valueString;
                    mValueAdd.text = "+0";
                }
                else
                {
                    mValue.text = smithyAttributeItemValue.baseValue;
                    mValueAdd.text = "+0";
                }
            }
            else if (float.Parse(smithyAttributeItemValue.addValue) > 0)
            {
                if (smithyAttributeItemValue.index == 1)
                {
                    mValue.text = valueString;
                    mValueAdd.text = "+" + smithyAttributeItemValue.addValue;
                }
                else
                {
                    mValue.text = smithyAttributeItemValue.baseValue;
                    mValueAdd.text = "+" + smithyAttributeItemValue.addValue;
                }
            }
            else if (float.Parse(smithyAttributeItemValue.addValue) < 0)
            {
                if (smithyAttributeItemValue.index == 1)
                {
                    mValue.text = valueString;
                    mValueAdd.text = smithyAttributeItemValue.addValue;
                }
                else
                {
                    mValue.text = smithyAttributeItemValue.baseValue;
                    mValueAdd.text = smithyAttributeItemValue.addValue;
                }
            }
            // Odd indexes (1, 3, 5…) show the background and even ones hide it, giving striped
            // rows.
            mBg.gameObject.SetActive(smithyAttributeItemValue.index % 2 == 1);
        }
    }
}
