/*
 * Renders one row of a player detail list from a UsercDetailValue. A non-zero type makes a title
 * row with a full background and 28-point text looked up by "arena_check_detail_title" plus the
 * type. Type 0 makes an entry row showing the localized name for its id, a colon and num, in
 * 24-point text. Null data leaves the row unchanged.
 */
using UnityEngine;

public class UIPlayerDetailItemRenderer : UIItemRenderer
{
    private UISprite mSprBg;

    private UILabel mLblDesc;

    protected override void Start()
    {
        mSprBg = UnityHelper.GetSprite(transform, "Bg");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            UsercDetailValue data = mData as UsercDetailValue;
            if (data.type != 0)
            {
                mSprBg.alpha = 1f;
                mLblDesc.fontSize = 28;
                mLblDesc.text = XmlModel.GetLanguage("arena_check_detail_title" + data.type);
            }
            else
            {
                mLblDesc.fontSize = 24;
                mLblDesc.text = XmlModel.GetLanguage("arena_check_detail_" + data.id) + " : " + data.num;
                // The background alternates by row index: 0.6 alpha for even rows and 0.3 for odd
                // rows.
                mSprBg.alpha = data.index % 2 != 0 ? 0.3f : 0.6f;
            }
        }
    }
}
