/*
 * Fills one side of a scouting mail panel: a header with the player's name, alliance emblem,
 * level, power and avatar, and a scrolling list of garrison rows. Start finds the child widgets by
 * path, loads the text-row prefab and then calls CommitData once, so Data and battleSide must be
 * set before Start runs; changing them later redraws nothing. CommitData picks the first entry of
 * the chosen side and builds a list of row values. SetTextListData then creates one row renderer
 * per value under the grid and sizes the grid's collider to match. When a defending side has a
 * null first entry, the header comes from config tables chosen by mData.type, and no rows are
 * built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMailInvestigationDetailItemRenderer : Controller
{
    public TypeEventHandler eventHandler;
    //背景
	private UISprite mSprBackground;

    private UISprite mSprHead;
    private GameObject mGoIcon;
    private GameObject mGoDetail;
    //联盟Icon
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
    //进攻方/防御方
	private UILabel mLblTitle;
	private UILabel mLblLevel;
	private UILabel mLblName;
    private UILabel mLblFamilyName;
    private UILabel mLblPower;
    //详细信息栏
    private UILabel mLblDetailTitle;
    private UIGrid mGridText;
    private GameObject mPrefer;
    //字数不够打勾问题
    private BoxCollider mBoxColliderGrid;

    /// <summary>
    /// Set through the Data property; read only by CommitData, which runs once from Start.
    /// </summary>
    private MapEmailValue mData;
    /// <summary>
    /// Chooses which array of mData is read: akinfo for Attack, dkinfo for Defense.
    /// </summary>
    public BattleSide battleSide;
    private PersonMailInfoValue mPersonMailInfoValue;
    /// <summary>
    /// Row values in display order. SetTextListData turns each one into a row renderer.
    /// </summary>
    private List<MailBigMapDetailTextItemValue> mListText;

    protected override void Start()
    {
        mGoIcon = UnityHelper.GetObject(transform, "Family/Icon");

        mSprHead = UnityHelper.GetSprite(transform, "HeadItem/Icon");
        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLblLevel = UnityHelper.GetLabel(transform, "HeadItem/Level");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblFamilyName = UnityHelper.GetLabel(transform, "Family/Name");
        mLblPower = UnityHelper.GetLabel(transform, "Power");

        mSprIcon1 = UnityHelper.GetSprite(mGoIcon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(mGoIcon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(mGoIcon, "Icon3");

        mGoDetail = UnityHelper.GetObject(transform, "Detail");
        mLblDetailTitle = UnityHelper.GetLabel(mGoDetail, "Title/Label");
        // The grid and its collider sit on the same object, so the collider can be sized to the
        // rows the grid holds.
        mGridText = UnityHelper.Get<UIGrid>(mGoDetail, "ScrollView/Grid");
        mBoxColliderGrid = UnityHelper.Get<BoxCollider>(mGoDetail, "ScrollView/Grid");

        mPrefer = AssetManager.LoadAtModule("MailBigMapDetailTextItemRenderer", "Mail");
        mPersonMailInfoValue = new PersonMailInfoValue();
        // A fresh list on each Start, so the rows come only from the single CommitData call that
        // follows.
        mListText = new List<MailBigMapDetailTextItemValue>();

        CommitData();
        base.Start();
    }

    /// <summary>
    /// Scouting version. It shows only the first player on the side and lists garrison troops
    /// rather than losses.
    /// </summary>
    private void CommitData()
    {
        if (mData != null)
        {
            // 标题
            mLblDetailTitle.text = XmlModel.GetLanguage("mali_binglishuju");

            if (battleSide == BattleSide.Attack)
            {
                // Indexing [0] throws if the side's array is empty.
                mPersonMailInfoValue = mData.akinfo[0];
                mLblTitle.text = XmlModel.GetLanguage("mali_jingongfang");
                // The "our side" suffix is added only when the first entry's nickname equals the
                // current user's nickname.
                if (mPersonMailInfoValue != null && mPersonMailInfoValue.userinfo.nickname == GlobalModel.GetUser().nickname)
                {
                    mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                }
            }
            else if (battleSide == BattleSide.Defense)
            {
                // dkinfo must be non-null and hold at least one entry here, or indexing throws
                // before any null check.
                mPersonMailInfoValue = mData.dkinfo[0];
                mLblTitle.text = XmlModel.GetLanguage("mali_fangyufang");
                if (mPersonMailInfoValue != null && mPersonMailInfoValue.userinfo.nickname == GlobalModel.GetUser().nickname)
                {
                    mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                }
            }

            if (mPersonMailInfoValue != null)
            {
                // The nickname is shown as it is; this panel has no hero-challenge case that
                // replaces it.
                mLblName.text = mPersonMailInfoValue.userinfo.nickname;
                // An empty or null huid hides the alliance emblem, and the family label then shows
                // the no-alliance text.
                mGoIcon.SetActive(mPersonMailInfoValue.userinfo.huid != null && mPersonMailInfoValue.userinfo.huid != string.Empty);

                if (mGoIcon.activeSelf)
                {
                    // The three parts map to the three icon layers in order; a huid with fewer
                    // than three parts throws.
                    string[] strs = mPersonMailInfoValue.userinfo.huid.Split(new char[] { ',' });
                    mSprIcon1.spriteName = "1_" + strs[0];
                    mSprIcon2.spriteName = "2_" + strs[1];
                    mSprIcon3.spriteName = "3_" + strs[2];
                    mLblFamilyName.text = mPersonMailInfoValue.userinfo.family_name;
                }
                else
                {
                    mLblFamilyName.text = XmlModel.GetLanguage("mali_wulianmeng");
                }
                // Unlike the battle panel, a level of zero or below still shows the formatted
                // level here.
                mLblLevel.text = string.Format(XmlModel.GetLanguage("com_lv"), mPersonMailInfoValue.userinfo.level);
                mLblPower.text = mPersonMailInfoValue.userinfo.battle_num.ToString();
                // For example, an avatarID of 12 gives the sprite "h12".
                mSprHead.spriteName ="h"+ mPersonMailInfoValue.userinfo.avatarID;

                // With a soldier array the list is one header row, one total row and then one row
                // per unit type that has troops.
                if (mPersonMailInfoValue.soldier != null)
                {
                    //哪方部队
                    MailBigMapDetailTextItemValue value = new MailBigMapDetailTextItemValue();
                    value.title = XmlModel.GetLanguage("mali_zhufangbingli");
                    value.isTitle = true;
                    mListText.Add(value);

                    //总兵力
                    MailBigMapDetailTextItemValue value1 = new MailBigMapDetailTextItemValue();
                    value1.title = XmlModel.GetLanguage("mail_zongbingli");
                    int num = 0;
                    // Only counts above zero go into the total. For example, counts of 100, 0 and
                    // 50 give 150.
                    for (int i = 0; i < mPersonMailInfoValue.soldier.Length; i++)
                    {
                        if (mPersonMailInfoValue.soldier[i].num > 0)
                        {
                            num += mPersonMailInfoValue.soldier[i].num;
                        }
                    }
                    // The total counts only positive entries, the same ones listed as rows below,
                    // so it matches the sum of the listed rows.
                    value1.value = num.ToString();
                    value1.isTitle = false;
                    mListText.Add(value1);

                    //部队信息
                    for (int i = 0; i < mPersonMailInfoValue.soldier.Length; i++)
                    {
                        if (mPersonMailInfoValue.soldier[i].num > 0)
                        {
                            MailBigMapDetailTextItemValue value2 = new MailBigMapDetailTextItemValue();
                            value2.title = string.Format(XmlModel.GetLanguage("com_lv"), mPersonMailInfoValue.soldier[i].level) + XmlModel.GetLanguage("city_queue_soldier_type_" + mPersonMailInfoValue.soldier[i].armytype) + "：";

                            value2.value = mPersonMailInfoValue.soldier[i].num.ToString();
                            value2.isTitle = false;
                            mListText.Add(value2);
                        }
                    }
                    // A count of one means only the header was added, so no unit had troops. The
                    // header is retitled to "no garrison".
                    if (mListText.Count == 1)
                    {
                        mListText[0].title = XmlModel.GetLanguage("mail_wuzhufang");
                    }
                }
                else
                {
                    //无主方数据
                    MailBigMapDetailTextItemValue value = new MailBigMapDetailTextItemValue();
                    value.title = XmlModel.GetLanguage("mail_wuzhufang");
                    value.isTitle = false;
                    mListText.Add(value);
                }
                // Rows are built only when the side has an entry; the else branch below leaves the
                // grid and its collider untouched.
                SetTextListData();
            }
            else
            {
                // An Attack side with a null first entry keeps only its title, since only Defense
                // has a config fallback.
                if (battleSide == BattleSide.Defense)
                {
                    // Type "1" is a resource point: its name comes from the resource table, and
                    // its power and head come from the army row found by soldier_id.
                    if (mData.type == "1")
                    {
                        XmlResources value = XmlModel.Get<XmlResources>(mData.id);
                        mLblFamilyName.text = string.Empty;
                        mGoIcon.SetActive(false);
                        mLblName.text = value.soldier;
                        XmlBigMapArmy value1 = XmlModel.Get<XmlBigMapArmy>(value.soldier_id);
                        mLblPower.text = value1.power_num.ToString();
                        mSprHead.spriteName = value1.headphoto;
                    }
                    else if (mData.type == "2")
                    {
                        XmlResourcesMonster value = XmlModel.Get<XmlResourcesMonster>(mData.id);
                        mLblFamilyName.text = string.Empty;
                        mGoIcon.SetActive(false);
                        mLblName.text = value.enemy_name;
                        // Type "2" takes headphoto from the monster table as a sprite name in the
                        // head sprite's current atlas; it does not load an animation atlas.
                        mSprHead.spriteName = value.headphoto;
                        mLblPower.text = value.power_num.ToString();
                    }
                    else if (mData.type == "3")
                    {
                        XmlResourcesMonsterSpecial value = XmlModel.Get<XmlResourcesMonsterSpecial>(mData.id);
                        mLblFamilyName.text = string.Empty;
                        mGoIcon.SetActive(false);
                        mLblName.text = value.enemy_name;
                        mSprHead.spriteName = value.monster_photo;
                        // Type "3" shows the unknown-power text in place of a number.
                        mLblPower.text = XmlModel.GetLanguage("mail_weizhi");
                    }
                }
            }
        }
    }

    private void SetTextListData()
    {
        for (int i = 0; i < mListText.Count; i++)
        {
            MailBigMapDetailTextItemValue value = mListText[i];
            // Only the final row is flagged, so its renderer can draw it differently.
            value.isLast = i != mListText.Count - 1 ? false : true;
            GameObject obj = (GameObject)GameObject.Instantiate(mPrefer);
            // Each row is parented under the grid, so the grid lays it out.
            obj.transform.parent = mGridText.transform;
            // The scale is set back to one after reparenting so rows keep the grid's scale.
            obj.transform.localScale = Vector3.one;
            UIMailBigMapDetailTextItemRenderer component = obj.GetComponent<UIMailBigMapDetailTextItemRenderer>();
            component.Data = value;
        }
        // Asks the grid to lay out the newly added rows on its next update.
        mGridText.repositionNow = true;
        // Each row is treated as 30 units tall. Five rows give a collider 150 tall with its centre
        // at -75, so it extends down from the grid origin.
        mBoxColliderGrid.size = new Vector3(270, 30 * mListText.Count, 1);
        // 30 times the row count is always even, so the integer halving loses nothing; six rows
        // give a centre of -90. The width stays fixed at 270 whatever the rows hold.
        mBoxColliderGrid.center = new Vector3(0, -(30 * mListText.Count) / 2, 0);
    }

    /// <summary>
    /// Shows or hides the whole detail section, grid included, without rebuilding rows.
    /// </summary>
    public void ShowDetail(bool status)
    {
        mGoDetail.SetActive(status);
    }

    /// <summary>
    /// The setter only stores the value; it must be called before Start for the panel to show it.
    /// </summary>
    public MapEmailValue Data
    {
        get { return mData; }
        set { mData = value; }
    }
}
