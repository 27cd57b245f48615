/*
 * Builds a three-tab window; when it closes, it tells GlobalModel observers to refresh resources
 * with an empty update list.
 */
using UnityEngine;

public class ProcessController : Window
{
    /// <summary>
    /// ProcessCollectController reads and clears this, so its slide-in plays once per window.
    /// </summary>
    public bool isFirstCollect = true;
    protected override void InitView()
    {
        AddView(XmlModel.GetLanguage("city_up"), "menu_ziyuanshouji", Load("ProcessCollectResourceView"), false, 0, true);
        AddView(XmlModel.GetLanguage("city_collect"), "menu_shegnji", Load("ProcessUpgradeView"), false, 0, true);
        AddView(XmlModel.GetLanguage("city_free"), "menu_mianfei", Load("ProcessFreeActionsView"), false, 0, false);
    }

    protected override void OnDestroy()
    {
        GlobalModel mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.needDelay = false;
        mGlobalModel.NotifyAnObserver("UpdateResource", new PushResourceValue[0]);
    }
}
