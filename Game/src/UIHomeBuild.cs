using UnityEngine;

/// <summary>
/// 主城建筑: one building of the home city. Its xml places and names it, its data is the server's
/// BuildingValue (level, stored resource). A tap opens the build menu once the player's level has
/// reached the building's open_point. The Farm and the Houses fill their store every second from
/// the level's output (curNum), up to the level's cap, when the build gets a flag until the store
/// is collected.
/// </summary>
public class UIHomeBuild : UIBuild
{
    /// <summary>
    /// 新解锁按钮: shown on a building the player may build (open, no level yet) until its first
    /// upgrade.
    /// </summary>
    private GameObject mUnlock;

    private float mCurNum;
    private float mOutput;
    private float mMaxNum;

    /// <summary>
    /// The server's state of this building; null before the building info arrives, or for a
    /// building the server does not list.
    /// </summary>
    public BuildingValue buildData
    {
        get { return mData as BuildingValue; }
    }

    /// <summary>
    /// 当前储量: the resource stored in the Farm (grain) or a House (silver) and not collected yet;
    /// 0 for other buildings.
    /// </summary>
    public float curNum
    {
        get { return mCurNum; }
    }

    protected override void Start()
    {
        mUnlock = UnityHelper.GetObject(transform, "Unlock");
        UIEventListener.Get(mUnlock).onClick = OnClickBuild;
        base.Start();
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStore);
    }

    protected override void CommitData()
    {
        BuildingValue value = buildData;
        int level = value == null ? 0 : value.clv;
        bool isOpen = GlobalModel.GetUser().level >= mXml.open_point;

        mLbName.text = mXml.name;
        mLbLevel.text = level > 0 ? "Lv." + level : string.Empty;
        mBuild.spriteName = mXml.GetSpriteByLevel(level);
        mBuild.MakePixelPerfect();
        mUnlock.SetActive(isOpen && level == 0);

        StartStore(value);
    }

    protected override void OnClickBuild(GameObject go)
    {
        if (GlobalModel.GetUser().level < mXml.open_point)
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("com_playeropen"), mXml.open_point));
        }
        else
        {
            BuildMenuPopup.Show(this);
        }
        base.OnClickBuild(go);
    }

    /// <summary>
    /// 主城去除新解锁的button, after the upgrade that gave the building its first level.
    /// </summary>
    public void RemoveUnlockButton()
    {
        if (mUnlock != null)
        {
            mUnlock.SetActive(false);
        }
    }

    /// <summary>
    /// The build menu sent the collection request: the store is emptied and its amount rises from
    /// the building. The top bar, held back meanwhile (GlobalModel.needDelay, set by the request),
    /// then shows the resources the server pushed.
    /// </summary>
    public void OnCollection()
    {
        TextAlert.Show("+" + Mathf.FloorToInt(mCurNum), Color.green);
        ClearFlag(0);
        UpdateManager.GetInstance().DelayCall(EndCollection, 1f);
    }

    private void EndCollection()
    {
        GlobalModel global = GlobalModel.GetInstance();
        global.needDelay = false;
        global.NotifyAnObserver("UpdateResource", null);
    }

    /// <summary>
    /// Sets the store to num (0 after a collection) and takes away the build's flag.
    /// </summary>
    public void ClearFlag(int num)
    {
        mCurNum = num;
        CityController.RemoveFlag(transform);
    }

    /// <summary>
    /// 升级特效: the building swells and settles back once.
    /// </summary>
    public void ShowLevelUpEffect()
    {
        TweenScale tween = TweenScale.Begin(mBuild.gameObject, 0.5f, Vector3.one);
        tween.from = new Vector3(1.2f, 1.2f, 1f);
        tween.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// The stored amount starts from the server's money and grows by the level's output per
    /// second: grain for the Farm, silver for the Houses.
    /// </summary>
    private void StartStore(BuildingValue value)
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStore);
        mOutput = 0;
        mMaxNum = 0;
        if (value == null)
        {
            return;
        }
        if (mXml.key == "Farm")
        {
            XmlFarm farm = XmlModel.Get<XmlFarm>(value.clv);
            if (farm != null)
            {
                mOutput = farm.grain_second;
                mMaxNum = farm.maxgrain;
            }
        }
        else if (mXml.key.StartsWith("House"))
        {
            XmlResidence house = XmlModel.Get<XmlResidence>(value.clv);
            if (house != null)
            {
                mOutput = house.gold_output_seconds;
                mMaxNum = house.maxgold;
            }
        }
        if (mOutput > 0)
        {
            mCurNum = value.money;
            UpdateManager.GetInstance().AddTimerHandler(UpdateStore, 1, -1);
        }
    }

    private void UpdateStore()
    {
        if (mCurNum < mMaxNum)
        {
            mCurNum = Mathf.Min(mCurNum + mOutput, mMaxNum);
        }
        else if (!CityController.HasFlag(transform))
        {
            // 仓满: the full store shows the build's flag until it is collected.
            CityController.AddBuildFlag(this, 0);
        }
    }
}
