/*
 * Builds the big-map guide screen after switching the home view. Each XmlBigMapGuide record
 * becomes a grid row, and each underscore-separated piece of its detail string becomes one cell
 * that holds that piece as data. Once the grid exists, the cloud overlay is hidden and its
 * callback starts guide step 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigMapGuideController : Controller
{
    private Transform mMap;
    private Transform mBuild;
    private UIPanel mPanel;

    protected override void Start()
    {
        CityController.SwitchHome(3);

        mMap = UnityHelper.Get<Transform>(transform, "BuildScalePanel");
        mBuild = UnityHelper.Get<Transform>(transform, "BuildScalePanel/BuildTransform");
        mPanel = mMap.GetComponent<UIPanel>();
        GameObject cell = AssetManager.LoadAtModule("BigMapGuideCellRender", "BigMapGuide");
        List<XmlBigMapGuide> xmlLists = XmlModel.GetAll<XmlBigMapGuide>();

        for (int i = 0; i < xmlLists.Count; i++)
        {
            var details = xmlLists[i].detail.Split('_');

            for (int j = 0; j < details.Length; j++)
            {
                GameObject render = NGUITools.AddChild(mBuild.gameObject, cell);
                render.transform.localPosition = GetPositionFromXY(j, i);
                render.name = "CellRender" + i + "-" + j;
                UIBigMapGuideCellRender script = render.GetComponent<UIBigMapGuideCellRender>();
                script.Data = details[j];
            }
        }

        CloudAlert.Hide(() =>
        {
            ModelManager.GetModel<GuideModel>().Execute(100);
        }, 0.7f);
    }

    /// <summary>
    /// Each cell is 120 wide and 100 tall, placed at the centre of its slot, and row 0 is at the
    /// top. For example, x=0,y=0 gives (-600, 350) and x=5,y=3 gives (0, 50).
    /// </summary>
    public static Vector3 GetPositionFromXY(int x, int y)
    {
        return new Vector3()
        {
            x = x * 120 + 60 - 660,
            y = -(y * 100 + 50 - 400),
        };
    }
}
