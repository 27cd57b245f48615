/*
 * Shows one reward entry given as an underscore-separated string of type, id and amount. Type 7
 * takes its icon from the equipment table by id, other types build an icon name from the type, and
 * the amount gets thousands separators.
 */
using UnityEngine;
using System;

public class UIWorldBossAwardItemItemRenderer : UIItemRenderer
{
    private UISprite mSprIcon;
    private UILabel mLblNum;

    protected override void Start()
    {
        mSprIcon = UnityHelper.GetSprite(transform, "icon");
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        base.Start();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            string str = mData.ToString();
            string[] item = str.Split('_');         
            if (int.Parse(item[0]) == 7)
            {
                mSprIcon.spriteName = XmlModel.Get<XmlEquip>(int.Parse(item[1])).item_icon.ToString();
            }
            else if (int.Parse(item[0])<10)
            {
                // Types below 10 get one more zero, so type 3 gives "35000003" and type 12 gives
                // "35000012".
                mSprIcon.spriteName = "3500000" + item[0];
            }    
            else
            {
                mSprIcon.spriteName = "350000" + item[0];
            }
            mLblNum.text = (int.Parse(item[2])).ToString("N0");
        }
    }
}
