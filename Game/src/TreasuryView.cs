/*
 * Runs the treasury map popup: it builds a grid of diamond cells from the treasury model's map
 * data, moves the player marker one cell per button press and reacts to the model's notifications.
 * Start must run first: it subscribes to TreasuryModel and BattleModel notifications, reads the
 * XmlTreasury size and cost tables, creates all cells and calls RefreshInfo to place the player. A
 * press takes the canMove lock and sends a move request through the model. The "Move" notification
 * then steps mCurX/mCurY by the stored direction and runs MoveTo, whose tween callbacks clear fog,
 * pan the map within the computed bounds and resolve the cell's content. Battles hide this view
 * until BattleModel's "Close" notification brings it back, and Show and OnExitSuccess open and
 * close the popup while toggling the city module.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宝库面板
/// </summary>
public class TreasuryView : Controller
{

    /// <summary>
    /// Element types (etype) treated as battle cells: Move asks whether to fight or cross them, and
    /// MoveTo checks them again once the player arrives.
    /// </summary>
    private int[] BATTLE_TYPE = new int[] { 1, 2, 3, 5, 16 };
    /// <summary>
    /// Action-purchase prices shown in the buy prompts; they stay 0 until RefreshInfo reads them
    /// from mDicCost.
    /// </summary>
    private int BUY_ACTION_POWER_COST = 0;//购买行动力 体力
    private int BUY_ACTION_GEM_COST = 0;//购买行动力 金
    /// <summary>
    /// Filled in Move from mDicCost each time a battle cell is approached, and compared against the
    /// remaining rounds before a cross is requested.
    /// </summary>
    private int CROSS_BATTLE_ACTION_COST = 0;//跨越战斗消耗的金币
    //一键通关所需金币
    private int FAST_PASS_COST = 20;
    //最大消耗次数
    private int MAX_COST_TIME = int.MinValue;

    /// <summary>
    /// Half-diamond sizes used by Start to compute map and pan bounds; GetPosition passes the same
    /// values, 75 and 37, as literals.
    /// </summary>
    public const float CELL_X = 75;//菱形Cell的宽
    public const float CELL_Y = 37;//菱形Cell的高
    /// <summary>
    /// Extra downward margin applied only to mMinY, and only when the map is taller than the
    /// screen.
    /// </summary>
    public const float OFFSET = 60;//偏移量

    //地图的行列数
    private int mSizeX;

    private int mSizeY;

    /// <summary>
    /// Starts as mSizeX * mSizeY in Start and is decremented once for each cell whose cop is 1 or
    /// whose etype is 9, 11 or 15.
    /// </summary>
    private int mDiscCount;
    //地图迷雾格子对象
    private Dictionary<string, UITreasuryCell> mCellDict;

    //icon列表
    private Dictionary<int, string> mMapDict;

    //预设
    private GameObject mCellPrefab;

    //地图界面
    private Transform mMapTransform;

    //获得奖励
    private List<CommonRewardValue> mGetRewards;

    /// <summary>
    /// Rewards of the battle just started in MoveTo, kept so OnCloseBattle can credit them after a
    /// win.
    /// </summary>
    private CommonRewardValue[] mFightRewards;

    #region 人物相关
    /// <summary>
    /// Container the hero sprite is parented to; tweening this transform moves the player across
    /// the map.
    /// </summary>
    private Transform mPlayer;
    /// <summary>
    /// Assigned only when the asynchronously loaded hero prefab arrives in CreatePlayer; until then
    /// it is null.
    /// </summary>
    private UIActionAnimation mPlayerAnim;
    #endregion

    #region 操控界面
    private UIButton mBtnUp;
    private UIButton mBtnDown;
    private UIButton mBtnLeft;
    private UIButton mBtnRight;
    #endregion

    /// <summary>
    /// Tweens reused by MoveTo: the player tween runs first and, when it finishes, starts the map
    /// tween.
    /// </summary>
    private TweenPosition mTweenPlayer;
    private TweenPosition mTweenMap;
    private UIButton mBtnClose;
    private UILabel mLblRound;
    private GameObject mTaskFlag;
    /// <summary>
    /// Set true in MoveTo when the server reports TaskFinish or the task count would drop below
    /// zero; nothing in this class resets it.
    /// </summary>
    private bool isCompleteMission;
    /// <summary>
    /// Cost rows keyed by cost_time; lookups fall back to the MAX_COST_TIME row when a count has no
    /// row of its own.
    /// </summary>
    private Dictionary<int, XmlTreasuryCost> mDicCost;
    private TreasuryModel mModel;
    private BattleModel mBattleModel;
    /// <summary>
    /// Direction of the pending move, set only after a move request is sent and read by OnMove to
    /// step the coordinates.
    /// </summary>
    private Direction mCurDir;

    #region 基本参数
    /// <summary>
    /// Allowed range for mMapTransform.localPosition, enforced by NoAnimSetPos, MoveTo and
    /// OnDragMap.
    /// </summary>
    private float mMinX;
    private float mMaxX;
    private float mMinY;
    private float mMaxY;

    /// <summary>
    /// 当前选中列
    /// </summary>
    private int mCurX;
    /// <summary>
    /// 当前选中行
    /// </summary>
    private int mCurY;

    /// <summary>
    /// Win flag of the last battle, stored by OnCloseBattle.
    /// </summary>
    private bool mLastResult = false;

    public TreasuryView()
    {
    }

    protected void OnEnable()
    {
        // Runs each time the view is enabled, which includes coming back from a battle when
        // OnCloseBattle reactivates it.
        AudioManager.GetInstance().PlayMusic("baoku", true, true);
    }
    #endregion

    protected override void Start()
    {
        mIsCorss = false;

        // These five handlers route model replies to OnMove, OnExitSuccess, OnFastPass, OnRefresh
        // and OnBuyAct; OnDestroy removes the same five.
        mModel = ModelManager.GetModel<TreasuryModel>();
        mModel.AddObserver("Move", OnMove);
        mModel.AddObserver("Exit", OnExitSuccess);
        mModel.AddObserver("FastPass", OnFastPass);
        mModel.AddObserver("Update", OnRefresh);
        mModel.AddObserver("TipBuyAct", OnBuyAct);

        // Tells the model the view has entered, and marks it open until OnDestroy clears isOpen.
        mModel.NotifyAnObserver("Enter", null);
        mModel.isOpen = true;

        mBattleModel = ModelManager.GetModel<BattleModel>();
        mBattleModel.AddObserver("Close", OnCloseBattle);

        // Copies rewards already collected on this map, so the reward button and AddReward start
        // from them; a null rewardinfo gives an empty list.
        mGetRewards = new List<CommonRewardValue>();
        if (mModel.mapData.rewardinfo != null)
        {
            foreach (var rev in mModel.mapData.rewardinfo)
            {
                mGetRewards.Add(rev);
            }
        }

        XmlTreasury def = XmlModel.Get("XmlTreasury", mModel.treasuryId) as XmlTreasury;

        #region init param
        // size is read as "X*Y"; e.g. "6*4" gives 6 columns, 4 rows and 24 as the starting
        // mDiscCount.
        string[] size = def.size.Split('*');
        mSizeX = int.Parse(size[0]);//地图大小
        mSizeY = int.Parse(size[1]);
        mDiscCount = mSizeX * mSizeY;//实际最大方格数

        // Pan bounds: with 6*4 and RealWidth 960, totalWidth = 10*75 = 750, halfWidth = 225 and
        // minWidth = 750 - 225 - 480 = 45; as 750 does not exceed 960, mMinX = 45 and mMaxX = 480
        // - 225 - 75 = 180. A map wider than the screen swaps which expression becomes the
        // minimum.
        float totalWidth = (mSizeX + mSizeY) * CELL_X;
        float halfWidth = mSizeX * CELL_X / 2;
        float minWidth = totalWidth - halfWidth - Config.RealWidth / 2;

        if (totalWidth > Config.RealWidth)
        {
            mMinX = Config.RealWidth / 2 - halfWidth - CELL_X;
            mMaxX = minWidth;
        }
        else
        {
            mMinX = minWidth;
            mMaxX = Config.RealWidth / 2 - halfWidth - CELL_X;
        }

        // Same for Y with RealHeight 640: totalHeight = 370, halfHeight = 111 and minHeight = 259,
        // giving mMinY = 259 - 320 = -61 and mMaxY = 320 - 111 - 37 = 172.
        float totalHeight = (mSizeX + mSizeY) * CELL_Y;
        float halfHeight = mSizeX * CELL_Y / 2;
        float minHeight = totalHeight - halfHeight;

        if (totalHeight > Config.RealHeight)
        {
            mMinY = Config.RealHeight / 2 - halfHeight - CELL_Y - OFFSET;
            mMaxY = minHeight - Config.RealHeight / 2;
        }
        else
        {
            mMinY = minHeight - Config.RealHeight / 2;
            mMaxY = Config.RealHeight / 2 - halfHeight - CELL_Y;
        }

        //获取宝库面板的图片
        mMapTransform = UnityHelper.GetObject(this.transform, "MapPanel/MapScalePanel/MapTransform").transform;
        // Initial placement only; RefreshInfo later moves the map to bring the player's cell into
        // view.
        mMapTransform.localPosition = new Vector3(mSizeX * CELL_X / -2, mSizeY * CELL_Y / 2);
        //获取玩家
        mPlayer = UnityHelper.GetObject(mMapTransform, "Player").transform;
        // Loads the hero asynchronously; the sprite and mPlayerAnim appear only when CreatePlayer
        // runs.
        LoadPlayer("bossx0005");

        Transform bg = UnityHelper.GetObject(mMapTransform, "Background").transform;//背景图
        // Centres the background under the diamond grid; def.offset then nudges it by whole
        // pixels.
        bg.localPosition = new Vector3(mSizeX * CELL_X / 2 - totalWidth / 2, mSizeX * CELL_Y / 2 - totalHeight / 2);

        //载入地图的图片
        UITexture ui = (UITexture)bg.gameObject.GetComponent(typeof(UITexture));
        ui.mainTexture = AssetManager.LoadTexture(AssetURI.GetBackgroundPath(def.background));
        ui.width = def.width_bg;

        // offset is read as "i_j", and the two numbers are added to the background's x and y.
        string[] offset = def.offset.Split('_');//偏移量
        int i, j;

        i = int.Parse(offset[0]);
        j = int.Parse(offset[1]);
        ui.transform.localPosition = new Vector3(ui.transform.localPosition.x + i, ui.transform.localPosition.y + j, ui.transform.localPosition.z);

        // Dragging the DragBox pans the map via OnDragMap.
        UIEventListener.Get(UnityHelper.GetObject(this.transform, "UIPanel/DragBox")).onDrag = OnDragMap;

        //控制面板按钮
        Transform panel = UnityHelper.GetObject(this.transform, "UIPanel/ControlPanel").transform;
        mBtnUp = UnityHelper.GetButton(panel, "btnUp");
        // Each arrow button calls Move, which ignores presses while a previous move still holds
        // the canMove lock.
        EventDelegate.Add(mBtnUp.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Move(Direction.UP);
        });

        mBtnDown = UnityHelper.GetButton(panel, "btnDown");
        EventDelegate.Add(mBtnDown.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Move(Direction.DOWN);
        });

        mBtnLeft = UnityHelper.GetButton(panel, "btnLeft");
        EventDelegate.Add(mBtnLeft.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Move(Direction.LEFT);
        });

        mBtnRight = UnityHelper.GetButton(panel, "btnRight");
        EventDelegate.Add(mBtnRight.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Move(Direction.RIGHT);
        });

        //按钮面板
        panel = UnityHelper.GetObject(this.transform, "UIPanel/ButtonPanel").transform;
        mBtnClose = UnityHelper.GetButton(panel, "btnClose");
        // Exit is two-step: OnExitt asks for confirmation and requests the exit, and the model's
        // "Exit" notification then runs OnExitSuccess.
        EventDelegate.Add(mBtnClose.onClick, OnExitt);
        UnityHelper.GetLabel(mBtnClose, "Label").text = XmlModel.GetLanguage("trea_exc");

        UIButton btnPass = UnityHelper.GetButton(panel, "btnPass");
        UnityHelper.GetLabel(btnPass.transform, "Label").text = XmlModel.GetLanguage("trea_pass");
        EventDelegate.Add(btnPass.onClick, delegate ()
       {
           AudioManager.PlayButtonSound();
           // With SettingConfig.isGoldOneKeyPass set, fast pass first asks to confirm
           // FAST_PASS_COST and only detail 1 sends the request; otherwise the request goes out at
           // once. The result arrives as "FastPass" in OnFastPass.
           if (SettingConfig.isGoldOneKeyPass)
           {
               Alert.Show(string.Format(XmlModel.GetLanguage("trea_buy_one_pass_info"), FAST_PASS_COST),
               XmlModel.GetLanguage("com_tips"), 3, null, (detail) =>
               {
                   if (detail == 1)
                   {
                       //请求一键通关
                       mModel.RequsetFastPass();
                   }
               });
           }
           else
           {
               mModel.RequsetFastPass();
           }
         
       });

        UIButton btnReward = UnityHelper.GetButton(panel, "btnReward");
        UnityHelper.GetLabel(btnReward.transform, "Label").text = XmlModel.GetLanguage("trea_reward");
        EventDelegate.Add(btnReward.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            // Shows everything gathered so far, including the rewards merged in by AddReward.
            RewardPopup.Show(mGetRewards, XmlModel.GetLanguage("trea_reward"));
        });

        #region 获取宝库费用
        // Builds the cost table and records the largest cost_time as the fallback key. A repeated
        // cost_time makes Dictionary.Add throw, and an empty table leaves MAX_COST_TIME at
        // int.MinValue, so RefreshInfo's lookups would throw KeyNotFoundException.
        List<XmlTreasuryCost> list = XmlModel.GetAll<XmlTreasuryCost>();
        mDicCost = new Dictionary<int, XmlTreasuryCost>();
        foreach (XmlTreasuryCost xmlCost in list)
        {
            mDicCost.Add(xmlCost.cost_time, xmlCost);

            if (xmlCost.cost_time > MAX_COST_TIME)
                MAX_COST_TIME = xmlCost.cost_time;
        }
        #endregion

        mLblRound = UnityHelper.GetLabel(this.transform, "UIPanel/InfoPanel/background/lbRound");
        UILabel lblName = UnityHelper.GetLabel(this.transform, "UIPanel/InfoPanel/background/lbTitle");//宝库名称
        lblName.text = def.name;

        UILabel lblRoundTip = UnityHelper.GetLabel(this.transform, "UIPanel/InfoPanel/background/lbRoundTip");
        lblRoundTip.text = XmlModel.GetLanguage("trea_round");

        UIButton btnAddAct = UnityHelper.GetButton(this.transform, "UIPanel/InfoPanel/background/btnAddAct");
        EventDelegate.Add(btnAddAct.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            // Offers two purchase options carrying the gem and power costs; the detail the alert
            // returns is forwarded to RequsetTreasuryBuyAction.
            Alert.Show(XmlModel.GetLanguage("trea_buy_act"), XmlModel.GetLanguage("com_tips"), 1, null, (detail) =>
            {
                //购买宝库行动力
                mModel.RequsetTreasuryBuyAction(detail);
            }, "#D#    " + BUY_ACTION_GEM_COST, "#O#    " + BUY_ACTION_POWER_COST, true);
        });

        //任务提示
        mTaskFlag = UnityHelper.GetObject(this.transform, "UIPanel/InfoPanel/taskFlag");
        UIEventListener.Get(mTaskFlag).onClick = delegate (GameObject go)
        {
            AudioManager.PlayButtonSound();
            // Shows the first task's start dialogue and its progress as max - cur over max; e.g.
            // max 5 and cur 2 display "3 / 5".
            if (mModel.mapData != null && mModel.mapData.taskvo != null && mModel.mapData.taskvo.Length > 0)
            {
                XmlTreasuryTask taskDef = XmlModel.Get<XmlTreasuryTask>(mModel.mapData.taskvo[0].taskid);
                if (taskDef != null)
                {
                    Alert.Show(string.Format("{0}\n{1} / {2}", taskDef.start_dialogue, mModel.mapData.taskvo[0].max - mModel.mapData.taskvo[0].cur, mModel.mapData.taskvo[0].max));
                }
            }
        };
        #endregion

        #region icon列表
        // Icons for this treasury come first, taken from XmlTreasuryMap rows whose map_id matches;
        // the first row per element_id wins. Generic XmlTreasuryIcon entries then fill only
        // element ids still missing, so map-specific icons take precedence.
        List<XmlTreasuryMap> maps = XmlModel.GetAll<XmlTreasuryMap>();
        mMapDict = new Dictionary<int, string>();
        foreach (XmlTreasuryMap map in maps)
        {
            if (map.map_id == mModel.treasuryId && !mMapDict.ContainsKey(map.element_id))
            {
                mMapDict.Add(map.element_id, map.tre_icon);
            }
        }

        List<XmlTreasuryIcon> icons = XmlModel.GetAll<XmlTreasuryIcon>();
        foreach (XmlTreasuryIcon icon in icons)
        {
            if (!mMapDict.ContainsKey(icon.element_id))
            {
                mMapDict.Add(icon.element_id, icon.icon);
            }
        }
        #endregion

        #region 宝库地图格子
        // Cells are keyed by their "x_y" coordinate string, the same key GetCell and the fog
        // helpers build; a repeated coor would make Add throw.
        mCellDict = new Dictionary<string, UITreasuryCell>();
        mCellPrefab = AssetManager.LoadAtModule("TreasuryCell", "Treasury");
        foreach (TreasuryMapDataValue data in mModel.mapData.mapdata)
        {
            mCellDict.Add(data.coor, CreateTreasuryCell(data));

            if (mMapDict.ContainsKey(data.eid))
            {
                mCellDict[data.coor].spriteIcon = mMapDict[data.eid];
            }

            // Cells with cop 1 or etype 9, 11 or 15 are not counted in mDiscCount; 9, 11 and 15
            // are also the types Move refuses to enter.
            if (data.cop == 1 || data.etype == 9 || data.etype == 11 || data.etype == 15)
            {
                --mDiscCount;
            }
        }
        #endregion

        // RefreshInfo places the player and map and ends in Freedom, which opens the move lock for
        // the first press.
        RefreshInfo();
        CloudAlert.Hide(null, 0.7f);

        base.Start();
    }

    #region logic use

    protected override void OnDestroy()
    {
        // Unsubscribes exactly the handlers Start added; the null checks cover a view destroyed
        // before Start assigned the models.
        if (mModel != null)
        {
            mModel.isOpen = false;

            mModel.RemoveObserver("Move", OnMove);
            mModel.RemoveObserver("Exit", OnExitSuccess);
            mModel.RemoveObserver("FastPass", OnFastPass);
            mModel.RemoveObserver("Update", OnRefresh);
            mModel.RemoveObserver("TipBuyAct", OnBuyAct);
        }

        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Close", OnCloseBattle);
        }
    }

    private void LoadPlayer(string img)
    {
        // The hero is loaded facing RIGHTUP, the same facing OnMove uses for UP.
        AssetManager.LoadHeroPrefab(img,
            (data) =>
            {
                CreatePlayer(data as GameObject);
            }, UIActionAnimation.Dire.RIGHTUP);
    }

    private void CreatePlayer(GameObject prefab)
    {
        GameObject player = GameObject.Instantiate(prefab);

        player.transform.parent = mPlayer;
        player.transform.localScale = new Vector3(1f, 1f, 1f);
        // Offsets the sprite inside the player container; depth 4 fixes its NGUI drawing order.
        player.transform.localPosition = new Vector3(8f, 25f);
        player.SetActive(true);

        mPlayerAnim = player.GetComponent("UIActionAnimation") as UIActionAnimation;

        UISprite sp = player.GetComponent("UISprite") as UISprite;
        sp.depth = 4;
    }

    /// <summary>
    /// 创建宝库地图格子
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private UITreasuryCell CreateTreasuryCell(TreasuryMapDataValue data)
    {
        // Names the cell after its coordinate and places it through GetPosition, so coor must
        // parse as two integers joined by '_'.
        GameObject go = GameObject.Instantiate(mCellPrefab);
        go.transform.parent = mMapTransform;
        go.transform.localScale = Vector3.one;
        go.name = data.coor;

        string[] pos = data.coor.Split('_');
        go.transform.localPosition = GetPosition(int.Parse(pos[0]), int.Parse(pos[1]));

        UITreasuryCell cell = go.GetComponent<UITreasuryCell>();
        cell.data = data;

        return cell;
    }

    private UITreasuryCell GetCell(int x, int y)
    {
        // Builds the "x_y" key; coordinates off the grid or without a cell return null rather than
        // throwing.
        return GetCell(x + "_" + y);
    }

    private UITreasuryCell GetCell(string pos)
    {
        if (mCellDict.ContainsKey(pos))
        {
            return mCellDict[pos];
        }

        return null;
    }

    private void OnExitt()
    {
        AudioManager.PlayButtonSound();
        Alert.Show(XmlModel.GetLanguage("trea_exit"), XmlModel.GetLanguage("com_tips"), 3, null, (detail) =>
        {
            if (detail == 1)
            {
                //退出宝库
                mModel.RequsetTreasuryExit();
            }
        });
    }

    private void OnExitSuccess(object data)
    {
        // Closes this popup and shows the city again, undoing Show; also reached after fast pass
        // and after etype 1 rewards.
        PopupManager.RemovePopup(gameObject);
        ModuleManager.City.SetActive(true);
    }

    private void RefreshInfo()
    {
        mLblRound.text = mModel.mapData.round.ToString();


        // Prices are chosen by purchase count: the next purchase uses row buy_proc + 1, or buy_add
        // + 1 for actions. E.g. with rows 1 to 5, buy_proc 2 reads row 3 and buy_proc 7 falls back
        // to row 5, the largest cost_time.
        FAST_PASS_COST = mDicCost[mDicCost.ContainsKey(mModel.mapData.buy_proc + 1) ? mModel.mapData.buy_proc + 1 : MAX_COST_TIME].GetGoldCost().num;

        BUY_ACTION_POWER_COST = mDicCost[mDicCost.ContainsKey(mModel.mapData.buy_add + 1) ? mModel.mapData.buy_add + 1 : MAX_COST_TIME].GetMobilityPowerCost().num;

        BUY_ACTION_GEM_COST = mDicCost[mDicCost.ContainsKey(mModel.mapData.buy_add + 1) ? mModel.mapData.buy_add + 1 : MAX_COST_TIME].GetMobilityGemCost().num;

        // Task flag visibility follows the model's isMission on every refresh.
        mTaskFlag.SetActive(mModel.isMission);

        //初始的时候设置坐标
        NoAnimSetPos();
    }

    private void NoAnimSetPos()
    {
        // Places player and map instantly, clamping the map the same way MoveTo does, then clears
        // fog and releases the move lock; every "Update" notification passes through here via
        // RefreshInfo.
        string[] pos = mModel.mapData.cur_coor.Split('_');
        mCurX = int.Parse(pos[0]);
        mCurY = int.Parse(pos[1]);

        Vector3 vector = GetPosition(mCurX, mCurY);
        mPlayer.localPosition = vector;

        // The map is shifted opposite to the player's position and then clamped; e.g. a player at
        // x 300 asks for -300, which becomes mMinX if mMinX is larger.
        float i = -vector.x;

        if (i < mMinX)
            i = mMinX;
        if (i > mMaxX)
            i = mMaxX;

        float j = -vector.y;

        if (j < mMinY)
            j = mMinY;
        if (j > mMaxY)
            j = mMaxY;

        mMapTransform.localPosition = new Vector3(i, j);

        //清除迷雾
        DestroySurroundFog(mCurX, mCurY);
        Freedom();
    }

    private void RefreshPos(string curPos)
    {
        // Used for random teleports: MoveTo runs without a result here, so its final step only
        // calls Freedom.
        string[] pos = curPos.Split('_');
        mCurX = int.Parse(pos[0]);
        mCurY = int.Parse(pos[1]);

        MoveTo(mCurX, mCurY);
    }

    private void RefreshMap()
    {
        // Updates existing cells in place but keeps the cop each one already had, creates cells
        // for new coordinates and reapplies icons from mMapDict.
        foreach (TreasuryMapDataValue data in mModel.mapData.mapdata)
        {
            UITreasuryCell cell = GetCell(data.coor);

            if (cell != null)
            {
                data.cop = cell.data.cop;
                cell.data = data;
            }
            else
            {
                mCellDict.Add(data.coor, CreateTreasuryCell(data));
            }

            if (mMapDict.ContainsKey(data.eid))
            {
                mCellDict[data.coor].spriteIcon = mMapDict[data.eid];
            }
        }
    }

    private void OnFastPass(object data)
    {
        // Shows the fast-pass rewards and closes the view from the popup's callback.
        RewardPopup.Show(data, XmlModel.GetLanguage("trea_reward"), false, () =>
        {
            OnExitSuccess(null);
        });
    }

    private void OnRefresh(object data)
    {
        // RefreshInfo runs first so prices, position and lock are current before the cells are
        // updated.
        RefreshInfo();
        RefreshMap();
    }

    private void OnBuyAct(object data)
    {
        // Same purchase prompt as the add-action button, raised when the model sends "TipBuyAct".
        Alert.Show(XmlModel.GetLanguage("trea_buy_act"), XmlModel.GetLanguage("com_tips"), 1, null, (d) =>
        {
            mModel.RequsetTreasuryBuyAction(d);
        }, "#D#    " + BUY_ACTION_GEM_COST, "#O#    " + BUY_ACTION_POWER_COST, true);
    }

    /// <summary>
    /// 战斗退出
    /// </summary>
    /// <param name="data"></param>
    private void OnCloseBattle(object data)
    {
        // Re-enabling the view, which MoveTo hid when the battle started, also replays the music
        // in OnEnable.
        gameObject.SetActive(true);

        // data is the battle result as a bool; true is a win.
        mLastResult = (bool)data;

        if (mLastResult)//获胜
        {
            UITreasuryCell curCell = GetCell(mCurX, mCurY);

            // An etype 1 win credits the stored rewards without a popup of their own, shows them
            // once, and leaves the treasury from the popup's callback.
            if (curCell.data.etype == 1)
            {
                AddReward(mFightRewards, false);
                RewardPopup.Show(mFightRewards, XmlModel.GetLanguage("trea_reward"), false, () =>
                {
                    OnExitSuccess(null);
                });
            }
            else
            {
                // Otherwise rewards are credited with a popup titled by mission or box state,
                // where AddReward's ClearItem releases the lock; with no rewards Freedom releases
                // it directly. The cell is then cleared and the map requested again.
                if (isCompleteMission)
                {
                    AddReward(mFightRewards, true, "trea_mission");
                }
                else
                {
                    if (mFightRewards != null)
                        AddReward(mFightRewards);
                    else
                        Freedom();
                }

                curCell.ClearItem();

                if (curCell.data.etype != 1)
                {
                    mModel.RequsetTreasuryEnter(mModel.treasuryId);
                }
            }
        }
        else
        {
            //退出
            mModel.RequsetTreasuryEnter(mModel.treasuryId);
        }

    }

    /// <summary>
    /// 行动
    /// </summary>
    /// <param name="data"></param>
    private void OnMove(object data)
    {
        // Applies the direction saved by Move once the server accepts the move: UP and DOWN change
        // y, LEFT and RIGHT change x, each with its own facing on the diamond grid.
        switch (mCurDir)
        {
            case Direction.UP:
                mCurY--;
                mPlayerAnim.PlayMoveAction(UIActionAnimation.Dire.RIGHTUP);
                break;
            case Direction.DOWN:
                mCurY++;
                mPlayerAnim.PlayMoveAction(UIActionAnimation.Dire.LEFTDOWN);
                break;
            case Direction.LEFT:
                mCurX--;
                mPlayerAnim.PlayMoveAction(UIActionAnimation.Dire.LEFTUP);
                break;
            case Direction.RIGHT:
                mCurX++;
                mPlayerAnim.PlayMoveAction(UIActionAnimation.Dire.RIGHTDOWN);
                break;
        }

        // The server result is passed on so MoveTo can resolve the cell; a payload of another type
        // becomes null and the move just ends in Freedom.
        MoveTo(mCurX, mCurY, data as ResultTreasuryMoveValue);
    }
    #endregion

    #region 界面控制
    private enum Direction
    {
        AROUND,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    private void Move(Direction dir)
    {
        //是否是拖拽地图
        if (mModel.isDragMap)
        {
            // After a drag the map is first tweened back onto the player; this MoveTo has no
            // result and ends in Freedom.
            MoveTo(mCurX, mCurY);
        }

        //是否可以继续操作
        if (mModel.canMove)
        {
            // Takes the move lock; each path that sends no request gives it back, and otherwise it
            // stays taken until MoveTo or a refresh calls Freedom.
            mModel.canMove = false;
        }
        else
        {
            return;
        }

        int tempX = mCurX;
        int tempY = mCurY;

        bool isMove = false;

        // Moves stay inside 0..mSizeX-1 and 0..mSizeY-1; at an edge isMove stays false and the
        // lock is returned.
        switch (dir)
        {
            case Direction.UP:
                if (tempY > 0)
                {
                    tempY -= 1;
                    isMove = true;
                }
                break;
            case Direction.DOWN:
                if (tempY < mSizeY - 1)
                {
                    tempY += 1;
                    isMove = true;
                }
                break;
            case Direction.LEFT:
                if (tempX > 0)
                {
                    tempX -= 1;
                    isMove = true;
                }
                break;
            case Direction.RIGHT:
                if (tempX < mSizeX - 1)
                {
                    tempX += 1;
                    isMove = true;
                }
                break;
        }

        if (isMove)
        {
            // GetCell returns null for a coordinate with no cell; such a coordinate cannot be
            // entered: the move lock is released and the player stands still.
            UITreasuryCell cell = GetCell(tempX, tempY);
            if (cell == null)
            {
                mModel.canMove = true;
                mPlayerAnim.PlayStandAction(UIActionAnimation.Dire.NULL);
                return;
            }

            bool isBattleType = false;
            for (int i = 0; i < BATTLE_TYPE.Length; ++i)
            {
                if (cell.data.etype == BATTLE_TYPE[i])
                {
                    isBattleType = true;
                    break;
                }
            }

            // Crossing cost uses row use_add itself, not use_add + 1, with the same MAX_COST_TIME
            // fallback.
            CROSS_BATTLE_ACTION_COST = mDicCost[mDicCost.ContainsKey(mModel.mapData.use_add) ? mModel.mapData.use_add : MAX_COST_TIME].mobility_battle;

            // Battle cells ask first: detail 1 fights (flag 0); detail 0 crosses (flag 1) if the
            // remaining rounds cover the cost, else the buy prompt opens and the lock is returned.
            if (isBattleType)
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("trea_cross_battle"), CROSS_BATTLE_ACTION_COST),
                    XmlModel.GetLanguage("com_tips"),
                   3, null, (detail) =>
                   {
                       if (detail == 1)
                       {
                           mModel.RequsetTreasuryMove(tempX, tempY, 0);
                           mCurDir = dir;
                       }
                       else if (detail == 0)
                       {
                           //跨越挑战 判断行动力
                           //开宝箱也有跨越，但无挑战按钮
                           if (mModel.mapData.round < CROSS_BATTLE_ACTION_COST)
                           {
                               Alert.Show(XmlModel.GetLanguage("trea_buy_act"), XmlModel.GetLanguage("com_tips"), 1, null, (d) =>
                               {
                                   mModel.RequsetTreasuryBuyAction(d);
                               }, "#D#    " + BUY_ACTION_GEM_COST, "#O#    " + BUY_ACTION_POWER_COST, true);
                               mModel.canMove = true;
                               mPlayerAnim.PlayStandAction(UIActionAnimation.Dire.NULL);
                           }
                           else
                           {
                               mModel.RequsetTreasuryMove(tempX, tempY, 1);
                               mCurDir = dir;
                           }
                       }
                   }, XmlModel.GetLanguage("expedition_fight"), "#M#    " + CROSS_BATTLE_ACTION_COST, false);
            }
            else
            {
                if (cell != null)
                {
                    // Types 9, 11 and 15 cannot be entered: the lock is returned and no request is
                    // sent.
                    if (cell.data.etype == 9 || cell.data.etype == 11 || cell.data.etype == 15)
                    {
                        mModel.canMove = true;
                        mPlayerAnim.PlayStandAction(UIActionAnimation.Dire.NULL);
                        return;
                    }
                }
                mModel.RequsetTreasuryMove(tempX, tempY, 0);
                mCurDir = dir;
            }
        }
        else
        {
            mModel.canMove = true;
        }

    }

    /// <summary>
    /// Tweens the player to (mX, mY) in 0.4 s, then pans the map in 0.2 s, then resolves the cell
    /// from obj. Each handler is added with NGUI's oneShot flag so it does not pile up on the
    /// reused tweens. Fog and the cell lookup use mCurX and mCurY, which every caller sets to mX
    /// and mY beforehand.
    /// </summary>
    private void MoveTo(int mX, int mY, ResultTreasuryMoveValue obj = null, VoidEventHandler onfinish = null)
    {
        TreasuryMoveValue info = null;
        if (obj != null)
        {
            info = obj.listvo;
        }

        Vector3 vector = GetPosition(mX, mY);

        mTweenPlayer = TweenPosition.Begin(mPlayer.gameObject, 0.4f, vector);

        EventDelegate.Add(mTweenPlayer.onFinished, delegate ()
       {
           ClearFog(mCurX, mCurY);

           float i = -vector.x;

           if (i < mMinX)
               i = mMinX;
           if (i > mMaxX)
               i = mMaxX;

           float j = -vector.y;

           if (j < mMinY)
               j = mMinY;
           if (j > mMaxY)
               j = mMaxY;

           // The pan target is clamped to the same bounds as in NoAnimSetPos.
           mTweenMap = TweenPosition.Begin(mMapTransform.gameObject, 0.2f, new Vector3(i, j));
           EventDelegate.Add(mTweenMap.onFinished, delegate ()
           {
               mPlayerAnim.PlayStandAction(UIActionAnimation.Dire.NULL);
               // Without a server result (drag snap-back, teleport) the move simply ends by
               // releasing the lock.
               if (info == null)
               {
                   Freedom();
               }
               else
               {
                   if (info.TaskFinish != 0)
                   {
                       isCompleteMission = true;
                   }

                   //当前格子信息
                   UITreasuryCell curCell = GetCell(mCurX, mCurY);
                   #region 任务战斗
                   // Entering an etype 5 or 6 cell counts down the first task; going below zero
                   // clamps it to 0 and marks the mission complete, which hides the task flag.
                   if (curCell.data.etype == 6 || curCell.data.etype == 5)
                   {
                       if (mModel.mapData != null && mModel.mapData.taskvo != null && mModel.mapData.taskvo.Length > 0)
                       {
                           //任务数减少
                           mModel.mapData.taskvo[0].cur--;

                           if (mModel.mapData.taskvo[0].cur < 0)
                           {
                               mModel.mapData.taskvo[0].cur = 0;

                               isCompleteMission = true;
                           }
                       }

                       if (isCompleteMission)
                           mTaskFlag.SetActive(false);
                   }
                   #endregion

                   bool isBattleType = false;
                   for (int k = 0; k < BATTLE_TYPE.Length; ++k)
                   {
                       if (curCell.data.etype == BATTLE_TYPE[k])
                       {
                           isBattleType = true;
                           break;
                       }
                   }

                   // A battle-type cell with no battle key: an etype 1 cell pays out and leaves
                   // the treasury, while any other type just has its item cleared before the
                   // checks below.
                   if (isBattleType && info.battle_key == string.Empty)
                   {
                       if (curCell.data.etype == 1)//宝箱
                       {
                           AddReward(info.get_reward, false);
                           RewardPopup.Show(info.get_reward, XmlModel.GetLanguage("trea_reward"), false, () =>
                           {
                               OnExitSuccess(null);
                           });
                           ClearItem();
                           return;
                       }

                       else

                           ClearItem();
                   }

                   // A battle key starts the battle: rewards are held in mFightRewards, the report
                   // is shown and this view hides until OnCloseBattle.
                   if (info.battle_key != string.Empty)//当前格子为战斗格子，进入战斗
                   {
                       mFightRewards = info.get_reward;
                       BattleController.ShowReport(info.battle_key, false);
                       gameObject.SetActive(false);
                   }
                   else if (info.get_reward != null)// 宝箱
                   {
                       AddReward(info.get_reward);
                   }
                   else if (curCell.data.etype == 4)//任务
                   {
                       // An empty server message shows the task's start dialogue, found through
                       // the element's treasury_date; otherwise the message itself is shown.
                       string tip = obj.actionResult.msg;

                       if (tip.Equals(string.Empty))
                       {
                           //获取任务说明
                           XmlTreasuryElement taskElementXml = XmlModel.Get("XmlTreasuryElement", curCell.data.eid) as XmlTreasuryElement;

                           XmlTreasuryTask defTask = XmlModel.Get("XmlTreasuryTask", taskElementXml.treasury_date) as XmlTreasuryTask;

                           Alert.Show(defTask.start_dialogue, XmlModel.GetLanguage("trea_task"));
                       }
                       else
                       {
                           ActionResult.ShowMsg(tip);
                       }

                       mModel.RequsetTreasuryEnter(mModel.treasuryId);

                       ClearItem();
                   }
                   else if (curCell.data.etype == 6)//首领
                   {
                       if (isCompleteMission)
                           mTaskFlag.SetActive(false);

                       ClearItem();
                   }
                   else if (curCell.data.etype == 8)//陷阱
                   {
                       LabelAlert.Show(XmlModel.GetLanguage("trea_trap_tip"), null, 1.5f, 888);
                       mModel.RequsetTreasuryEnter(mModel.treasuryId);
                       ClearItem();
                   }
                   else if (curCell.data.etype == 7)//陷阱出口
                   {
                       // Marks this exit cell's gdoor as 2 and clears its fog without clearing its
                       // item.
                       curCell.data.gdoor = 2;
                       curCell.ClearFog();
                       Freedom();
                   }
                   else if (curCell.data.etype == 13)//随机传送
                   {
                       // Random teleport: the current cell's item is cleared, then RefreshPos
                       // moves the player again to the server's cur_coor.
                       ClearItem();
                       RefreshPos(info.cur_coor);
                   }
                   else  // 空地
                   {
                       Freedom();
                   }

                   //刷新回合数
                   ChangeRound();
               }

               // onfinish runs after the map tween whether or not a result was handled; the early
               // return for an etype 1 payout skips it.
               if (onfinish != null)
               {
                   onfinish();
               }
           }, true);
       }, true);
    }

    /// <summary>
    /// Ends a move: clears the drag flag and reopens the move lock.
    /// </summary>
    private void Freedom()
    {
        mModel.isDragMap = false;
        mModel.canMove = true;
    }

    private void ChangeRound()
    {
        // A negative round count from the model is stored back as 0, so the label never shows less
        // than 0.
        if (mModel.mapData.round < 0)
            mModel.mapData.round = 0;
        mLblRound.text = mModel.mapData.round.ToString();
    }

    #endregion
    /// <summary>
    /// Merges rewards into mGetRewards: the first existing entry equal by Equals gets num added,
    /// others are appended; e.g. holding 10 of an item and receiving 5 leaves 15. The popup is
    /// optional, and ClearItem then releases the lock; null or empty input does nothing at all.
    /// </summary>
    private void AddReward(CommonRewardValue[] rewards, bool isShow = true, string title = "trea_box")
    {
        if (rewards != null && rewards.Length > 0)
        {
            foreach (CommonRewardValue r in rewards)
            {
                bool flag = true;
                foreach (CommonRewardValue rr in mGetRewards)
                {
                    if (rr.Equals(r))
                    {
                        flag = false;
                        rr.num += r.num;
                        break;
                    }
                }

                if (flag)
                {
                    mGetRewards.Add(r);
                }
            }

            if (isShow)
            {
                RewardPopup.Show(rewards, XmlModel.GetLanguage(title), true);
            }

            ClearItem();
        }
    }

    private Vector3 GetPosition(int x, int y)
    {
        // Converts grid coordinates to a 1-based row-major index for
        // BattleController.GetVectorByPos; e.g. with mSizeX 6, cell (2,3) is index 2 + 1 + 18 =
        // 21.
        return BattleController.GetVectorByPos(x + 1 + mSizeX * y, 75, 37, true, mSizeX);
    }

    //清除迷雾
    private void ClearFog(int x, int y)
    {
        DestroySurroundFog(x, y);
    }

    //（中心向四周） 消除当前地图迷雾
    private void DestroySurroundFog(int x, int y)
    {
        // Fully clears the cell and its four neighbours, then half-clears every neighbour of those
        // four, which reaches cells two steps away such as (x+2, y) and (x+1, y+1); coordinates
        // without a cell are skipped.
        DestroyFog(x, y);
        DestroyFog(x, y + 1);
        DestroyHalfSurroundFog(x, y + 1);
        DestroyFog(x, y - 1);
        DestroyHalfSurroundFog(x, y - 1);
        DestroyFog(x + 1, y);
        DestroyHalfSurroundFog(x + 1, y);
        DestroyFog(x - 1, y);
        DestroyHalfSurroundFog(x - 1, y);
    }

    private void DestroyFog(int x, int y)
    {
        string pos = x + "_" + y;
        if (mCellDict.ContainsKey(pos))
            mCellDict[pos].ClearFog();
    }

    private void DestroyHalfSurroundFog(int x, int y)
    {
        DestroyHalfFog(x, y + 1);
        DestroyHalfFog(x, y - 1);
        DestroyHalfFog(x + 1, y);
        DestroyHalfFog(x - 1, y);
    }

    private void DestroyHalfFog(int x, int y)
    {
        string pos = x + "_" + y;
        if (mCellDict.ContainsKey(pos))
            mCellDict[pos].ClearHalfFog();
    }

    /// <summary>
    /// Requires a cell at the current coordinates; clears its item and then releases the move lock.
    /// </summary>
    private void ClearItem()
    {
        UITreasuryCell curCell = GetCell(mCurX, mCurY);
        curCell.ClearItem();

        Freedom();
    }

    /// <summary>
    /// A drag step that would push the map past a bound is dropped on that axis, so the map stops
    /// short of the edge instead of snapping to it; isDragMap makes the next Move tween the map
    /// back to the player first.
    /// </summary>
    private void OnDragMap(GameObject go, Vector2 delta)
    {
        float i, j;

        Vector3 vector = mMapTransform.localPosition;
        i = vector.x + delta.x;
        j = mMapTransform.localPosition.y + delta.y;

        if (i < mMinX || i > mMaxX)
        {
            delta.x = 0;
        }

        if (j < mMinY || j > mMaxY)
        {
            delta.y = 0;
        }

        mMapTransform.localPosition += (Vector3)delta;

        mModel.isDragMap = true;
    }

    #region static
    /// <summary>
    /// Show
    /// </summary>

    public static void Show()
    {
        // Opens the view as a popup and hides the city; OnExitSuccess undoes both.
        GameObject go = GameObject.Instantiate(
            AssetManager.LoadAtModule("TreasuryView", "Treasury")) as GameObject;
        PopupManager.AddPopup(go);
        ModuleManager.City.SetActive(false);
    }
    #endregion

}
