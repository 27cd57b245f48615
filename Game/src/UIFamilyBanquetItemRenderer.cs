/*
 * Shows one banquet ranking entry's nickname and count beneath a caption that Start sets once from
 * the language table.
 */
using UnityEngine;

public class UIFamilyBanquetItemRenderer : UIItemRenderer
{
    private UILabel mLblName;

    private UILabel mLblNum;

    private UILabel mLblShow;

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        mLblShow = UnityHelper.GetLabel(transform, "show");
        mLblShow.text = XmlModel.GetLanguage("family_banquetOpenNum");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var rankingValue = mData as RankingValue;
            mLblName.text = rankingValue.Nickname;
            // Appending string.Empty turns the number into its plain text form.
            mLblNum.text = rankingValue.Num + string.Empty;
        }
    }
}
