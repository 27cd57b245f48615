/*
 * Shows a ring of action buttons over a clicked building or map spot, with an info panel filled
 * from the data object that spot carries. At most one menu is open at a time, and it is parented
 * to the building. Calling Show again on the same building closes the menu instead of reopening
 * it. SetData turns the building's xml menu string into list items, and CommitData pushes those
 * items into the circle list and fills the labels according to the runtime type of mData.
 * OnClickItem sends the chosen item id to models, windows or popups and then closes the menu.
 * Farmland hold time is counted down by a repeating timer, which is unregistered when the
 * countdown ends and when the popup is destroyed.
 */
using UnityEngine;
using System;

public class BuildMenuPopup : Popup
{
    /// <summary>
    /// The menu that is currently open. Show sets it and OnClose clears it, so opening a new menu
    /// closes the previous one first.
    /// </summary>
    private static BuildMenuPopup mInstance;
    private UICircleContent mList;
    private UILabel mLbTop;
    private UILabel mLbCenter;
    private UILabel mLbBottom;
    private GameObject mInfo;
    private UIBuild mLastBuild;
    private XmlBuild mXml;
    /// <summary>
    /// Its runtime type decides the info layout in CommitData and what OnClickItem casts it to:
    /// BuildingValue, WorldCityValue, PlaceValue or FarmlandValue. It can be null when the building
    /// carries no data.
    /// </summary>
    public System.Object mData;
    /// <summary>
    /// Built by SetData and handed to the circle list in CommitData, so SetData must run before the
    /// commit.
    /// </summary>
    private ListCollection mListCollection;
    /// <summary>
    /// Seconds left on the farmland countdown. UpdateFarmTime shows the value and then decrements
    /// it on each tick.
    /// </summary>
    private int mHoldTime;

    public UIBuild lastBuild
    {
        get
        {
            return mLastBuild;
        }
    }

    public XmlBuild xml
    {
        get
        {
            return mXml;
        }
    }

    /// <summary>
    /// The child paths looked up here must exist in the prefab. Item clicks go to OnClickItem, and
    /// a click on the popup's own object (including the full-screen collider added by Show) closes
    /// the menu.
    /// </summary>
    protected override void Start()
    {
        mInfo = UnityHelper.GetObject(transform, "Info");
        mLbTop = UnityHelper.GetLabel(mInfo, "lbTop");
        mLbCenter = UnityHelper.GetLabel(mInfo, "lbCenter");
        mLbBottom = UnityHelper.GetLabel(mInfo, "lbBottom");

        mList = UnityHelper.Get<UICircleContent>(transform, "CircleList");
        mList.ItemRenderer = AssetManager.LoadAtModule("BuildMenuItemRenderer", "City");
        mList.eventHandler = OnClickItem;
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) { OnClose(); };
        base.Start();
    }

    protected void OnDestroy()
    {
        // Without this, the repeating timer would keep writing to a label of a destroyed popup.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
    }

    protected override void CommitData()
    {
        // Only the first matching type branch runs. A data object of any other type leaves the
        // labels unchanged.
        mList.DataProvider = mListCollection;
        if (mInfo.activeSelf)
        {
            if (mData is BuildingValue)
            {
                BuildingValue value = mData as BuildingValue;
                mLbTop.text = mXml.name;
                mLbCenter.text = value.clv.ToString() + XmlModel.GetLanguage("com_ji");
                // The server timestamp is shown as a wall-clock time, zero-padded; for example
                // 9:05:03 is shown as "09:05:03".
                DateTime time = TimeHelper.GetServerTime(value.ptime);
                mLbBottom.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hour, time.Minute, time.Second);
            }
            else if (mData is WorldCityValue)
            {
                mLbTop.text = mXml.name;
                // The level range covers 20 levels starting at open_point; for example, open_point
                // 10 gives "10-30".
                mLbCenter.text = XmlModel.GetLanguage("city_xianzhi") + mXml.open_point + "-" + (mXml.open_point + 20) + XmlModel.GetLanguage("com_ji");
                mLbBottom.text = mXml.desc;
            }
            else if (mData is PlaceValue)
            {
                PlaceValue value = mData as PlaceValue;
                mLbTop.text = value.nickname;
                mLbCenter.text = value.level.ToString() + XmlModel.GetLanguage("com_ji");
            }
            else if (mData is FarmlandValue)
            {
                FarmlandValue value = mData as FarmlandValue;
                XmlPlaceOutput xml = XmlModel.Get<XmlPlaceOutput>(value.type);
                // When level is 0 or less, the top label keeps whatever text it already had. The
                // [ffff00]…[-] pairs are NGUI colour tags.
                if (value.level > 0)
                {
                    mLbTop.text = value.nickname + "[ffff00] Lv." + value.level + "[-]";
                }
                mLbCenter.text = "[ffff00]" + xml.output_quantity + "[-]";
                // A positive end_time starts a live countdown from that value. Otherwise the fixed
                // seize_time from the output table is shown.
                if (value.end_time > 0)
                {
                    mHoldTime = value.end_time;
                    StartUpdateFarmTime();
                }
                else
                {
                    mLbBottom.text = "[00ff00]" + TimeHelper.GetStringAllHour(xml.seize_time) + "[-]";
                }
            }
        }
    }

    /// <summary>
    /// Adds a 130x130 ring sprite that pulses between 0.7 and 0.9 scale over one second using
    /// ping-pong easing. The sprite's position depends on whether mXml.id is at or below 13000002.
    /// </summary>
    private void ShowRing()
    {
        UIAtlas atlas = AssetManager.LoadAtCommon("Controls").GetComponent<UIAtlas>();
        if (atlas != null)
        {
            UISprite sprite = NGUITools.AddSprite(gameObject, atlas, "ring");
            sprite.SetDimensions(130, 130);
            sprite.transform.localPosition = mXml.id <= 13000002 ? new Vector3(0f, -155) : new Vector3(-55f, -145);
            sprite.depth = 6;
            TweenScale ts = TweenScale.Begin(sprite.gameObject, 1f, new Vector3(0.9f, 0.9f));
            ts.from = new Vector3(0.7f, 0.7f);
            ts.method = UITweener.Method.EaseInOut;
            ts.style = UITweener.Style.PingPong;
        }
    }

    private void StartUpdateFarmTime()
    {
        // Draws the label at once instead of waiting a full tick. Removing the handler before
        // adding it keeps a repeated CommitData from registering it twice.
        UpdateFarmTime();
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdateFarmTime, 1, -1);
    }

    private void UpdateFarmTime()
    {
        // Because the value is shown before it is decremented, a start of 3 displays 3, 2 and 1,
        // then clears the label and stops the timer on the tick when the value reaches 0.
        if (mHoldTime <= 0)
        {
            mLbBottom.text = string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateFarmTime);
            return;
        }
        mLbBottom.text = "[00ff00]" + TimeHelper.GetStringAllHour(mHoldTime) + "[-]";
        --mHoldTime;
    }

    protected override void OnClose()
    {
        // Cleared right away, before the close animation ends, so a Show during the animation
        // builds a fresh menu rather than toggling this one. The popup is removed and the
        // building's colour tween set in Show is undone only when the animation finishes.
        mInstance = null;
        mList.PlayCloseAnim(new EventDelegate.Callback(()=>
        {
            PopupManager.RemovePopup(gameObject);
            mLastBuild.SetTweenColor(false);
        }));
    }

    /// <summary>
    /// type is the item id taken from the menu string in SetData. Every case, including "18" and
    /// unknown ids, falls through to OnClose at the end, so any click closes the menu.
    /// </summary>
    private void OnClickItem(string type, System.Object data)
    {
        AudioManager.PlayButtonSound();
        switch (type)
        {
            case "1":
                UIHomeBuild node = (data as BuildMenuData).build as UIHomeBuild;
                // If the building already has a TimeBar child, a message is shown instead of
                // sending another upgrade request.
                if (UnityHelper.GetObject(node.transform, "TimeBar") != null)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("city_shengjizhong"));
                }
                else
                {
                    ModelManager.GetModel<CityModel>().RequsetUpGradeBuilding((mData as BuildingValue).bid, 0);
                }
                break;
            case "2":
                {
                    CityModel city = ModelManager.GetModel<CityModel>();
                    // This check has three outcomes. With silver below the vault capacity of the
                    // current storage level, the payment is requested. At or above that capacity,
                    // if storage is below town level, a confirm dialog is shown where choosing 1
                    // opens the Storage window. Otherwise a plain message is shown.
                    if (GlobalModel.GetUser().silver < XmlModel.Get<XmlWarehouse>(city.storageLevel).vault)
                    {
                        city.RequestGetOfficePaid();
                    }
                    else if (city.storageLevel < city.townLevel)
                    {
                        string content = ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku");
                        string title = string.Empty;
                        int style = Alert.YELLOW_OKANDCANCEL;
                        CloseEventHandler closeHandler = delegate (int detail)
                        {
                            if (detail == 1)
                            {
                                Window.Show("Storage");
                            }
                        };
                        Alert.Show(content, title, style, null, closeHandler);
                    }
                    else
                    {
                        LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
                    }
                    break;
                }
            case "3":
                {
                    CityModel city = ModelManager.GetModel<CityModel>();
                    XmlWarehouse xmlWarehouse = XmlModel.Get<XmlWarehouse>(city.storageLevel);
                    // Building 22000008 checks forage against granary capacity, and every other
                    // building checks silver against vault capacity. Both follow the same
                    // three-way flow as case "2", and after a collection request the building
                    // plays OnCollection.
                    if ((mXml.id == 22000008))
                    {
                        if (GlobalModel.GetUser().forage < xmlWarehouse.granary)
                        {
                            city.RequestCollectionProc((mData as BuildingValue).bid, 0);
                            (mLastBuild as UIHomeBuild).OnCollection();
                        }
                        else if (city.storageLevel < city.townLevel)
                        {
                            string content = ActionResult.PrintMsg("100_10_3") + "\n" + XmlModel.GetLanguage("town_shengjicangku");
                            string title = string.Empty;
                            int style = Alert.YELLOW_OKANDCANCEL;
                            CloseEventHandler closeHandler = delegate (int detail)
                            {
                                if (detail == 1)
                                {
                                    Window.Show("Storage");
                                }
                            };
                            Alert.Show(content, title, style, null, closeHandler);
                        }
                        else
                        {
                            LabelAlert.Show(ActionResult.PrintMsg("100_10_3"));
                        }
                    }
                    else
                    {
                        if (GlobalModel.GetUser().silver < xmlWarehouse.vault)
                        {
                            city.RequestCollectionProc((mData as BuildingValue).bid, 0);
                            (mLastBuild as UIHomeBuild).OnCollection();
                        }
                        else if (city.storageLevel < city.townLevel)
                        {
                            string content = ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku");
                            string title = string.Empty;
                            int style = Alert.YELLOW_OKANDCANCEL;
                            CloseEventHandler closeHandler = delegate (int detail)
                            {
                                if (detail == 1)
                                {
                                    Window.Show("Storage");
                                }
                            };
                            Alert.Show(content, title, style, null, closeHandler);
                        }
                        else
                        {
                            LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
                        }
                    }
                }
                break;
            case "4":
                Window.Show(mXml.key);
                break;
            case "5":
                ModelManager.GetModel<PlaceModel>().cityData = mData as WorldCityValue;
                ModuleManager.Show("Place");
                break;
            case "6":
                {
                    FamilyModel family = ModelManager.GetModel<FamilyModel>();
                    // Places with an id below 13000002 do nothing here except close the menu.
                    if ((mData as WorldCityValue).place_id >= 13000002)
                    {
                        family.nowCityID = (mData as WorldCityValue).place_id;
                        family.RequestOpenCityWar(family.nowCityID);
                    }
                }
                break;
            case "7":
                ModelManager.GetModel<PlaceModel>().RequestChangeCity(mXml.id);
                break;
            case "8":
                WorldDescPopup.Show(mXml, mData as WorldCityValue);
                break;
            case "9":
                PlaceDescPopup.Show(mXml, mData as PlaceValue);
                break;
            case "10":
                ModelManager.GetModel<MailModel>().OpenView(true, (mData as PlaceValue).nickname);
                break;
            case "11":
                {
                    var value = mData as PlaceValue;
                    if (value.is_friend == 1)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("place_already"));
                    }
                    else
                    {
                        Alert.Show(string.Format(XmlModel.GetLanguage("place_addfriend"), value.nickname), XmlModel.GetLanguage("com_tips"),
                            Alert.YELLOW_OKANDCANCEL, null, delegate (int de){
                                if (de == 1)
                                {
                                    ModelManager.GetModel<FriendModel>().RequestApplyFriend(value.nickname);
                                }
                            });
                    }
                }
                break;
            case "12":
                {
                    var value = mData as PlaceValue;
                    // With a positive cold_time, an invincible target (invin 1) is refused. Any
                    // other target needs confirmation first, and then the fight is sent with 1 as
                    // its third argument. Without cold time, the fight is sent at once with 0.
                    if (value.cold_time > 0)
                    {
                        if (value.invin == 1)
                        {
                            LabelAlert.Show(XmlModel.GetLanguage("place_enableattack"));
                        }
                        else
                        {
                            // Replace turns a literal backslash-n in the language text into a real
                            // line break.
                            Alert.Show(string.Format(XmlModel.GetLanguage("place_confirmfight"), GlobalModel.GetInstance().GetItemCount(12030003)).Replace("\\n", "\n"), string.Empty,
                              Alert.YELLOW_OKANDCANCEL, null, delegate (int detail)
                              {
                                  if(detail == 1)
                                  {
                                      ModelManager.GetModel<BattleModel>().RequestBattleFight("placebattle", new object[] { value.user_id, GlobalModel.GetUser().id, 1,0,value.is_friend });
                                  }
                              });
                        }
                    }
                    else
                    {
                        ModelManager.GetModel<BattleModel>().RequestBattleFight("placebattle", new object[] { value.user_id, GlobalModel.GetUser().id, 0, 0, value.is_friend });
                    }
                }
                break;
            case"13":
                {
                    string title = XmlModel.GetLanguage("place_qingshuru");
                    string label = XmlModel.GetLanguage("place_dianjishuru");
                    EventHandler textHandler = (msg) =>
                    {
                        ModelManager.GetModel<PlaceModel>().RequestChangeMessage(msg.ToString());
                    };
                    InputAlert.Show(title, label, textHandler, 100);
                }
                break;
            case"14":
                {
                    // Buying protection is allowed only when cold_time is 0 or less.
                    if((mData as PlaceValue).cold_time > 0)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("place_enablebuy"));
                    }
                    else
                    {
                        EventHandler eventHandler = (object obj) =>
                          {
                              ModelManager.GetModel<PlaceModel>().RequestBuyProtect(obj);
                          };
                        PlaceProtectPopup.Show(eventHandler);
                    }
                }
                break;
            case"15":
                {
                    FarmlandValue value = mData as FarmlandValue;
                    // place_id is held as a string and parsed here, so non-numeric text throws a
                    // FormatException.
                    ModelManager.GetModel<MineModel>().RequestGiveupFarm(int.Parse(value.place_id), value.area_id, value.pos);
                }
                break;
            case"16":
                {
                    // The farm is re-read from mData inside the dialog callback, so it uses
                    // whatever mData holds at the moment of confirmation.
                    Alert.Show(XmlModel.GetLanguage("place_buyprotect"), XmlModel.GetLanguage("com_tips"),Alert.YELLOW_OKANDCANCEL,null,delegate(int delait){
                        if(delait == 1)
                        {
                            FarmlandValue value = mData as FarmlandValue;
                            ModelManager.GetModel<MineModel>().RequestProtectFarm(int.Parse(value.place_id), value.area_id, value.pos);
                        }
                    });
                }
                break;
            case "17":
                {
                    FarmlandValue value = mData as FarmlandValue;
                    // Unlike cases "15" and "16", place_id is passed to the battle request as its
                    // raw string.
                    ModelManager.GetModel<BattleModel>().RequestBattleFight("farmlangbattle", new object[] { value.place_id, value.area_id, value.pos });
                }
                break;
            case "18":
                break;
            case"19":
                {
                    ModelManager.GetModel<TrainingModel>().RequestRescuit();
                }
                break;
        }
        OnClose();
    }

    /// <summary>
    /// Menu groups are separated by '#', and xml.index picks one group. Within a group, items are
    /// separated by ',' and each item is "id|name". For example, "1|A,4|B#5|C" with index 0 yields
    /// items 1 and 4. An item without a '|' throws when item[1] is read.
    /// </summary>
    public void SetData(UIBuild build)
    {
        mLastBuild = build;
        mData = mLastBuild.data;
        mXml = mLastBuild.xml;
        mListCollection = new ListCollection();
        string[] menu = mXml.menu.Split('#');
        var items = menu[build.xml.index].Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            // A continue inside this switch skips the whole item, so that item is never added to
            // the list.
            var item = items[i].Split('|');
            BuildMenuData data = new BuildMenuData();
            switch (item[0])
            {
                case "1":
                    {
                        if(mData == null)
                            continue;
                        var value = mData as BuildingValue;
                        // Upgrade is left out when there is no data or when the building is
                        // already at Config.MaxLevel.
                        if (value.clv >= Config.MaxLevel)
                            continue;
                        if (value.bid == 22000001)
                            data.hasSign = GlobalModel.GetUser().level > value.clv;
                        else
                            data.hasSign = ModelManager.GetModel<CityModel>().townLevel > value.clv;
                        data.hasSign = false;
                    }
                    break;
                case "2":
                    // The flag is set while the city has not yet been paid.
                    data.hasSign = !ModelManager.GetModel<CityModel>().isPaid;
                    break;
                case "4":
                    data.hasSign = CityController.HasFlag(mLastBuild.transform);
                    break;
                case "12":
                    // Attack is left out for a target whose invin is 1.
                    if (mData != null && (mData as PlaceValue).invin == 1)
                        continue;
                    break;
            }
            data.id = item[0];
            data.name = item[1];
            data.data = mData;
            data.build = build;
            mListCollection.Add(data);
        }
    }

    public static void Show(UIBuild build, float offsetX = 0, float offsetY = 100, bool isOverly = false)
    {
        // The default offset places the menu 100 units above the building's origin.
        Vector3 offset = new Vector3(offsetX, offsetY);
        Show(build, offset, isOverly);
    }

    public static void Show(UIBuild build, Vector3 offset, bool isOverly = false)
    {
        if (mInstance != null)
        {
            // Asking again for the same building id closes the open menu and opens nothing, which
            // makes Show a toggle.
            if (mInstance.mLastBuild != null && mInstance.mLastBuild.xml.id == build.xml.id)
            {
                mInstance.OnClose();
                return;
            }
            else
            {
                mInstance.OnClose();
            }
        }
        GameObject prefab = AssetManager.LoadAtModule("BuildMenuPopup", "City");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        // Parenting to the building makes the offset relative to it and keeps the menu moving with
        // it.
        go.transform.parent = build.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = offset;
        mInstance = go.GetComponent<BuildMenuPopup>();
        // SetData must come before InvalidNow so the fields and list are ready when the data is
        // committed.
        mInstance.SetData(build);
        mInstance.InvalidNow();
        build.SetTweenColor(true);
        // Adds a screen-sized collider whose clicks reach the close handler set in Start. The
        // centre cancels the offset and the positions of the building and its parent. For example,
        // a parent at (100,0), a building at (50,20) and an offset of (0,100) give a centre of
        // (-150,-120).
        if (isOverly)
        {
            BoxCollider collider = mInstance.gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(Config.RealWidth, Config.RealHeight, 0);
            collider.center = -build.transform.parent.localPosition - build.transform.localPosition - offset;
        }
    }

    public static void Close()
    {
        // Does nothing when no menu is open.
        if (mInstance != null)
        {
            mInstance.OnClose();
        }
    }
}
