/*
 * Renders one slot of the captive list: either a placeholder, or a captive hero with its return
 * countdown and the snoop state that reveals the coordinates. Start wires the buttons once.
 * CommitData runs for each data item and picks one of three snoop states from the captive's flags.
 * Counter ticks both countdowns every second. The item never calls a model itself; it raises
 * "SnoopEnemy", "FastSnoop" and "OpenCaptiveView" through eventHandler, and the owning list does
 * the requests and refreshes.
 */
using UnityEngine;

public class UIHeroCaptiveItemRenderer : UIItemRenderer
{
    //俘虏基本数据格式化
    private int SnoopTime = 1;                  //侦查时间
    /// <summary>
    /// Cost per level shown in the confirm dialog: user_level * SnoopRatio, so a user_level of 12
    /// shows 1200.
    /// </summary>
    private const int SnoopRatio = 100;         //侦查单价
    //对话框最大值
    private const int SnoopingTextSize = 95;    //侦查中最大值
    private const int SmallTextSize = 199;      //未知时最大值
    private const int BigTextSize = 370;        //已知时最大值

    #region 字段参数

    #region - 组件 -

    [Tooltip("无数据物体")]
    [SerializeField]
    private GameObject mObjLbNone;

    [Tooltip("武将UI")]
    [SerializeField]
    private UIGeneralsHeadRenderer mGeneralItem;
    [Tooltip("俘虏武将敌人标签")]
    [SerializeField]
    private UILabel mLbEnemy;
    [Tooltip("俘虏武将敌人联盟标签")]
    [SerializeField]
    private UILabel mLbGuild;
    [Tooltip("俘虏武将敌人坐标标签")]
    [SerializeField]
    private UILabel mLbCoordination;

    [Tooltip("归还倒计时标签")]
    [SerializeField]
    private UILabel mLbTime;

    [Tooltip("侦查进度条")]
    [SerializeField]
    private UIProgressBar mTimeSlider;
    [SerializeField]
    [Tooltip("侦查倒计时标签")]
    private UILabel mLbSnoopTime;
    [Tooltip("侦查按钮物体")]
    [SerializeField]
    private UIButton mBtnSnoop;
    #endregion

    #region - 属性 -
    //归还倒计时
    private TimeValue mReturnCountTime;
    //侦查倒计时
    private TimeValue mSnoopCountTime;
    //是否在侦查
    private bool mIsSnooping;
    #endregion

    #endregion

    #region 数据绑定显示


    /// <summary>
    /// 初始化组件参数
    /// </summary>
    protected override void Start()
    {
        //初始化倒计时参数
        mReturnCountTime = new TimeValue();
        mSnoopCountTime = new TimeValue();

        //默认隐藏无数据Item
        mObjLbNone.SetActive(false);

        //设置没有武将俘虏的显示
        UILabel lb = mObjLbNone.GetComponent<UILabel>();
        if (null != lb)
        {
            lb.text = XmlModel.GetLanguage("warhall_captive_none");
        }
        //俘虏坐标按钮点击
        UIEventListener.Get(mLbCoordination.gameObject).onClick = (go) =>
        {
            //显示大地图地址
            PrisonCaptiveListValue captive = mData as PrisonCaptiveListValue;
            // The coordinate label's collider is enabled only once coordinates are known, so this
            // jump to the big map fires only in that state.
            if (captive != null)
                ModelManager.GetModel<BigMapModel>().MoveToCell(captive.coordination[0], captive.coordination[1]);
        };
        //格式化侦查时间
        int.TryParse(XmlModel.GetLanguage("warhall_captive_enemy_snoop_time"), out SnoopTime);

        //格式化侦查进度条
        UILabel tipLab = UnityHelper.GetLabel(mTimeSlider, "lbTimeTip");
        tipLab.text = XmlModel.GetLanguage("warhall_captive_enemy_snooping");

        //快速侦查
        UIButton btnFast = UnityHelper.GetButton(mTimeSlider, "btnFast");
        EventDelegate.Add(btnFast.onClick, delegate()
        {
            PrisonCaptiveListValue captive = mData as PrisonCaptiveListValue;
            if (this.eventHandler != null && captive != null)
            {
                //更新最新侦查时间
                captive.snoop_count_time = mSnoopCountTime.AllSecond;
                //通知控制器需要弹出快捷界面.
                this.eventHandler("FastSnoop", captive);
            }
        });

        //点击侦查事件
        EventDelegate.Add(mBtnSnoop.onClick, delegate()
        {
            PrisonCaptiveListValue data = mData as PrisonCaptiveListValue;
            if (data != null)
            {
                //确认操作
                Alert.Show(string.Format(XmlModel.GetLanguage("warhall_captive_enemy_snoop_cost"), data.user_level * SnoopRatio),
                    XmlModel.GetLanguage("com_tips"), 3, null,
                     delegate(int detail)
                     {
                         // Only dialog result 1 sends the snoop request, passing the captive's
                         // uid.
                         if (detail == 1 && this.eventHandler != null)
                             this.eventHandler("SnoopEnemy", data.uid);
                     });
            }
        });
        //设置侦查武将坐标文本
        UILabel snoopLb = UnityHelper.GetLabel(mBtnSnoop, "Label");
        snoopLb.text = XmlModel.GetLanguage("warhall_captive_enemy_get_coor");

        //信件
        UIButton btnSendMail = UnityHelper.GetButton(this.transform, "btnSendMail");
        EventDelegate.Add(btnSendMail.onClick, delegate()
        {
            PrisonCaptiveListValue data = mData as PrisonCaptiveListValue;
            if (data != null)
                ModelManager.GetModel<MailModel>().OpenView(true, data.nickname);
        });
        //设置信件文本
        UILabel sendmailLb = UnityHelper.GetLabel(btnSendMail, "Label");
        sendmailLb.text = XmlModel.GetLanguage("bigmap_xiexin");
        base.Start();
    }

    /// <summary>
    /// 设置数据并显示
    /// </summary>
    protected override void CommitData()
    {
        //获取到无数据标记, 不执行显示数据
        if (mData is bool)
        {
            // Placeholder path: GetComponentsInChildren without true returns only active
            // transforms, including this one. Everything is hidden, then the root and the "none"
            // label are switched back on.
            foreach (Transform t in this.GetComponentsInChildren<Transform>())
                t.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            mObjLbNone.SetActive(true);
            return;
        }

        PrisonCaptiveListValue captive = mData as PrisonCaptiveListValue;

        //显示UI
        foreach (Transform t in this.GetComponentsInChildren<Transform>(true))
            t.gameObject.SetActive(true);
        //显示数据
        mObjLbNone.SetActive(false);

        //设置武将数据
        mGeneralItem.Data = captive.GeneralData;

        //格式化归还倒计时
        mReturnCountTime.SetTime(captive.return_count_time);

        // Removing first keeps a reused item from registering Counter twice. A zero return time
        // registers nothing and asks the list to refresh instead.
        UpdateManager.GetInstance().RemoveTimerHandler(Counter);
        if (!mReturnCountTime.IsEqualZero())
        {
            //每秒减少倒计时
            UpdateManager.GetInstance().AddTimerHandler(Counter, 1.0f, -1);
        }
        else
        {
            if (this.eventHandler != null)
                //刷新俘虏界面
                this.eventHandler("OpenCaptiveView", null);
        }
        mLbTime.text = mReturnCountTime.ToString();

        //格式化武将敌人
        mLbEnemy.text = string.Format(XmlModel.GetLanguage("warhall_captive_enemy_name"), captive.nickname);

        //格式化联盟
        if (string.Empty != captive.familysortname)
        {
            mLbGuild.text = string.Format(XmlModel.GetLanguage("warhall_captive_enemy_guild"),
                captive.familysortname, captive.family_name);
        }
        else
        {
            mLbGuild.text = string.Empty;
        }

        //未侦查
        bool isNotSnoop = captive.isNotSnoop;
        mIsSnooping = captive.isSnooping;
        //侦查黑幕隐藏
        mLbCoordination.GetComponent<BoxCollider>().enabled = !isNotSnoop && !mIsSnooping;

        mTimeSlider.gameObject.SetActive(mIsSnooping);
        mBtnSnoop.gameObject.SetActive(isNotSnoop);

        if (isNotSnoop)
        {
            //格式化坐标
            mLbCoordination.width = SmallTextSize;
            mLbCoordination.text = string.Format(XmlModel.GetLanguage("warhall_captive_enemy_coor"),
                "[ff0000]" + XmlModel.GetLanguage("warhall_captive_enemy_no_coor") + "[-]");
        }
        else if (mIsSnooping)
        {
            //格式化坐标
            mLbCoordination.width = SnoopingTextSize;
            mLbCoordination.text = string.Format(XmlModel.GetLanguage("warhall_captive_enemy_coor"), string.Empty);

            //格式化侦查倒计时
            mSnoopCountTime.SetTime(captive.snoop_count_time);
            if (mSnoopCountTime.IsEqualZero() && this.eventHandler != null)
            {
                //刷新俘虏界面
                this.eventHandler("OpenCaptiveView", null);
            }
            //格式化进度条
            mTimeSlider.value = 1.0f - ((float)mSnoopCountTime.AllSecond / SnoopTime);
            mLbSnoopTime.text = mSnoopCountTime.ToString();
        }
        else
        {
            //格式化坐标
            mLbCoordination.width = BigTextSize;
            mLbCoordination.text = string.Format(XmlModel.GetLanguage("warhall_captive_enemy_coor"),
                string.Format(XmlModel.GetLanguage("warhall_captive_enemy_format_coor"), captive.coordination[0], captive.coordination[1]));
        }
    }

    #endregion

    /// <summary>
    /// 计数器
    /// </summary>
    private void Counter()
    {
        //计数器
        mReturnCountTime--;
        mLbTime.text = mReturnCountTime.ToString();

        if (mReturnCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(Counter);
            if (this.eventHandler != null)
                //刷新俘虏界面
                this.eventHandler("OpenCaptiveView", null);
        }

        // Both countdowns share this one timer. Once the return countdown reaches zero and removes
        // Counter, the snoop countdown stops advancing too.
        if (!mIsSnooping)
            return;

        //侦查计数器
        mSnoopCountTime--;
        //Tween值
        UITweenBar.Begin(mTimeSlider, 1.0f -
            ((float)mSnoopCountTime.AllSecond / SnoopTime), 1.0f);
        mLbSnoopTime.text = mSnoopCountTime.ToString();

        // A finished snoop asks the list to reload, so CommitData can switch this slot to the
        // coordinates state.
        if (mSnoopCountTime.IsEqualZero()&&this.eventHandler != null)
        {
            //刷新俘虏界面
            this.eventHandler("OpenCaptiveView", null);
        }
    }

    #region 事件处理

    /// <summary>
    /// 销毁
    /// </summary>
    protected void OnDestroy()
    {
        //停止计时器
        UpdateManager.GetInstance().RemoveTimerHandler(Counter);
    }
    #endregion
}
