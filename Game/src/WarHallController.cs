/// <summary>
/// Builds the war hall window once captive data has arrived. InitView subscribes to
/// "OpenCaptiveView" and requests the data. The first notification adds the building, prison and
/// captive tabs, marking the captive tab red if any captive is still unsnooped. It then
/// unsubscribes, so later refreshes add no more tabs. With no captives cached, the building's idle
/// marker is removed.
/// </summary>
public class WarHallController : Window
{
    private WarHallModel mModel;

    #region 初始化控制器

    /// <summary>
    /// Sets up listeners and model observing events.
    /// </summary>
    protected override void InitView()
    {
        mModel = ModelManager.GetModel<WarHallModel>();
        mModel.AddObserver("OpenCaptiveView", this.DisplayView);
        
        //调用界面
        mModel.OpenCaptiveView();
    }

    /// <summary>
    /// 显示界面 (需要发送界面数据请求，监听此请求返回后表示数据已经过来了)
    /// </summary>
    /// <param name="obj">The object.</param>
    private void DisplayView(object obj)
    {
        //建筑物介绍
        this.AddView(XmlModel.GetLanguage("warhall_title"), "menu_jianzhu", base.LoadAtModule("BuildDecsView", "City"));
        //监狱
        this.AddView(XmlModel.GetLanguage("warhall_second_title"), "menu_jianyu", base.LoadView("WarHallPrisonView"));
        //俘虏
        this.AddView(XmlModel.GetLanguage("warhall_three_title"), "menu_beibu", base.LoadView("WarHallCaptiveView"), mModel.IsCaptiveHeroRed);
        //刷新界面
        this.RefreshView(mStartIndex);
        //移除监听
        mModel.RemoveObserver("OpenCaptiveView", this.DisplayView);

        //检查武将是否有被敌国俘虏，没有就清理掉屋顶上的红色提醒
        if (mModel.CaptiveHeroDataCache.Count == 0)
            CityController.RemoveIdle(HomeController.GetBuildByName("WarHall"));
    }

    #endregion
}
