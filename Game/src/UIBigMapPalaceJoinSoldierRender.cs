/*
 * Shows one soldier entry's name and count, both taken from a BigMapSoldierInfoValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBigMapPalaceJoinSoldierRender : UIItemRenderer
{
    private UILabel mName;
    private UILabel mNumber;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number");
        base.Start();
    }

    protected override void CommitData()
    {
        BigMapSoldierInfoValue data = mData as BigMapSoldierInfoValue;
        mName.text = GetName(data.army_type, data.level);
        mNumber.text = data.num.ToString("N0");
    }

    /// <summary>
    /// Scans every XmlSTrain entry for one with matching s_type and s_lv, and returns an empty
    /// string when none matches.
    /// </summary>
    private string GetName(int type, int level)
    {
        List<XmlSTrain> list = XmlModel.GetAll<XmlSTrain>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].s_type == type && list[i].s_lv == level)
            {
                return list[i].name;
            }
        }
        return string.Empty;
    }
}
