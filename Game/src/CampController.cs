/*
 * Builds a window with three tabs for building, hero training and advancement, each loaded from a
 * prefab. While a guide is running, it tells the guide model that the camp opened. When the window
 * is destroyed, it asks GlobalModel to recheck camp training.
 */
using UnityEngine;

public class CampController : Window
{
    GlobalModel mGlobalModel;

    public CampController()
    {
      
    }

    protected override void InitView()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        this.AddView(XmlModel.GetLanguage("city_traning"), "menu_jianzhu", base.LoadAtModule("BuildDecsView", "City"), false, 0, false, 0, 0, 0, 0, default(Vector3));//建造
        // The flag passed for this tab and the next one is read from GlobalModel once, when the
        // view is built.
        this.AddView(XmlModel.GetLanguage("generalsHeroPopu_traning"), "menu_xunlian", base.LoadAtModule("GeneralsTraningView", "Generals"), mGlobalModel.isGeneralsFlag && mGlobalModel.isHasNotLevelUp());//训练
        this.AddView(XmlModel.GetLanguage("city_jin"), "menu_jinjie", base.Load("CampAdvancedView"), mGlobalModel.isHeroUp);//进阶   
        
        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenCamp", null);
        }
    }

    protected override void OnDestroy()
    {
        mGlobalModel.CheckCampTraining();
    }
}
