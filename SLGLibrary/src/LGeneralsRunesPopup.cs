/*
 * Fills the runes part of a hero popup whose widgets and state live on the GeneralsRunesPopup
 * taken from mScript. UpdataRunesInfoIcon rebuilds the six slot icons and the model's
 * mListHeroEquipRunes for the selected hero. UpdataRunesSuit counts that list by suit and shows
 * the completed suits, so it must run after the icon update. UpdateRunesInfo writes the detail
 * text for mMain.mRunesItem using NGUI colour tags, and UpdataItem sorts a rune list and appends
 * it to the shown collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SLGLibrary
{
    class LGeneralsRunesPopup : LSharpBehaviour
    {
        GeneralsRunesPopup mMain;
        protected override void InitLSharp(System.Object data)
        {
            base.InitLSharp(data);
            // The owner is taken from mScript after base initialization, not from data.
            mMain = mScript as GeneralsRunesPopup;
        }

        public void UpdataRunesInfoIcon()
        {
            // The six slots are indexed by runes_position - 1, so position 1 is index 0 and
            // position 6 is index 5; all of them are reset and hidden before refilling.
            mMain.mRunesEquip = new StoneFuInfoVOListValue[6];
            for (int i = 0; i < 6; i++)
            {
                mMain.mSprRunesIcon[i].SetActive(false);
            }
            // Replaced with a fresh list on each call, so it stays empty when mListAllEquipRunes
            // is null.
            mMain.mModel.mListHeroEquipRunes = new List<StoneFuInfoVOListValue>();
            if (mMain.mModel.mListAllEquipRunes != null)
            {
                for (int i = 0; i < mMain.mModel.mListAllEquipRunes.Count; i++)
                {
                    // Only runes whose heroid matches the selected hero are placed; their
                    // XmlRunesEquip row supplies the suit sprite and the quality colour.
                    if (mMain.mModel.mListAllEquipRunes[i].heroid == mMain.mSelectHero.hero.hero_id)
                    {
                        XmlRunesEquip xmlRunesEquip = XmlModel.Get("XmlRunesEquip", mMain.mModel.mListAllEquipRunes[i].itemid) as XmlRunesEquip;
                        mMain.mSprRunesIcon[xmlRunesEquip.runes_position - 1].SetActive(true);
                        mMain.mRunesEquip[xmlRunesEquip.runes_position - 1] = mMain.mModel.mListAllEquipRunes[i];
                        mMain.mRunesIcon[xmlRunesEquip.runes_position - 1].spriteName=xmlRunesEquip.belong_suit.ToString();
                        mMain.mRunesIcon[xmlRunesEquip.runes_position - 1].color = RunesColor(xmlRunesEquip.quality_id);
                        mMain.mModel.mListHeroEquipRunes.Add(mMain.mModel.mListAllEquipRunes[i]);
                    }
                }
            }
        }

        public void UpdateRunesInfo()
        {
            mMain.RunesInfo.gameObject.SetActive(true);
            XmlRunesEquip xmlRunesEquip = XmlModel.Get("XmlRunesEquip", mMain.mRunesItem.itemid) as XmlRunesEquip;
            // The title is the quality colour prefix, the name, "+", the level, and then the [-]
            // tag that closes the colour.
            mMain.mLblEquipViewRunesName.text = ColorConfig.QulityStr[xmlRunesEquip.quality_id]+xmlRunesEquip.item_name+"+";
            mMain.mLblEquipViewRunesName.text = mMain.mLblEquipViewRunesName.text + mMain.mRunesItem.level + "[-]";
            mMain.mLblEquipViewRunesMain.text = "[f6e27d]" + XmlModel.GetLanguage("generalsHeroPopu_runes_main") + "[-]\n";

            XmlRunesAttribute xmlRunesAttribute = XmlModel.Get("XmlRunesAttribute", mMain.mRunesItem.att.main.attribute_type) as XmlRunesAttribute;
            mMain.mLblEquipViewRunesAttribute[0].text = "[f6e27d]" + XmlModel.GetLanguage(xmlRunesAttribute.name) + "[-]\n";
            // Stored attribute values are divided by 10 before the percent sign, so a stored 150
            // shows as "+ 15%".
            mMain.mLblEquipViewRunesAttribute[1].text = "[f6e27d]+ " + mMain.mRunesItem.att.main.attribute_val / 10 + "%[-]\n";
            // Up to four secondary attributes add matching lines to both columns, which keeps
            // names and values aligned; a null att.two also skips the secondary header.
            if (mMain.mRunesItem.att.two != null)
            {
                mMain.mLblEquipViewRunesMain.text = mMain.mLblEquipViewRunesMain.text + XmlModel.GetLanguage("generalsHeroPopu_runes_secondary");
                for (int i = 0; i < 4; i++)
                {
                    if (mMain.mRunesItem.att.two.Length > i)
                    {
                        xmlRunesAttribute = XmlModel.Get("XmlRunesAttribute", mMain.mRunesItem.att.two[i].attribute_type) as XmlRunesAttribute;
                        mMain.mLblEquipViewRunesAttribute[0].text = mMain.mLblEquipViewRunesAttribute[0].text + XmlModel.GetLanguage(xmlRunesAttribute.name) + "\n";
                        mMain.mLblEquipViewRunesAttribute[1].text = mMain.mLblEquipViewRunesAttribute[1].text + "+ " + mMain.mRunesItem.att.two[i].attribute_val / 10;
                        mMain.mLblEquipViewRunesAttribute[1].text = mMain.mLblEquipViewRunesAttribute[1].text + "%\n";
                    }
                }
            }
            XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", xmlRunesEquip.belong_suit) as XmlRunesSuit;
            mMain.mLblEquipViewRunesSuit.text = "[6eb6c9]" + string.Format(XmlModel.GetLanguage("generalsHeroPopu_runes_suit_num"), xmlRunesSuit.combination);
            mMain.mLblEquipViewRunesSuit.text = mMain.mLblEquipViewRunesSuit.text + XmlModel.GetLanguage("generalsHeroPopu_runes_equip_info") + xmlRunesSuit.suit_describe;
            mMain.mLblEquipViewRunesSuit.text = mMain.mLblEquipViewRunesSuit.text + "[-]";

            // The icon gets a new value that carries only itemid.
            StoneFuInfoVOListValue itemValue = new StoneFuInfoVOListValue();
            itemValue.itemid = mMain.mRunesItem.itemid;
            mMain.mEquipViewRunesIcon.Data = itemValue;

            // Level 15 and above counts as max: the strengthen button is disabled and the max
            // label replaces its caption.
            if (mMain.mRunesItem.level >= 15)
            {
                mMain.mBtnEquipViewStrengthen.isEnabled = false;
                mMain.mLblEquipViewMax.gameObject.SetActive(true);
                mMain.mLblEquipViewBtnStrengthen.gameObject.SetActive(false);
            }
            else
            {
                mMain.mLblEquipViewMax.gameObject.SetActive(false);
                mMain.mLblEquipViewBtnStrengthen.gameObject.SetActive(true);
            }
        }

        public void UpdataRunesEquipInfo()
        {

        }

        public void UpdataRunesSuit()
        {
            // The three suit sprites are hidden before recounting.
            for (int i = 0; i < 3; i++)
            {
                mMain.mSprRunesSuit[i].gameObject.SetActive(false);
            }
            List<GeneralsRunesEquipSuit> equipSuitList = new List<GeneralsRunesEquipSuit>();
            // Groups the hero's runes by belong_suit. The first rune starts a group. Each later
            // rune goes through mMain.IsAddList: a non-null result is treated as the existing
            // group and incremented, while null starts a new group whose runesNumMax is its suit's
            // combination.
            for (int i = 0; i < mMain.mModel.mListHeroEquipRunes.Count; i++)
            {
                if (i == 0)
                {
                    GeneralsRunesEquipSuit equipSuit = new GeneralsRunesEquipSuit();
                    equipSuit.runesNum = 1;
                    equipSuit.runesSuitId = (XmlModel.Get("XmlRunesEquip", mMain.mModel.mListHeroEquipRunes[0].itemid) as XmlRunesEquip).belong_suit;
                    XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", equipSuit.runesSuitId) as XmlRunesSuit;
                    equipSuit.runesNumMax = xmlRunesSuit.combination;
                    equipSuitList.Add(equipSuit);
                }
                else
                {
                    GeneralsRunesEquipSuit equipSuit=mMain.IsAddList(equipSuitList, (XmlModel.Get("XmlRunesEquip", mMain.mModel.mListHeroEquipRunes[i].itemid) as XmlRunesEquip).belong_suit);
                    if (equipSuit != null)
                    {
                        equipSuit.runesNum++;
                    }
                    else
                    {
                        GeneralsRunesEquipSuit runesEquipSuit = new GeneralsRunesEquipSuit();
                        runesEquipSuit.runesNum = 1;
                        runesEquipSuit.runesSuitId = (XmlModel.Get("XmlRunesEquip", mMain.mModel.mListHeroEquipRunes[i].itemid) as XmlRunesEquip).belong_suit;
                        XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", runesEquipSuit.runesSuitId) as XmlRunesSuit;
                        runesEquipSuit.runesNumMax = xmlRunesSuit.combination;
                        equipSuitList.Add(runesEquipSuit);
                    }
                }
            }
            int j = 0;
            // A suit is shown only when its count reaches its combination; two runes of a suit
            // needing 2 show it, while one rune does not. The first shown sprite sits half the
            // title's height below the title, and each further one sits half the previous sprite's
            // height below that sprite.
            for (int i = 0; i < equipSuitList.Count; i++)
            {
                XmlRunesSuit xmlRunesSuit = XmlModel.Get("XmlRunesSuit", equipSuitList[i].runesSuitId) as XmlRunesSuit;
                if (equipSuitList[i].runesNum >= xmlRunesSuit.combination)
                {
                    mMain.mSprRunesSuit[j].spriteName = equipSuitList[i].runesSuitId.ToString();
                    mMain.mSprRunesSuit[j].gameObject.SetActive(true);
                    if (j == 0)
                    {
                        mMain.mSprRunesSuit[j].transform.localPosition = new Vector3(mMain.mLblTitle.transform.localPosition.x, mMain.mLblTitle.transform.localPosition.y - mMain.mLblTitle.localSize.y / 2); 
                    }
                    else
                    {
                        mMain.mSprRunesSuit[j].transform.localPosition = new Vector3(mMain.mSprRunesSuit[j - 1].transform.localPosition.x, mMain.mSprRunesSuit[j - 1].transform.localPosition.y - mMain.mSprRunesSuit[j - 1].localSize.y / 2); 
                    }
                    mMain.mSprRunesSuit[j].color = RunesColor(6);
                    j++;
                }
            }
        }

        public void EquipSuccess()
        {

        }

        public void SaleEquipSuccess()
        {

        }

        public void UpdataListRunes()
        {
            
        }

        public void UpdataItem(System.Object obj)
        {
            // obj must be a List<StoneFuInfoVOListValue>. It is bubble-sorted in place with the
            // highest level first (equal levels are swapped as well) and then appended to
            // mListCollection.
            List<StoneFuInfoVOListValue> list = obj as List<StoneFuInfoVOListValue>;
            for (int i = 0; i < list.Count - 1; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    if (list[j].level <= list[j + 1].level)
                    {
                        StoneFuInfoVOListValue temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                    }
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                mMain.mListCollection.Add(list[i]);
            }
            // The list object is hidden while its data provider and arrows are updated, then shown
            // again.
            mMain.mUIListContent.gameObject.SetActive(false);
            mMain.mUIListContent.DataProvider = mMain.mListCollection;
            mMain.ListArrow();
            mMain.mUIListContent.gameObject.SetActive(true); 
            
            // On first open only, the list is animated and mMain.IsChange is scheduled after 0.2 s
            // per visible item, counting at most columnLimit items; columnLimit 4 with 10 items
            // gives 0.8 s.
            if (!mMain.mIsOpenTab)
            {
                mMain.mIsOpenTab = true;
                mMain.mUIListContent.InvalidAnimateNow();
                mMain.mIsChangeTab = false;
                int sum = mMain.mUIListContent.columnLimit > mMain.mListCollection.Count ? mMain.mListCollection.Count : mMain.mUIListContent.columnLimit;
                UpdateManager.GetInstance().AddTimerHandler(mMain.IsChange, sum * 0.2f + 0);
            }
            
        }

        public void Effect()
        {           

        }

        /// <summary>
        /// Maps quality ids 1 to 6 to fixed RGB colours, scaled from 0–255 to Unity's 0–1 range;
        /// any other id gets the quality 1 colour.
        /// </summary>
        Color RunesColor(int quality_id)
        {
            Color color = new Color(240 / 255f, 234 / 255f, 234 / 255f);
            switch (quality_id)
            {
                case 1:
                    color = new Color(240 / 255f, 234 / 255f, 234 / 255f);
                    break;
                case 2:
                    color = new Color(6 / 255f, 105 / 255f, 3 / 255f);
                    break;
                case 3:
                    color = new Color(9 / 255f, 73 / 255f, 170 / 255f);
                    break;
                case 4:
                    color = new Color(91 / 255f, 5 / 255f, 112 / 255f);
                    break;
                case 5:
                    color = new Color(187 / 255f, 77 / 255f, 4 / 255f);
                    break;
                case 6:
                    color = new Color(109 / 255f, 2 / 255f, 2 / 255f);
                    break;
            }
            return color;
        }
    }
}
