/*
 * Renders one imprisoned hero in the prison list with its owner, power and return countdown, and
 * opens PrisonHeroPopup when clicked. CommitData restarts the one-second Counter for each new data
 * item. When the countdown is or becomes zero, it raises "OpenPrisonView" through eventHandler so
 * the owner reloads the list.
 */
using UnityEngine;

public class UIHeroCatchItemRender : UIItemRenderer
{
    #region 字段参数

    #region - 组件 -

    [SerializeField]
    [Tooltip("武将UI")]
    private UIGeneralsHeadRenderer mGeneralItem;
    [SerializeField]
    [Tooltip("武将拥有者标签")]
    private UILabel mLbOwner;
    [Tooltip("武将战斗力标签")]
    [SerializeField]
    private UILabel mLbPower;
    [Tooltip("归还倒计时标签")]
    [SerializeField]
    private UILabel mLbTime;

    #endregion

    #region - 属性 -

    private TimeValue mCountTime;

    #endregion

    #endregion

    #region 数据绑定显示

    /// <summary>
    /// 创建时
    /// </summary>
    protected override void Start()
    {
        mCountTime = new TimeValue();

        //打开释放英雄菜单
        UIEventListener.Get(base.gameObject).onClick = (go) =>
        {
            PrisonValue data = mData as PrisonValue;
            // Copies the live remaining seconds into the shared PrisonValue, so the popup's
            // countdown starts where this row shows rather than from the last server value.
            data.count_time = mCountTime.AllSecond;
            PrisonHeroPopup.Show(data);
        };
        base.Start();
    }

    /// <summary>
    /// 设置数据并显示
    /// </summary>
    protected override void CommitData()
    {
        PrisonValue data = mData as PrisonValue;

        //设置武将UI数据显示
        mGeneralItem.Data = data.GeneralData;

        //设置拥有者
        mLbOwner.text = string.Format(XmlModel.GetLanguage("warhall_prison_hero_owner"), data.nickname);
        //设置战斗力
        mLbPower.text = string.Format(XmlModel.GetLanguage("warhall_prison_hero_power"), data.power);

        //格式化倒计时
        mCountTime.SetTime(data.count_time);

        // Removing before adding keeps a reused row from ticking twice per second.
        UpdateManager.GetInstance().RemoveTimerHandler(Counter);
        if (!mCountTime.IsEqualZero())
        {
            //每秒减少倒计时
            UpdateManager.GetInstance().AddTimerHandler(Counter, 1.0f, -1);
        }
        else
        {
            if (this.eventHandler != null)
                //刷新监狱界面
                this.eventHandler("OpenPrisonView", null);
        }
        mLbTime.text = string.Format(XmlModel.GetLanguage("warhall_prison_hero_return"), mCountTime.ToString());
    }
    #endregion

    /// <summary>
    /// 计数
    /// </summary>
    private void Counter()
    {
        mCountTime--;
        // The text is rebuilt through the language format on every tick, so the number stays
        // inside its localized sentence.
        mLbTime.text = string.Format(XmlModel.GetLanguage("warhall_prison_hero_return"), mCountTime.ToString());

        if (mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(Counter);
            if (this.eventHandler != null)
                //刷新监狱界面
                this.eventHandler("OpenPrisonView", null);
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
