/*
 * Shows one building's upgrade details in a list row. CommitData takes a BuildInfoData, picks a
 * config table by its module string, and writes the level label, the benefit rows, the gem cost
 * and the two upgrade-time labels. Start must run first, because it loads the row prefab, finds
 * every label under this transform and hooks the detail button. AddItem clones one benefit row
 * under the Effer container and records it in mRows, and each commit destroys the previous rows
 * before adding new ones. The gem cost label is readable through the diamond property, and the
 * detail button opens a popup for the current data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 建筑升级项
/// </summary>
public class UIBuildInfoItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Prefab for one benefit row, loaded in Start and cloned by AddItem for every row a record
    /// produces.
    /// </summary>
    protected GameObject mDescPrefab;       //描述项预制体
    /// <summary>
    /// Container found at the "Effer" child in Start. Every row that AddItem clones is parented
    /// here, so the row coordinates used in AddItem are local to this object.
    /// </summary>
    private GameObject mItems;              //物品
    /// <summary>
    /// Holds every row clone made since the last commit. CommitData destroys each one and clears
    /// the list, so rows never pile up across data changes.
    /// </summary>
    private readonly List<GameObject> mRows = new List<GameObject>();
    /// <summary>
    /// Written by each case from the record's own level field. Whether its text is empty decides if
    /// the mLv caption is shown.
    /// </summary>
    private UILabel mLblLevel;
    /// <summary>
    /// The two title labels get fixed language text once in Start. CommitData never rewrites them,
    /// and their widths are what the value labels are centred against.
    /// </summary>
    private UILabel mLblNeedTimeTitle;      //时间标题
    private UILabel mLblNeedTime;           //时间
    private UILabel mLblTrueNeedTimeTitle;  //时间标题
    private UILabel mLblTrueNeedTime;       //时间
    /// <summary>
    /// Written only by cases that read quick_upgrade, and only for a current row below the max
    /// level. Other commits leave the old text in place.
    /// </summary>
    private UILabel mLblDiamond;
    private UILabel mLv;
    /// <summary>
    /// Its click is bound once in Start to OnClickDetail.
    /// </summary>
    private UIButton mBtnDetail;

    /// <summary>
    /// Exposes the gem cost label's current text; it stays unchanged for buildings that never write
    /// mLblDiamond (Storage, House, WarHall).
    /// </summary>
    public string diamond
    {
        // Reading this before Start has assigned mLblDiamond dereferences a null field and throws.
        get { return mLblDiamond.text; }
    }

    /// <summary>
    /// Every lookup uses a child path relative to this object's transform, so the prefab hierarchy
    /// must contain each path named here. base.Start is called last, after all fields are set.
    /// </summary>
    protected override void Start()
    {
        // Must load before CommitData runs, because AddItem instantiates this prefab and
        // Instantiate fails on a null original.
        mDescPrefab = AssetManager.LoadAtModule("TownItemRender", "City");
        mItems = UnityHelper.GetObject(transform, "Effer");
        mLblLevel = UnityHelper.GetLabel(transform, "level");
        mLv = UnityHelper.GetLabel(transform, "lv");
        mLblNeedTime = UnityHelper.GetLabel(transform, "Need/lbTime/Label");
        mLblTrueNeedTime = UnityHelper.GetLabel(transform, "Need/lbTrueTime/Label");
        mLblNeedTimeTitle = UnityHelper.GetLabel(transform, "Need/lbTime/Title");
        mLblNeedTimeTitle.text = XmlModel.GetLanguage("metting_yuanshishijian");
        mLblTrueNeedTimeTitle = UnityHelper.GetLabel(transform, "Need/lbTrueTime/Title");
        mLblTrueNeedTimeTitle.text = XmlModel.GetLanguage("metting_shijishijian");
        mLblDiamond = UnityHelper.GetLabel(transform, "Need/lbDiamond");
        mBtnDetail = UnityHelper.GetButton(transform, "Detail");
        // Added in Start, so the detail handler is attached once per renderer, not once per data
        // change.
        EventDelegate.Add(mBtnDetail.onClick, OnClickDetail);
        base.Start();
    }

    /// <summary>
    /// The button sound plays on every click, even when there is no data and no popup opens.
    /// </summary>
    private void OnClickDetail()
    {
        AudioManager.PlayButtonSound();
        if (mData != null)
        {
            // The as-cast gives null when mData is not BuildInfoData, so the popup then receives
            // null.
            BuildDetailPopup.Show(mData as BuildInfoData, null);
        }
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    protected override void CommitData()
    {
        // An empty slot leaves the labels and rows from the last data untouched.
        if (mData == null)
            return;
        // This is a direct cast, unlike the as-cast in OnClickDetail, so data of any other type
        // throws InvalidCastException here instead of being passed on as null.
        BuildInfoData info = (BuildInfoData) mData;
        // Unity's Destroy takes effect at the end of the frame, so the old rows still exist while
        // the new ones are added below. Clearing the list keeps only the new clones tracked.
        foreach (GameObject row in mRows)
            Destroy(row);
        mRows.Clear();
        // Levels above Config.MaxLevel skip every table lookup and only hide the base time label.
        if (info.level <= Config.MaxLevel)
        {
            // Each case fills the level and benefit rows from that building's table. Times and gem
            // cost are written only for a current, non-max row. A next-level row (isNext) shows
            // instead the level-up gift read from the previous level's record.
            switch (info.module)
            {
                // A module string that matches no case fills nothing: the old rows are already
                // destroyed, the labels keep their last text, and the base time label is still
                // switched on after the switch.
                case "Camp":
                    #region 兵营

                    // Every lookup and label below assumes Get returns a record for this level; a
                    // null record throws on the next line.
                    XmlBarracks barracks = XmlModel.Get<XmlBarracks>(info.level);
                    
                    // The label shows the record's level field rather than info.level, so for
                    // Storage it shows the level of the record read at level + 1.
                    mLblLevel.text = barracks.level.ToString();
                    // The last AddItem argument is the row slot; slot 1 sits at y = -32 and each
                    // later slot 52 lower (slot 3 at -136).
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), barracks.prosperity_value.ToString("N0"), "FR", 1);
                    // Camp is the only building with a training row, which takes slot 2 below
                    // prosperity.
                    AddItem(XmlModel.GetLanguage("camp_tranning"), barracks.training.ToString("N0"), "HE", 2);
                    // At exactly Config.MaxLevel a current row writes no time or gem text, so
                    // those labels keep whatever the previous data left in them.
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        // The gem cost is written with plain ToString, without the N0 grouping
                        // used by the benefit rows.
                        mLblDiamond.text = barracks.quick_upgrade.ToString();
                        // 86400 seconds (one day) decides whether the time prints in day format or
                        // in hour format.
                        if (barracks.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(barracks.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(barracks.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        // Actual time = base / (1 + stength/1000), plus the city_add_cd offset.
                        // With a base of 7200 s, stength 250 and an offset of 0: 7200 / 1.25 =
                        // 5760 s.
                        if(Mathf.FloorToInt(barracks.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(barracks.time_required / (1 + info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(barracks.time_required / (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        // The gift is read from level - 1, so a next-level row at level 1 asks for
                        // level 0.
                        XmlBarracks barracksOld = XmlModel.Get<XmlBarracks>(info.level - 1);
                        // Equip record 16 supplies only the gift row's caption.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, barracksOld.lvup_gift, "EXP", 3);
                    }

                    #endregion

                    break;
                // Town shows only the prosperity row, so its gift row takes slot 2.
                case "Town":
                    #region 城镇

                    XmlCastle castle = XmlModel.Get<XmlCastle>(info.level);

                    mLblLevel.text = castle.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), castle.prosperity_value.ToString("N0"), "FR", 1);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = castle.quick_upgrade.ToString();
                        // The day test checks time_required without the city_add_cd offset, while
                        // the printed value includes it. A base of 86000 and an offset of 600
                        // prints 86600 seconds in hour format.
                        if (castle.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(castle.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(castle.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        // The reduced time is floored before this test. A base of 90000 with
                        // stength 100 gives 90000 / 1.1 = 81818.18, which floors to 81818. That is
                        // below 86400, so hour format is used.
                        if(Mathf.FloorToInt(castle.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(castle.time_required / (1 + info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(castle.time_required / (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        // As in Camp, the gift comes from the castle record one level below the
                        // one shown above.
                        XmlCastle castleOld = XmlModel.Get<XmlCastle>(info.level - 1);
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, castleOld.lvup_gift, "EXP", 2);
                    }

                    #endregion

                    break;
                // Storage has three benefit rows and never writes the gem label in any branch.
                case "Storage":
                    #region 仓库

                    // Storage reads level + 1, unlike the other buildings, so its level label and
                    // benefit rows show the next warehouse level.
                    XmlWarehouse warehouse = XmlModel.Get<XmlWarehouse>(info.level + 1);

                    mLblLevel.text = warehouse.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), warehouse.prosperity_value.ToString("N0"), "FR", 1);
                    // The vault value is shown as the gold row in slot 2.
                    AddItem(XmlModel.GetLanguage("camp_jinbi"), warehouse.vault.ToString("N0"), "G", 2);
                    // Protect is split on '|', then '_', and the number after the first underscore
                    // of the first entry is used. A string without '_' throws IndexOutOfRange, and
                    // a non-numeric part throws FormatException.
                    int protect = int.Parse(warehouse.protect.Split('|')[0].Split('_')[1]);
                    // The parsed protect number becomes slot 3, after prosperity and vault.
                    AddItem(XmlModel.GetLanguage("camp_rice"), protect.ToString("N0"), "BO", 3);
                    // Both time labels here take time_required from the level + 1 record, the same
                    // record the benefit rows use.
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        if (warehouse.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(warehouse.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(warehouse.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        // This test uses the base time, not the reduced one, so the actual time
                        // can fall under a day and still print in day format.
                        if(warehouse.time_required >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(warehouse.time_required /
                                                           (1 + info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(warehouse.time_required /
                                                            (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        // In this case the gift is read from the current level rather than level -
                        // 1.
                        XmlWarehouse warehouseOld = XmlModel.Get<XmlWarehouse>(info.level);
                        // Slot 4 follows the three benefit rows.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, warehouseOld.lvup_gift, "EXP", 4);
                    }

                    #endregion

                    break;
                // All four house ids share the residence table.
                case "House":
                case "House1":
                case "House2":
                case "House3":
                    #region 住宅

                    // Every house id reads the residence record at info.level, so two houses at
                    // the same level show identical rows.
                    XmlResidence residence = XmlModel.Get<XmlResidence>(info.level);

                    mLblLevel.text = residence.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), residence.prosperity_value.ToString("N0"), "FR", 1);
                    // The "/h" suffix is added after N0 formatting. Under a culture that groups
                    // with commas, 1200 shows as 1,200/h.
                    AddItem(XmlModel.GetLanguage("camp_host"), residence.gold_output_hour.ToString("N0") + "/h", "G", 2);
                    // Wounded capacity takes slot 3 and uses the same "UP" sprite name as Farm's
                    // max grain row.
                    AddItem(XmlModel.GetLanguage("camp_yiyuanrongliang"), residence.wounded.ToString("N0"), "UP", 3);
                    // House writes only the two time labels here; the gem label is not touched.
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        if (residence.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(residence.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(residence.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(residence.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(residence.time_required / (1 + info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(residence.time_required / (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        XmlResidence residenceOld = XmlModel.Get<XmlResidence>(info.level - 1);
                        // The gift goes in slot 4 because House already has three benefit rows.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, residenceOld.lvup_gift, "EXP", 4);
                    }

                    #endregion

                    break;
                // Farm has no isNext branch, so a next-level farm row shows only its three benefit
                // rows and no gift row.
                case "Farm":
                    #region 农田

                    XmlFarm farm = XmlModel.Get<XmlFarm>(info.level);

                    mLblLevel.text = farm.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), farm.prosperity_value.ToString("N0"), "FR", 1);
                    // Grain per hour gets the same "/h" suffix as residence gold.
                    AddItem(XmlModel.GetLanguage("camp_hostLiang"), farm.grain_hour.ToString("N0") + "/h", "W", 2);
                    AddItem(XmlModel.GetLanguage("camp_maxLiang"), farm.maxgrain.ToString("N0"), "UP", 3);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = farm.quick_upgrade.ToString();
                        // Farm and Market always print in hour format; day format is never chosen
                        // for them.
                        mLblNeedTime.text =
                            TimeHelper.GetStringAllHour(farm.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        // The actual time uses the same reduction as the other buildings. With
                        // stength 0 the divisor is 1, so it equals the base time plus the offset.
                        mLblTrueNeedTime.text =
                            TimeHelper.GetStringAllHour(Mathf.FloorToInt(farm.time_required /
                                                        (1 + info.stength / 1000.0f) +
                                                        int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }

                    #endregion

                    break;
                // Training shows two benefit rows, so its gift row takes slot 3.
                case "Training":
                    #region 校场

                    XmlArena arena = XmlModel.Get<XmlArena>(info.level);

                    mLblLevel.text = arena.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), arena.prosperity_value.ToString("N0"), "FR", 1);
                    // The soldier count row takes slot 2.
                    AddItem(XmlModel.GetLanguage("arena_soldier"), arena.soldier.ToString("N0"), "AWJ", 2);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = arena.quick_upgrade.ToString();
                        if (arena.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(arena.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(arena.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(arena.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(arena.time_required / (1 + info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(arena.time_required / (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        XmlArena arenaOld = XmlModel.Get<XmlArena>(info.level - 1);
                        // Slot 3 follows the prosperity and soldier rows.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, arenaOld.lvup_gift, "EXP", 3);
                    }

                    #endregion

                    break;
                // Meeting shows only the prosperity row, so its gift row takes slot 2.
                case "Meeting":
                    #region 议事堂

                    XmlMeeting meeting = XmlModel.Get<XmlMeeting>(info.level);

                    mLblLevel.text = meeting.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), meeting.prosperity_value.ToString("N0"), "FR", 1);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = meeting.quick_upgrade.ToString();
                        if (meeting.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(meeting.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(meeting.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(meeting.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(meeting.time_required / (1 +
                                                           info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(meeting.time_required /
                                                            (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        // The Meeting case reads its gift from the meeting table.
                        XmlMeeting meetingOld = XmlModel.Get<XmlMeeting>(info.level - 1);
                        // Slot 2 sits directly below the single prosperity row.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, meetingOld.lvup_gift, "EXP", 2);
                    }

                    #endregion

                    break;
                // WarHall shows three benefit rows, never writes the gem label, and puts its gift
                // in slot 4.
                case "WarHall":
                    #region 军机处

                    XmlWarhall warhall = XmlModel.Get<XmlWarhall>(info.level);

                    mLblLevel.text = warhall.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), warhall.prosperity_value.ToString("N0"), "FR", 1);
                    // The captions for these two rows come from the city_build_desc_17 and
                    // city_build_desc_18 language keys. Their values are aggregation and prison.
                    AddItem(XmlModel.GetLanguage("city_build_desc_17"), warhall.aggregation.ToString("N0"), "JJ", 2);
                    AddItem(XmlModel.GetLanguage("city_build_desc_18"), warhall.prison.ToString("N0"), "PJ", 3);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        if (warhall.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(warhall.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(warhall.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(warhall.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(warhall.time_required / (1 +
                                                           info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(warhall.time_required /
                                                            (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        XmlWarhall warhallOld = XmlModel.Get<XmlWarhall>(info.level - 1);
                        // Slot 4 follows the three benefit rows.
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, warhallOld.lvup_gift, "EXP", 4);
                    }

                    #endregion

                    break;
                // Smithy shows prosperity and crit rows, so its gift row takes slot 3.
                case "Smithy":
                    #region 铁匠铺

                    XmlSmithy smithy = XmlModel.Get<XmlSmithy>(info.level);

                    mLblLevel.text = smithy.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), smithy.prosperity_value.ToString("N0"), "FR", 1);
                    // Dividing by 10.0f gives one decimal place: 55 becomes "5.5%", while 50
                    // becomes "5%" because the float's default string drops a trailing zero.
                    string crit = (smithy.strengthen_crit / 10.0f) + "%";
                    AddItem(XmlModel.GetLanguage("smithy_critlv"), crit, "TJ", 2);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = smithy.quick_upgrade.ToString();
                        if (smithy.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(smithy.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(smithy.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(smithy.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(smithy.time_required / (1 +
                                                           info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(smithy.time_required /
                                                            (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        XmlSmithy smithyOld = XmlModel.Get<XmlSmithy>(info.level - 1);
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, smithyOld.lvup_gift, "EXP", 3);
                    }

                    #endregion

                    break;
                // Like Farm, Market has no isNext branch and always uses hour format.
                case "Market":
                    #region 市场

                    XmlMarket market = XmlModel.Get<XmlMarket>(info.level);

                    mLblLevel.text = market.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), market.prosperity_value.ToString("N0"), "FR", 1);
                    // The trading row takes slot 2.
                    AddItem(XmlModel.GetLanguage("marker_trading"), market.trading.ToString("N0"), "QD", 2);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = market.quick_upgrade.ToString();
                        mLblNeedTime.text =
                            TimeHelper.GetStringAllHour(market.time_required + int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        mLblTrueNeedTime.text =
                            TimeHelper.GetStringAllHour(Mathf.FloorToInt(market.time_required /
                                                        (1 + info.stength / 1000.0f) +
                                                        int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }

                    #endregion

                    break;
                // Wall shows two benefit rows, so its gift row takes slot 3.
                case "Wall":
                    #region 城墙

                    XmlWall wall = XmlModel.Get<XmlWall>(info.level);

                    mLblLevel.text = wall.level.ToString();
                    AddItem(XmlModel.GetLanguage("camp_fanrong"), wall.prosperity_value.ToString("N0"), "FR", 1);
                    // Wall durability takes slot 2 under the "WALL" sprite name.
                    AddItem(XmlModel.GetLanguage("wall_durable"), wall.wall_durable.ToString("N0"), "WALL", 2);
                    if (!info.isNext && info.level < Config.MaxLevel)
                    {
                        mLblDiamond.text = wall.quick_upgrade.ToString();
                        if (wall.time_required >= 3600 * 24)
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllDay(wall.time_required +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        else
                            mLblNeedTime.text =
                                TimeHelper.GetStringAllHour(wall.time_required +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd")));
                        if(Mathf.FloorToInt(wall.time_required / (1 + info.stength / 1000.0f)) >= 3600 * 24)
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllDay(Mathf.FloorToInt(wall.time_required / (1 +
                                                           info.stength / 1000.0f) +
                                                           int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                        else
                            mLblTrueNeedTime.text =
                                TimeHelper.GetStringAllHour(Mathf.FloorToInt(wall.time_required /
                                                            (1 + info.stength / 1000.0f) +
                                                            int.Parse(XmlModel.GetLanguage("city_add_cd"))));
                    }
                    else if (info.isNext)
                    {
                        XmlWall wallOld = XmlModel.Get<XmlWall>(info.level - 1);
                        AddItem(XmlModel.Get<XmlEquip>(16).item_name, wallOld.lvup_gift, "EXP", 3);
                    }
                    #endregion

                    break;
            }
            // Only the base time label is toggled; the actual time label keeps whatever visibility
            // it already had.
            mLblNeedTime.gameObject.SetActive(true);
        }
        else
            mLblNeedTime.gameObject.SetActive(false);

        // The "lv" caption follows the level text. Any case that ran this time has rewritten that
        // text.
        mLv.gameObject.SetActive(mLblLevel.text != string.Empty);
        // Each value is centred against its title width, then shifted 55 left. For example, a
        // title 100 wide and a value 60 wide give x = 20 - 55 = -35.
        mLblNeedTime.transform.localPosition =
            new Vector3((mLblNeedTimeTitle.width - mLblNeedTime.width) / 2 - 55, 0, 0);
        // Both labels are re-centred on every non-null commit, including levels above the maximum
        // where the base time label is hidden.
        mLblTrueNeedTime.transform.localPosition =
            new Vector3((mLblTrueNeedTimeTitle.width - mLblTrueNeedTime.width) / 2 - 55, 0, 0);
    }

    /// <summary>
    /// 添加一项
    /// </summary>
    protected void AddItem(string type, string num, string name, int index, string spriteLabel = "")
    {
        // The clone is parented under mItems and recorded, so CommitData removes it before the
        // next commit adds new rows.
        GameObject go = Instantiate(mDescPrefab) as GameObject;
        // The row is recorded as soon as it exists, so the next commit destroys it even if a later
        // step here throws.
        mRows.Add(go);
        // Assigning transform.parent keeps the world transform, so the next lines reset local
        // scale and position to place the row in the container's own space.
        go.transform.parent = mItems.transform;
        go.transform.localScale = Vector3.one;
        // The index is 1-based, so index 1 sits at y = -32 and each step moves down 52 units.
        go.transform.localPosition = new Vector3(20, -32 - (index - 1) * 52);
        // The prefab must carry a TownItemRender component. Without one, GetComponent returns null
        // and SetData throws.
        TownItemRender item = go.GetComponent<TownItemRender>();
        // SetData receives the caption, the value text, the sprite name and the optional label.
        // Every call in CommitData leaves spriteLabel empty.
        item.SetData(type, num, name, spriteLabel);
    }
}
