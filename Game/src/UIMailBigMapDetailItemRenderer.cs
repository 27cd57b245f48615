/*
 * 大地图部队信息界面图 （战役报告界面）
 * */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 邮件Item，战斗数据Item
/// </summary>
public class UIMailBigMapDetailItemRenderer : Controller
{
    /// <summary>
    /// Invoked once at the end of SetTextListData with an event name built from "ResetBackground"
    /// plus the side (for example "ResetBackgroundAttack") and the number of rows made; when it is
    /// null, no listener learns the row count.
    /// </summary>
    public TypeEventHandler eventHandler;
    // 背景
    private UISprite mSprBackground;
    private UISprite mSprHead;
    /// <summary>
    /// Parent of the three alliance icon sprites; CommitData shows it only when the player's huid
    /// string is non-empty, and SetOtherBattleData hides it for non-player defenders.
    /// </summary>
    private GameObject mGoIcon;
    private GameObject mGoDetail;
    // 联盟Icon
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
    // 进攻方/防御方
    private UILabel mLblTitle;
    private UILabel mLblLevel;
    private UILabel mLblName;
    private UILabel mLblFamilyName;
    private UILabel mLblPower;
    // 详细信息栏
    private UILabel mLblDetailTitle;
    private UIGrid mGridText;
    private GameObject mPrefer;

    /// <summary>
    /// Read only by CommitData, which runs once from Start, so Data, IsKingBattle, IsHeroChallenge
    /// and battleSide must all be set before Start; setting them later does not redraw anything.
    /// </summary>
    private MapEmailValue mData;
    /// <summary>
    /// Chooses which list of the mail is drawn: Attack reads akinfo and Defense reads dkinfo.
    /// </summary>
    public BattleSide battleSide;
    /// <summary>
    /// Entry whose name, level, power, head and alliance are shown; it is the first entry of the
    /// chosen side, or null when the defense list is missing.
    /// </summary>
    private PersonMailInfoValue mPersonMailInfoValue;
    /// <summary>
    /// Rows in display order: total, hurt and dead counts, then an optional loss title row followed
    /// by one row per soldier kind; SetTextListData turns each into a grid item.
    /// </summary>
    private List<MailBigMapDetailTextItemValue> mListText;

    /// <summary>
    /// When true, the totals and soldier rows add up every entry of the chosen side, not just the
    /// first, and the power label is hidden.
    /// </summary>
    private bool mIsKingBattle;
    /// <summary>
    /// When true, the name and head are taken from the hero table instead of the player info.
    /// </summary>
    private bool mIsHeroChallenge;

	/// <summary>
	/// Resolves child widgets by hierarchy path, loads the text row prefab once, then calls
	/// CommitData before base.Start so all widgets exist before they are filled.
	/// </summary>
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
        mGridText = UnityHelper.Get<UIGrid>(mGoDetail, "Grid");

        // Template that SetTextListData clones for every row.
        mPrefer = AssetManager.LoadAtModule("MailBigMapDetailTextItemRenderer", "Mail");
        mPersonMailInfoValue = new PersonMailInfoValue();
        mListText = new List<MailBigMapDetailTextItemValue>();
        CommitData();
        base.Start();
	}

    private void CommitData()
    {
        // With no data the widgets keep their prefab state and no rows are made.
        if (mData != null)
        {
            // 标题
            mLblDetailTitle.text = XmlModel.GetLanguage("mail_zhandoushuju");

            // Turned back on here because SetOtherBattleData hides it for resource and monster
            // defenders.
            mLblLevel.gameObject.SetActive(true);

            if (battleSide == BattleSide.Attack)
            {
                // Indexes akinfo[0] with no null or length check, so the attack list must hold at
                // least one entry.
                mPersonMailInfoValue = mData.akinfo[0];
                mLblTitle.text = XmlModel.GetLanguage("mali_jingongfang");
                // In a king battle the "my side" suffix is added if any entry in the side carries
                // the current user's nickname; the loop stops at the first match, so the suffix is
                // added at most once.
                if (mIsKingBattle)
                {
                    if (mPersonMailInfoValue != null)
                    {
                        foreach (var v in mData.akinfo)
                        {
                            if (v.userinfo.nickname == GlobalModel.GetUser().nickname)
                            {
                                mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Outside king battles only the first entry's nickname is compared with the
                    // current user.
                    if (mPersonMailInfoValue != null && mPersonMailInfoValue.userinfo.nickname == GlobalModel.GetUser().nickname)
                    {
                        mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                    }
                }
            }
            else if (battleSide == BattleSide.Defense)
            {
                // A null dkinfo leaves no player entry, and control then goes to
                // SetOtherBattleData to show a resource guard or monster.
                mPersonMailInfoValue = mData.dkinfo != null ? mData.dkinfo[0] : null;
                mLblTitle.text = XmlModel.GetLanguage("mali_fangyufang");
                if (mIsKingBattle)
                {
                    if (mPersonMailInfoValue != null)
                    {
                        foreach (var v in mData.dkinfo)
                        {
                            if (v.userinfo.nickname == GlobalModel.GetUser().nickname)
                            {
                                mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (mPersonMailInfoValue != null && mPersonMailInfoValue.userinfo.nickname == GlobalModel.GetUser().nickname)
                    {
                        mLblTitle.text += XmlModel.GetLanguage("mail_wofang");
                    }
                }
            }

            if (mPersonMailInfoValue != null)
            {
                //不是英雄来袭
                if (!mIsHeroChallenge)
                {
                    // Skipped for hero challenges because the name is replaced from the hero table
                    // further down.
                    mLblName.text = mPersonMailInfoValue.userinfo.nickname;
                }

                // huid is read as three comma-separated parts; for example "5,2,7" gives the
                // sprites "1_5", "2_2" and "3_7". A huid with fewer than three parts makes the
                // index on strs fail.
                mGoIcon.SetActive(mPersonMailInfoValue.userinfo.huid!=null && mPersonMailInfoValue.userinfo.huid != string.Empty);

                if (mGoIcon.activeSelf)
                {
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

                // A level of zero or less shows an empty label; otherwise the level is formatted
                // with the "com_lv" text.
                mLblLevel.text = mPersonMailInfoValue.userinfo.level <= 0 ? string.Empty : string.Format(XmlModel.GetLanguage("com_lv"), mPersonMailInfoValue.userinfo.level);
                mLblPower.text = mPersonMailInfoValue.userinfo.battle_num.ToString();

                // The head sprite name is "h" followed by the avatar id, so avatarID 3 becomes
                // "h3".
                mSprHead.spriteName = "h" + mPersonMailInfoValue.userinfo.avatarID.ToString();

                MailBigMapDetailTextItemValue totalRow = new MailBigMapDetailTextItemValue();
                totalRow.title = XmlModel.GetLanguage("mail_quanbuhibing");
                totalRow.isTitle = false;

                // King battle total adds maxnum over every entry of the side; for example entries
                // with 100 and 250 give "350". Any side other than Attack or Defense leaves the
                // sum at 0.
                if (mIsKingBattle)
                {
                    int num = 0;
                    if (battleSide == BattleSide.Attack)
                    {
                        foreach (var v in mData.akinfo)
                        {
                            num += v.maxnum;
                        }                        
                    }
                    else if (battleSide == BattleSide.Defense)
                    {
                        foreach (var v in mData.dkinfo)
                        {
                            num += v.maxnum;
                        }                        
                    }
                    totalRow.value = num.ToString();
                }
                else
                {
                    totalRow.value = mPersonMailInfoValue.maxnum.ToString();
                }
                mListText.Add(totalRow);

                MailBigMapDetailTextItemValue hurtRow = new MailBigMapDetailTextItemValue();
                hurtRow.title = XmlModel.GetLanguage("mail_shoushangshibing");
                hurtRow.isTitle = false;
                // Type 1 marks the hurt row and type 2 marks the dead row; the total row leaves
                // type unset.
                hurtRow.type = 1;
                if (mIsKingBattle)
                {
                    int num = 0;
                    if (battleSide == BattleSide.Attack)
                    {
                        foreach (var v in mData.akinfo)
                        {
                            num += v.hurtnum;
                        }
                    }
                    else if (battleSide == BattleSide.Defense)
                    {
                        foreach (var v in mData.dkinfo)
                        {
                            num += v.hurtnum;
                        }
                    }
                    hurtRow.value = num.ToString();
                }
                else
                {
                    hurtRow.value = mPersonMailInfoValue.hurtnum.ToString();
                }
                mListText.Add(hurtRow);

                MailBigMapDetailTextItemValue deadRow = new MailBigMapDetailTextItemValue();
                deadRow.title = XmlModel.GetLanguage("mail_siwangshibing");
                deadRow.isTitle = false;
                deadRow.type = 2;
                if (mIsKingBattle)
                {
                    int num = 0;
                    if (battleSide == BattleSide.Attack)
                    {
                        foreach (var v in mData.akinfo)
                        {
                            num += v.deadnum;
                        }
                    }
                    else if (battleSide == BattleSide.Defense)
                    {
                        foreach (var v in mData.dkinfo)
                        {
                            num += v.deadnum;
                        }
                    }
                    deadRow.value = num.ToString();
                }
                else
                {
                    deadRow.value = mPersonMailInfoValue.deadnum.ToString();
                }
                mListText.Add(deadRow);

                MailBigMapDetailTextItemValue titleRow;
                int index;
                int j;
                
                //王战
                if (mIsKingBattle)
                {
                    titleRow = new MailBigMapDetailTextItemValue();
                    titleRow.title = XmlModel.GetLanguage("mail_sunshishibingxiangqing");
                    titleRow.isTitle = true;
                    mListText.Add(titleRow);

                    // Keys have the form "armytype_level" and the values are running counts; the
                    // dictionary only records which soldier kinds already have a row so that
                    // duplicates are merged.
                    Dictionary<string, int> dictionary = new Dictionary<string, int>();

                    PersonMailInfoValue[] sideInfos = null;
                    if (battleSide == BattleSide.Attack)
                    {
                        sideInfos = mData.akinfo;
                    }else {
                        sideInfos = mData.dkinfo;
                    }                    

                    // Any side other than Attack falls back to dkinfo here.
                    foreach(PersonMailInfoValue personInfo in sideInfos){
                        for (j = 0; personInfo.soldier != null && j < personInfo.soldier.Length; j++)
                        {
                            // Soldier kinds with a count of zero get no row.
                            if (personInfo.soldier[j].num > 0)
                            {
                                // Example: entry A has 30 soldiers of type 1 at level 2 and entry
                                // B has 20 of the same kind. A creates the row with "30" and the
                                // key "1_2"; B finds the key and goes to the else branch, which
                                // raises the row to "50".
                                if (dictionary.Count == 0 || !dictionary.ContainsKey(personInfo.soldier[j].armytype + "_" + personInfo.soldier[j].level))
                                {
                                    MailBigMapDetailTextItemValue soldierRow = new MailBigMapDetailTextItemValue();
                                    soldierRow.title = string.Format(XmlModel.GetLanguage("com_lv"), personInfo.soldier[j].level) + XmlModel.GetLanguage("city_queue_soldier_type_" + personInfo.soldier[j].armytype) + "：";
                                    soldierRow.value = personInfo.soldier[j].num.ToString();
                                    soldierRow.isTitle = false;
                                    mListText.Add(soldierRow);
                                    dictionary.Add(personInfo.soldier[j].armytype + "_" + personInfo.soldier[j].level, personInfo.soldier[j].num);
                                }
                                else
                                {
                                    // The dictionary holds counts, not row objects, so the
                                    // existing row is found by rebuilding its display title and
                                    // comparing it; the first row with that title is updated.
                                    foreach (MailBigMapDetailTextItemValue mBigMapDetailTextItemValue in mListText)
                                    {
                                        if (mBigMapDetailTextItemValue.title == string.Format(XmlModel.GetLanguage("com_lv"), personInfo.soldier[j].level) + XmlModel.GetLanguage("city_queue_soldier_type_" + personInfo.soldier[j].armytype) + "：")
                                        {
                                            mBigMapDetailTextItemValue.value = (int.Parse(mBigMapDetailTextItemValue.value) + personInfo.soldier[j].num).ToString();
                                            break;
                                        }
                                    }
                                    dictionary[personInfo.soldier[j].armytype + "_" + personInfo.soldier[j].level] = dictionary[personInfo.soldier[j].armytype + "_" + personInfo.soldier[j].level] + personInfo.soldier[j].num;
                                }
                            }
                        }
                    }                    
                }else{
                    // Outside king battles, the loss title row appears only when the entry has a
                    // soldier array, and each soldier with a positive count gets its own row
                    // without merging.
                    if (mPersonMailInfoValue.soldier != null)
                    {
                        titleRow = new MailBigMapDetailTextItemValue();
                        titleRow.title = XmlModel.GetLanguage("mail_sunshishibingxiangqing");
                        titleRow.isTitle = true;
                        mListText.Add(titleRow);
                        for (index = 0; index < mPersonMailInfoValue.soldier.Length; index++)
                        {
                            if (mPersonMailInfoValue.soldier[index].num > 0)
                            {
                                MailBigMapDetailTextItemValue soldierRow = new MailBigMapDetailTextItemValue();
                                soldierRow.title = string.Format(XmlModel.GetLanguage("com_lv"), mPersonMailInfoValue.soldier[index].level) + XmlModel.GetLanguage("city_queue_soldier_type_" + mPersonMailInfoValue.soldier[index].armytype) + "：";
                                soldierRow.value = mPersonMailInfoValue.soldier[index].num.ToString();
                                soldierRow.isTitle = false;
                                mListText.Add(soldierRow);
                            }
                        }
                    }
                }

                // Every row must be in mListText before this call, because row instantiation and
                // the isLast flag depend on the final count.
                SetTextListData();

                // An entry without a nickname is treated as a non-player, so the defense-side
                // resource or monster display is applied over the player fields filled above.
                if (mPersonMailInfoValue.userinfo.nickname == null)
                {
                    SetOtherBattleData();
                }
                //英雄来袭
                if (mIsHeroChallenge)
                {
                    // The hero is looked up by the first defender's userid even when this renderer
                    // shows the attack side; dkinfo must therefore be present in hero challenges.
                    XmlHero XmlHeroInfo = XmlModel.Get<XmlHero>(mData.dkinfo[0].userinfo.userid);
                    mSprHead.spriteName = XmlHeroInfo.head_photo_id;
                    mLblName.text = XmlHeroInfo.name;
                }
            }
            else
            {
                SetOtherBattleData();
            }

            // Runs for both the player and non-player paths, so power stays hidden in king battles
            // even after SetOtherBattleData has written it.
            mLblPower.gameObject.SetActive(!mIsKingBattle);
        }
    }

    /// <summary>
    /// Acts only for the defense side. mData.type "1" shows a resource guard from the army table,
    /// "2" shows a monster with an animation atlas, and "3" shows a special monster whose power
    /// reads as unknown. Any other type leaves the widgets as they are.
    /// </summary>
    private void SetOtherBattleData()
    {
        if (battleSide == BattleSide.Defense)
        {
            if (mData.type == "1")
            {
                XmlResources resources = XmlModel.Get<XmlResources>(mData.id);
                mLblFamilyName.text = string.Empty;
                mGoIcon.SetActive(false);
                mLblName.text = resources.soldier;
                XmlBigMapArmy army = XmlModel.Get<XmlBigMapArmy>(resources.soldier_id);
                mLblPower.text = army.power_num.ToString();
                mSprHead.spriteName = army.headphoto;
                mLblLevel.gameObject.SetActive(false);
            }
            else if (mData.type == "2")
            {
                XmlResourcesMonster monster = XmlModel.Get<XmlResourcesMonster>(mData.id);
                mLblFamilyName.text = string.Empty;
                mGoIcon.SetActive(false);
                mLblName.text = monster.enemy_name;

                // The head sprite switches to the monster's animation atlas and shows its first
                // standing frame. MakePixelPerfect resizes the sprite to that frame, and the
                // position is reset to zero.
                string iconPath = AssetURI.GetAnimationPath("BigMap", monster.monster_photo);
                UIAtlas atlas = AssetManager.Load<UIAtlas>(iconPath);

                mSprHead.GetComponent<UISprite>().atlas = atlas;
                mSprHead.spriteName = "fore_stand_0000";
                mSprHead.MakePixelPerfect();
                mSprHead.transform.localPosition = Vector3.zero;

                mLblPower.text = monster.power_num.ToString();
                mLblLevel.gameObject.SetActive(false);
            }else if(mData.type=="3"){
                XmlResourcesMonsterSpecial monster = XmlModel.Get<XmlResourcesMonsterSpecial>(mData.id);
                mLblFamilyName.text = string.Empty;
                mGoIcon.SetActive(false);
                mLblName.text = monster.enemy_name;
                mSprHead.spriteName = monster.monster_photo;
                mLblPower.text = XmlModel.GetLanguage("mail_weizhi");
                mLblLevel.gameObject.SetActive(false);
            }
        }
    }

    private void SetTextListData()
    {
        for (int i = 0; i < mListText.Count; i++)
        {
            MailBigMapDetailTextItemValue row = mListText[i];
            // Only the final row is flagged; with 5 rows, the row at index 4 gets isLast true.
            row.isLast = i != mListText.Count - 1 ? false : true;
            GameObject go = (GameObject)GameObject.Instantiate(mPrefer);
            go.transform.parent = mGridText.transform;
            // The scale is reset to one after reparenting so that the row matches the grid's
            // scale.
            go.transform.localScale = Vector3.one;
            UIMailBigMapDetailTextItemRenderer component = go.GetComponent<UIMailBigMapDetailTextItemRenderer>();
            component.Data = row;
        }

        // Asks the UIGrid to lay out the newly added rows.
        mGridText.repositionNow = true;
        //计算背景的高度
        if (eventHandler != null)
        {
            eventHandler("ResetBackground" + battleSide, mListText.Count);
        }
    }

    /// <summary>
    /// Uses mGoDetail, which is assigned in Start, so calling this before Start has run has no
    /// object to toggle.
    /// </summary>
    public void ShowDetail(bool status)
    {
        mGoDetail.SetActive(status);
    }

    public MapEmailValue Data
    {
        get { return mData; }
        // Only stores the value; the display is built from it once, in Start.
        set { mData = value; }
    }
    public bool IsKingBattle
    {
        get { return mIsKingBattle; }
        set { mIsKingBattle = value; }
    }

    public bool IsHeroChallenge
    {
        get { return mIsHeroChallenge; }
        set { mIsHeroChallenge = value; }
    }
}
