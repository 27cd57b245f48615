/*
 * Drives the task tab, which has four parts: a recommended-task bar, a bar of completed tasks
 * waiting to be claimed, groups of unlocked open tasks stacked beneath them, and a reward panel
 * with a go button. Start wires the widgets, registers observers on TaskModel and asks it for data
 * with OpenMainTaskView. The "GetViewInfo" notification then runs DisplayView, whose steps read
 * the positions and lists set by the steps before them. Clicks from child renderers come back
 * through TaskHandler as string events, and a claimed reward is finished in GetRewardCallBack when
 * the model raises "GetReward".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskMainView : TabView
{
    /// <summary>
    /// Vertical gap in local units left between stacked bars.
    /// </summary>
    public const int OFFSET = 10;      //间隔

    /// <summary>
    /// Most open tasks shown in one group; a group with more tasks counts toward mModel.MaxTypeNum.
    /// </summary>
    private const int NOCOM_DISPLAY_NUM = 3;                //3条任务

    /// <summary>
    /// 数据模型
    /// </summary>
    private TaskModel mModel;
    /// <summary>
    /// 城镇数据模型
    /// </summary>
    private CityModel mCityModel;
    /// <summary>
    /// 用户数据
    /// </summary>
    private UserValue mUserData;

    /// <summary>
    /// 最近使用获得奖励的任务数据
    /// </summary>
    private XmlMission mLastGetXml;
    /// <summary>
    /// 最近打开任务数据
    /// </summary>
    private XmlMission mLastOpenXml;

    //推荐任务
    private XmlMission mXmlRecommend;
    [HeaderAttribute("推荐任务")]
    [SerializeField]
    [TooltipAttribute("推荐任务图标")]
    private UISprite mSprRecomIcon;
    [TooltipAttribute("推荐任务描述")]
    [SerializeField]
    private UILabel mLbRecommend;
    [TooltipAttribute("推荐任务栏背景")]
    [SerializeField]
    private UISprite mSprRecomBg;
    [SerializeField]
    [TooltipAttribute("推荐任务栏选定标识")]
    private GameObject mRecomSelect;

    //完成任务
    [SerializeField]
    [HeaderAttribute("完成任务")]
    [TooltipAttribute("完成任务列表")]
    private UIListContent mListCompleted;
    [SerializeField]
    [TooltipAttribute("完成任务栏背景")]
    private UISprite mSprCompleted;
    /// <summary>
    /// Height of the completed bar laid out for one row; RefreshCompletedList adds one itemSize for
    /// each further row.
    /// </summary>
    private int COM_HEIGHT;
    
    //未完成任务
    private GameObject mNoComItem;
    /// <summary>
    /// Running position for the next open-task group; it is reset in SetNoCompletedList and handed
    /// by ref to each group as it reports "InitComplete".
    /// </summary>
    private Vector3 mLastNoComPos;
    [SerializeField]
    [HeaderAttribute("未完成任务")]
    [TooltipAttribute("任务栏父节点")]
    private Transform mTranMission;
    /// <summary>
    /// Keyed by mission_belong; each group gets one renderer, which is later hidden or reused on
    /// every refresh and never destroyed here.
    /// </summary>
    private Dictionary<int, UITaskNoComItemListRenderer> mDicNoComList;//保存类型层级的列表

    [SerializeField]
    [HeaderAttribute("奖励窗口")]
    [TooltipAttribute("任务奖励列表")]
    private UIListContent mListReward;    //任务奖励列表
    [TooltipAttribute("前往按钮")]
    [SerializeField]
    private UIButton mBtnJump;


    protected override void Start()
    {
        base.Start();
        mUserData = GlobalModel.GetInstance().User;

        //标题
        UILabel lbTitle = UnityHelper.GetLabel(mSprRecomBg, "lbTitle");
        lbTitle.text = XmlModel.GetLanguage("task_recommend");
        UILabel lbTitle2 = UnityHelper.GetLabel(mSprCompleted, "lbTitle");
        lbTitle2.text = XmlModel.GetLanguage("task_completed");
        UILabel lbTitle3 = UnityHelper.GetLabel(transform, "RewardView/lbTitle");
        lbTitle3.text = XmlModel.GetLanguage("task_reward_title");        
        UILabel lbJump = UnityHelper.GetLabel(mBtnJump, "Label");
        lbJump.text = XmlModel.GetLanguage("task_go");


        //推荐任务列表
        GameObject missionBg = UnityHelper.GetObject(mSprRecomBg, "missionBg");
        // Clicking the recommended bar shows its rewards the same way an open-task click does,
        // including the go button.
        UIEventListener.Get(missionBg).onClick = delegate(GameObject go)
        {
            TaskHandler("OpenReward", mXmlRecommend);
        };

        //完成任务列表
        COM_HEIGHT = mSprCompleted.height;              //完成任务栏高度
        mListCompleted.DataProvider = new ListCollection();
        mListCompleted.ItemRenderer = LoadItemAtModule("TaskGetItemRenderer","Task");
        mListCompleted.eventHandler = new TypeEventHandler(this.TaskHandler);

        //未完成任务列表
        mNoComItem = LoadItemAtModule("TaskNoComItemListRenderer", "Task");
        mDicNoComList = new Dictionary<int, UITaskNoComItemListRenderer>();

        //奖励列表
        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = LoadItemAtModule("TaskRewardItemRenderer", "Task");

        //前往按钮
        EventDelegate.Add(mBtnJump.onClick, () =>
        {
            // Nothing to jump to until some task's rewards have been shown.
            if (mLastOpenXml == null)
            {
                return;
            }
            XmlMissionInterface xmlMissionInterface = XmlModel.Get<XmlMissionInterface>(mLastOpenXml.jump);

            SOpenLevel sLevel = xmlMissionInterface.OpenLevel;

            //判断互动任务跳转时，跳转的模块是否已经开启
            int res = (sLevel.type == ELevelType.User ? mUserData.level : mCityModel.townLevel) ;
            if (res >= xmlMissionInterface.OpenLevel.level)
            {
                //家族位置特殊处理
                if (xmlMissionInterface.modules_name == "Family" && xmlMissionInterface.page > 0 && GlobalModel.GetUser().family_id == 0)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("task_chuang"));                
                }
                else
                {
                    // While the current module is "Expedition", a Town target is reached by
                    // showing the Home module instead of a window; every other case opens the
                    // target window at its page.
                    if (ModuleManager.CurDrag.name != "Expedition")
                    {
                        Window.Show(xmlMissionInterface.modules_name, xmlMissionInterface.page, null);
                    }
                    else if (xmlMissionInterface.modules_name == "Town")
                    {
                        ModuleManager.Show("Home", false);
                    }
                    else
                    {
                        Window.Show(xmlMissionInterface.modules_name, xmlMissionInterface.page, null);
                    }

                }
                OnClose();
            }
        });


        // The observers are added before OpenMainTaskView, so a notification raised by the request
        // reaches DisplayView and GetRewardCallBack.
        mCityModel = ModelManager.GetModel<CityModel>();
        mModel = ModelManager.GetModel<TaskModel>();
        mModel.AddObserver("GetViewInfo", DisplayView);
        mModel.AddObserver("GetReward", GetRewardCallBack);
        mModel.OpenMainTaskView();
    }


    //显示视图
    private void DisplayView(object data = null)
    {
        // Order matters: the recommend result decides where the completed bar goes, the completed
        // list decides where open groups start, and SetRewardView reads both.
        UpdataTabData();            //刷新任务图标
        SetRecommendTask();         //推荐任务
        SetCompletedList();         //完成任务列表
        SetNoCompletedList();       //未完成任务列表
        SetRewardView();            //奖励列表

        //引导
        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTask", null);
        }
    }

    //更新图标提示
    private void UpdataTabData()
    {
        // Without a tab handler there is no one to tell, so the flag is left unchanged.
        if (mTabData.eventHandler != null)
        {
            int numCompleted = mModel.DicXmlCompleted.Count;
            // The tab shows its flag whenever at least one task is waiting to be claimed.
            bool isFlagCompleted = (0 != numCompleted);
            mTabData.isFlag = isFlagCompleted;
            mTabData.eventHandler("UPDATE_TABVIEW_DATA", mTabData);
        }
    }

    //推荐任务数据
    private void SetRecommendTask()
    {

        // Cleared first, so an old recommendation does not survive when no task qualifies now.
        mXmlRecommend = null;

        //查找可用任务
        if (mModel.DicXmlNoCompletedCity.Count != 0)
        {
            // Takes the first unlocked task in the dictionary's enumeration order; tasks whose
            // unlock_lv is above the user level are passed over.
            foreach (KeyValuePair<int, XmlMission> kvp in mModel.DicXmlNoCompletedCity)
            {
                if (mUserData.level >= kvp.Value.unlock_lv)
                {
                    mXmlRecommend = kvp.Value;
                    break;
                }
            }
        }

        //判断是否更新任务描述
        bool isHaveRecom = (null != mXmlRecommend);
        if (isHaveRecom)
        {
            mSprRecomIcon.spriteName = mXmlRecommend.mission_icon;
            mLbRecommend.text = mXmlRecommend.description;
        }
        // With no recommendation the bar is hidden, and its old icon and text are left as they
        // were.
        mSprRecomBg.gameObject.SetActive(isHaveRecom);
    }

    //设置完成任务列表
    private void SetCompletedList()
    {
        bool isHaveRecom = (null != mXmlRecommend);

        Vector3 newComPosition = mSprRecomBg.transform.localPosition - new Vector3(0, mSprRecomBg.height + OFFSET);
        // With no recommendation the completed bar moves up into the recommend bar's slot;
        // otherwise it sits below it, by the recommend height plus OFFSET.
        if(!isHaveRecom)
        {
           mSprCompleted.transform.localPosition = mSprRecomBg.transform.localPosition;
        }
        else
        {
            mSprCompleted.transform.localPosition = newComPosition;
        }

        //完成列表数据
        mListCompleted.DataProvider.Clear();
        foreach (XmlMission xml in mModel.GetCompletedData())
        {
            // Selection is cleared on every row, so SetRewardView can mark only the first one.
            xml.isSelect = false;
            mListCompleted.DataProvider.Add(xml);
        }       

        //判断是否更新完成列表
        RefreshCompletedList();
    }

    //修正列表显示
    private void RefreshCompletedList()
    {
        // childrenCount only grows here, so removing rows leaves spare renderers in place.
        if (mListCompleted.DataProvider.Count > mListCompleted.childrenCount)
        {
            mListCompleted.childrenCount = mListCompleted.DataProvider.Count;
        }

        //刷新完成栏背景大小
        bool isHave = (0 != mListCompleted.DataProvider.Count);
        mSprCompleted.gameObject.SetActive(isHave);
        if (isHave)
        {
            // One row fits in COM_HEIGHT and each further row adds itemSize; for example, 3 rows
            // with itemSize 80 and COM_HEIGHT 120 give 2 * 80 + 120 = 280.
            mSprCompleted.height = (mListCompleted.DataProvider.Count - 1) * mListCompleted.itemSize + COM_HEIGHT;
        }
    }

    //设置未完成任务列表
    private void SetNoCompletedList()
    {
        //计算定位位置
        bool isHaveRecom = (null != mXmlRecommend);
        bool isHaveCom = (0 != mListCompleted.DataProvider.Count);
        // Stack position for the open-task groups. With any completed tasks, the groups start
        // below the completed bar.
        if (!isHaveRecom && !isHaveCom)
        {
            // With neither bar shown, the first group takes the recommend bar's slot.
            mLastNoComPos = mSprRecomBg.transform.localPosition;
        }
        else if (isHaveRecom && !isHaveCom)
        {
            mLastNoComPos = mSprRecomBg.transform.localPosition - new Vector3(0, mSprRecomBg.height + OFFSET);
        }
        else if (isHaveCom)
        {
            mLastNoComPos = mSprCompleted.transform.localPosition - new Vector3(0, mSprCompleted.height + OFFSET);
        }

        // Groups of open tasks keyed by mission_belong, each holding at most NOCOM_DISPLAY_NUM
        // tasks.
        Dictionary<int, ListCollection> dicComData = new Dictionary<int, ListCollection>();

        //生成渲染排序规则
        if (mModel.DicXmlNoCompleted.Count != 0)
        {
            int count = 0;
            Dictionary<int, bool> dicIsFull = new Dictionary<int, bool>();
            foreach (KeyValuePair<int, XmlMission> kvp in mModel.DicXmlNoCompleted)
            {
                // Tasks above the user's level are skipped, and so is the task already shown as
                // recommended.
                if (mUserData.level >= kvp.Value.unlock_lv)
                {
                    //是推荐的任务就跳过
                    if (mXmlRecommend != null && mXmlRecommend.mission_number == kvp.Value.mission_number)
                    {
                        continue;
                    }

                    if (!dicComData.ContainsKey(kvp.Value.mission_belong))                      //容器内没有数据就新增
                    {
                        dicComData.Add(kvp.Value.mission_belong, new ListCollection());
                        dicComData[kvp.Value.mission_belong].Add(kvp.Value);
                    }
                    else if (dicComData[kvp.Value.mission_belong].Count < NOCOM_DISPLAY_NUM)  //容器没有超出数量就加入
                    {
                        dicComData[kvp.Value.mission_belong].Add(kvp.Value);
                    }
                    else                                                                        //容器超出数量
                    {
                        // A group is counted once, the first time it overflows; count is the
                        // number of groups that have hidden extra tasks.
                        if (!dicIsFull.ContainsKey(kvp.Value.mission_belong))                   //容器类型计数
                        {
                            dicIsFull.Add(kvp.Value.mission_belong, true);
                            count++;
                        }
                    }

                    // Once MaxTypeNum groups have overflowed, the scan stops, so later tasks are
                    // left out, even those from new groups. For example, with MaxTypeNum 2 the
                    // scan ends when a second group receives its fourth task.
                    if (count >= mModel.MaxTypeNum)                                              //抵达最大类型
                    {
                        break;
                    }
                }
            }
        }


        //还原信息
        foreach(KeyValuePair<int, UITaskNoComItemListRenderer> kvp in mDicNoComList)
        {
            // Every existing group renderer is hidden first, so groups with no tasks this time
            // stay hidden; CreateNoComItemRender shows again the ones still in use.
            kvp.Value.gameObject.SetActive(false);
        }

        //刷新列表
        foreach(KeyValuePair<int, ListCollection> kvp in dicComData)
        {
            CreateNoComItemRender(kvp);
        }

    }

    //设置奖励接口
    private void SetRewardView()
    {
        bool isHaveRecom = (null != mXmlRecommend);
        bool isHaveCom = (0 != mListCompleted.DataProvider.Count);
        // A completed task takes priority: the first row is marked selected and pushed back to the
        // list so its renderer redraws.
        if(isHaveCom)
        {
            XmlMission xml = (mListCompleted.DataProvider[0] as XmlMission);
            xml.isSelect = true;
            mListCompleted.DataProvider[0] = xml;
            mListCompleted.DataProvider.UpdateItem(mListCompleted.DataProvider[0]);
            SetRewardView(xml);
        }
        else if (isHaveRecom)
        {
            SetRewardView(mXmlRecommend);
        }
        else
        {
            // With nothing to show, the reward panel is emptied.
            mListReward.DataProvider.Clear();
            mListReward.childrenCount = 0;
        }
        // The go button belongs to unfinished tasks, so it is hidden while any completed task is
        // listed.
        mBtnJump.gameObject.SetActive(!isHaveCom);
    }
   
    //渲染未完成任务列表
    private void CreateNoComItemRender(KeyValuePair<int, ListCollection> data)
    {
        if (!mDicNoComList.ContainsKey(data.Key))//容器里不存在就生成新的渲染物体
        {
            // A new group renderer is parented under mTranMission at unit scale; it is positioned
            // later, when it raises "InitComplete".
            GameObject com = GameObject.Instantiate(mNoComItem) as GameObject;
            com.transform.parent = mTranMission;
            com.transform.localScale = Vector3.one;
            UITaskNoComItemListRenderer item = com.GetComponent<UITaskNoComItemListRenderer>();
            item.Data = data.Value;
            item.eventHandler = new TypeEventHandler(this.TaskHandler);
            mDicNoComList.Add(data.Key, item);
            
        }
        else//已经存在就直接刷新
        {
            // A reused renderer is shown again and given the new task list.
            mDicNoComList[data.Key].gameObject.SetActive(true);
            mDicNoComList[data.Key].Data = data.Value;
        }
    }

    //领取奖励回调
    private void GetRewardCallBack(object data)
    {
        UpdataTabData();
        // Only the claimed row is removed and the recommendation is not recomputed; the completed
        // bar, open groups and reward panel are rebuilt from the remaining list.
        mListCompleted.DataProvider.Remove(mLastGetXml);
        RefreshCompletedList();
        SetNoCompletedList();
        SetRewardView();

        //领取任务成功的提示
        string tip = string.Format(XmlModel.GetLanguage("task_get_tip"), XmlModel.GetLanguage("task_title"));
        TextAlert.Show(tip, ColorConfig.Green, 45, null);

        // 奖励弹窗以及增加钻石的实现
        RewardAnimationPopup.Show(mLastGetXml.Rewards);
        TavernHolyWaterController.UpdataCrystalNum(mLastGetXml.drop_1);

        // 音效
        AudioManager.PlaySound("get_award");
    }


    //处理点击消息
    private void TaskHandler(string type, object data)
    {
        switch (type)
        {
            case "OpenReward":
                SetRewardView(data as XmlMission);
                // Open tasks keep the go button; completed ones ("OpenComReward") hide it, since
                // they are claimed rather than visited.
                mBtnJump.gameObject.SetActive(true);
                break;
            case "OpenComReward":
                SetRewardView(data as XmlMission);
                mBtnJump.gameObject.SetActive(false);
                break;
            case "GetReward":
                // Remembered so GetRewardCallBack knows which row to remove and which rewards to
                // show once the model answers.
                mLastGetXml = data as XmlMission;
                mModel.GetReward(mLastGetXml.mission_number);
                break;
            case "InitComplete":
                // data is the group's mission_belong key; the shared position is passed by ref, so
                // any change SetPosition makes carries over to the next group that reports.
                mDicNoComList[(int)data].SetPosition(ref mLastNoComPos);
                break;

        }
    }

    private void SetRewardView(XmlMission data)
    {

        //过滤刷新
        if (mLastOpenXml != null)
        {
            // Showing the same mission again is skipped, which also leaves the recommend marker
            // and reward list unchanged.
            if (mLastOpenXml.mission_number == data.mission_number)
            {
                return;
            }
        }

        if(null != mXmlRecommend)
        {
            // The recommend bar's marker is lit only while its own task is the one displayed; with
            // no recommendation it is left alone.
            mRecomSelect.SetActive(data.mission_number == mXmlRecommend.mission_number);
        }

        mLastOpenXml = data;

        mListReward.DataProvider.Clear();

        string[] itemArray = data.Rewards;

        // Sized to the reward count before filling, so 4 rewards get 4 child renderers.
        mListReward.childrenCount = itemArray.Length;
        for (int i = 0; i < itemArray.Length; i++)
        {
            mListReward.DataProvider.Add(itemArray[i]);
        }
    }

    protected override void OnDestroy()
    {
        // mModel is null if Start never ran, and in that case no observers were added.
        if (mModel != null)
        {
            mModel.RemoveObserver("GetViewInfo", DisplayView);
            mModel.RemoveObserver("GetReward", GetRewardCallBack);
        }
    }
}
