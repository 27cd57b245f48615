using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the runes tab of the hero-inspection popup: six rune slots, a details panel for a clicked
/// slot, and ten hero attribute rows with the bonus the runes add. All data comes from
/// CheckHeroData on the shared GeneralsModel, which must be filled before Start. Start sets the
/// slot icons, loads base attributes into mHeroAttribute, sums rune main and secondary values into
/// a fresh mHeroAddAttribute, adds suit bonuses, then writes the rows from both arrays. Clicking a
/// slot fills the panel from the rune whose pos matches.
/// </summary>
public class CheckRunesView : Script
{    
    /// <summary>
    /// Parallel arrays of ten rows (name, bonus text and base value), found as HeroInfo/Lbl1..Lbl10
    /// and their children.
    /// </summary>
    private UILabel[] mLblHeroInfo;             // 武将属性名字
    private UILabel[] mLblHeroInfoAdd;          // 加成数
    private UILabel[] mLblHeroInfoNum;          // 武将属性Num
    /// <summary>
    /// Six slots named Runes0..Runes5; OnShowRunesPopup reads the digit in the name.
    /// </summary>
    private GameObject[] mRunes;                // 五个符文
    private GameObject[] mSprRunesIcon;         // 符文的图标
    private UISprite[] mRunesIcon;              // 图标资源

    private GameObject mRunesItemInfo;          // 符文信息
    private UILabel mLblRunesName;              // 符文名字
    private UILabel mLblRunesAttribute;         // 符文属性Name
    private UILabel mLblRunesAttributeInfo;     // 符文属性加成 name
    private UILabel mLblRunesAttributeNum;      // 符文属性加成 num
    private UIItemItemRenderer mRunesItem;      // 符文物品渲染

    /// <summary>
    /// Both arrays are indexed 0..9 like the label rows; an XmlRunesAttribute's num selects the
    /// index.
    /// </summary>
    private int[] mHeroAttribute;               // 武将属性
    private int[] mHeroAddAttribute;            // 武将属性加成

    private GameObject mNoRunes;                // 没有符文文字
    private UILabel mTips;                      // 提示
    #region OverrideFunction

    protected override void Start()
    {
        base.Start();

        mLblHeroInfo = new UILabel[10];
        mLblHeroInfoAdd = new UILabel[10];
        mLblHeroInfoNum = new UILabel[10];
        for (int i = 0; i < 10; i++)
        {
            mLblHeroInfo[i] = UnityHelper.GetLabel(transform, "HeroInfo/Lbl" + (i + 1));
            mLblHeroInfoAdd[i] = UnityHelper.GetLabel(mLblHeroInfo[i], "LblAdd" + (i + 1));
            mLblHeroInfoNum[i] = UnityHelper.GetLabel(mLblHeroInfo[i], "Lbl" + (i+1) + "Num");
        }

        // 符文
        mRunes = new GameObject[6];
        mSprRunesIcon = new GameObject[6];
        mRunesIcon = new UISprite[6];
        for (int i = 0; i < 6; i++)
        {
            mRunes[i] = UnityHelper.GetObject(transform, "RunesInfo/Runes" + i);
            UIEventListener.Get(mRunes[i]).onClick = OnShowRunesPopup;
            mSprRunesIcon[i] = UnityHelper.GetObject(mRunes[i], "SprRunesIcon");
            // Icons start hidden; ShowRunesIcon turns on only the occupied slots.
            mSprRunesIcon[i].SetActive(false);
            mRunesIcon[i] = UnityHelper.GetSprite(mSprRunesIcon[i], "Icon");
        }

        // 符文详细
        mRunesItemInfo = UnityHelper.GetObject(transform, "RunesEquipInfo");

        // The details panel stays hidden until a slot is clicked.
        mRunesItemInfo.gameObject.SetActive(false);
        mLblRunesName = UnityHelper.GetLabel(mRunesItemInfo, "LblRunesName");
        mLblRunesAttribute = UnityHelper.GetLabel(mRunesItemInfo, "LblRunesAttributeMain");
        mLblRunesAttributeInfo = UnityHelper.GetLabel(mRunesItemInfo, "LblRunesAttribute1");
        mLblRunesAttributeNum = UnityHelper.GetLabel(mRunesItemInfo, "LblRunesAttribute2");
        mRunesItem = UnityHelper.GetObject(mRunesItemInfo, "ItemItemRender").GetComponent<UIItemItemRenderer>();

        mNoRunes = UnityHelper.GetObject(transform, "NoRunes");
        mTips = UnityHelper.GetLabel(transform, "NoRunes/Tips");
        mTips.text = XmlModel.GetLanguage("generals_meiyoufuwen").Replace("\\n", "\n");
        GeneralsModel runesModel = ModelManager.GetModel<GeneralsModel>();
        StoneFuInfoVOListValue[] mRunesSpr = runesModel.CheckHeroData.stoneList;
        // The no-runes message shows when stoneList is null or empty.
        mNoRunes.gameObject.SetActive(mRunesSpr == null || mRunesSpr.Length < 1);
        UnityHelper.GetLabel(transform, "HeroInfo/LblTitle").text = XmlModel.GetLanguage("generalsHeroPopu_runes_hero_info_title");

        // Null becomes an empty array, so the steps below still run and produce zero bonuses.
        mRunesSpr = mRunesSpr ?? new StoneFuInfoVOListValue[0];

        // 设置属性
        if (mRunesSpr != null)
        {
            ShowRunesIcon(mRunesSpr);
            // Order matters: MathAllHeroAttributePlus allocates mHeroAddAttribute, UpdataRunesSuit
            // adds into it, and MathAttribute reads both arrays.
            Attribute();
            MathAllHeroAttributePlus(mRunesSpr);
            UpdataRunesSuit(mRunesSpr);
            MathAttribute();
        }

    }

    #endregion


    #region PrivateFunction

    // 设置英雄属性
    private void Attribute()
    {
        mHeroAttribute = new int[10];
        GeneralsModel heroAttributeModel = ModelManager.GetModel<GeneralsModel>();
        HeroBattleDataValue heroAttribute = heroAttributeModel.CheckHeroData.heroBattleValue;
        mHeroAttribute[0] = heroAttribute.physicalAttact_basis;
        mHeroAttribute[1] = heroAttribute.physicalDefend_basis;
        mHeroAttribute[2] = heroAttribute.magicAttact_basis;
        mHeroAttribute[3] = heroAttribute.magicDefend_basis;
        mHeroAttribute[4] = heroAttribute.hpMax;
        mHeroAttribute[5] = heroAttribute.hit_basis;
        mHeroAttribute[6] = heroAttribute.dodge_basis;
        mHeroAttribute[7] = heroAttribute.crit_basis;
        mHeroAttribute[8] = heroAttribute.counterattack_basis;
        // Row 9 has a fixed base of 200, which MathAttribute displays with a percent sign.
        mHeroAttribute[9] = 200;
    }

    // 加成武将属性
    private void MathAllHeroAttributePlus(StoneFuInfoVOListValue[] mRunesSpr)
    {
        // The array is recreated on each call, so bonuses from an earlier call are not carried
        // over.
        mHeroAddAttribute = new int[10];
        for (int i = 0; i < mRunesSpr.Length; i++)
        {
            if (mRunesSpr[i] != null)
            {
                // 主属性
                mHeroAddAttribute[((XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", mRunesSpr[i].att.main.attribute_type)).num] += mRunesSpr[i].att.main.attribute_val;
                // 附属性1
                if (mRunesSpr[i].att.two != null)
                {
                    for (int j = 0; j < mRunesSpr[i].att.two.Length; j++)
                    {
                        mHeroAddAttribute[(XmlModel.Get("XmlRunesAttribute", mRunesSpr[i].att.two[j].attribute_type) as XmlRunesAttribute).num]
                            += mRunesSpr[i].att.two[j].attribute_val;
                    }
                }
            }
        }
    }


    // 更新符文套装数量
    private void UpdataRunesSuit(StoneFuInfoVOListValue[] Runes)
    {
        // 套装判断
        List<GeneralsRunesEquipSuit> runesSuitList = new List<GeneralsRunesEquipSuit>();
        // Groups runes by suit id, with each group capped at the suit's combination size.
        // IsAddList only returns a group that is not yet full, so extra runes of a suit open a new
        // group. Example: with combination 2 and three runes of one suit, the groups hold 2 and 1,
        // and only the first earns the bonus.
        for (int i = 0; i < Runes.Length; i++)
        {
            // The first rune always starts a group; the else branch would do the same on the
            // still-empty list.
            if (i == 0)
            {
                GeneralsRunesEquipSuit runesSuit = new GeneralsRunesEquipSuit();
                runesSuit.runesNum = 1;
                runesSuit.runesSuitId = (XmlModel.Get("XmlRunesEquip", Runes[0].itemid) as XmlRunesEquip).belong_suit;
                XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", runesSuit.runesSuitId) as XmlRunesSuit;
                runesSuit.runesNumMax = xmlRunesSuit.combination;
                runesSuit.pos = Runes[0].pos;
                runesSuitList.Add(runesSuit);
            }
            else
            {
                GeneralsRunesEquipSuit runesSuit = IsAddList(runesSuitList, (XmlModel.Get("XmlRunesEquip", Runes[i].itemid) as XmlRunesEquip).belong_suit);
                if (runesSuit != null)  // 如果不为空
                {
                    runesSuit.runesNum += 1;  // 数量+1
                    // A group keeps the smallest slot position among its runes.
                    runesSuit.pos = Runes[i].pos < runesSuit.pos ? Runes[i].pos : runesSuit.pos; // 位置靠前
                }
                else
                {
                    GeneralsRunesEquipSuit newRunesSuit = new GeneralsRunesEquipSuit();   // 不存在添加一个
                    newRunesSuit.runesNum = 1;
                    newRunesSuit.runesSuitId = (XmlModel.Get("XmlRunesEquip", Runes[i].itemid) as XmlRunesEquip).belong_suit;
                    XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", newRunesSuit.runesSuitId) as XmlRunesSuit;
                    newRunesSuit.runesNumMax = xmlRunesSuit.combination;
                    newRunesSuit.pos = Runes[i].pos;
                    runesSuitList.Add(newRunesSuit);
                }
            }
        }

        // 排序
        runesSuitList.Sort((x, y) => { return x.pos.CompareTo(y.pos); });   // 以最前的位置为
        // The list is sorted by that position first; the sums added here do not depend on the
        // order.
        for (int i = 0; i < runesSuitList.Count; i++)
        {
            XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", runesSuitList[i].runesSuitId) as XmlRunesSuit;
            // Each full group adds the suit's value once to the row of the suit's attribute type,
            // so two full groups of one suit add it twice.
            if (runesSuitList[i].runesNum >= xmlRunesSuit.combination)  // 如果达到组合数量
            {
                mHeroAddAttribute[(XmlModel.Get("XmlRunesAttribute", xmlRunesSuit.attribute_type) as XmlRunesAttribute).num] += xmlRunesSuit.value;
            }
        }
    }

    // 在不上技能符文列表
    private GeneralsRunesEquipSuit IsAddList(List<GeneralsRunesEquipSuit> list, int id)
    {
        // Linear search; a group is only returned while its runesNum is below runesNumMax.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].runesSuitId == id && list[i].runesNumMax > list[i].runesNum)
            {
                return list[i];
            }
        }

        return null;
    }

    // 计算每个属性的加成
    private void MathAttribute()
    {
        for (int i = 0; i < 10; i++)
        {
            // Row names are language keys from GeneralsRunesController.HeroAttribute; the value
            // text is the symbol text followed by the base value.
            mLblHeroInfo[i].text = XmlModel.GetLanguage(GeneralsRunesController.HeroAttribute[i]);
            mLblHeroInfoNum[i].text = XmlModel.GetLanguage("generalsHeroPopu_hero_info_symbol") + mHeroAttribute[i];

            if (i == 9 && !mLblHeroInfoNum[i].text.Equals(string.Empty))
            {
                mLblHeroInfoNum[i].text += "%";
            }

            // The bonus text is empty when there is no positive bonus; row 9 also gets a green
            // percent sign when it is not empty.
            mLblHeroInfoAdd[i].text = StrHeroAtttributePlus(i);

            if (i == 9 && !mLblHeroInfoAdd[9].text.Equals(string.Empty))
            {
                mLblHeroInfoAdd[i].text += "[00ff00]%[-]";
            }
        }
    }

    private string StrHeroAtttributePlus(int i)
    {
        string attribute = string.Empty;
        int hero = 0;
        // A zero sum shows nothing; negative sums go through the math below, but only positive
        // results are printed.
        if (mHeroAddAttribute[i] == 0)
        {
            return attribute;
        }

        if (i == 9)
        {
            // Row 9 shows the raw sum divided by 10 with integer division, so 75 gives 7.
            hero += mHeroAddAttribute[9] / 10;
        }
        else
        {
            hero += MathAttribute(i);
        }

        if (hero > 0)
        {
            // Wrapped in green colour tags, giving for example "[00ff00] + 185[-]".
            attribute = "[00ff00] + " + hero;
            attribute += "[-]";
        }

        return attribute;
    }

    private int MathAttribute(int num)
    {
        // The product is computed as int before the float division: base 1234 and sum 150 give
        // 185100 / 1000f = 185.1.
        float attributeHero = mHeroAttribute[num] * mHeroAddAttribute[num] / 1000f;
        // Rounds up only when the fraction is above 0.5, so 185.1 gives 185 and exactly 500.5
        // gives 500; for negative values the cast truncates toward zero.
        return (attributeHero - (int)attributeHero) > 0.50f ? (int)attributeHero + 1 : (int)attributeHero;
    }

    private void ShowRunesIcon(StoneFuInfoVOListValue[] Runes)
    {
        for (int i = 0; i < Runes.Length; i++)
        {
            // pos is 1-based, so the slot index is pos - 1; the sprite is named after the rune's
            // suit id and tinted by its level.
            mSprRunesIcon[Runes[i].pos-1].gameObject.SetActive(true);
            XmlRunesEquip xmlRunesEquip = XmlModel.Get("XmlRunesEquip", Runes[i].itemid) as XmlRunesEquip;
            mRunesIcon[Runes[i].pos-1].spriteName = xmlRunesEquip.belong_suit.ToString(); 
            mRunesIcon[Runes[i].pos-1].color = GeneralsRunesController.RunesColor(Runes[i].level);
        }

    }

    #endregion

    #region EventFunction
    // 查看其他玩家-英雄，符文详细界面
    private void OnShowRunesPopup(GameObject obj)
    {
        // The panel is shown before the lookup, so if no rune has this slot's position it keeps
        // the text it held last.
        mRunesItemInfo.gameObject.SetActive(true);
        GeneralsModel model = ModelManager.GetModel<GeneralsModel>();
        StoneFuInfoVOListValue[] mRunes = model.CheckHeroData.stoneList;
        if (mRunes == null)
        {
            return;
        }

        foreach(StoneFuInfoVOListValue Runes in mRunes)
        {
            // Character 5 of "RunesN" is the slot digit, and adding 1 turns it into the 1-based
            // pos.
            if (Runes.pos == int.Parse(obj.name[5].ToString())+1)
            {
                XmlRunesEquip xmlRunesEquip = XmlModel.Get("XmlRunesEquip", Runes.itemid) as XmlRunesEquip;
                // The name is prefixed with the quality colour tag and followed by "+" and the
                // level.
                mLblRunesName.text = ColorConfig.QulityStr[xmlRunesEquip.quality_id] + xmlRunesEquip.item_name + "+";
                mLblRunesName.text += Runes.level + "[-]";

                mLblRunesAttribute.text = "[f6e27d]" + XmlModel.GetLanguage("generalsHeroPopu_runes_main") +"[-]\n";
                mRunesItem.Data = Runes;
                XmlRunesAttribute xmlAttribute = XmlModel.Get("XmlRunesAttribute", Runes.att.main.attribute_type) as XmlRunesAttribute;
                mLblRunesAttributeInfo.text = "[f6e27d]" + XmlModel.GetLanguage(xmlAttribute.name) + "[-]\n";
                // Values are divided by 10 with integer division and shown as a percent, so 125
                // becomes "+ 12%".
                mLblRunesAttributeNum.text = "[f6e27d]+ " + Runes.att.main.attribute_val / 10 + "%[-]\n";
                mLblRunesAttribute.text += XmlModel.GetLanguage("generalsHeroPopu_runes_secondary");

                if (Runes.att.two != null)
                {
                    // At most four secondary attributes are listed.
                    for (int i = 0; i < 4; i++)
                    {
                        if (Runes.att.two.Length > i)
                        {
                            xmlAttribute = XmlModel.Get("XmlRunesAttribute", Runes.att.two[i].attribute_type) as XmlRunesAttribute;
                            mLblRunesAttributeInfo.text += XmlModel.GetLanguage(xmlAttribute.name) + "\n";
                            mLblRunesAttributeNum.text += "+ " + Runes.att.two[i].attribute_val / 10;
                            mLblRunesAttributeNum.text += "%\n";
                        }
                    }
                }
                else
                {
                    mLblRunesAttributeInfo.text += XmlModel.GetLanguage("generalsHeroPopu_runes_no_two_attritube");
                }

                return;
            }
        }
    }

    #endregion
}
