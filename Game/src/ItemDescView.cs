/*
 * Shows a popup that describes one item, built from whatever identifier or value object SetData
 * receives. SetData stores the data and a button mode, clears earlier table lookups, resolves the
 * data into at most one of five table records and then calls InvalidNow. CommitData reads those
 * records back, sets the footer buttons for the mode, rebuilds the description list from prefab
 * rows and recomputes the scroll arrows. Rows are stacked downward through the running mHeight
 * offset, and SetTopInfoVisable resizes the scroll panel when the job and level rows are hidden.
 * Button clicks go to eventHandler as named events that carry the original data.
 */
using UnityEngine;

public class ItemDescView : Popup
{
    /// <summary>
    /// Used only to find the hero whose level is compared against an equipment's level limit.
    /// </summary>
    GlobalModel mGlobalModel;
    /// <summary>
    /// Receives every action this popup forwards; when it is null, only the mode 1 close in OnUse
    /// still acts.
    /// </summary>
    public TypeEventHandler eventHandler;

    protected UILabel mLbName;

    protected UILabel mLbLevel;
    protected UILabel mLbQuality;

    protected GameObject mTopInfo;
    protected UILabel mLblJobLImit;
    protected UILabel mLblLevelLImit;
    protected UILabel mLblLevelLImitNum;

    protected UIScrollView mDescScroll;
    protected UIPanel mDescPanel;
    protected UIWidget mOutline;

    protected UILabel mLbPrice;

    protected GameObject mGrid;
    protected UIButton mBtnUse;
    protected UIButton mBtnSell;
    protected UILabel mLbUse;
    protected UILabel mLbSell;
    protected UISprite mUpArrow;
    protected UISprite mDownArrow;

    /// <summary>
    /// Button mode from SetData. CommitData maps 0 to no buttons, 1 and 4 to the use button alone,
    /// 5 to the sell button alone and 2, 3, 6 and 7 to both, relabelling them per mode; OnUse and
    /// OnSell pick event names from the same value.
    /// </summary>
    protected int mType;
    /// <summary>
    /// The raw value given to SetData (an int, a comma separated string, an ItemValue or a
    /// CommonRewardValue); it is passed back unchanged with every handler event.
    /// </summary>
    protected object mData;
    /// <summary>
    /// Starts true because the defaults captured in Start describe the layout with the top info
    /// shown, so SetTopInfoVisable rebuilds geometry only when visibility actually changes.
    /// </summary>
    private bool mLastVisable = true;

    protected GameObject mDescPrefab;
    /// <summary>
    /// Running height of the rows placed so far; the next row goes at y = -mHeight.
    /// </summary>
    protected float mHeight;
    /// <summary>
    /// Scroll resting position for the current layout; SetTopInfoVisable moves it, and ClearDesc
    /// and OnStopScroll measure from it.
    /// </summary>
    private Vector3 mStartPosition;
    /// <summary>
    /// Content height measured by RefreshScrollList and compared against mPanelHeight by
    /// OnStopScroll.
    /// </summary>
    private float mListHeight;
    /// <summary>
    /// mDefPanelHeight is the visible height with the top info shown; mPanelHeight equals it, or is
    /// 75 more while the top info is hidden.
    /// </summary>
    private float mPanelHeight, mDefPanelHeight;
    private int mDefOutlineHeight;
    private Vector4 mDefClip;
    private Vector3 mDefStartPosition;
    private Vector3 mDefUpArrowPos;
    
    /// <summary>
    /// Indexed directly by an enchant property idx in CommitData, so its order must match those
    /// ids; slots holding empty strings produce rows with no caption. The texts are read once, when
    /// the instance is created.
    /// </summary>
    protected readonly string[] EQUIP_NATURE = { "", XmlModel.GetLanguage("bag_miss"), XmlModel.GetLanguage("bag_hit"), XmlModel.GetLanguage("bag_crit"), XmlModel.GetLanguage("bag_cat"), "", "", "", "", XmlModel.GetLanguage("bag_hp"), 
                                                 XmlModel.GetLanguage("town_bing"), XmlModel.GetLanguage("bag_phy_att"), XmlModel.GetLanguage("bag_phy_def"), XmlModel.GetLanguage("bag_magic_att"), XmlModel.GetLanguage("bag_magic_def"), 
                                                 XmlModel.GetLanguage("bag_cat"), XmlModel.GetLanguage("bag_crit"), XmlModel.GetLanguage("bag_hit"), XmlModel.GetLanguage("bag_miss")};

    /// <summary>
    /// After SetData at most one of these five is non-null. CommitData tests mXml first, then the
    /// int id ranges, then the remaining four in declaration order.
    /// </summary>
    protected XmlEquip mXml;
    protected XmlRunesEquip mRunesXml;
    protected XmlHoardReward mHoardRewardXml;
    protected XmlBigBoxOpen mBigBoxOpenXml;
    protected XmlGuildBox mGuildBoxXml;

    /// <summary>
    /// Resolves child widgets by name, wires the scroll stop and button callbacks, and snapshots
    /// the default panel, clip, outline and arrow geometry that SetTopInfoVisable restores.
    /// </summary>
    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mDescPrefab = AssetManager.LoadAtControls("ItemDescLabel");
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbLevel = UnityHelper.GetLabel(transform, "lbLevel");
        mLbQuality = UnityHelper.GetLabel(transform, "lbQuality");

        mTopInfo = UnityHelper.GetObject(transform, "TopInfo");
        mLblJobLImit = UnityHelper.GetLabel(mTopInfo, "lbJobLimit");
        mLblLevelLImit = UnityHelper.GetLabel(mTopInfo, "lbLevelLimit");
        mLblLevelLImitNum = UnityHelper.GetLabel(mTopInfo, "lbLevelLimitNum");

        mDescScroll = UnityHelper.Get<UIScrollView>(transform, "Desc");
        mDescScroll.onStoppedMoving = OnStopScroll;
        mStartPosition = mDescScroll.transform.localPosition;

        mDescPanel = mDescScroll.GetComponent<UIPanel>();
        mPanelHeight = mDescPanel.GetViewSize().y;

        mOutline = UnityHelper.Get<UIWidget>(transform, "Outline");
        mUpArrow = UnityHelper.GetSprite(transform, "up");
        mDownArrow = UnityHelper.GetSprite(transform, "down");
        // The arrows are placed here before mDefUpArrowPos is read below, so the recorded default
        // up arrow position is (0, 35).
        mUpArrow.transform.localPosition = new Vector3(0f, 35f);
        mDownArrow.transform.localPosition = new Vector3(0f, -143f);
        mUpArrow.width = mDownArrow.width = 53; mUpArrow.height = mDownArrow.height = 54;

        mLbPrice = UnityHelper.GetLabel(transform, "lbPrice");

        mGrid = UnityHelper.GetObject(transform, "Grid");
        mBtnUse = UnityHelper.GetButton(mGrid.transform, "btnUse");
        mLbUse = UnityHelper.GetLabel(mBtnUse.transform, "Label");
        EventDelegate.Add(mBtnUse.onClick, OnUse);
        mBtnSell = UnityHelper.GetButton(mGrid.transform, "btnSell");
        mLbSell = UnityHelper.GetLabel(mBtnSell.transform, "Label");
        EventDelegate.Add(mBtnSell.onClick, OnSell);

        // These defaults are taken while the layout still has the top info shown.
        // SetTopInfoVisable rebuilds both layouts only from them, so its 75 unit shifts never
        // accumulate.
        mDefPanelHeight = mPanelHeight;
        mDefClip = mDescPanel.baseClipRegion;
        mDefStartPosition = mStartPosition;
        mDefOutlineHeight = mOutline.height;
        mDefUpArrowPos = mUpArrow.transform.localPosition;

        base.Start();
    }

    protected override void CommitData()
    {
        // Reset first because modes 6 and 7 overwrite the sell caption and the other modes leave
        // it as it is.
        mLbSell.text = XmlModel.GetLanguage("bag_sell");

        if (mType == 0)
        {
            mBtnUse.gameObject.SetActive(false);
            mBtnSell.gameObject.SetActive(false);
        }
        else if (mType == 1)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(false);
            mLbUse.text = XmlModel.GetLanguage("bag_close");
        }
        else if (mType == 2)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(true);
            mLbUse.text = XmlModel.GetLanguage("bag_use");
        }
        else if (mType == 3)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(true);
            mLbUse.text = XmlModel.GetLanguage("bag_get");
        }
        else if (mType == 4)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(false);
            mLbUse.text = XmlModel.GetLanguage("bag_down");
        }
        else if (mType == 5)
        {
            mBtnUse.gameObject.SetActive(false);
            mBtnSell.gameObject.SetActive(true);
        }
        else if (mType == 6)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(true);
            mLbUse.text = XmlModel.GetLanguage("bag_close");
            mLbSell.text = XmlModel.GetLanguage("bag_get");
        }
        else if (mType == 7)
        {
            mBtnUse.gameObject.SetActive(true);
            mBtnSell.gameObject.SetActive(true);
            mLbUse.text = XmlModel.GetLanguage("bag_close");
            mLbSell.text = XmlModel.GetLanguage("activity_lingqu");
        }

        // Rows must be cleared before any AddLabel call, since ClearDesc resets mHeight to zero
        // and the new rows stack from there.
        ClearDesc();

        // Null unless SetData received an ItemValue, so only that path shows live enhancement,
        // wash and enchant values; every other source shows table values.
        var item = mData as ItemValue;

        // Because mXml is tested before the int ranges, an int id reaches the range branches only
        // when SetData's equipment lookup left mXml null.
        if (mXml != null)
        {
            // ColorConfig.QulityStr supplies an NGUI colour tag for the quality id, and [-] closes
            // it.
            string mLbNameColor = ColorConfig.QulityStr[mXml.quality_id];
            string xmlName = mLbNameColor + mXml.item_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;
            if (mXml.item_type == 0)
            {
                SetTopInfoVisable(false);
                AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + mXml.description);
            }
            else if (mXml.item_type == 1)//武器
            {
                SetTopInfoVisable(true);
                mLbQuality.text = ColorConfig.QulityStr[mXml.quality_id] + mXml.quality+"[-]";

                if (item != null)
                {
                    mLbLevel.text = "[ffff00]Lv." + item.intensifyLv+"[-]";
                    // Per level enhancement entry for this item. Each main stat below is its
                    // increment times (intensifyLv - 1), plus the item's own base value, plus wash
                    // entry 0.
                    var xml1 = XmlModel.Get<XmlStrengthen>(item.item_id);
                    mLblJobLImit.text = XmlModel.GetLanguage("bag_zhiyexianzhi") + CheckCareer(mXml.careers);
                    (mLblJobLImit.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
                    mLblLevelLImit.text = XmlModel.GetLanguage("bag_dengjixianzhi");
                    // The limit is white when it does not exceed the selected hero's level, or the
                    // first hero's in the collection when none is selected, and red otherwise.
                    // Example: limit 30 against a level 25 hero gives [ff0000]30[-].
                    mLblLevelLImitNum.text = (mXml.limit_lv <= (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.level ? "[ffffff]" : "[ff0000]") + mXml.limit_lv.ToString() + "[-]";
                    AddTitleLabel(XmlModel.GetLanguage("bag_zhuyaoshuxing"));

                    if (item.equip_phy_att > 0)
                    {
                        // Example: increment 5, intensifyLv 3, base 20 and wash entry 4 give 5 * 2
                        // + 20 + 4 = 34.
                        AddLabel(XmlModel.GetLanguage("bag_phy_att"), xml1.equip_phy_att*(item.intensifyLv-1) + item.equip_phy_att + GetFuItemData(item)[0], "[ff6600]");
                    }
                    if (item.equip_phy_def > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_phy_def"), xml1.equip_phy_def*(item.intensifyLv-1) + item.equip_phy_def + GetFuItemData(item)[0], "[ff6600]");
                    }
                    if (item.equip_magic_att > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_magic_att"), xml1.equip_magic_att *(item.intensifyLv-1) + item.equip_magic_att + GetFuItemData(item)[0], "[ff6600]");
                    }
                    if (item.equip_magic_def > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_magic_def"), xml1.equip_magic_def *(item.intensifyLv-1) + item.equip_magic_def + GetFuItemData(item)[0], "[ff6600]");
                    }
                    if (item.equip_hp > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_hp"), xml1.equip_hp *(item.intensifyLv-1) + item.equip_hp + GetFuItemData(item)[0], "[ff6600]");
                    }

                    // Enchant property i is captioned by EQUIP_NATURE[idx] and adds wash entry i +
                    // 1, leaving entry 0 for the main stats.
                    if (item.property != null)
                    {
                        for (int i = 0; i < item.property.Length; i++)
                        {
                            var xml = XmlModel.Get<XmlEnchant>(item.property[i].idx);

                            AddLabel(EQUIP_NATURE[item.property[i].idx], item.property[i].num + GetFuItemData(item)[i + 1], "[ffffff]");
                        }
                    }
                }
                else
                {
                    // Without a live item only the table's base stats are listed, and the level
                    // limit is not coloured against any hero.
                    mLblJobLImit.text = XmlModel.GetLanguage("bag_zhiyexianzhi") + CheckCareer(mXml.careers);
                    (mLblJobLImit.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
                    mLblLevelLImit.text = XmlModel.GetLanguage("bag_dengjixianzhi");
                    mLblLevelLImitNum.text = mXml.limit_lv.ToString();
                    AddTitleLabel(XmlModel.GetLanguage("bag_zhuyaoshuxing"));

                    if (mXml.equip_phy_att > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_phy_att"), mXml.equip_phy_att, "[ff6600]");
                    }
                    if (mXml.equip_phy_def > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_phy_def"), mXml.equip_phy_def, "[ff6600]");
                    }
                    if (mXml.equip_magic_att > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_magic_att"), mXml.equip_magic_att, "[ff6600]");
                    }
                    if (mXml.equip_magic_def > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_magic_def"), mXml.equip_magic_def, "[ff6600]");
                    }
                    if (mXml.equip_hp > 0)
                    {
                        AddLabel(XmlModel.GetLanguage("bag_hp"), mXml.equip_hp, "[ff6600]");
                    }
                }
            }
            else if (mXml.item_type == 2)
            {
                SetTopInfoVisable(true);
                mLbQuality.text = ColorConfig.QulityStr[mXml.quality_id] + mXml.quality + "[-]";

                mLblJobLImit.text = XmlModel.GetLanguage("bag_zhiyexianzhi") + CheckCareer(mXml.careers);
                (mLblJobLImit.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
                // Mode 2 items reuse the level limit row to show a required quality from
                // general_quality instead of a level.
                mLblLevelLImit.text = XmlModel.GetLanguage("bag_pinzhixianzhi");
                mLblLevelLImitNum.text = mXml.general_quality;
                AddDescLabel(XmlModel.GetLanguage("bag_jinengmiaoshu") + mXml.description);
            }
            else if (mXml.item_type == 3 || mXml.item_type == 4)
            {
                // Item types 3 and 4 hide the top info; the count row appears only when a live
                // ItemValue supplies num.
                SetTopInfoVisable(false);
                if (item != null)
                {
                    AddLabel(XmlModel.GetLanguage("bag_shuliang"), item.num, "[ffffff]");
                }
                AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + mXml.description);
            }

            // Only this branch turns the button grid back on after the fallback branch below has
            // hidden it.
            mGrid.gameObject.SetActive(true);
        }
        else if (mData is int && (int)mData > 42000000)//将魂碎片
        {
            // The int ranges are tested from the highest threshold down, so an id lands in the
            // first range it exceeds. For example, 41500000 fails the 42000000 test and is read
            // from XmlBigBoxOpen.
            SetTopInfoVisable(false);
            var xml = XmlModel.Get<XmlHeroPiece>((int)mData);

            string mLbNameColor = ColorConfig.QulityStr[xml.quality];
            string xmlName = mLbNameColor + xml.name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + xml.description);
        }
        else if (mData is int && (int)mData > 41000000)//宝箱
        {
            SetTopInfoVisable(false);
            var xml = XmlModel.Get<XmlBigBoxOpen>((int)mData);

            string mLbNameColor = ColorConfig.QulityStr[xml.bquality_id];
            string xmlName = mLbNameColor + xml.box_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + xml.box_name);
        }
        else if (mData is int && (int)mData > 40000000)//公会宝箱
        {
            SetTopInfoVisable(false);
            var xml = XmlModel.Get<XmlGuildBox>((int)mData);

            string mLbNameColor = ColorConfig.QulityStr[xml.quality_id];
            string xmlName = mLbNameColor + xml.box_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + xml.box_name);
        }
        else if (mData is int && (int)mData > 37000000)//符石碎片
        {
            SetTopInfoVisable(false);
            var xml = XmlModel.Get("XmlRunesEquip", (int)mData) as XmlRunesEquip;
            string mLbNameColor = ColorConfig.QulityStr[xml.quality_id];
            string xmlName = mLbNameColor + xml.item_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = ColorConfig.QulityStr[xml.quality_id] + xml.quality + "[-]";
            mLbLevel.text = string.Empty;

            // The suit record is found through belong_suit; the three suit rows match those of the
            // mRunesXml branch below.
            var xmlSuit = XmlModel.Get("XmlRunesSuit", xml.belong_suit) as XmlRunesSuit;
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_suit") + xmlSuit.suit_name);
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_suit_info") + xmlSuit.suit_describe);
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_restriction_info"));
        }
        else if (mRunesXml != null)
        {
            SetTopInfoVisable(false);

            string mLbNameColor = ColorConfig.QulityStr[mRunesXml.quality_id];
            string xmlName = mLbNameColor + mRunesXml.item_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = ColorConfig.QulityStr[mRunesXml.quality_id] + mRunesXml.quality + "[-]";
            mLbLevel.text = string.Empty;

            var xml = XmlModel.Get("XmlRunesSuit", mRunesXml.belong_suit) as XmlRunesSuit;
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_suit") + xml.suit_name);
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_suit_info") + xml.suit_describe);
            AddDescLabel(XmlModel.GetLanguage("generalsHeroPopu_runes_restriction_info"));
        }
        else if (mHoardRewardXml != null)
        {
            SetTopInfoVisable(false);

            string mLbNameColor = ColorConfig.QulityStr[mHoardRewardXml.quality_id];
            string xmlName = mLbNameColor + mHoardRewardXml.hoard_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + mHoardRewardXml.description);
        }
        else if (mBigBoxOpenXml != null)
        {
            SetTopInfoVisable(false);

            string mLbNameColor = ColorConfig.QulityStr[mBigBoxOpenXml.bquality_id];
            string xmlName = mLbNameColor + mBigBoxOpenXml.box_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + mBigBoxOpenXml.box_name);
        }
        else if (mGuildBoxXml != null)
        {
            SetTopInfoVisable(false);

            string mLbNameColor = ColorConfig.QulityStr[mGuildBoxXml.quality_id];
            string xmlName = mLbNameColor + mGuildBoxXml.box_name + "[-]";
            mLbName.text = xmlName;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;

            AddDescLabel(XmlModel.GetLanguage("bag_wupinmiaoshu") + mGuildBoxXml.detail);
        }

        else
        {
            // Nothing matched: name, quality and level are blanked and the price label and button
            // grid hidden, leaving an empty description.
            SetTopInfoVisable(false);
            mLbName.text = string.Empty;
            mLbQuality.text = string.Empty;
            mLbLevel.text = string.Empty;
            mLbPrice.gameObject.SetActive(false);
            mGrid.gameObject.SetActive(false);
        }

        // Runs after every row is added, so the measured bounds include them all.
        RefreshScrollList();
    }

    /// <summary>
    /// Returns four wash bonuses in wash_finall order. Empty value strings become 0, every slot
    /// stays 0 when wash_finall is null, and float.Parse throws on a non-numeric value. Example:
    /// values "12" and "" give {12, 0, 0, 0}.
    /// </summary>
    private float[] GetFuItemData(ItemValue item)
    {
        float[] data = new float[4];
        if (item.wash_finall != null)
        {
            for (int i = 0; i < item.wash_finall.Length; i++)
            {
                if (item.wash_finall[i].value == string.Empty)
                {
                    data[i] = 0;
                }
                else
                {
                    data[i] = float.Parse(item.wash_finall[i].value);
                }
            }
        }
        return data;
    }

    /// <summary>
    /// In sprite mode each career id is wrapped as " #id# " for the label's UIAddSpriteAtLabel to
    /// refresh, so {"1","3"} gives " #1#  #3# ". Otherwise the XmlHero.Arms names are joined with
    /// commas. An empty array, or an empty first entry in sprite mode, yields XmlHero.Arms(90).
    /// </summary>
    protected string CheckCareer(string[] careers, bool isSprite = true)
    {
        if (isSprite)
        {
            if (careers.Length > 0)
            {
                string career = string.Empty;
                for (int i = 0; i < careers.Length; i++)
                {
                    if (careers[0] != string.Empty)
                    {
                        career = career + " #"+ careers[i] +"#" + " ";
                    }
                    else
                    {
                        return XmlHero.Arms(90);
                    }
                }
                return career;
            }
        }
        else
        {
            if (careers.Length > 0)
            {
                string career = XmlHero.Arms(careers[0]);
                for (int i = 1; i < careers.Length; i++)
                {
                    career = career + ", " + XmlHero.Arms(careers[i]);
                }
                return career;
            }
        }
        return XmlHero.Arms(90);
    }

    /// <summary>
    /// Title row: only the title part carries text, in blue by default.
    /// </summary>
    protected void AddTitleLabel(string title, string typeColor = "[0098fe]", int fontSize = 22, float padding = 3f)
    {
        AddLabel(string.Empty, string.Empty, title, string.Empty, typeColor, fontSize, padding);
    }

    /// <summary>
    /// Description row: only the desc part carries text.
    /// </summary>
    protected void AddDescLabel(string desc, string typeColor = "[220e05]", int fontSize = 22, float padding = 3f)
    {
        AddLabel(string.Empty, string.Empty, string.Empty, desc, typeColor, fontSize, padding);
    }

    /// <summary>
    /// The number is formatted with float.ToString, so 34 shows as "34" and 2.5 as "2.5".
    /// </summary>
    protected void AddLabel(string type, float value, string typeColor = "[ffffff]", int fontSize = 22, float padding = 3f)
    {
        AddLabel(type, value.ToString(), string.Empty, string.Empty, typeColor, fontSize, padding);
    }

    protected void AddLabel(string type, string value, string typeColor = "[ffffff]", int fontSize = 22, float padding = 3f)
    {
        AddLabel(type, value, string.Empty, string.Empty, typeColor, fontSize, padding);
    }

    /// <summary>
    /// All row variants end here. One prefab instance is parented under the scroll view at the
    /// current stacking offset, and the offset then grows by the row's measured height plus
    /// padding. Example: two rows 30 high with padding 3 sit at y 0 and -33, leaving mHeight at 66.
    /// </summary>
    protected void AddLabel(string type, string value, string title, string desc, string typeColor, int fontSize, float padding)
    {
        GameObject go = Instantiate<GameObject>(mDescPrefab);
        // Parenting to the scroll transform makes the rows scroll and clip with the panel; scale
        // and rotation are reset after parenting.
        go.transform.parent = mDescScroll.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0f, -mHeight);
        go.transform.localRotation = Quaternion.identity;

        UIItemDescLabel view = go.GetComponent<UIItemDescLabel>();
        // The type caption always uses the dark [220e05] colour, while typeColor wraps value,
        // title and desc even when they are empty.
        view.SetData("[220e05]" + type + "[-]",
            typeColor + value + "[-]",
            typeColor + title + "[-]",
            typeColor + desc + "[-]",
            fontSize
            );

        // The next row's position depends on view.size reflecting the text just set.
        mHeight += view.size.y + padding;
    }

    /// <summary>
    /// Destroys every row component under the scroll view, inactive ones included, resets the
    /// stacking offset and springs the panel back to mStartPosition.
    /// </summary>
    protected void ClearDesc()
    {
        UIItemDescLabel[] descs = mDescScroll.GetComponentsInChildren<UIItemDescLabel>(true);

        foreach (var item in descs)
        {
            Destroy(item.gameObject);
        }

        mHeight = 0;
        SpringPanel.Begin(mDescScroll.gameObject, mStartPosition, 10f);
    }

    /// <summary>
    /// Returns the scroll to its top and shows the down arrow only when the content is taller than
    /// the visible panel. The up arrow starts hidden because the list is at its top.
    /// </summary>
    private void RefreshScrollList()
    {
        mDescScroll.ResetPosition();
        mListHeight = mDescScroll.bounds.size.y;
        if (mListHeight > mPanelHeight)
        {
            mDownArrow.gameObject.SetActive(true);
        }
        else
        {
            mDownArrow.gameObject.SetActive(false);
        }
        mUpArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks arrows from where scrolling stopped: only the down arrow at or above the top, only the
    /// up arrow at the bottom, both in between. Example: content 500, panel 300 and start y 0 count
    /// as the bottom once y reaches 200.
    /// </summary>
    private void OnStopScroll()
    {
        Vector3 pos = mDescScroll.transform.localPosition;
        if (pos.y <= mStartPosition.y)
        {
            mUpArrow.gameObject.SetActive(false);
            mDownArrow.gameObject.SetActive(true);
        }
        else if (mDescScroll.transform.localPosition.y >= mListHeight - mPanelHeight + mStartPosition.y)
        {
            mUpArrow.gameObject.SetActive(true);
            mDownArrow.gameObject.SetActive(false);
        }
        else
        {
            mUpArrow.gameObject.SetActive(true);
            mDownArrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Mode 1 closes the popup with the close sound even without a handler. Other modes play the
    /// button sound and, when a handler is set, send UseItem, GetItem or TurnDownItem for modes 2,
    /// 3 and 4.
    /// </summary>
    private void OnUse()
    {
        if (mType == 1)
        {
            AudioManager.PlayCloseSound();
            PopupManager.RemovePopup(gameObject);
            return;
        }
        else
        {
            AudioManager.PlayButtonSound();
        }

        if (eventHandler != null)
        {
            if (mType == 2)
            {
                eventHandler.Invoke("UseItem", mData);
            }
            else if (mType == 3)
            {
                eventHandler.Invoke("GetItem", mData);
            }
            else if (mType == 4)
            {
                eventHandler.Invoke("TurnDownItem", mData);
            }
            else if (mType == 6 || mType == 7)
            {
                // Types 6 and 7 close here only when a handler is set.
                PopupManager.RemovePopup(gameObject);
            }
        }
    }

    /// <summary>
    /// Forwards a ShowItem event with the original data when a handler is set.
    /// </summary>
    private void OnShow()
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke("ShowItem", mData);
        }
    }

    /// <summary>
    /// Modes 6 and 7 send ShowGetWay or GetLoginReward and then close through OnClose; every other
    /// mode sends SellItem. Nothing is sent without a handler.
    /// </summary>
    private void OnSell()
    {
        AudioManager.PlayButtonSound();

        if (eventHandler != null)
        {
            if (mType == 6)
            {
                eventHandler.Invoke("ShowGetWay", mData);
                OnClose();
                return;
            }
            if (mType == 7)
            {
                eventHandler.Invoke("GetLoginReward", mData);
                OnClose();
                return;
            }
            eventHandler.Invoke("SellItem", mData);
        }
    }

    /// <summary>
    /// Hiding the top info gives its 75 units to the description: panel height and outline grow by
    /// 75, and the panel and up arrow rise by 75. Showing it again restores the snapshots from
    /// Start. With the default up arrow at (0, 35), hiding moves it to (0, 110).
    /// </summary>
    private void SetTopInfoVisable(bool visable)
    {
        mTopInfo.SetActive(visable);
        if (visable && !mLastVisable)
        {
            mPanelHeight = mDefPanelHeight;
            mDescPanel.baseClipRegion = mDefClip;
            mStartPosition = mDefStartPosition;
            // mDescPanel and mDescScroll share one transform, so this also moves the scroll
            // content.
            mDescPanel.transform.localPosition = mStartPosition;
            mOutline.height = mDefOutlineHeight;
            mUpArrow.transform.localPosition = mDefUpArrowPos;
        }
        else if (!visable && mLastVisable)
        {
            mPanelHeight = mDefPanelHeight + 75;
            // Clip x and y are a centre, and z and w a size. Lowering the centre by 37.5 while
            // adding 75 to the height keeps the top edge fixed in panel space. The 75 unit rise of
            // the panel then leaves the bottom edge where it was in the parent, and the top edge
            // 75 higher.
            mDescPanel.baseClipRegion = new Vector4(mDefClip.x, mDefClip.y - 37.5f, mDefClip.z, mDefClip.w + 75);
            mStartPosition = new Vector3(mDefStartPosition.x, mDefStartPosition.y + 75);
            mDescPanel.transform.localPosition = mStartPosition;
            mOutline.height = mDefOutlineHeight + 75;
            mUpArrow.transform.localPosition = new Vector3(mDefUpArrowPos.x, mDefUpArrowPos.y + 75);
        }
        mLastVisable = visable;
    }

    /// <summary>
    /// Clears all five records so nothing from an earlier item survives, then resolves the data by
    /// its runtime type.
    /// </summary>
    public void SetData(object data = null, int type = 0)
    {
        this.mType = type;
        this.mData = data;
        mXml = null;
        mRunesXml = null;
        mHoardRewardXml = null;
        mGuildBoxXml = null;
        mBigBoxOpenXml = null;

        // A positive int is first tried as an equipment id; CommitData's range checks apply only
        // if that leaves mXml null.
        if (mData is int && (int)mData > 0)
        {
            mXml = XmlModel.Get<XmlEquip>((int)mData);
        }
        else if (mData is string)
        {
            // String data is either three comma separated parts, whose first picks the table and
            // whose second is the id, or a single bare equipment id. The third part is not read.
            string[] s = mData.ToString().Split(',');

            if (s.Length == 3)//物品desc
            {
                if (s[0] == "7")
                {
                    mXml = XmlModel.Get<XmlEquip>(s[1]);
                }
                else if (s[0] == "21")
                {
                    mRunesXml = XmlModel.Get<XmlRunesEquip>(s[1]);
                }
                else if (s[0] == "32")
                {
                    // Ids above 41000000 use the big box table and the rest the guild box table,
                    // matching the threshold CommitData uses for bare ints.
                    if (int.Parse(s[1]) > 41000000)
                    {
                        mBigBoxOpenXml = XmlModel.Get<XmlBigBoxOpen>(s[1]);
                    }
                    else 
                    {
                        mGuildBoxXml = XmlModel.Get<XmlGuildBox>(s[1]);
                    }
                    mXml = null;
                }

                else
                {
                    // Any other first part is itself used as the equipment id.
                    mXml = XmlModel.Get<XmlEquip>(s[0]);
                }

            }
            else if (s.Length == 1 && s[0] != string.Empty)//物品desc
            {
                mXml = XmlModel.Get<XmlEquip>(s[0]);
            }
        }
        else if (mData is ItemValue)
        {
            ItemValue item = mData as ItemValue;
            // An ItemValue with tid 0 or less resolves nothing and ends in CommitData's empty
            // fallback.
            if (item.tid > 0)
            {
                mXml = XmlModel.Get<XmlEquip>(item.item_id);
            }
        }
        else if (mData is CommonRewardValue)
        {
            CommonRewardValue value = mData as CommonRewardValue;
            // The equipment lookup keys on bid itself unless bid is 7, in which case id is the
            // key. Kinds 21, 26 and 32 then discard that result for their own table.
            mXml = XmlModel.Get<XmlEquip>(value.bid != 7 ? value.bid : value.id);
            if (value.bid == 21)
            {
                mRunesXml = XmlModel.Get<XmlRunesEquip>(value.id);
                mXml = null;
            }
            else if (value.bid == 26)
            {
                mHoardRewardXml = XmlModel.Get<XmlHoardReward>(value.id);
                mXml = null;
            }
            else if (value.bid == 32)
            {
                if (value.id > 41000000)
                {
                    mBigBoxOpenXml = XmlModel.Get<XmlBigBoxOpen>(value.id);
                }
                else
                {
                    mGuildBoxXml = XmlModel.Get<XmlGuildBox>(value.id);
                }
                mXml = null;
            }
        }

        InvalidNow();
    }
}
