/*
 * Renders one side, attack or defense, of a big-map battle report. Start caches widgets, loads the
 * hero-head and soldier-row prefabs and sets the four soldier column titles. CommitData reads
 * mData as PersonMailInfoValue to fill the player name, side title, hero heads, hero power and one
 * soldier row per entry. It then reports "AkInfoInit" or "DfInfoInit" through eventHandler.
 * battleSide and IsHeroChallenge are read in CommitData, so they take effect only if set before it
 * runs. Hero head clicks and the hero-add button open further popups from the same data.
 */
using UnityEngine;

public class UIMailBigMapBattleDetailItemRenderer : UIItemRenderer
{
    UILabel[] mLblSoldierTitles;
    GameObject mGoSoldierTitle;
    UIGrid mDetailGrid;
    /// <summary>
    /// Prefab for one soldier row; CommitData instantiates it once per soldier under mDetailGrid.
    /// </summary>
    GameObject mPerfer;
    /// <summary>
    /// The renderer's own background sprite, resized to fit the soldier rows.
    /// </summary>
    UISprite mSprBg;
    UILabel mLblPlayerName;
    UILabel mLblTilte;
    /// <summary>
    /// 英雄提示
    /// </summary>
    UILabel mHeroTips;
    /// <summary>
    /// 英雄列表
    /// </summary>
    UIListContent mHeroListContent;
    /// <summary>
    /// 英雄集合
    /// </summary>
    ListCollection mListHero;
    /// <summary>
    /// 英雄战斗力
    /// </summary>
    UILabel mLblPower;
    /// <summary>
    /// 英雄加成
    /// </summary>
    UIButton mBtnHeroAdd;
    /// <summary>
    /// When true, the shown name comes from XmlHero keyed by userinfo.userid instead of the
    /// nickname.
    /// </summary>
    bool mIsHeroChallenge;
    /// <summary>
    /// Chooses the side title, which power value is shown, and which event is reported after
    /// commit.
    /// </summary>
    public BattleSide battleSide;

    protected override void Start()
    {
        mGoSoldierTitle = UnityHelper.GetObject(transform, "SoldierInfo/Title");
        mLblSoldierTitles = mGoSoldierTitle.GetComponentsInChildren<UILabel>();
        mDetailGrid = UnityHelper.Get<UIGrid>(transform, "SoldierInfo/DetailGrid");
        mPerfer = AssetManager.LoadAtModule("MailBigMapBattleSoldierInfoItemRenderer", "Mail");
        mLblPlayerName = UnityHelper.GetLabel(transform, "PlayerName");
        mLblTilte = UnityHelper.GetLabel(transform, "Title/Label");
        mSprBg = gameObject.GetComponent<UISprite>();
        mHeroTips = UnityHelper.GetLabel(transform, "HeroTips");
        mLblPower = UnityHelper.GetLabel(transform, "Power");
        mHeroListContent = UnityHelper.Get<UIListContent>(transform, "HeroInfo/ListContent");
        mHeroListContent.ItemRenderer = AssetManager.LoadAtModule("MailGeneralHeadItemRenderer", "Mail");
        mHeroListContent.eventHandler = onHeroItem;
        mListHero = new ListCollection();
        // Needs at least four labels under SoldierInfo/Title, filled with keys
        // "mail_soldier_detail_1" to "_4".
        for (int i = 0; i < 4; i++)
        {
            mLblSoldierTitles[i].text = XmlModel.GetLanguage("mail_soldier_detail_" + (i + 1));
        }
        mBtnHeroAdd = UnityHelper.GetButton(transform, "HeroAdd");
        UnityHelper.GetLabel(mBtnHeroAdd, "Label").text = XmlModel.GetLanguage("mail_yingxiongjiacheng");
        EventDelegate.Add(mBtnHeroAdd.onClick, OnClickHeroAdd);
        base.Start();

    }

    void OnClickHeroAdd()
    {
        if (mData != null)
        {
            PersonMailInfoValue pData = mData as PersonMailInfoValue;
            // With no hero list a hint is shown; otherwise the heroes go to the hero-add popup.
            if (pData.herovo == null || pData.herovo.Length == 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("mail_meiyouyingxiongjiacheng"));
                return;
            }
            else
            {
                MailBigMapBattleHeroAddPopup.Show(pData.herovo);
                return;
            }
        }
    }

    void onHeroItem(string type, object data)
    {
        // Only head clicks react, and only when the side has userinfo, whose nickname and id go to
        // the hero popup.
        if (type == "clickHead")
        {
            GeneralsItemValue backData = data as GeneralsItemValue;
            if (mData != null)
            {
                if ((mData as PersonMailInfoValue).userinfo != null)
                {
                    CheckHeroPopup.Show(backData.hero.hero_id, backData.hero.level, (mData as PersonMailInfoValue).userinfo.nickname, (mData as PersonMailInfoValue).userinfo.userid);
                }
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            PersonMailInfoValue perferItemData = mData as PersonMailInfoValue;
            if (perferItemData.userinfo != null)
            {
                mLblPlayerName.text = perferItemData.userinfo.nickname;
            }
            // Hero challenges override the nickname with the XmlHero name, which needs userinfo to
            // be present.
            if (mIsHeroChallenge)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(perferItemData.userinfo.userid);
                mLblPlayerName.text = xmlHero.name;
            }
            if (battleSide == BattleSide.Attack)
            {
                mLblTilte.text = XmlModel.GetLanguage("mali_jingongfang");
            }
            else if (battleSide == BattleSide.Defense)
            {
                mLblTilte.text = XmlModel.GetLanguage("mali_fangyufang");
            }
            // Cleared each commit; an NPC side shows npcName and gets no hero heads.
            mListHero.Clear();
            if (!perferItemData.isNpc)
            {
                if (perferItemData.herovo != null && perferItemData.herovo.Length > 0)
                {
                    foreach (HeroOnFormListValue hero in perferItemData.herovo)
                    {
                        GeneralsItemValue tagHero = new GeneralsItemValue();
                        tagHero.hero = new HeroValue();
                        tagHero.hero.level = hero.hero_lv;
                        tagHero.hero.hero_id = hero.hero_id;
                        tagHero.hero.quality_id = hero.qua;
                        tagHero.hero.star = hero.star;
                        tagHero.hero.new_star = hero.new_star;
                        mListHero.Add(tagHero);
                    }
                }
            }
            else
            {
                mLblPlayerName.text = perferItemData.npcName;
            }
            mHeroListContent.DataProvider = mListHero;
            if (battleSide == BattleSide.Attack)
            {
                // The bonus line appears only for the stronger side: attack 1000 and defense 600
                // gives floor(400 / 1000 * 10) = 4, shown as "4%".
                if (perferItemData.akHeroPower > perferItemData.dfHeroPower)
                {
                    string precent = Mathf.FloorToInt((float)(perferItemData.akHeroPower - perferItemData.dfHeroPower) / (float)perferItemData.akHeroPower * 10F) + "%";
                    mLblPower.text = XmlModel.GetLanguage("mail_zhandouli") + perferItemData.akHeroPower + "\n" + XmlModel.GetLanguage("mail_zhandoulijiacheng") + precent;
                }
                else
                {
                    mLblPower.text = XmlModel.GetLanguage("mail_zhandouli") + perferItemData.akHeroPower;
                }
            }
            else if (battleSide == BattleSide.Defense)
            {
                if (perferItemData.dfHeroPower > perferItemData.akHeroPower)
                {
                    string precent = Mathf.FloorToInt((float)(perferItemData.dfHeroPower - perferItemData.akHeroPower) / (float)perferItemData.dfHeroPower * 10F) + "%";
                    mLblPower.text = XmlModel.GetLanguage("mail_zhandouli") + perferItemData.dfHeroPower + "\n" + XmlModel.GetLanguage("mail_zhandoulijiacheng") + precent;
                }
                else
                {
                    mLblPower.text = XmlModel.GetLanguage("mail_zhandouli") + perferItemData.dfHeroPower;
                }
            }
            // The no-hero tip is visible whenever herovo is null or empty, NPC sides included.
            mHeroTips.gameObject.SetActive((perferItemData.herovo == null || !(perferItemData.herovo.Length > 0)));
            mHeroTips.text = XmlModel.GetLanguage("mail_wuyingxiong");
            if (perferItemData.soldier != null)
            {
                for (int i = 0; i < perferItemData.soldier.Length; i++)
                {
                    MailBigMapBattleSoldierInfoItemValue data = new MailBigMapBattleSoldierInfoItemValue();
                    
                    data.soldierValue = perferItemData.soldier[i];
                    // Marks the final row so its renderer can tell it is the last one.
                    if (i == perferItemData.soldier.Length - 1)
                    {
                        data.isLast = true;
                    }
                    else
                    {
                        data.isLast = false;
                    }
                    GameObject obj = GameObject.Instantiate(mPerfer) as GameObject;
                    obj.transform.parent = mDetailGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    UIMailBigMapBattleSoldierInfoItemRenderer item = obj.GetComponent<UIMailBigMapBattleSoldierInfoItemRenderer>();
                    item.Data = data;
                }

                // Background grows 35 per soldier from a base of 322: three soldiers give 427.
                mSprBg.height = 322 + 35 * perferItemData.soldier.Length;
            }

            // Asks the grid to lay out the new rows.
            mDetailGrid.repositionNow = true;
            if (eventHandler != null)
            {
                if (battleSide == BattleSide.Attack)
                {
                    // The event type tells the listener which side finished setup; the value is
                    // always 1.
                    eventHandler("AkInfoInit", 1);
                }
                else
                {
                    eventHandler("DfInfoInit", 1);
                }
            }
        }
    }

    /// <summary>
    /// Read in CommitData, so it must be set before data is committed to change the shown name.
    /// </summary>
    public bool IsHeroChallenge
    {
        get
        {
            return mIsHeroChallenge;
        }
        set
        {
            mIsHeroChallenge = value;
        }
    }
}
