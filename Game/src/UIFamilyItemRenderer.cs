/*
 * Shows one entry of a family list from AllPerFamilyData, either as a normal row or, when isMore
 * is set, as a row that asks for more entries. Start finds the child widgets, fills in default
 * texts, and wires up the row click and the join button. A row click raises getFamilyMore for the
 * more row and changeFamilySelected otherwise, while the join button raises JoinFamily with the
 * family id. CommitData toggles the Normal and More children and fills in the name, member count,
 * three icons, chest level, join button state and main language.
 */
using UnityEngine;

public class UIFamilyItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UILabel mLblMemberNum;
    private UISprite back;
    private UISprite icon1;
    private UISprite icon2;
    private UISprite icon3;
    private GameObject normal;
    private GameObject more;

    private UIButton mBtnJoin;
    private UILabel mLblJoin;
    private UILabel mLblMore;

    private UILabel mLblLanguage;
    private UILabel mLblChestLevel;
    private UILabel mLblStatus;

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(transform, "Normal/Name");
        mLblMemberNum = UnityHelper.GetLabel(transform, "Normal/Member");
        // Placeholder count shown until CommitData writes the real one.
        mLblMemberNum.text = string.Format(XmlModel.GetLanguage("family_chengyuanshu"), "0/0");
        back = UnityHelper.GetSprite(transform, "Normal/BackGround");
        icon1 = UnityHelper.GetSprite(transform, "Normal/Icon/icon1");
        icon2 = UnityHelper.GetSprite(transform, "Normal/Icon/icon2");
        icon3 = UnityHelper.GetSprite(transform, "Normal/Icon/icon3");
        mBtnJoin = UnityHelper.GetButton(transform,"Normal/Join");
        mLblJoin = UnityHelper.GetLabel(mBtnJoin.transform,"Label");
        mLblJoin.text = XmlModel.GetLanguage("family_shengqing");
        normal = UnityHelper.GetObject(transform, "Normal");
        more = UnityHelper.GetObject(transform, "More");
        mLblMore = UnityHelper.GetLabel(transform,"More/Label");
        mLblMore.text = XmlModel.GetLanguage("family_more");
        mLblLanguage = UnityHelper.GetLabel(transform,"Normal/Language");
        mLblLanguage.text = string.Empty;
        mLblChestLevel = UnityHelper.GetLabel(transform,"Normal/ChestLevel");
        mLblStatus = UnityHelper.GetLabel(transform,"Normal/Status");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        EventDelegate.Add(mBtnJoin.onClick, new EventDelegate.Callback(OnClickJoin));
        base.Start();
    }

    void OnClickJoin()
    {
        if (eventHandler != null)
        {
            eventHandler("JoinFamily", (mData as AllPerFamilyData).familyValue.Id);
        }
    }

    private void OnClickItem(GameObject go)
    {
        AllPerFamilyData data = mData as AllPerFamilyData;
        if (data.isMore)
        {
            eventHandler("getFamilyMore", data);
        }
        else
        {
            eventHandler("changeFamilySelected", data);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AllPerFamilyData allFamilyData = mData as AllPerFamilyData;
            if (allFamilyData.isMore)
            {
                more.SetActive(true);
                normal.SetActive(false);
                if (allFamilyData.index % 2 == 0)
                {
                    // Even-indexed more rows get an empty sprite name, and odd ones keep whatever
                    // sprite is already set.
                    more.GetComponent<UISprite>().spriteName = string.Empty;
                }
            }
            else
            {
                more.SetActive(false);
                normal.SetActive(true);
                if (allFamilyData.familyValue.pname == string.Empty)
                {
                    mLblName.text = allFamilyData.familyValue.Name;
                }
                else
                {
                    // A non-empty pname is shown in brackets before the name; for example, pname
                    // ABC and name Foo give "[ABC]Foo".
                    mLblName.text = "[" + allFamilyData.familyValue.pname + "]" + allFamilyData.familyValue.Name;
                }
                mLblMemberNum.text = string.Format(XmlModel.GetLanguage("family_chengyuanshu"),allFamilyData.familyValue.Cur_player.ToString() + "/" + allFamilyData.familyValue.Max_player.ToString());
                // Huid is comma-separated, and its first three values name the three icon sprites.
                // For example, "4,7,2" gives 1_4, 2_7 and 3_2.
                string[] huidStr = allFamilyData.familyValue.Huid.Split(',');
                icon1.spriteName = "1" + "_" + huidStr[0];
                icon2.spriteName = "2" + "_" + huidStr[1];
                icon3.spriteName = "3" + "_" + huidStr[2];
                if (allFamilyData.isSelected)
                {
                    back.spriteName = "panel38";
                }
                else
                {
                    back.spriteName = "panel37";
                }
                mLblChestLevel.text = string.Format(XmlModel.GetLanguage("family_baoxiangdengji"), allFamilyData.familyValue.gift_lv);

                // Is_check 1 gets the green button, and any other value gets the orange one.
                mBtnJoin.normalSprite = allFamilyData.familyValue.Is_check != 1 ? "btn_orange_45" : "btn_green_45";
                // The button is disabled when Is_check is 3 or when Have_apply is "1".
                mBtnJoin.isEnabled = allFamilyData.familyValue.Is_check != 3 && allFamilyData.familyValue.Have_apply != "1";

                // Label priority: Have_apply "1" comes first, then Is_check 1, then Is_check 2,
                // and any other value falls through to the last text.
                if(allFamilyData.familyValue.Have_apply=="1")
                {
                    mLblJoin.text = XmlModel.GetLanguage("family_shenqing");
                }
                else if (allFamilyData.familyValue.Is_check == 1)
                {
                    mLblJoin.text = XmlModel.GetLanguage("family_jiaru");
                }
                else if (allFamilyData.familyValue.Is_check == 2)
                {
                    mLblJoin.text = XmlModel.GetLanguage("family_shengqing");
                }
                else
                {
                    mLblJoin.text = XmlModel.GetLanguage("family_wufajiaru");
                }
                // A lang_type of 0 falls back to entry 1.
                XmlGuildSetLan xml = XmlModel.Get<XmlGuildSetLan>(allFamilyData.familyValue.lang_type != 0 ? allFamilyData.familyValue.lang_type : 1);
                mLblLanguage.text = XmlModel.GetLanguage("family_zhuyaoyuyan") + " : [00ff00]" + xml.lan;
            }
        }
    }
}
