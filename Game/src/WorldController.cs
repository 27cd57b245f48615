/*
 * Runs the world map scene. It creates one building view per world city that the user's level has
 * unlocked, centers the map on the user's own city, and requests world data from the place model.
 * World or place replies hand each city's data to its view by place id and start a one-second
 * timer that counts down every city's buff time. The map panel is clipped to the screen and
 * dragged within bounds derived from 2048 by 1366, and three cloud tweens loop across it.
 * OnDestroy removes the observers added in Start, along with the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldController : Controller
{
    public GameObject[] clouds;

    private Transform mBuildTransform;
    private Dictionary<int, UIWorldBuild> mBuilds;
    private GameObject mBuildPrefab;
    private float mMaxX;
    private float mMaxY;
    private PlaceModel mPlaceModel;
    private FamilyModel mFamilyModel;

    private Vector3 mTarget = Vector3.zero;
    private Vector2 mPosDelta = Vector2.zero;
    private bool mTrigger;

    protected void OnEnable()
    {
        AudioManager.GetInstance().PlayMusic("city", true, true);
    }

    protected override void Start()
    {
        CityController.SwitchHome(1);

        mBuildTransform = UnityHelper.Get<Transform>(transform, "BuildScalePanel/BuildTransform");
        UIPanel panel = UnityHelper.Get<Transform>(transform, "BuildScalePanel").GetComponent<UIPanel>();
        Vector4 clipRegion = panel.baseClipRegion;
        clipRegion.z = Config.RealWidth;
        clipRegion.w = Config.RealHeight;
        panel.baseClipRegion = clipRegion;
        // Half the excess of 2048 by 1366 over the screen, the distance the map may move each way
        // from center; a screen 1136 wide gives mMaxX = 456.
        mMaxX = (2048 - Config.RealWidth) / 2f;
        mMaxY = (1366 - Config.RealHeight) / 2f;
        UIEventListener.Get(mBuildTransform.gameObject).onClick = OnClickMap;

        mBuildPrefab = Load("WorldBuild");

        mPlaceModel = ModelManager.GetModel<PlaceModel>();
        mPlaceModel.AddObserver("GetWorldInfo", GetWorldInfo);
        mPlaceModel.AddObserver("MoveSuccess", MoveSuccess);
        mPlaceModel.AddObserver("GetPlaceInfo", GetPlaceInfo);     
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("openCityWar", OnOpenCityWar);

        mPlaceModel.RequestWorldInfo();

        CreatBuilds();
        MoveToBuild(mPlaceModel.ownCity.place_id);

        if (ModelManager.GetModel<GuideModel>().HasObserver("OpenWorld"))
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenWorld",null);
        }

    }

    protected override void OnDestroy()
    {

        if (mPlaceModel != null)
        {
            mPlaceModel.RemoveObserver("GetWorldInfo", GetWorldInfo);
            mPlaceModel.RemoveObserver("MoveSuccess", MoveSuccess);
            mPlaceModel.RemoveObserver("GetPlaceInfo", GetPlaceInfo);
        }

        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("openCityWar", OnOpenCityWar);
        }
        // The timer is removed here whatever the state, since StartUpdateTime may have added it.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    private void GetWorldInfo(object data)
    {
        RefreshBuild(data as WorldCityValue[]);
        StartUpdateTime();
        CloudAlert.Hide(null, 0.7f);
    }

    // A place's reply carries no cities (PlaceModel sends null): the cities are the model's world list
    private void GetPlaceInfo(object data)
    {
        RefreshBuild(mPlaceModel.worldList);
        StartUpdateTime();
        CloudAlert.Hide(null, 0.7f);
    }

    private void StartUpdateTime()
    {
        // Removing the timer first keeps a single one when several replies arrive; none is added
        // until the model holds a world list.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        if (mPlaceModel.worldList != null)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1f, -1);
        }
    }

    private void UpdateTime()
    {
        // Counts down in whole seconds and stops at 0: 1 becomes 0, and 0 becomes -1 and is set
        // back to 0.
        foreach (WorldCityValue value in mPlaceModel.worldList)
        {
            value.buff_time -= 1;
            if (value.buff_time <= 0)
            {
                value.buff_time = 0;
            }
        }
    }

    private void MoveSuccess(object data)
    {
        ModuleManager.Show("Home", false);
    }

    private void CreatBuilds()
    {
        int userLev = GlobalModel.GetUser().level;
        mBuilds = new Dictionary<int, UIWorldBuild>();
        List<XmlBuild> lists = XmlModel.GetAll<XmlBuild>();
        foreach (XmlBuild xml in lists)
        {
            // Only ids strictly between 13000000 and 14000000 that the user's level has opened get
            // a view, keyed by id; RefreshBuild skips cities without one.
            if (xml.id > 13000000 && xml.id < 14000000 && userLev >= xml.open_point)   
            {
                mBuilds.Add(xml.id, CreateBuild(xml));
            }
        }
    }

    private UIWorldBuild CreateBuild(XmlBuild xml)
    {
        GameObject item = (GameObject)GameObject.Instantiate(mBuildPrefab);
        item.transform.parent = mBuildTransform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(xml.x, xml.y);
        item.name = xml.key;

        //通过排除NGUI按钮遮罩，以达到拖拽的效果
        GameObject button = UnityHelper.GetObject(item, "Sprite");
        button.AddComponent<UIDragScrollView>();

        UIWorldBuild build = item.GetComponent<UIWorldBuild>();
        build.xml = xml;
        return build;
    }

    private void RefreshBuild(WorldCityValue[] list)
    {
        foreach (WorldCityValue item in list)
        {
            if (mBuilds.ContainsKey(item.place_id))
            {
                mBuilds[item.place_id].Data = item;
            }
        }
    }

    private void OnClickMap(GameObject go)
    {
        BuildMenuPopup.Close();
    }

    private void OnOpenCityWar(object data)
    {
        FamilyCityPopup.Show(data, null, base.gameObject.transform);
    }

    /// <summary>
    /// Each axis moves only if the new position stays within ±mMaxX and ±mMaxY; an axis that would
    /// leave is zeroed for this step, and the stored delta is what OnDragEnd uses.
    /// </summary>
    public void OnDragMap(GameObject go, Vector2 delta)
    {
        mPosDelta = delta;

        float x = mBuildTransform.localPosition.x + mPosDelta.x;
        float y = mBuildTransform.localPosition.y + mPosDelta.y;
        if (x < -mMaxX || x > mMaxX)
            mPosDelta.x = 0;
        if (y < -mMaxY || y > mMaxY)
            mPosDelta.y = 0;

        mBuildTransform.localPosition += (Vector3)mPosDelta;
    }

    private void OnDragEnd(GameObject go)
    {
        // Projects 100 units along the last drag direction (normalized delta times 10, then times
        // 10 again), clamps the result to the bounds and sets mTrigger.
        Vector3 v = (Vector3)(mPosDelta.normalized * 10f);
        float x = mBuildTransform.localPosition.x + v.x * 10;
        float y = mBuildTransform.localPosition.y + v.y * 10;

        if (x < -mMaxX)
            x = -mMaxX;
        else if (x > mMaxX)
            x = mMaxX;
        if (y < -mMaxY)
            y = -mMaxY;
        else if (y > mMaxY)
            y = mMaxY;

        mTarget.Set(x, y, 0);

        mTrigger = true;
    }

    private void SpringBuildTransform()
    {
        float delta = RealTime.deltaTime;
        // Moves part of the way toward mTarget at strength 10 and snaps to it once within 0.1
        // units (squared distance below 0.01), then clears mTrigger.
        Vector3 pos = NGUIMath.SpringLerp(mBuildTransform.localPosition, mTarget, 10f, delta);
        if ((pos - mTarget).sqrMagnitude < 0.01f)
        {
            pos = mTarget;
            mTrigger = false;
        }
        mBuildTransform.localPosition = pos;
    }

    /// <summary>
    /// Centers the map on a building by moving the map opposite to the building's position, clamped
    /// to the bounds: with mMaxX 456, a building at x 600 puts the map at x -456.
    /// </summary>
    public void MoveToBuild(int id)
    {
        XmlBuild xml = ModelManager.GetModel<CityModel>().GetXmlById(id);
        float x = xml.x;
        float y = xml.y;
        if (xml.x > 0 && xml.x > mMaxX)
            x = mMaxX;
        else if (xml.x < 0 && xml.x < -mMaxX)
            x = -mMaxX;

        if (xml.y > 0 && xml.y > mMaxY)
            y = mMaxY;
        else if (xml.y < 0 && xml.y < -mMaxY)
            y = -mMaxY;

        mBuildTransform.transform.localPosition = new Vector3(-x, -y);
    }

    public void OnFinishCloudBottom()
    {
        // Each cloud loops left to right from x -1350 to 1350 at its own height, taking 20, 50 and
        // 230 seconds for bottom, center and top.
        TweenPosition tp = TweenPosition.Begin(clouds[2], 20, new Vector3(1350, -450));
        tp.from = new Vector3(-1350, -450, 0);
        tp.style = UITweener.Style.Loop;
    }

    public void OnFinishCloudCenter()
    {
        TweenPosition tp = TweenPosition.Begin(clouds[1], 50, new Vector3(1350, 0));
        tp.from = new Vector3(-1350, 0, 0);
        tp.style = UITweener.Style.Loop;
    }

    public void OnFinishCloudTop()
    {
        TweenPosition tp = TweenPosition.Begin(clouds[0], 230, new Vector3(1350, 470));
        tp.from = new Vector3(-1350, 470, 0);
        tp.style = UITweener.Style.Loop;
    }
    
}
