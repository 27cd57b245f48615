/*
 * Shows one refuge soldier entry with its name, icon, background and count, looked up through
 * XmlSTrain. The labels and sprites are assigned in the Inspector instead of being found by path.
 */
using UnityEngine;

public class UIWallRefugeSoldierItemRenderer : UIItemRenderer
{
    [SerializeField, Tooltip("士兵名")]
    private UILabel mLbName;
    [SerializeField, Tooltip("士兵图标")]
    private UISprite mSoldier;
    [SerializeField, Tooltip("部分背景")]
    private UISprite mBackground;
    [SerializeField, Tooltip("部队数量")]
    private UILabel mLbNum;


	protected override void Start ()
	{
		base.Start ();
	}

    protected override void CommitData()
    {
        ArenaSoldierValue valueVO = mData as ArenaSoldierValue;
        XmlSTrain xmlSTrain = XmlModel.Get<XmlSTrain>(valueVO.id);
        mLbName.text = xmlSTrain.name;
        mSoldier.spriteName = xmlSTrain.photo;
        // The background is keyed by level plus one; for example, s_lv 2 gives "headIcon3".
        mBackground.spriteName = "headIcon" + (xmlSTrain.s_lv + 1);
        // Unlike the other rows, the count is shown without group separators.
        mLbNum.text = valueVO.num.ToString();
    }
}
