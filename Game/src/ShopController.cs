/*
 * Builds the shop window's tabs from the activity list returned by ActivityModel and returns the
 * base window's tab collection on request.
 */
using UnityEngine;

public class ShopController : Window
{
    /// <summary>
    /// The equipment shop is always the first tab; activity tabs follow in the order the activity
    /// list gives, then the limited-time discounts.
    /// </summary>
    protected override void InitView()
    {
        AddView(XmlModel.GetLanguage("shop_equipmenttitle"), "menu_shangcheng", Load("ShopEquipmentView"));

		AllActivityListValue[] allActiveList = ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue;
		for(int i = 0; i < allActiveList.Length; i++)
        {
			XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(allActiveList[i].id);
            // Branches are tried in order: active_type 5 gets the hero package view, any other
            // positive active_type gets the plain package view, and id 50 gets its own view only
            // when its active_type is zero or less. Activities with no config, or matching none of
            // these, add no tab.
            if (xmlActiveConfig != null && xmlActiveConfig.active_type == 5)
            {
				// Unlike the plain package branch, this one also passes the loop index i and a
				// Vector3.
				AddView(xmlActiveConfig.name, xmlActiveConfig.icon, Load("ShopPackageViewHeroPackageMod01"),false,0,false,allActiveList[i].id,0,0,i,new Vector3(80,-40));
            }
			else if (xmlActiveConfig != null && xmlActiveConfig.active_type > 0)
            {
				AddView(xmlActiveConfig.name, xmlActiveConfig.icon, Load("ShopPackageView"),false,0,false,allActiveList[i].id);
            }
			else if (xmlActiveConfig != null && allActiveList[i].id == 50)
            {
				AddView(xmlActiveConfig.name, xmlActiveConfig.icon, Load("ShopPackageViewOtherPackage"),false,0,false,allActiveList[i].id,0,0,0,new Vector3(80,-40));
            }
        }
        AddView(XmlModel.GetLanguage("shop_limitedtimetitle"), "menu_xianshi", Load("ShopLimitedTimeDiscountView"));
    }

    public ListCollection GetTabList()
    {
        return this.mTabCollection;
    }
}
