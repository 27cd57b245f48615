/// <summary>
/// 表示外交建筑
/// </summary>
public class MeetingController : Window
{
    private CityModel mCityModel;
    private GlobalModel mModel;
    private GlobalModel mGlobalModel;

    protected override void InitView()
    {
        // mModel and mGlobalModel are both fetched as GlobalModel; the UpGradeBuild observer added
        // here is removed in OnClose.
        mCityModel = ModelManager.GetModel<CityModel>();
        mModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mCityModel.AddObserver("UpGradeBuild", OnUpgradeBuild);

        // Tabs in order: building description, business, world soldier, technology and formation.
        // Each of the last four passes its matching GlobalModel flag, and the last two also carry
        // an open level from the language table and building id 22000006.
        AddView(XmlModel.GetLanguage("city_meeting"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"), false);
        AddView(XmlModel.GetLanguage("city_shang"), "menu_shagnye", Load("MeetingBusinessView"),
            mModel.isMeetingBussine);
        AddView(XmlModel.GetLanguage("city_worldSoldier"), "menu_soldier",
            Load("MeetingWorldSoldierView"), mModel.isMeetingWorldSoldier);
        AddView(XmlModel.GetLanguage("city_jun"), "menu_junshi", Load("MeetingTecnologyView"),
            mModel.isMeetingTeconology, 0, false, 0, int.Parse(XmlModel.GetLanguage("meeting_teconology_openlevel")), 22000006);
        AddView(XmlModel.GetLanguage("city_formation"), "menu_zhenxing", Load("MeetingFormationView"),
            mModel.isMeetingFormation, 0, false, 0, int.Parse(XmlModel.GetLanguage("meeting_formation_openlevel")), 22000006);
        //头部资源条
        BigMapResourceBarController.Show(gameObject.transform, null, 15, 226, 90, 0.8f, 3);
        //队列条
        MeetingQueueBarController.Show(gameObject.transform, 15, -213f, -262f, 1f);
    }

    protected override void ChangeSelect(TabData data)
    {
        AudioManager.PlaySound("other");
        // Tab 0 and a null tab hide the resource and queue bars. Other tabs show them unless their
        // opening building exists and is below openLv; e.g. openLv 10 with building level 8 hides
        // them, and a building that is not found leaves the bars shown.
        if (data != null && data.index != 0)
        {
            base.ChangeSelect(data);
            if (mCityModel.GetBuildDataById(data.openBulidId) != null && mCityModel.GetBuildDataById(data.openBulidId).clv < data.openLv)
            {
                BigMapResourceBarController.Hide();
                MeetingQueueBarController.Hide();
            }
            else
            {
                BigMapResourceBarController.NoHide();
                MeetingQueueBarController.NoHide();
            }
        }
        else
        {
            base.ChangeSelect(data);
            BigMapResourceBarController.Hide();
            MeetingQueueBarController.Hide();
        }
    }

    protected override void OnClose()
    {
        AudioManager.PlayCloseSound();
        // The flags are refreshed first, so the idle check below sees the current state.
        mGlobalModel.CheckMeetingFalg();
        // 有可升级项且队列空闲时退出界面，那么小人进入闲置状态
        if ((mGlobalModel.isMeetingBussine || mGlobalModel.isMeetingTeconology || mGlobalModel.isMeetingFormation || mGlobalModel.isMeetingWorldSoldier)
            && MeetingQueueBarController.Time <= 0)
        {
            CityController.AddBuildIdle(HomeController.GetBuildByName("Meeting"), 0, "sleep", -2.6f, 71);
        }
        else
        {
            // 否则移除假人
            CityController.RemoveIdle(HomeController.GetBuildByName("Meeting"));
        }
        // The observer is removed before base.OnClose runs.
        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("UpGradeBuild", OnUpgradeBuild);
        }
        base.OnClose();
    }

    private void OnUpgradeBuild(object data)
    {
        // A building upgrade can change which tabs are open, so the tab data is rebuilt.
        UpdateTabData();
    }


}
