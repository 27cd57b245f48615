/*
 * Lists free actions from CityModel in a tiled list, and each row opens the module that matches
 * its type.
 */
using UnityEngine;

public class ProcessFreeActionsController : Script
{

    /// <summary>  
    /// 模块  
    /// </summary>  
    private CityModel mModel;

    private UIListLayoutTiled mListContent;

    protected override void Start()
    {

        mModel = ModelManager.GetModel<CityModel>();
        // The observer is added before the request, so the reply reaches GetDataCallBack.
        mModel.AddObserver("FreeActions", GetDataCallBack);
        mModel.RequestFreeActions();

        mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "BuildScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ProcessBuildItemRenderer", "Process");
        mListContent.EventHandler = GoToView;

        base.Start();

    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("FreeActions", GetDataCallBack);
        }
    }
    private void GetDataCallBack(object data)
    {
        // data must be a FreeBuildActionListValue array; its items are copied into a
        // ListCollection that becomes the list's data.
        FreeBuildActionListValue[] array = data as FreeBuildActionListValue[];
        ListCollection list = new ListCollection();

        for (int i = 0; i < array.Length; i++)
        {
            list.Add(array[i]);
        }

        mListContent.DataProvider = list;
        mListContent.InvalidAnimateNow(1);

    }

    void GoToView(string type, object data)
    {
        FreeBuildActionListValue dataValue = data as FreeBuildActionListValue;

        // Types 1 to 6 each open one module; any other type does nothing.
        switch (dataValue.type)
        {
            case 1://1征战  
                ModuleManager.Show("Expedition");
                break;
            case 2://2矿场  
                ModuleManager.Show("Mine");
                break;
            case 3://3竞技场  
                ModuleManager.Show("Arena");
                break;
            case 4://4虎牢关  
                ModuleManager.Show("UnderPalace");
                break;
            case 5://5丹药  
                ModuleManager.Show("Alchemy");
                break;
            case 6://6藏宝  
                ModuleManager.Show("Treasury");
                break;
        }

    }
}
