/*
 * Runs the smithy building's tabbed window. InitView registers five tabs (building description,
 * equipment, strengthen, compose, enchant), each with a localized title and a loaded view. It
 * passes GlobalModel's isStrengthen and isCompose flags, and the Compose and Enchant open_point
 * values from CityModel, into AddView. OnClose refreshes the compose and strengthen tips and the
 * exclamation on the Smithy building. Both OnClose and ChangeSelect hold back leaving the enchant
 * view while its selected equipment has a wash_add result: they ask the player first and cancel
 * the wash through SmithyEnchantController.OnCancelWash before the base behaviour runs.
 */
using UnityEngine;

public class SmithyController : Window
{
    private CityModel mCityModel;
    private GlobalModel mGlobalModel;
    //构造

    public SmithyController()
    {

    }
    //初始化

    protected override void InitView()
    {
        // Both models are cached here because OnClose reads them again when the window closes.
        mCityModel = ModelManager.GetModel<CityModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        AddView(XmlModel.GetLanguage("smithy_title"), "menu_jianzhu",
                LoadAtModule("BuildDecsView", "City"), false,
                0, false, 0, 0, 0, 0, new Vector3());
        AddView(XmlModel.GetLanguage("smithy_zhuangbeigui"), "menu_zhuangbei",
                LoadAtModule("SmithyEquipView", "Smithy"), false,
                0, false, 0, 0, 0, 0, new Vector3());
        AddView(XmlModel.GetLanguage("smithy_strengthen"), "menu_qianghua",
                Load("SmithyStrengthenView"), ModelManager.GetModel<GlobalModel>().isStrengthen
            , 0, true, 0, 0, 0, 0, new Vector3());
        AddView(XmlModel.GetLanguage("smithy_compose"), "menu_hecheng",
                Load("SmithyComposeView"), ModelManager.GetModel<GlobalModel>().isCompose, 0, false, 0,
                mCityModel.GetXmlByName("Compose").open_point, 0, 0, new Vector3());
        AddView(XmlModel.GetLanguage("smithy_enchant"), "menu_fumo",
                Load("SmithyEnchantView"), false, 0, false, 0,
                mCityModel.GetXmlByName("Enchant").open_point, 0, 0, new Vector3());

        // The guide is notified only while a guide is running, and only after all five tabs have
        // been added.
        if (GlobalModel.GetInstance().isInGuide)//引导打开铁匠铺页面
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenSmithy", null);
        }
        
    }
    protected override void OnClose()
    {
        // These tip and exclamation updates run before any confirmation below, so they happen even
        // if the player then keeps the window open.
        if (!mGlobalModel.isCompose && GlobalModel.GetUser().level >= mCityModel.GetXmlByName("Compose").open_point)
        {
            SmithyComposeController.CheckComposeTip();
        }
        
        if (!mGlobalModel.isStrengthen)
        {
            SmithyStrengthenController.CheckStrengthenTip();
        }

        // The Smithy building keeps an exclamation while either compose or strengthen is flagged
        // in GlobalModel, and loses it when neither is.
        if (mGlobalModel.isCompose || mGlobalModel.isStrengthen)
        {
            CityController.AddBuildExclamation(HomeController.GetBuildByName("Smithy"), 0, "exclamation");
        }
        else
        {
            CityController.RemoveExclamation(HomeController.GetBuildByName("Smithy"));
        }

        //关闭时判断是否选了洗练装备
        if (mCurView != null && mCurView.name == "TabView4")
        {
            // With no controller, no selection or no wash_add on the enchant view, the window
            // closes at once without asking.
            SmithyEnchantController control = mCurView.GetComponent<SmithyEnchantController>();
            if (control != null && control.SelectItemValue != null && control.SelectItemValue.wash_add != null)
            {
                Alert.Show(XmlModel.GetLanguage("smithy_enchantFangqishuxingtishi"), null, Alert.ALERTTYPE.ALERT_DOUBLE, null, delegate(int Detail)
                {
                    // Only the answer 1 cancels the wash and closes the window; any other answer
                    // leaves both the window and the wash result as they are.
                    if (Detail == 1)
                    {
                        //取消洗练属性
                        control.OnCancelWash();
                        base.OnClose();
                    }
                });
            }
            else
            {
                base.OnClose();
            }
        }
        else
        {
            base.OnClose();
        }
    }

    protected override void ChangeSelect(TabData data)
    {
        //切换到附魔则判断是否选了洗练装备
        if (mCurView != null && mCurView.name == "TabView4")
        {
            SmithyEnchantController control = mCurView.GetComponent<SmithyEnchantController>();
            // Unlike OnClose, the prompt here also needs the wash sub-view to be showing, so
            // switching away while the enchant list is on screen never asks.
            if (control != null && control.SelectItemValue != null && control.SelectItemValue.wash_add != null && control.SmithyWashGoActive())
            {
                Alert.Show(XmlModel.GetLanguage("smithy_enchantFangqishuxingtishi"), null, Alert.ALERTTYPE.ALERT_DOUBLE, null, delegate(int Detail)
                {
                    if (Detail == 1)
                    {
                        //取消洗练属性
                        control.OnCancelWash();
                        base.ChangeSelect(data);
                    }
                });
            }
            else
            {
                base.ChangeSelect(data);
            }
        }
        else if(data != null && data.index == 4)
        {
            // The base switch runs first so that mCurView is the newly selected view, which the
            // code then expects to carry a SmithyEnchantController.
            base.ChangeSelect(data);
            SmithyEnchantController control = mCurView.GetComponent<SmithyEnchantController>();
            if (control != null && control.SelectItemValue != null)
            {
                control.ResetToBaseView();

                // After the first Start, ShowListEquip rebuilds the list only when
                // SmithyModel.IsAfterCompose is set; otherwise the call returns at once.
                if (!control.IsFirstOpen)
			{
                    control.ShowListEquip();
			}
            }
        }
        else
        {
            base.ChangeSelect(data);
        }
    }
}
