/*
 * Shows one personal boss damage entry: a time line formatted from a language template, and the
 * damage with group separators.
 */
using UnityEngine;

public class UIFamilyBossPDamageItemRnderer : UIItemRenderer
{
    private UILabel mLblTime;

    private UILabel mLblDamage;

    protected override void Start()
    {
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mLblDamage = UnityHelper.GetLabel(transform, "Damage");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var familyBossPDamageValue = mData as FamilyBossPDamageValue;
            mLblTime.text = string.Format(
                XmlModel.GetLanguage("family_boss_zaochegnshanghai"),
                familyBossPDamageValue.time
            );
            // N0 formats the damage with group separators and no decimals, so 1234567 shows as
            // "1,234,567".
            mLblDamage.text = familyBossPDamageValue.damage.ToString("N0");
        }
    }
}
