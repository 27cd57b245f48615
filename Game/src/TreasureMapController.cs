/*
 * Runs the treasure map window, which has three views: a list of the player's maps, a room chat,
 * and a team roster with a countdown to battle. InitView fetches the models, builds each view and
 * registers the model observers. It then either shows the cached map list or jumps straight into a
 * room, depending on OPEN. After that, model events drive the window. "OpenView" rebuilds the map
 * list and shows it, while "OpenMap" and "GetTeamInfo" rebuild the roster through SetTeamData.
 * When the room is full, a countdown runs one tick per second through UpdateManager, and OnDestroy
 * cancels that countdown and every observer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class TreasureMapController : Window
{
    //============常量
    private const int COUNTER_TIME = 100;
    /// <summary>
    /// While the countdown runs, OnClose refuses to leave the room once 3 or fewer seconds remain.
    /// </summary>
    private const int CLOSE_LIMIT_TIME = 3;
    /// <summary>
    /// When the list holds exactly 12 maps, lbEnough is shown and the map-count label is moved
    /// above it.
    /// </summary>
    private const int MAX_MAP_NUM = 12;

    private TreaMapRewardPanel mRewardPanel;
    //==================地图
    private GameObject mMapPanel;

    /// <summary>
    /// Compared with a hoard's player_lv in OnSelectMap to enable the open button.
    /// </summary>
    private int UserLv;
    /// <summary>
    /// Used in SetTeamData to find the local player's own entry, which gives the leader flag and
    /// reward time.
    /// </summary>
    private int UserId;
    /// <summary>
    /// Set from the room's team_key whenever a room is shown or updated. It is sent with every chat
    /// message, and a non-leader only asks the model to leave when it is set.
    /// </summary>
    private string Room_key;

    private UIListLayoutTiled mMapList;
    /// <summary>
    /// Key is the map's itemID, which is also used as the hoard id for the reward table; value is
    /// the map's ID. Both are passed to OpenMap and DeleteMap.
    /// </summary>
    private KeyValuePair<int, int> mSelectID;

    /// <summary>
    /// Keyed by hoard_id; Dictionary.Add throws if the table contains the same hoard_id twice.
    /// </summary>
    private Dictionary<int, XmlHoardReward> mDicHoard;
    private UIButton mBtnOpen;
    private UIButton mBtnDelete;

    private UILabel mLbEnough;
    private UILabel mLbMapNum;
    //=========================聊天
    private Dictionary<string, UITreaChatViewRenderer> mDicChatViews;
    /// <summary>
    /// Null until the first page selection, which is why OnSelectChatPage then hides every view
    /// instead of one. OnSend looks up the send channel through this name.
    /// </summary>
    private string mLastChatViewName;
    private GameObject mChatObject;
    /// <summary>
    /// Keyed by the localized page title, which is also the key in mDicChatViews, so two pages with
    /// the same translated title would collide on Add.
    /// </summary>
    private Dictionary<string, int> mDicChatChannel;
    private UIInput mInput;
    //=========================队伍
    private bool mIsSelfLeader;
    private GameObject mTeamPanel;
    private UIListContent mTeamList;
    private UIGrid mTeamGrid;
    private UIButton mBtnBattle;
    private UILabel mLbBattle;
    /// <summary>
    /// Plain battle label; during the countdown the remaining seconds are appended as "(n)".
    /// </summary>
    private string STR_BATTLE;
    private int mCounterTime;//开战
    /// <summary>
    /// True only while the room is full and the countdown is scheduled.
    /// </summary>
    private bool mIsCounter;
    private UIButton mBtnClose;
    private UILabel mLbRewardTime;
    private string mStrRewardTime;

    //数据
    private ChatModel mChatModel;
    private TreasureMapModel mModel;
    private BattleModel mBattleModel;

    /// <summary>
    /// Read once in InitView to choose between SelfOpen and JoinOpen; Show sets it on the
    /// controller it finds.
    /// </summary>
    public TreaMapOpenType OPEN;

    /// <summary>
    /// The models are fetched first because the Set*Panel methods register observers on them. The
    /// three panel objects are looked up before those methods run, because each method searches
    /// under them. UserId is read before JoinOpen, which needs it in SetTeamData.
    /// </summary>
    protected override void InitView()
    {
        HideTab();
        //数据获取
        mModel = ModelManager.GetModel<TreasureMapModel>();
        mChatModel = ModelManager.GetModel<ChatModel>();
        mBattleModel = ModelManager.GetModel<BattleModel>();
        //预读取的内容view
        mRewardPanel = UnityHelper.GetComponent(transform, "RewardPanel", "TreaMapRewardPanel") as TreaMapRewardPanel;

        mMapPanel = UnityHelper.GetObject(transform, "MapPanel");//地图
        mChatObject = UnityHelper.GetObject(transform, "Chat");//聊天
        mTeamPanel = UnityHelper.GetObject(transform, "Team");//队伍
        title = XmlModel.GetLanguage("treasuremap_title");
        SetMapPanel();
        SetRoomPanel();
        SetTeamPanel();
        UserId = GlobalModel.GetUser().id;
        UserLv = GlobalModel.GetUser().level;
        //开启方式。(0:主动开启  1:弹出开启房间)
        if (OPEN == TreaMapOpenType.Self)
        {
            SelfOpen();
        }
        else
        {
            JoinOpen();
        }
    }
    #region 控制

    //主动打开 显示宝图列表
    private void SelfOpen()
    {
        // Uses the model's cached map data directly instead of waiting for an "OpenView" event.
        OnOpenView(mModel.MapData);
    }

    //加入好友房间 打开对应的room页面
    private void JoinOpen()
    {
        // Same steps as OnOpenMap, plus loading the reward panel from the room's hoard_id, because
        // no map was picked from the list on this path.
        Room_key = mModel.RoomData.teamInfo.team_key;
        DisplayView(false);
        SetTeamData();
        mRewardPanel.SetData(mModel.RoomData.teamInfo.hoard_id);//显示奖励
    }

    //改变显示
    private void DisplayView(bool isFirstView)
    {
        // true shows only the map list; false hides it and shows the chat and team views together.
        mMapPanel.SetActive(isFirstView);
        mChatObject.SetActive(!isFirstView);
        mTeamPanel.SetActive(!isFirstView);
    }
    #endregion

    #region 地图页(map)

    private void SetMapPanel()
    {
        mModel.AddObserver("OpenView", OnOpenView);
        mModel.AddObserver("OpenMap", OnOpenMap);
        //对应宝图ID  对应奖励ID
        mDicHoard = new Dictionary<int, XmlHoardReward>();
        // Builds the lookup of level requirements used when a map is selected.
        ArrayList hoardReward = XmlModel.GetAll("XmlHoardReward");
        foreach (XmlHoardReward xml in hoardReward)
        {
            mDicHoard.Add(xml.hoard_id, xml);
        }
       
        mMapList = UnityHelper.GetComponent(mMapPanel, "Map/list", "UIListLayoutTiled") as UIListLayoutTiled;

        mMapList.DataProvider = new ListCollection();
        mMapList.ItemRenderer = LoadItem("TreaMapItemRender");
        mMapList.EventHandler = OnSelectMap;

        //其他
        mBtnOpen = UnityHelper.GetButton(mMapPanel, "Bottom/btnOpen");
        // Opens whatever pair is currently in mSelectID, which OnOpenView sets to the first map
        // and OnSelectMap updates.
        EventDelegate.Add(mBtnOpen.onClick, delegate()
        {
            mModel.OpenMap(mSelectID.Key, mSelectID.Value);
        });
        UILabel tempLb = UnityHelper.GetLabel(mBtnOpen, "Label");
        tempLb.text = XmlModel.GetLanguage("family_banquetOpen");

        mBtnDelete = UnityHelper.GetButton(mMapPanel, "Bottom/btnDelete");
        EventDelegate.Add(mBtnDelete.onClick, delegate()
        {
            Alert.Show(XmlModel.GetLanguage("treasuremap_delete"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
            {
                // The delete runs only when the confirmation callback reports 1.
                if (detail == 1)
                {
                    mModel.DeleteMap(mSelectID.Key, mSelectID.Value);
                }
            });
        });
        tempLb = UnityHelper.GetLabel(mBtnDelete, "Label");
        tempLb.text = XmlModel.GetLanguage("com_delete");

        //查看宝图说明
        UIButton tempBtn = UnityHelper.GetButton(mMapPanel, "Bottom/btnTips");
        EventDelegate.Add(tempBtn.onClick, OnShowTips);
        mLbEnough = UnityHelper.GetLabel(mMapPanel, "Bottom/lbEnough");
        mLbEnough.text = XmlModel.GetLanguage("treasuremap_enough");
        mLbMapNum = UnityHelper.GetLabel(mMapPanel, "Bottom/lbMapNum");
    }

    //查看宝图说明
    private void OnShowTips()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("treasuremap_tip"), XmlModel.GetLanguage("treasuremap_tip_title"));
    }

    private void OnSelectMap(string type, object data)
    {
        if ("Select" == type)
        {
            mSelectID = (KeyValuePair<int, int>)data;
            mRewardPanel.SetData(mSelectID.Key);//放到奖励显示
            // Open is allowed when the player's level reaches the hoard's player_lv. For example,
            // level 30 against player_lv 35 disables it. An item id that is missing from the table
            // throws KeyNotFoundException here.
            mBtnOpen.isEnabled = UserLv >= mDicHoard[mSelectID.Key].player_lv;//发布或删除
            mBtnDelete.isEnabled = true;
        }
    }
    #endregion

    #region 聊天页(chat)

    private void SetRoomPanel()
    {
        #region 房间聊天信息

        mDicChatChannel = new Dictionary<string, int>();
        mDicChatViews = new Dictionary<string, UITreaChatViewRenderer>();

        UIListContent pageView = UnityHelper.GetComponent(mChatObject, "ToggleButton/listContent", "UIListContent") as UIListContent;

        pageView.ItemRenderer = LoadItem("TreaChatPageRenderer");
        pageView.eventHandler = OnSelectChatPage;

        ListCollection pageCollection = new ListCollection();
        // Three chat pages with channels 7, 1 and 2. Only the first is preselected.
        pageCollection.Add(SetToggleData("treasuremap_chat_page", "TreaChatViewRenderer", 7, true));
        pageCollection.Add(SetToggleData("city_world", "TreaChatViewRenderer", 1, false));
        pageCollection.Add(SetToggleData("city_lianmeng", "TreaChatViewRenderer", 2, false));
        pageView.DataProvider = pageCollection;

        //发送消息
        UIButton sendBtn = UnityHelper.GetButton(mChatObject, "btnSend");

        EventDelegate.Add(sendBtn.onClick, OnSend);

        UnityHelper.GetLabel(sendBtn.transform, "Label").text = XmlModel.GetLanguage("city_send");

        mInput = UnityHelper.GetComponent(mChatObject, "ChatInput", "UIInput") as UIInput;
        mInput.defaultText = XmlModel.GetLanguage("city_input");

        #endregion
    }

    /// <summary>
    /// Registers the page's channel, creates a chat view from the prefab under the chat object with
    /// unit scale at the origin, and stores it under the localized title with the same channel. The
    /// returned toggle value carries the prefab, not the created instance.
    /// </summary>
    private TogglePageValue SetToggleData(string language, string objName, int channel, bool isSelect = false)
    {
        string mystr = XmlModel.GetLanguage(language);
        mDicChatChannel.Add(mystr, channel);
        GameObject obj = LoadItem(objName);
        GameObject mb = GameObject.Instantiate(obj) as GameObject;
        mb.transform.parent = mChatObject.transform;
        mb.transform.localScale = Vector3.one;
        mb.transform.localPosition = Vector3.zero;
        mDicChatViews.Add(mystr, mb.GetComponent("UITreaChatViewRenderer") as UITreaChatViewRenderer);
        mDicChatViews[mystr].channel = mDicChatChannel[mystr];
        return new TogglePageValue(mystr, isSelect, obj);
    }

    //选择聊天
    private void OnSelectChatPage(string type, object data)
    {
        if (type == "Select")
        {
            TogglePageValue page = data as TogglePageValue;
            // After the first selection only the previously shown view needs hiding. Before it,
            // all views are hidden because each starts active when created.
            if (mLastChatViewName != null)
            {
                mDicChatViews[mLastChatViewName].gameObject.SetActive(false);
            }
            else
            {
                foreach (KeyValuePair<string, UITreaChatViewRenderer> each in mDicChatViews)
                {
                    each.Value.gameObject.SetActive(false);
                }
            }
            mLastChatViewName = page.name;
            // A page whose title has no view still becomes mLastChatViewName, but nothing is
            // shown.
            if (mDicChatViews.ContainsKey(page.name))
            {
                mDicChatViews[page.name].gameObject.SetActive(true);
            }
        }
    }

    //发送聊天消息
    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        // Only an exactly empty string is rejected; whitespace-only text is sent.
        if (mInput.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_pleasesay"));
            return;
        }
        // When the chat model's selected channel is 2, the player must have a positive family_id
        // to send.
        if (mChatModel.SelectChannel == 2 && GlobalModel.GetUser().family_id <= 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_jiarulianmeng"));
            return;
        }
        // Sends on the channel of the last selected page, tagged with the room key.
        mChatModel.RequestSend(mInput.value, mDicChatChannel[mLastChatViewName], Room_key, 1);
        mInput.value = string.Empty;
        mInput.isSelected = false;
    }
    #endregion

    #region 队伍(Team)
    private void SetTeamPanel()
    {
        mModel.AddObserver("RefuseInvide", OnReceiveRefuse);
        mModel.AddObserver("GetTeamInfo", OnChangeTeam);
        mModel.AddObserver("Close", OnForseClose);
        mModel.AddObserver("CloseToStart", OnBackTeam);
        mModel.AddObserver("TeamBreak", OnMemberExit);
        mBattleModel.AddObserver("Close", OnCloseBattle);

        // Roster list; its UIGrid is kept so that a dragged member's transform can be turned back
        // into a slot index.
        mTeamList = UnityHelper.GetComponent(mTeamPanel, "MemberPanel/list", "UIListContent") as UIListContent;
        mTeamList.DataProvider = new ListCollection();
        mTeamList.ItemRenderer = LoadItem("TreaMemberItemRenderer");
        mTeamList.eventHandler = OnInvideMember;
        mTeamGrid = mTeamList.GetComponent("UIGrid") as UIGrid;

        mBtnBattle = UnityHelper.GetButton(mTeamPanel, "bottom/btnBattle");
        mLbBattle = UnityHelper.GetLabel(mTeamPanel, "bottom/lbBattle");
        mLbBattle.text = STR_BATTLE = XmlModel.GetLanguage("treasuremap_battle");
        // Outside the countdown, a click asks for confirmation before Battle, unless the reward
        // panel reports isLimitFight. During the countdown, Battle is called at once with no
        // prompt.
        EventDelegate.Add(mBtnBattle.onClick, delegate()
        {
            if (!mIsCounter)
            {
                if (mRewardPanel.isLimitFight)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("treasuremap_no_fight"));
                }
                else
                {
                    Alert.Show(XmlModel.GetLanguage("treasuremap_one_fight"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            mModel.Battle();
                        }
                    });
                }
            }
            else
            {
                mModel.Battle();
            }
            AudioManager.PlayButtonSound();
        });

        //查看宝图说明
        UIButton tempBtn = UnityHelper.GetButton(mTeamPanel, "bottom/btnTips");
        EventDelegate.Add(tempBtn.onClick, OnShowTips);

        mBtnClose = UnityHelper.GetButton(mTeamPanel, "bottom/btnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClose);
        UnityHelper.GetLabel(mBtnClose, "Label").text = XmlModel.GetLanguage("com_close");

        mLbRewardTime = UnityHelper.GetLabel(mTeamPanel, "bottom/lbRewardTime");
        // Format string with one placeholder, filled with the colored reward time in SetTeamData.
        mStrRewardTime = XmlModel.GetLanguage("treasuremap_get_time");
    }

    //关闭出征界面
    private void OnCloseBattle(object obj)
    {
        // When the battle view closes, the map view is requested from the model again.
        mModel.OpenView();
    }

    //关闭战斗界面
    private void OnBackTeam(object obj)
    {
        DisplayView(true);
    }

    //队伍变化
    private void OnChangeTeam(object obj)
    {
        Room_key = mModel.RoomData.teamInfo.team_key;
        SetTeamData();
    }

    //队伍销毁
    private void OnForseClose(object obj)
    {
        // The payload is an int; only 0 shows the team-broken message. Every value closes through
        // base.OnClose, which skips this class's confirmation in OnClose.
        if ((int)obj == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("treasuremap_team_break"));
        }
        base.OnClose();
    }

    //拒绝邀请
    private void OnReceiveRefuse(object obj)
    {
        LabelAlert.Show(XmlModel.GetLanguage("treasuremap_refuse"));
    }

    //队员退出队伍
    private void OnMemberExit(object obj)
    {
        PushResourceValue user = obj as PushResourceValue;
        // The pushed value's type field is placed into the localized "member left" text.
        LabelAlert.Show(string.Format(XmlModel.GetLanguage("treasuremap_team_left"), user.type));
       
    }

    //对应点击响应
    private void OnInvideMember(string type, object data)
    {
        if ("Invide" == type)
        {
            TreaMapInvidePopup.Show();
        }
        else if ("ChangePosition" == type)
        {
            TreasureMapChangePosValue changePos = data as TreasureMapChangePosValue;
            // Slot positions are 1-based, so grid index 0 becomes pos 1, matching the pos - 1
            // indexing in SetTeamData.
            int pos = mTeamGrid.GetIndex(changePos.trans) + 1;
            // No request is sent when the member is dropped back onto their own slot.
            if (!ChangeSamePosition(changePos.userId, pos))
            {
                mModel.ChangePosition(changePos.userId, pos);
            }
        }
        else if ("TeamBreak" == type)
        {
            TreasureMapUserValue user = data as TreasureMapUserValue;
            // Passes the member's id; OnClose passes 0 for the player's own leave or close.
            mModel.KickOrClose(user.userId);
            AudioManager.PlayButtonSound();
        }
    }

    //处理相同的位置转换
    private bool ChangeSamePosition(int userId, int pos)
    {
        // Returns true only when the user is found already at pos. An unknown user returns false,
        // so the change request is still sent.
        foreach (TreasureMapUserValue tuv in mModel.RoomData.userInfo)
        {
            if (tuv.userId == userId)
            {
                if (tuv.pos == pos)//相同就不交换了
                {
                    return true;
                }
                else
                {
                    break;
                }
            }
        }
        return false;
    }

    //开始出发
    private void CounterToFight()
    {
        //倒计时
        string msg = new StringBuilder().Append(STR_BATTLE).Append('(').Append(mCounterTime).Append(')').ToString();
        mLbBattle.text = msg;
        if (mCounterTime <= 0)
        {
            if (mIsSelfLeader)
            {
                mModel.Battle();
            }
            return;
        }
        mCounterTime--;
        UpdateManager.GetInstance().DelayCall(CounterToFight, 1f);

    }

    private void SetTeamData()
    {
        // Cancels any running countdown so that a second team update cannot start a second chain
        // of calls.
        UpdateManager.GetInstance().RemoveDelayCall(CounterToFight);

        //创建队员信息
        mTeamList.DataProvider.Clear();
        // The roster always has max_num rows, one per slot.
        mTeamList.childrenCount = mModel.RoomData.teamInfo.max_num;
        TreasureMapUserValue[] userArray = new TreasureMapUserValue[mTeamList.childrenCount];
        int rewardTime = 0;
        foreach (TreasureMapUserValue user in mModel.RoomData.userInfo)
        {
            if (UserId == user.userId)
            {
                mIsSelfLeader = (user.leader == 1);
                rewardTime = user.rewardTime;//获得时间
            }
            // pos is 1-based; a pos outside 1..max_num throws, and two members with the same pos
            // leave only the later one in the slot.
            userArray[user.pos - 1] = user;
        }
        for (int i = 0; i < userArray.Length; i++)
        {
            // Empty slots get blank entries so that every row still has a value for its renderer.
            if (userArray[i] == null)
            {
                userArray[i] = new TreasureMapUserValue();
            }
            // Every row carries the viewer's id and leader flag, so each row can decide its own
            // controls.
            userArray[i].selfUserId = UserId;
            userArray[i].isSelfLeader = mIsSelfLeader;
            mTeamList.DataProvider.Add(userArray[i]);
        }

        //开始战斗
        if (mModel.RoomData.userInfo.Length == mTeamList.childrenCount)
        {
            mCounterTime = COUNTER_TIME;//倒计时
            mIsCounter = true;
            UpdateManager.GetInstance().DelayCall(CounterToFight, 1f);
        }
        else
        {
            mCounterTime = 0;
            mIsCounter = false;
            mLbBattle.text = STR_BATTLE;
        }
        //按键修改
        mBtnBattle.isEnabled = mIsSelfLeader;
        mBtnClose.gameObject.SetActive(mIsSelfLeader);
        // Only non-leaders see their reward time.
        if (mIsSelfLeader)//若是队长则不显示获得时间
        {
            mLbRewardTime.text = string.Empty;
        }
        else
        {
            StringBuilder builder = new StringBuilder();
            // Green when rewardTime is nonzero, red when it is 0. For example, 2 becomes
            // "[00ff00]2" inside the localized format.
            builder.Append(rewardTime != 0 ? "[00ff00]" : "[ff0000]");
            builder.Append(rewardTime);
            mLbRewardTime.text = string.Format(mStrRewardTime, builder);
        }
    }
    #endregion

    #region 具体的方法

    //显示宝图列表
    private void OnOpenView(object obj)
    {
        // obj is the map array, or null when the player has none. The first entry is marked
        // selected and stored in mSelectID. The reward panel is set to that first entry's key on
        // each pass of the loop.
        int num = 0;
        mMapList.DataProvider.Clear();
        if (obj != null)
        {
            bool isFirst = true;
            TreasureMapDataValue[] dataArray = obj as TreasureMapDataValue[];
            foreach (TreasureMapDataValue data in dataArray)
            {
                KeyValuePair<int, int> pair = new KeyValuePair<int, int>(data.itemID, data.ID);
                TreasureMapMapValue mapValue = new TreasureMapMapValue();
                mapValue.value = pair;
                mapValue.isSelect = isFirst;
                if (isFirst)
                {
                    isFirst = false;
                    mSelectID = pair;
                }
                mRewardPanel.SetData(mSelectID.Key);//放到奖励显示
                mMapList.DataProvider.Add(mapValue);
                num++;
            }
            // The list's slot count grows to fit the data but is never reduced.
            if (mMapList.DataProvider.Count > mMapList.childrenCount)
            {
                mMapList.childrenCount = mMapList.DataProvider.Count;
            }
        }
        else
        {
            // With no maps, the empty-list text is shown, the reward panel is hidden if it has
            // started, and both buttons are disabled; num stays 0.
            UnityHelper.GetLabel(mMapPanel, "lbNoneMap").text = XmlModel.GetLanguage("treasuremap_none");
            //删除奖励列表
            if (mRewardPanel.isStart)
            {
                mRewardPanel.gameObject.SetActive(false);
            }
            mBtnOpen.isEnabled = false;
            mBtnDelete.isEnabled = false;
        }
        string numStr = string.Format(XmlModel.GetLanguage("treasuremap_map_num"), num);
        if (mMapList.DataProvider.Count == MAX_MAP_NUM)
        {
            mLbEnough.gameObject.SetActive(true);
            Vector3 pos = mLbEnough.transform.localPosition;
            // For example, a fontSize of 20 places the map-count label 20 units above lbEnough's
            // position.
            pos.y += mLbEnough.fontSize;
            mLbMapNum.transform.localPosition = pos;
        }
        else
        {
            mLbEnough.gameObject.SetActive(false);
            mLbMapNum.transform.localPosition = mLbEnough.transform.localPosition;
        }
        mLbMapNum.text = numStr;
        DisplayView(true);
    }

    //打开对应的房间
    private void OnOpenMap(object obj)
    {
        // Same as JoinOpen without the reward panel, which already shows the map selected in the
        // list.
        Room_key = mModel.RoomData.teamInfo.team_key;
        DisplayView(false);
        SetTeamData();
    }

    /// <summary>
    /// Removes exactly the handlers registered in SetMapPanel and SetTeamPanel and cancels the
    /// countdown. The null checks cover a window destroyed before InitView fetched the models.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenView", OnOpenView);
            mModel.RemoveObserver("OpenMap", OnOpenMap);
            mModel.RemoveObserver("RefuseInvide", OnReceiveRefuse);
            mModel.RemoveObserver("GetTeamInfo", OnChangeTeam);
            mModel.RemoveObserver("Close", OnForseClose);
            mModel.RemoveObserver("CloseToStart", OnBackTeam);
            mModel.RemoveObserver("TeamBreak", OnMemberExit);
        }
        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Close", OnCloseBattle);
        }
        UpdateManager.GetInstance().RemoveDelayCall(CounterToFight);
        base.OnDestroy();
    }

    protected override void OnClose()
    {
        // From the map list the window closes at once; the checks below apply only inside a room.
        if (mMapPanel.activeInHierarchy)
        {
            base.OnClose();
            return;
        }
        //战斗前倒计时不够的情况下,禁止关房间
        if (mIsCounter && mCounterTime <= CLOSE_LIMIT_TIME)
        {
            LabelAlert.Show(XmlModel.GetLanguage("treasuremap_no_close"));
            return;
        }
        Alert.Show(XmlModel.GetLanguage("treasuremap_close"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
        {
            if (detail == 1)
            {
                // A leader only asks the model to close the room, and the window stays open. A
                // non-leader closes the window first, then leaves the room if a room key was set.
                if (mIsSelfLeader)
                {
                    mModel.KickOrClose(0);
                }
                else
                {
                    base.OnClose();
                    if (Room_key != null)
                    {
                        mModel.KickOrClose(0);
                    }
                }
            }
        });
    }
    #endregion

    public static void Show(TreaMapOpenType open = TreaMapOpenType.Join)
    {
        // Any digits are stripped from the module name before the module is shown.
        ModuleManager.Show(Regex.Replace("TreasureMap", @"\d+?", string.Empty));
        if (ModuleManager.Current != null)
        {
            TreasureMapController c = ModuleManager.Current.GetComponent<TreasureMapController>();
            if (c != null)
            {
                // OPEN is set on the controller of the module that was just shown. The CityModel's
                // openBuildID is also set to the "TreasureMap" building, if that building exists.
                c.OPEN = open;
                XmlBuild xmlBuild = ModelManager.GetModel<CityModel>().GetXmlByName("TreasureMap");
                if (xmlBuild != null)
                {
                    ModelManager.GetModel<CityModel>().openBuildID = xmlBuild.id;
                }
            }
        }
    }
}
