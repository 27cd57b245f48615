/*
 * Fills one build-menu entry from a BuildMenuData and runs a per-second countdown on its time
 * label. Start looks up the child widgets and wires the click. CommitData picks the icon, name,
 * sign flag and starting seconds by the menu id, then calls StartUpdateTime. That method registers
 * UpdateTime with the UpdateManager, which ticks mTime down until it reaches zero. OnDestroy
 * unregisters the timer so it stops calling into a destroyed item.
 */
using UnityEngine;

/// <summary>
/// 建筑菜单项
/// </summary>
public class UIBuildMenuRender : UIItemRenderer
{
    private UISprite mImg;
    private UILabel mLbName;
    private UILabel mLbTime;
    private GameObject mSign;

    /// <summary>
    /// Seconds left on this entry's countdown; it is reset in CommitData and decremented by
    /// UpdateTime.
    /// </summary>
    private int mTime;

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Start()
    {
        mImg = UnityHelper.GetSprite(transform, "Icon");
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbTime = UnityHelper.GetLabel(transform, "lbTime");
        mSign = UnityHelper.GetObject(transform, "Flag");
        // The flag stays hidden until CommitData shows it from the data's hasSign.
        mSign.SetActive(false);
        // Click handling is attached in code to the item's own GameObject.
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    protected override void CommitData()
    {
        BuildMenuData info = mData as BuildMenuData;
        string icon = "small_menu" + info.id;
        string name = info.name;
        // Ids without a countdown case keep zero here, so their time label comes out empty.
        mTime = 0;
        switch (info.id)
        {
            case "1":
                UIHomeBuild h = info.build as UIHomeBuild;
                // hasSign is only cleared here, never set, so the flag can disappear but not
                // appear by this path.
                if (HomeController.curWorkerCount >= ModelManager.GetModel<CityModel>().buildsCache.maxteam)
                {
                    info.hasSign = false;
                }
                // If the building has a "TimeBar" child, the name is replaced by a language entry
                // and the flag is hidden.
                if (UnityHelper.GetObject(h.transform, "TimeBar") != null)
                {
                    name = XmlModel.GetLanguage("city_shengjizhong");
                    info.hasSign = false;
                }
                break;
            case "3":
                BuildingValue value = info.data as BuildingValue;
                // The icon is swapped only when the building id matches the "Farm" entry's id.
                if (value != null && value.bid == ModelManager.GetModel<CityModel>().GetXmlByName("Farm").id)
                    icon = "small_menu18";
                break;
            case "7":
                // The countdown starts from the user's migrate value.
                mTime = GlobalModel.GetUser().migrate;
                break;
            case "12":
                PlaceValue localValue = info.data as PlaceValue;
                if (localValue != null)
                {
                    mTime = localValue.cold_time;
                    if (localValue.is_friend == 1)
                    {
                        icon = "small_menu20";
                        // This writes info.name and also the local `name` that the label shows.
                        name = info.name = XmlModel.GetLanguage("place_fightf");
                    }
                    else
                    {
                        name = info.name = XmlModel.GetLanguage("place_attack");
                    }
                }
                break;
            case "14":
                // mTime is set only when data is present. Otherwise it stays at zero, as reset
                // before the switch.
                if (info.data != null)
                    mTime = (info.data as PlaceValue).cold_time;
                break;
            case "16":
                if (info.data != null)
                    mTime = (info.data as FarmlandValue).protect_time;
                break;
        }

        mImg.spriteName = icon;
        mLbName.text = name;
        
        mSign.SetActive(info.hasSign);
        StartUpdateTime(); 
    }

    /// <summary>
    /// 开始更新时间
    /// </summary>
    private void StartUpdateTime()
    {
        UpdateTime();

        // Removing before adding keeps one registration even when CommitData runs again for a
        // reused item.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
    }

    /// <summary>
    /// For example, with mTime 3 the first call shows 3 and leaves 2, later ticks show 2 and 1, and
    /// the next call finds 0, clears the label and unregisters.
    /// </summary>
    private void UpdateTime()
    {
        if (mTime <= 0)
        {
            mLbTime.text = string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
        else
        {
            // The formatted time is wrapped in a colour markup tag for the label.
            mLbTime.text = "[ff0000]" + TimeHelper.GetStringAllHour(mTime) + "[-]";
            mTime--;
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            // The listener gets the menu id and the whole data object.
            eventHandler((mData as BuildMenuData).id, mData);
        }
    }
}
