/*
 * Shows one banquet event log entry: the nickname, a marker on the current user's own entries, a
 * type caption, three reward amounts and an optional box count. The amounts come from a single
 * comma-separated language entry rather than from the log, so every row shows the same three
 * values.
 */
using System;
using UnityEngine;

public class UIFamilyBanquetMessageItemRenderer : UIItemRenderer
{
    private UILabel mLblType1;

    private UILabel mLblType2;

    private UILabel mLblChickenNum;

    private UILabel mLblContributeNum;

    private UILabel mLblGoldNum;

    private UILabel mLblBoxNum;

    private UISprite mSprBox;

    private UILabel mLblName;

    private UISprite mSpPerson;

    protected override void Start()
    {
        mLblType1 = UnityHelper.GetLabel(transform, "Type1");
        mLblType2 = UnityHelper.GetLabel(transform, "Type2");
        mLblName = UnityHelper.GetLabel(transform, "name");
        mLblChickenNum = UnityHelper.GetLabel(transform, "ChickenNum");
        mLblContributeNum = UnityHelper.GetLabel(transform, "ContributeNum");
        mLblGoldNum = UnityHelper.GetLabel(transform, "GoldNum");
        mLblBoxNum = UnityHelper.GetLabel(transform, "BoxNum");
        mSprBox = UnityHelper.GetSprite(transform, "Box");
        mSpPerson = UnityHelper.GetSprite(transform, "people");
        mLblType2.text = XmlModel.GetLanguage("family_banquetGetType3");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var banquetEventLogValue = mData as BanquetEventLogValue;
            // Only the first three comma-separated parts are read. The first is shown as it is,
            // and the other two must parse as int.
            string[] array = XmlModel.GetLanguage("family_banquetGetData").Split(',');
            mLblName.text = banquetEventLogValue.Nickname;
            // The people marker appears only when the log's User_id equals the current user's id.
            mSpPerson.gameObject.SetActive(banquetEventLogValue.User_id == GlobalModel.GetUser().id);
            // Type 1 selects the first caption, and every other type value selects the second.
            if (banquetEventLogValue.Type == 1)
            {
                mLblType1.text = XmlModel.GetLanguage("family_banquetGetType1");
            }
            else
            {
                mLblType1.text = XmlModel.GetLanguage("family_banquetGetType2");
            }

            mLblChickenNum.text = array[0];
            // N0 adds group separators under the current culture, so "1500" typically shows as
            // "1,500".
            mLblContributeNum.text = int.Parse(array[1]).ToString("N0");
            mLblGoldNum.text = int.Parse(array[2]).ToString("N0");
            // The box sprite and its count are both shown only when Box_num is above 0, and both
            // are hidden otherwise.
            if (banquetEventLogValue.Box_num > 0)
            {
                mSprBox.gameObject.SetActive(true);
                mLblBoxNum.gameObject.SetActive(true);
                mLblBoxNum.text = banquetEventLogValue.Box_num + string.Empty;
            }
            else
            {
                mSprBox.gameObject.SetActive(false);
                mLblBoxNum.gameObject.SetActive(false);
            }
        }
    }
}
