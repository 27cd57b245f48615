/*
 * Shows one name-and-level row. mData must be a KeyValuePair<string, int>: the key becomes the
 * name, and the value fills the localized "family_bossKilllvperson" format.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWorldBossRankNameItemRenderer : UIItemRenderer
{
    private UILabel mLbName;
    private UILabel mLbLevel;
    protected override void Start()
    {
        mLbName = UnityHelper.GetLabel(transform, "Name");
        mLbLevel = UnityHelper.GetLabel(transform, "Desc");

        base.Start();
    }

    protected override void CommitData()
    {
        var value = (KeyValuePair<string, int>)mData;
        mLbName.text = value.Key;
        mLbLevel.text = string.Format(XmlModel.GetLanguage("family_bossKilllvperson"), value.Value);
    }
}
