/*
 * List cell for one TalchemyMulctListListValue entry, showing the other player's head, name and
 * level, the material listed and a success-rate label. The Rob button reports "robMaterial" to the
 * owner's eventHandler, and a tap anywhere else on the cell reports "playerMessage"; both pass the
 * cell's data. The rate label comes from a language key with a tier of 1 to 5 from GetPer
 * appended.
 */
using UnityEngine;

public class UIAlchemyRobItemRenderer : UIItemRenderer
{
    private UISprite mSprHead;

    private UILabel mLblName;
    private UILabel mLblMaterialName;
    private UILabel mLblMateria;
    private UILabel mLblLevel;
    private UILabel mLblPerTitle;
    private UILabel mLblPer;
    private UILabel mLblRob;

    private UIButton mBtnRob;

	protected override void Start()
	{
        mSprHead = UnityHelper.GetSprite(transform, "Head");

        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblMaterialName = UnityHelper.GetLabel(transform, "MaterialName");
        mLblMateria = UnityHelper.GetLabel(transform, "Materia");
        mLblMateria.text = XmlModel.GetLanguage("alchemy_robMaterial");
        mLblLevel= UnityHelper.GetLabel(transform, "Level");
        mLblPerTitle= UnityHelper.GetLabel(transform, "PerTitle");
        mLblPer= UnityHelper.GetLabel(transform, "Per");
        mLblRob = UnityHelper.GetLabel(transform, "Btn_rob/Label");
        mLblPerTitle.text = XmlModel.GetLanguage("alchemy_robPer");
        mLblRob.text = XmlModel.GetLanguage("alchemy_robTitle");
        mBtnRob = UnityHelper.GetButton(transform, "Btn_rob");
        EventDelegate.Add(mBtnRob.onClick, OnClickRob);
        // A tap on the whole cell; the Rob button has its own handler.
        UIEventListener.Get(gameObject).onClick = OnClickHead;
	    base.Start();
	}
    private void OnClickRob()
    {
        AudioManager.PlayButtonSound();
        eventHandler("robMaterial", mData);
    }
	private void OnClickHead(GameObject go)
	{
        AudioManager.PlayButtonSound();
        eventHandler("playerMessage", mData);
	}
	protected override void CommitData()
	{
        if (mData != null)
        {
            TalchemyMulctListListValue data = mData as TalchemyMulctListListValue;
            XmlAlchemyMaterial material = XmlModel.Get<XmlAlchemyMaterial>(data.Itemid);
            // Head sprites are named "h" plus the head id.
            mSprHead.spriteName = "h" + data.Headid;
            mLblName.text = data.Name;
            mLblMaterialName.text = material.item_name;
            mLblLevel.text = "Lv." + data.Level;
            // For example, tier 3 looks up "alchemy_robPer3".
            mLblPer.text = XmlModel.GetLanguage("alchemy_robPer" + GetPer(data.Level));
        }
	}

    /// <summary>
    /// 获取成功率
    /// </summary>
    /// <returns></returns>
    private int GetPer(int level) 
    {
        // Tier comes from the player's level minus the target's: 0 or less gives 1, 1 to 5 gives
        // 2, 6 to 10 gives 3, 11 to 15 gives 4, above 15 gives 5. Example: player 40 against
        // target 32 is 8, so tier 3.
        int sublevel = GlobalModel.GetUser().level - level;
        if (sublevel > 0)
        {
            if (sublevel <= 5)
            {
                return 2;
            }
            else if (sublevel > 5 && sublevel <= 10)
            {
                return 3;
            }
            else if (sublevel > 10 && sublevel <= 15)
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }
        else if (sublevel <= 0)
        {
            return 1;
        }
        return 0;
    }
}
