/*
 * Renders one row of a friend's wall soldiers: a type-and-level name looked up through XmlSTrain,
 * and the count with group separators.
 */
using UnityEngine;

public class UIWallFriendDetailSoldierRender : UIItemRenderer
{
    private GameObject mSprite;
    private UILabel mName;
    private UILabel mNumber;
    /// <summary>
    /// index is set from outside; the Sprite is shown only when index is even, so alternate rows
    /// look different.
    /// </summary>
    public int index;

    protected override void Start()
    {
        mSprite = UnityHelper.GetObject(transform, "Sprite");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number");
        base.Start();
    }

    protected override void CommitData()
    {
        WallSoldierVO soldierVo = mData as WallSoldierVO;
        XmlSTrain xmlSTrian = XmlModel.Get<XmlSTrain>(soldierVo.sid);
        mName.text = GetName(xmlSTrian.s_type, xmlSTrian.s_lv);
        mNumber.text = soldierVo.num.ToString("N0");
        mSprite.SetActive(index % 2 == 0) ;
    }

    /// <summary>
    /// Soldier types 1 to 4 map to language keys with the level appended; for example, type 2 at
    /// level 3 gives the wall_qibing text followed by "3". Any other type gives an empty name.
    /// </summary>
    private string GetName(int type, int level)
    {
        if (type == 1)
        {
            return XmlModel.GetLanguage("wall_bubing") + level;
        }
        else if (type == 2)
        {
            return XmlModel.GetLanguage("wall_qibing") + level;
        }
        else if (type == 3)
        {
            return XmlModel.GetLanguage("wall_gongbing") + level;
        }
        else if (type == 4)
        {
            return XmlModel.GetLanguage("wall_fashi") + level;
        }
        return string.Empty;
    }
}
