/*
 * Tab content that lists captive heroes in a fixed number of slots and supports fast snooping.
 * Start subscribes to three models and requests captive data. Each "OpenCaptiveView" notification
 * rebuilds the list through DisplayView, which pads empty slots with false so item renderers show
 * their placeholder. Item events arrive in OnCaptiveHeroEvent, which requests a refresh or a
 * snoop, or opens FastPopup for one captive and remembers it in mLastFastData. While that captive
 * is remembered, "FastClearCD" becomes a speed-up request for it, and every refresh pushes its
 * remaining snoop time to the popup.
 */
using UnityEngine;

public class WarHallCaptiveView : MonoBehaviour
{
    #region 字段参数
    #region - 常量 -

    //快速侦查
    private const int FastSnoopType = 7;
    #endregion

    #region - 组件 -

    [Tooltip("英雄列表")]
    [SerializeField]
    private UIListContent mHeroList;

    #endregion

    #region - 属性 -

    //最上一次快速数据
    private PrisonCaptiveListValue mLastFastData;
    //显示武将俘虏数量
    private int MaxCatchNum;

    //监狱数据模型
    private WarHallModel mModel;
    //城池数据模型
    private CityModel mCityModel;
    //全局数据模型
    private GlobalModel mGlobalModel;
    #endregion

    #endregion

    #region 数据绑定显示

    /// <summary>
    /// 第一帧之前
    /// </summary>
    private void Start()
    {
        mModel = ModelManager.GetModel<WarHallModel>();
        mModel.AddObserver("OpenCaptiveView", this.DisplayView);

        //调用界面
        mModel.OpenCaptiveView();

        //城池数据模型
        mCityModel = ModelManager.GetModel<CityModel>();
        //添加侦查成功监听
        mCityModel.AddObserver("FastSnoopSuccess", OnFastSnoopSuccess);

        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);

        //最大俘虏数量
        int.TryParse(XmlModel.GetLanguage("warhall_captive_enemy_catch_num"), out MaxCatchNum);

        //绑定Item 列表
        mHeroList.childrenCount = MaxCatchNum;
        mHeroList.DataProvider = new ListCollection();
        mHeroList.ItemRenderer = AssetManager.LoadAtModule("Item/HeroCaptiveItemRenderer", "WarHall");
        //绑定Item列表事件
        mHeroList.eventHandler = new TypeEventHandler(OnCaptiveHeroEvent);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="obj">The object.</param>
    private void DisplayView(object obj)
    {
        PrisonCaptiveListValue[] datas = obj as PrisonCaptiveListValue[];

        //显示列表Item
        this.mHeroList.DataProvider.Clear();

        int countNum = 0;
        if (datas != null)
        {
            foreach (PrisonCaptiveListValue value in datas)
            {
                // IsEquals matches the refreshed entry against the captive FastPopup was opened
                // for, and its new snoop time is sent to the popup. A zero time means the snoop is
                // over, so tracking stops.
                if (mLastFastData != null && mLastFastData.IsEquals(value))
                {
                    //侦查已结束则清空快速数据
                    if (value.snoop_count_time == 0)
                    {
                        mLastFastData = null;
                    }

                    mGlobalModel.NotifyAnObserver("UpdateFastPopup", value.snoop_count_time);
                }

                //添加数据
                mHeroList.DataProvider.Add(value);
                countNum++;
            }
        }

        // Pads the list to MaxCatchNum. With 3 slots and 2 captives, one false entry is added;
        // with more captives than slots, nothing is added.
        for (; countNum < MaxCatchNum; countNum++)
        {
            //添加空白栏位
            mHeroList.DataProvider.Add(false);
        }
    }
    #endregion

    #region 事件处理
    public void OnCaptiveHeroEvent(string type, object data)
    {
        switch (type)
        {
            case "OpenCaptiveView"://刷新俘虏打开
                mModel.OpenCaptiveView();
                break;
            case "SnoopEnemy"://侦查敌人
                // data is the captive uid boxed by the item renderer's "SnoopEnemy" event.
                mModel.SnoopCaptiveHero((int)data);
                break;
            case "FastSnoop"://快速侦查
                if (data is PrisonCaptiveListValue)
                {
                    mLastFastData = data as PrisonCaptiveListValue;
                }
                // A FastSnoop event without a captive reuses the last tracked one.
                FastPopup.Show(mLastFastData.snoop_count_time, XmlModel.GetLanguage("warhall_captive_enemy_fast_snoop"), int.MinValue, int.MinValue, true, EFastType.Normal);
                break;
        }
    }

    /// <summary>
    /// 快速清CD
    /// </summary>
    /// <param name="obj"></param>
    private void OnFastClearCD(object obj)
    {
        // The speed-up applies only while FastSnoop is tracking a captive.
        if (mLastFastData == null)
        {
            return;
        }
        SFastClearCD data = (SFastClearCD)obj;
        // The remembered captive's uid and the item choice from the notification go into the city
        // model's speed-up request.
        mCityModel.RequestSpeedqueue(mLastFastData.uid, FastSnoopType, data.itemID, data.number, data.buyFlag, 0);
    }

    /// <summary>
    /// 快速侦查成功
    /// </summary>
    /// <param name="obj"></param>
    private void OnFastSnoopSuccess(object obj)
    {
        // After a successful speed-up, reloading the list shows the captive's new snoop state.
        mModel.OpenCaptiveView();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenCaptiveView", this.DisplayView);
        }

        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("FastSnoopSuccess", OnFastSnoopSuccess);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }
    }
    #endregion
}
