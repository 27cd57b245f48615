/*
 * Builds a window with three tabs: building description, conscription and hospital; the
 * conscription and hospital tabs each pass a flag computed from model state. On close it refreshes
 * the training and hospital flags and replaces the Training building's idle animation, using
 * "medical" when hospital soldiers are flagged, otherwise "sleep" if training is flagged,
 * otherwise none.
 */
using UnityEngine;

public class TrainingController : Window
{
    private GlobalModel mGlobalModel;
    private TrainingModel mModel;

    protected override void InitView()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<TrainingModel>();

        AddView(XmlModel.GetLanguage("city_bing"), "menu_jianzhu", LoadAtModule("BuildDecsView", "City"), false, 0, false);
        AddView(XmlModel.GetLanguage("city_zhengbing"), "menu_lianmengxinxi", Load("TrainingConscriptView"), mGlobalModel.isTranningBing && !mModel.isHasRecuit);
        AddView(XmlModel.GetLanguage("arena_hospital_title"), "menu_hospital", Load("TrainingHospitalView"), 0 != GlobalModel.GetInstance().ArmyValue.hospitalArmy);
    }

    protected override void OnClose()
    {
        // The flags are refreshed before they are read below.
        mGlobalModel.CheckTraningSoldierFlag();
        mGlobalModel.CheckHospitalSoldierFlag();
        CityController.RemoveIdle(HomeController.GetBuildByName("Training"));
        if (mGlobalModel.isHospitalSoldier)
        {
            CityController.AddBuildIdle(HomeController.GetBuildByName("Training"), 0, "medical", 19, 101.6f);
        }
        else if (mGlobalModel.isTrainSoldier)
        {
            CityController.AddBuildIdle(HomeController.GetBuildByName("Training"), 0, "sleep", 19, 101.6f);
        }
        base.OnClose();
    }
}
