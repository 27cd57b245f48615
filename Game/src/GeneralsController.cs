/*
 * Builds a tabbed window of seven general-related views and keeps each tab's flag in step with
 * GlobalModel. InitView adds the tabs in a fixed order, and ChangeSelect and
 * OnUpdateTabItemRenderer pick behaviour by tab index, so indexes 0, 1, 2, 3 and 5 correspond to
 * the first, second, third, fourth and sixth AddView calls. On each switch, ChangeSelect clears
 * the isIn* state flags, sets the one for the chosen tab, calls the base switch and then refreshes
 * the flag shown on mLastTab. The observer added in InitView is removed in OnDestroy.
 */
using UnityEngine;

public class GeneralsController : Window
{
    private GlobalModel mGlobalModel;
    private GeneralsModel mModel;
    private TabData mTabData;
    protected override void InitView()
    {
        // Assigned before the AddView calls because the last two read open_point through it.
        kc = ModelManager.GetModel<CityModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Paired with the RemoveObserver call in OnDestroy; both must use the same event name and
        // handler.
        mGlobalModel.AddObserver("ON_UPDATE_TAB_ITEM_RENDERER", OnUpdateTabItemRenderer);
        mModel = ModelManager.GetModel<GeneralsModel>();
		// The flag expressions passed here are recomputed in ChangeSelect and
		// OnUpdateTabItemRenderer, so a change to one must be mirrored in the other two.
		AddView(XmlModel.GetLanguage("generalsHeroPopu_hero"), "menu_wujiang", Load("GeneralsEquipmentView"), mGlobalModel.isGeneralsEquipFlag || mGlobalModel.isGeneralsAdvancedFlag, 0, mGlobalModel.isGeneralsEquipFlag);
        AddView(XmlModel.GetLanguage("generals_yingxiongsuipian"), "menu_mofazhen", Load("GeneralsHeroPieceView"), mGlobalModel.isGeneralsStarUpFlag);
		AddView(XmlModel.GetLanguage("generalsHeroPopu_traning"), "menu_xunlian", Load("GeneralsTraningView"), mGlobalModel.isGeneralsFlag && mGlobalModel.isHasNotLevelUp());
		AddView(XmlModel.GetLanguage("generalsHeroPopu_zhenfa"), "menu_fazhen", Load("GeneralsFormationView"), mGlobalModel.isGeneralsFormationFlag);
		AddView(XmlModel.GetLanguage("generalsHeroPopu_skilltitle"), "menu_jineng", Load("GeneralsSkillView"));
        AddView(XmlModel.GetLanguage("generalsHeroPopu_pei"), "menu_peiyang", Load("GeneralsCultureView"), mGlobalModel.isGeneralsCultureFlag, 0, true, 0, kc.GetXmlByName("Growth").open_point);
        // This tab passes false for its flag, and no branch below refreshes index 6.
        AddView(XmlModel.GetLanguage("generalsHeroPopu_runes_title"), "menu_fuwen", Load("GeneralsRunesView"), false, 0, true, 0, kc.GetXmlByName("Runes").open_point);
        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenGenerals", null);
        }
    }
    protected override void ChangeSelect(TabData data)
    {
		mTabData = data;
        // All three state flags are cleared first, so after the switch at most the selected tab's
        // flag is true; indexes 2, 3, 4 and 6 leave all of them false.
        mGlobalModel.isInEquipment = false;
        mGlobalModel.isInStarUp = false;
        mGlobalModel.isInCulture = false;
        if (data != null && data.index == 5)
        {
            mGlobalModel.isInCulture = true;
            base.ChangeSelect(data);
            // mLastTab is read after base.ChangeSelect, so this relies on the base switch having
            // pointed it at the newly selected tab.
            mLastTab.isFlag = mGlobalModel.isGeneralsCultureFlag;
            mTabCollection.UpdateItem(mLastTab);
        }
        else if (data != null && data.index == 3)
        {
            base.ChangeSelect(data);
            mLastTab.isFlag = mGlobalModel.isGeneralsFormationFlag;
            mTabCollection.UpdateItem(mLastTab);
        }
        else if (data != null && data.index == 2)
        {
            base.ChangeSelect(data);
            mLastTab.isFlag = mGlobalModel.isGeneralsFlag;
            mTabCollection.UpdateItem(mLastTab); 
        }
        else if (data != null && data.index == 1)
        {
            mGlobalModel.isInStarUp = true;
            // The component is looked up on mCurView before base.ChangeSelect runs, so the red
            // point is reset on whatever view mCurView holds at that moment; base.ChangeSelect
            // runs in both branches.
            GeneralsHeroPieceController GHPController = mCurView.GetComponent<GeneralsHeroPieceController>();
            if (GHPController != null)
            {
                GHPController.ResetRedPoint();
                base.ChangeSelect(data);
            }
            else 
            {
                base.ChangeSelect(data);
            }
            mLastTab.isFlag = mGlobalModel.isGeneralsStarUpFlag;
            mTabCollection.UpdateItem(mLastTab);
        }
        else if (data != null && data.index == 0)
        {            
			// isInEquipment is set only when a current view exists; with none, the switch still
			// happens but the flag stays false.
			if (mCurView != null)
			{
				mGlobalModel.isInEquipment = true;
				GeneralsEquipmentController GEController = mCurView.GetComponent<GeneralsEquipmentController>();
				if (GEController != null)
				{
					GEController.ResetRedPoint();        
					base.ChangeSelect(data);
				}
				else
				{
					base.ChangeSelect(data);
				}
			} 
			else 
			{ 
				base.ChangeSelect(data);
			}

			mLastTab.isFlag = mGlobalModel.isGeneralsEquipFlag || mGlobalModel.isGeneralsAdvancedFlag;
            mTabCollection.UpdateItem(mLastTab);
        }
        else
        {
            // Reached for indexes 4 and 6 and for null data; no tab flag is refreshed here.
            mGlobalModel.isInEquipment = false;
            mGlobalModel.isInStarUp = false;
            base.ChangeSelect(data);
        }
    }
    private void OnUpdateTabItemRenderer(object data)
    {
        // Uses the same expressions as ChangeSelect for the selected tab; for other indexes
        // UpdateItem still runs with isFlag unchanged.
        if (mLastTab.index == 0)
        {
			mLastTab.isFlag = mGlobalModel.isGeneralsEquipFlag || mGlobalModel.isGeneralsAdvancedFlag;
        }
        else if (mLastTab.index == 1)
        {
            mLastTab.isFlag = mGlobalModel.isGeneralsStarUpFlag;
        }
        else if (mLastTab.index == 2)
        {
            mLastTab.isFlag = mGlobalModel.isGeneralsFlag;
        }
        else if (mLastTab.index == 3)
        {
            mLastTab.isFlag = mGlobalModel.isGeneralsFormationFlag;
        }
        else if (mLastTab.index == 5)
        {
            mLastTab.isFlag = mGlobalModel.isGeneralsCultureFlag;
        }
        mTabCollection.UpdateItem(mLastTab);
    }
    protected override void OnDestroy()
    {
        if(mModel != null)
        {
            // Observers of GeneralsModel get "close" with no data before GlobalModel rechecks the
            // general flags and drops this window's observer.
            mModel.NotifyAnObserver("close", null);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.CheckGeneralFlag();
            mGlobalModel.RemoveObserver("ON_UPDATE_TAB_ITEM_RENDERER", OnUpdateTabItemRenderer);
        }
    }
}
