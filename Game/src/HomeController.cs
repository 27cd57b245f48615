/*
 * Runs the home-city screen. Start registers observers on the city and global models, creates one
 * building widget for each building-table row with an id above 22000000, places soldier prefabs,
 * and then requests building info from the server. Replies arrive through the observer callbacks,
 * which push data into the widgets and keep mTimeQueue (queue id to time bar) matched to the
 * server's cold list. One static instance, set in Awake and cleared in OnDestroy, backs the static
 * lookups; they return null or 0 while no home is open. OnDestroy removes the observers Start
 * added, and CheckRed places badges three seconds after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class HomeController : Controller
{
	/// <summary>
	/// Backs every static member. It is set in Awake and nulled in OnDestroy, so the static lookups
	/// fail softly between screens.
	/// </summary>
	private static HomeController mInstance;

	/// <summary>
	/// Widgets keyed by building-table id. Server BuildingValue.bid and ColdListValue.qid both
	/// index into this map. CreatBuilds fills it once.
	/// </summary>
	private Dictionary<int,UIHomeBuild> mAllBuilds;
	/// <summary>
	/// Time bars keyed by queue id. It stays null until RefreshColdTime first receives a non-null
	/// list, which is why callers check it for null.
	/// </summary>
	private Dictionary<int,UITimeQueueItemRenderer> mTimeQueue;
	/// <summary>
	/// Scratch list reused by RefreshColdTime. Keys are collected here because removing from
	/// mTimeQueue while enumerating its Keys would throw.
	/// </summary>
	private List<int> mDelTimeList;
	private Transform mBuildTransform;
	private GameObject mBuildPrefab;

	private CityModel mCityModel;
	private GlobalModel mGlobalModel;

	private Vector3 mTarget=Vector3.zero;
	private Vector2 mPosDelta=Vector2.zero;

	private float mMaxX;
	private float mMaxY;

	/// <summary>
	/// Created on the first ShowHeroRecruit, then only shown or hidden.
	/// </summary>
	private UIHomeBuildHeroTips mHeroTips;
	
	private bool mTrigger;

	// Home is a drag module: ModuleManager swaps it in under the city ("City/Home", CurDrag).
	public HomeController()
	{
		isDrag = true;
	}

	/// <summary>
	/// Centres the panel on a building, clamped so the view stays inside a 1920x1080 map. Example:
	/// with RealWidth 1280, maxX is 320, so a building at x=500 is clamped to 320 and the panel
	/// springs to -320.
	/// </summary>
	public static void MoveToBuild(string name)
	{
		float maxX = (1920f - Config.RealWidth) / 2f;
		float mxaY = (1080f - Config.RealHeight) / 2f;
		XmlBuild build = ModelManager.GetModel<CityModel>().GetXmlByName(name);
		float x = build.x;
		float y = build.y;
		if (build.x > 0 && build.x > maxX)
			x = maxX;
		else if (build.x < 0 && build.x < -maxX)
			x = -maxX;
		if (build.y > 0 && build.y > mxaY)
			y = mxaY;
		else if (build.y < 0 && build.y < -mxaY)
			y = -mxaY;

		// Searches under the first UIRoot. If the home panel isn't present, nothing moves.
		GameObject cityRoot = UnityHelper.GetObject(UIRoot.list[0].gameObject, "City/Home");
		if (cityRoot != null)
		{
			SpringPanel.Begin(cityRoot, new Vector3(-x, - y), 5f);
		}
	}

	/// <summary>
	/// The UID value is used directly as the table-id key.
	/// </summary>
	public static UIHomeBuild GetBuildByUid(UID uid) {
		if (mInstance != null && mInstance.mAllBuilds != null) {
			int key = (int)uid;
			if (mInstance.mAllBuilds.ContainsKey(key)) {
				return mInstance.mAllBuilds[key];
			}
		}

		return null;
    }

	/// <summary>
	/// Scans the widgets linearly and returns the first one whose table key matches.
	/// </summary>
	public static UIHomeBuild GetBuildByName(string name){
		if(mInstance!=null && mInstance.mAllBuilds!=null){
			foreach (var item in mInstance.mAllBuilds.Values)
			{
				if (item.xml.key == name) {
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Number of running timed queues. It is 0 before the first queue list arrives.
	/// </summary>
	public static int curWorkerCount
	{
		get
		{
			if(mInstance != null && mInstance.mTimeQueue!=null)//检查
			{
				return mInstance.mTimeQueue.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Returns the queue with the least time left. Ties keep the first one enumerated. If the map
	/// exists but is empty, it returns a fresh empty ColdListValue, not null.
	/// </summary>
	public static ColdListValue taskGoldLeaseQid() {
		if (mInstance != null && mInstance.mTimeQueue != null) {
			int maxInt = int.MaxValue;
			ColdListValue data = new ColdListValue();

			foreach (var item in mInstance.mTimeQueue.Values)
			{
				if(item.data.ctime < maxInt)
				{
					maxInt = item.data.ctime;
					data = item.data;
				}
			}
			return data;
		}

		return null;
	}

	protected void OnEnable()
	{
        // Runs on every enable, not just the first.
        AudioManager.GetInstance().PlayMusic("city", true, true);
	}

	protected void Awake()
    {
		// Set before Start so static lookups work as soon as the object exists.
		mInstance = this;
    }

	protected override void Start() {		
		CityController.SwitchHome(0);
		
		mCityModel = ModelManager.GetModel<CityModel>();
		// Observers are added before RequsetBuildingInfo below, so the reply reaches
		// OnGetBuildingInfo.
		mCityModel.AddObserver("GetBuildInfo", OnGetBuildingInfo);
		mCityModel.AddObserver("UpGradeBuild", OnUpGradeBuild);
		mCityModel.AddObserver("Speedqueue", OnSpeedQueue);
		mCityModel.AddObserver("GetOfficePaid", OnGetPaid);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateResource", OnUpdateResource);//更新资源
		mGlobalModel.AddObserver("ShowHeroRecruit", OnShowHeroRecruit);
        mGlobalModel.AddObserver("HideHeroRecruit", OnHideHeroRecruit);

		mBuildTransform = UnityHelper.GetObject(transform, "BuildScalePanel/BuildTransform").transform;
		// The collider size is the scrollable map area. mMaxX and mMaxY are half its excess over
		// the screen.
		Vector3 panelSize = mBuildTransform.GetComponent<BoxCollider>().size;
		mMaxX = (panelSize.x - Config.RealWidth) / 2f;
		mMaxY = (panelSize.y - Config.RealHeight) / 2f;
        // A click on the map background closes the build menu.
        UIEventListener.Get(mBuildTransform.gameObject).onClick = OnClickMap;

		// Loaded once here, then cloned for each building by CreateBuild.
		mBuildPrefab = Load ("HomeBuild");

        UIPanel panel = GetComponent<UIPanel>();
        // Only the clip size is changed to the screen size. The clip centre (x, y) is kept.
        Vector4 tmpVector4 = panel.baseClipRegion;
        tmpVector4.z = Config.RealWidth;
        tmpVector4.w = Config.RealHeight;
        panel.baseClipRegion = tmpVector4;

		// Widgets must exist before the info request, because RefreshBuilds only fills keys that
		// are already present.
		CreatBuilds();
		mCityModel.RequsetBuildingInfo(true);
		// The model timer is paused while home is open. OnDestroy restarts it.
		mCityModel.StopUpdateTime();//暂停定时间器

		//英雄伯乐
		ModelManager.GetModel<TavernModel>().CheckGodHeroIcon();

		if (GlobalModel.GetInstance().isInGuide) {
			ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenHome", null);
		}

		#region 士兵
		// Groups soldier AI rows by tid, then by index. A repeated index within the same tid
		// throws at Add.
		Dictionary<string,Dictionary<int,XmlSoliderAI> > soliderDic = new Dictionary<string, Dictionary<int, XmlSoliderAI> >();
		foreach (var item in XmlModel.GetAll<XmlSoliderAI>())
		{
			if (!soliderDic.ContainsKey(item.tid))
				soliderDic.Add(item.tid, new Dictionary<int, XmlSoliderAI>());
			Dictionary<int, XmlSoliderAI> single = soliderDic[item.tid];
			single.Add(item.index, item);
		}
		
		if (soliderDic.Count > 0)
		{
			// One soldier per tid group. Each uses the prefab of the first row enumerated, all
			// start at (700, 400), and each receives its whole group as data.
			foreach (var item in soliderDic.Values)
			{
				string res = string.Empty;
				foreach (var soldier in item)
				{
					res = soldier.Value.prefab;
					break;
				}
				GameObject go = AssetManager.LoadAtModule(res, "Home");
				GameObject add = GameObject.Instantiate(go) as GameObject;
				add.transform.parent = mBuildTransform;
				add.transform.localScale = Vector3.one;
				add.transform.localPosition = new Vector3(700f, 400f);

				UISolider sl = add.GetComponent<UISolider>();
				sl.data = item;
			}
		}
		#endregion 士兵


		mCityModel.CheckWallStatus();
		mGlobalModel.CheckCampTraining();
		mGlobalModel.CheckHeroRecruit();

		//检查红点，强制显示
		UpdateManager.GetInstance().DelayCall(CheckRed, 3f);

		base.Start();
	}

	protected override void OnDestroy()	{
		if (mCityModel != null) {
			// Runs only if Start got far enough to fetch the city model. It mirrors the
			// registrations and the timer pause done there.
			CityController.ClearWallStatus();
			mCityModel.StartUpdateTime();
			mCityModel.RemoveObserver("GetBuildInfo", OnGetBuildingInfo);
			mCityModel.RemoveObserver("UpGradeBuild", OnUpGradeBuild);
			mCityModel.RemoveObserver("Speedqueue", OnSpeedQueue);
			mCityModel.RemoveObserver("GetOfficePaid", OnGetPaid);
			mCityModel = null;
		}
		if (mGlobalModel != null) {
			mGlobalModel.RemoveObserver("UpdateResource", OnUpdateResource);
			mGlobalModel.RemoveObserver ("ShowHeroRecruit", OnShowHeroRecruit);
            mGlobalModel.RemoveObserver ("HideHeroRecruit", OnHideHeroRecruit);

			// Cleared when leaving home.
			mGlobalModel.needDelay = false;
		}
		mInstance = null;

		UpdateManager.GetInstance().RemoveDelayCall(CheckRed);
    }

	/// <summary>
    /// 初始化加载Home中的建筑
    /// </summary>
	private void CreatBuilds()
    {
        // Only ids above 22000000 get a widget. A duplicate id would throw at Add.
        mAllBuilds = new Dictionary<int, UIHomeBuild>();
        List<XmlBuild> xmls = XmlModel.GetAll<XmlBuild>();
        foreach (var xml in xmls)
        {
			if(xml.id > 22000000)
				mAllBuilds.Add(xml.id, CreateBuild(xml));
        }
    }

    private UIHomeBuild CreateBuild(XmlBuild xml)
    {
        // The clone sits at the table's x, y and is named after its key, which the "TimeBar" and
        // name lookups depend on.
        GameObject prefab = GameObject.Instantiate(mBuildPrefab) as GameObject;
		prefab.transform.parent = mBuildTransform;
		prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = new Vector3(xml.x, xml.y);
        prefab.name = xml.key;

        //添加拖动这个地图的滚动框，这样可以直接拖动建筑节点
        prefab.AddComponent<UIHomeDragScrollView>();
		UIHomeBuild build = prefab.GetComponent<UIHomeBuild>();
        build.xml = xml;

        return build;
    }

	private void RefreshBuilds(BuildingValue[] infos)
    {
		// Server entries with no matching widget are ignored.
		foreach (BuildingValue item in infos) {
			if (mAllBuilds.ContainsKey(item.bid)) {
				mAllBuilds[item.bid].Data = item;
			}
		}
		
		// Runs after the data pass, so redrawn widgets already hold the new data.
		RefreshClasslessBuild();
		mCityModel.NotifyAnObserver ("UpdateInfo", null);
    }
	
	private void RefreshClasslessBuild()
    {
		foreach (var item in mAllBuilds.Values)
        {
			// Forces a redraw of every widget with an id above 23000000, whether or not it
			// received data this round.
			if(item.xml.id > 23000000)
				item.InvalidNow();
        }
    }

    /// <summary>
    /// Reconciles the bars with the server's cold list. A null list means no queues: the timer
    /// stops and every bar is destroyed. Otherwise the first list creates the map. A list at least
    /// as long as the map updates matching bars and adds new ones, for example map {1} and list {1,
    /// 5}: 1 is updated and 5 is added. A shorter list updates matches and removes the rest, for
    /// example map {1, 2, 3} and list {2}: 1 and 3 are destroyed.
    /// </summary>
    private void RefreshColdTime(ColdListValue[] list)
    {
        if (list != null)
        {
			int qid;
            if (mTimeQueue == null)
            {   //初始化
                mTimeQueue = new Dictionary<int, UITimeQueueItemRenderer>();
                for (int i = 0; i < list.Length; i++)
                {
                    // Entries whose qid has no building get no bar, so the map can hold fewer
                    // entries than the list.
                    AddTimeBar(list[i]);
                }
            }
            else
            {
				if (list.Length >= mTimeQueue.Count) {
					for (int i = 0; i < list.Length; i++) {
						qid = list [i].qid;
						if (mTimeQueue.ContainsKey (qid)) {
							mTimeQueue [qid].SetData (list [i]);
						}
						else {
							AddTimeBar (list [i]);
						}
					}
				}
				else {
					bool isDelete = true;
					if (mDelTimeList == null) {
						mDelTimeList = new List<int>();
					}
					else {
						mDelTimeList.Clear();
					}
					// Deletions are gathered first and applied after the loop, because the
					// dictionary can't change while its keys are enumerated.
					foreach (var qitem in mTimeQueue.Keys) {
						isDelete = true;
						for (int i = 0; i < list.Length; i++) {
							if (qitem == list[i].qid) {
								mTimeQueue [qitem].SetData (list [i]);
								isDelete = false;
								break;
							}
						}
						
						if (isDelete) {
							mDelTimeList.Add(qitem);
						}
					}
					foreach (var del in mDelTimeList) {
						Destroy(mTimeQueue[del].gameObject);
						mTimeQueue.Remove(del);
					}
				}
            }
        }
        else
        {   //没有队列，在意味着服务器已经处理结束，停止计时。
            mCityModel.StopUpdateTime();
            if (mTimeQueue != null)
            {
                foreach (var item in mTimeQueue.Keys)
                {
                    Destroy(mTimeQueue[item].gameObject);
                }
                // Cleared but kept non-null, so later lists take the update path.
                mTimeQueue.Clear();
            }
        }
    }

    /// <summary>
    /// The queue's bar on the building in it (qid is the building's id), named "TimeBar": the build
    /// menu reads an upgrade running from it. Its buttons speed the queue up (OnClickSub).
    /// </summary>
    private void AddTimeBar(ColdListValue data)
    {
        UIHomeBuild build;
        // A queue with no matching building widget is skipped.
        if (!mAllBuilds.TryGetValue(data.qid, out build))
        {
            return;
        }
        GameObject go = NGUITools.AddChild(build.gameObject, Load("TimeQueueItemRenderer"));
        go.name = "TimeBar";
        UITimeQueueItemRenderer render = go.GetComponent<UITimeQueueItemRenderer>();
        render.eventHandler = OnClickSub;
        render.SetData(data);
        // The indexer replaces any existing bar for the same qid instead of throwing.
        mTimeQueue[data.qid] = render;
    }

	/// <summary>
	/// "Click" carries a ColdListValue. Its cost is ctime/60 + 1 gold, for example 301 seconds
	/// costs 6. Above 300 seconds, with isGoldBuildCD on, a confirm dialog comes first, and only
	/// answer 1 proceeds. "Delete" carries an int qid and removes that bar.
	/// </summary>
	private void OnClickSub(string type, object data){
		if (type == "Click") {
			ColdListValue cold = data as ColdListValue;	
			if(cold != null){
				if(cold.ctime>300 && SettingConfig.isGoldBuildCD){
					GoldAlert.Show(SettingConfig.isGoldBuildCD,
					               string.Format(XmlModel.GetLanguage("city_cleartime"), cold.ctime/60 + 1),
					               XmlModel.GetLanguage("com_tips"), 
					               3, null,
					           (deila)=>{
						if(deila == 1){
							CheckHasGoldToClear(cold.ctime/60 + 1 ,cold);
						}
					});
				}else{
					CheckHasGoldToClear(cold.ctime/60 + 1 ,cold);
				}
			}
		}else if(type == "Delete"){
			int qid = (int)data;
			if(mTimeQueue.ContainsKey(qid)){
				Destroy(mTimeQueue[qid].gameObject);
				mTimeQueue.Remove(qid);
			}
		}
	}

	private void CheckHasGoldToClear(int cost,ColdListValue value){
		// Queues with 300 seconds or less left are sent regardless of gold. Otherwise a shortfall
		// opens an alert whose yes button shows the Pay module.
		if(mGlobalModel.User.gold >= cost || value.ctime<=300){
			mCityModel.RequestSpeedqueue(value.qid,1,0,0,0,0);//主城立即刷新CD，播放动画之类
		}else{
			string title = XmlModel.GetLanguage("under_payTip");
			int type = 3;
			Alert alert = Alert.Show(title, null, type, null, (detail) =>{
				if(detail == 1){	//YES
					ModuleManager.Show("Pay",false);
				}
			});
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}
	}
	
	/// <summary>
	/// lastSubTime is the qid that was sped up.
	/// </summary>
	private void OnSpeedQueue(object data){	//主城加速刷新CD，播放动画之类
		if (mTimeQueue.ContainsKey (mCityModel.lastSubTime)) {
			UITimeQueueItemRenderer timeRender = mTimeQueue [mCityModel.lastSubTime];
			// Below 90% the bar is tweened to full before it is destroyed, with both buttons
			// disabled so it can't be pressed again. Otherwise it is destroyed at once.
			if (timeRender.timeBar.value < 0.9f) {
				timeRender.btnSub.isEnabled = false;	//按钮禁用
				timeRender.btnFree.isEnabled = false;	//按钮禁用
				UITweenBar.Begin (timeRender.timeBar, 1f, 0.3f, 0, () => {
					Destroy (timeRender.gameObject);
				});
			} else {
				Destroy (timeRender.gameObject);
			}
			// Removed from the map immediately, even while the tween still runs.
			mTimeQueue.Remove (mCityModel.lastSubTime);
		}
	}

	private void OnGetBuildingInfo(object data){
		ResultBuildingValue result = data as ResultBuildingValue;//拿服务器返回的值
		// Buildings are refreshed before queues, so AddTimeBar finds the widgets it attaches to.
		RefreshBuilds (result.blist);//刷新建筑状态（登录刷主城的时候）
		RefreshColdTime (result.coldlist);
		//取得建筑物信息要把菊花去掉,改成在这里，这样重连，下线刷新不会出现问题
		CloudAlert.Hide (null, 0.7f);
	}

	private void OnUpGradeBuild(object data){
		// lastUpGradeBuildID is read from the model, so it must be set before this notification
		// fires.
		XmlBuild build = mCityModel.GetXmlById (mCityModel.lastUpGradeBuildID);
		if (build != null) {
			UIHomeBuild home = GetBuildByName(build.key);
			if(home != null){
				home.RemoveUnlockButton();//主城去除新解锁的button
				home.InvalidNow ();//升级完成后主城的建筑做相应的改变
			}
			// Only these three buildings trigger the UpdateInfo notice after an upgrade.
			if (build.key == "Training" || build.key == "Storage" || build.key == "Farm") {
				mCityModel.NotifyAnObserver ("UpdateInfo", null);
			}
		}
		
		// The notification data is the new cold list. A null list clears every bar.
		RefreshColdTime (data as ColdListValue[]);
	}
	
	private void OnUpdateResource(object data){		//小喇叭
		if (data != null) {
			PushResourceValue[] result = data as PushResourceValue[];
			// Only the first "family_id" or "huid" entry acts. It re-requests building info once
			// and then stops scanning.
			foreach (PushResourceValue value in result) {
				if (value.type == "family_id" || value.type == "huid") {
					mCityModel.RequsetBuildingInfo(true);	//小喇叭里面只有这两个，所以写死了
					// A positive family id puts a flag on the Family building.
					if(value.type == "family_id" && value.value > 0){ //showFlag
						CityController.AddBuildFlag(GetBuildByName("Family"),0);
					}
					break;
				}
			}
		}
	}
	
	private void OnShowHeroRecruit(object data){
        // Built once under the Tavern widget at a fixed offset, then reused.
        if(mHeroTips == null){
            UIHomeBuild home = GetBuildByName("Tavern");

			GameObject prefab=AssetManager.LoadAtModule("HeroTips","Home");
			GameObject go=NGUITools.AddChild(home.gameObject,prefab);
			go.transform.localPosition=new Vector3(-52f,100f);

			mHeroTips=go.GetComponent<UIHomeBuildHeroTips>();
        }

        mHeroTips.gameObject.SetActive(true);
        mHeroTips.Data = data;
    }
    
    private void OnHideHeroRecruit(object data){
        if (mHeroTips != null)
        {
            mHeroTips.gameObject.SetActive(false);
        }
    }

	private void OnClickMap(GameObject go){//拖动主城的地图会关闭弹出的对话框
		BuildMenuPopup.Close();
	}

	private void OnGetPaid(object result){
		if (mCityModel.lastClickBuild == 22000001) {
			// Shows the salary from the first office row for the user's current prestige.
			string content = "+" + mCityModel.GetOfficeByPoint(GlobalModel.GetUser().prestige)[0].salary;
			TextAlert.Show(content, Color.green, 45, null);
		}
	}

	private void CheckHasGold(int cost){
		// Requests an extra build queue if there is enough gold. Otherwise a type 2 alert offers
		// the Pay module.
		if(mGlobalModel.User.gold >= cost){
			mCityModel.RequestAddbuildqueue();
		}else{
			string title = XmlModel.GetLanguage("under_payTip");
			int type = 2;
			Alert alert = Alert.Show(title, null, type, null, (detail) =>{
				if(detail == 1){	//YES
					ModuleManager.Show("Pay",false);
				}
			});
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}
	}
	
    private void CheckRed()
    {
		// Returns early when the delayed call fires before CreatBuilds ran.
		if (mAllBuilds == null) {
			return;
		}
        //Camp这里分开判断下，第一种条件是有武将可以升级的，第二种是武将有可以操作的
		XmlProgressive xml;
		// Runs only once Camp is unlocked.
		if (GlobalModel.GetUser ().level>=mCityModel.GetXmlByName("Camp").open_point) {
			for (int i=0; i<mGlobalModel.mHeroCollection.Count; i++) {
				xml = XmlModel.Get<XmlProgressive> ((mGlobalModel.mHeroCollection [i] as GeneralsItemValue).hero.quality_id);
				// isHeroUp is reset for every hero checked.
				mGlobalModel.isHeroUp=false;
				// While isGeneralsFlag is set, each iteration adds the "train" mark and the loop
				// never breaks.
				if (mGlobalModel.isGeneralsFlag) {
					CityController.AddBuildExclamation (GetBuildByUid (UID.Camp),0,"train");
				} else if (((mGlobalModel.mHeroCollection [i] as GeneralsItemValue).hero.quality_id < 5 && (mGlobalModel.mHeroCollection [i] as GeneralsItemValue).hero.level >= xml.need_lv) || (mGlobalModel.isGeneralsFlag && mGlobalModel.isHasNotLevelUp())) {
					mGlobalModel.isHeroUp = !mGlobalModel.isGeneralsFlag || !mGlobalModel.isHasNotLevelUp ();
					CityController.AddBuildExclamation (GetBuildByUid (UID.Camp), 0, "exclamation");
					break;
				}
			}
		}
// The compose check runs only when no compose tip is set yet and Compose is unlocked.
if (!mGlobalModel.isCompose&&GlobalModel.GetUser ().level>=mCityModel.GetXmlByName ("Compose").open_point) {
SmithyComposeController.CheckComposeTip ();
}
        if (!mGlobalModel.isStrengthen) {
            SmithyStrengthenController.CheckStrengthenTip();
        }
        // Either Smithy flag, whether set before or by the checks above, marks Smithy.
        if (mGlobalModel.isCompose || mGlobalModel.isStrengthen) {
            CityController.AddBuildExclamation (GetBuildByName ("Smithy"), 0, "exclamation");
        }
        //family
		UIHomeBuild familyBuild = GetBuildByName("Family");
		if (familyBuild != null) {
            if (mGlobalModel.isFamilyTip && mGlobalModel.User.level >= mCityModel.GetXmlByName("Family").open_point) {
                CityController.AddFlag(familyBuild.transform, 40f, 80f, "flag", 0, false);
            }
		}
		
        if(ModelManager.GetModel<TavernModel>().isHeroTip){
            CityController.AddBuildFlag(GetBuildByName("Tavern"),0);
        }

        if (!mCityModel.isPaid) {
			CityController.AddBuildExclamation (GetBuildByName ("Town"), 0, "exclamation");
		}
        //生产中心
        if (GlobalModel.GetUser().level >= mCityModel.GetXmlByName("ProductionCenter").open_point)
        {
            mGlobalModel.CheckProductionCenterFlag();
            // The idle sign shows when the flag is set and the count is below 1.
            if (mGlobalModel.isProductionCenter && mCityModel.ProductionCenterCount < 1)
            {
                CityController.AddBuildIdle(GetBuildByName("ProductionCenter"), 0, "sleep", -2.6f, 71);
            }
        }
        //战争大厅
		if (GlobalModel.GetUser().level >= mCityModel.GetXmlByName("WarHall").open_point)
		{
            mGlobalModel.CheckWarHallCaptiveFlag();
			// The WarHall sign is added or removed each run, so it follows the flag both ways.
			if(mGlobalModel.isWarHallCaptive) {
				CityController.AddBuildIdle(GetBuildByName("WarHall"),0,"fulu", -2.6f, 100);
			} else {
                CityController.RemoveIdle(GetBuildByName("WarHall"));
			}
        }
        //会议堂
        if (GlobalModel.GetUser().level >= mCityModel.GetXmlByName("Meeting").open_point)
        {
            if (mGlobalModel.isMeetingBussine || mGlobalModel.isMeetingTeconology || mGlobalModel.isMeetingFormation || mGlobalModel.isMeetingWorldSoldier)
            {
                if (mCityModel.MeetingCount < 1)
					CityController.AddBuildIdle(GetBuildByName("Meeting"),0,"sleep", -2.6f, 71);
            }
        }
        //练兵场
		if (GlobalModel.GetUser().level >= mCityModel.GetXmlByName("Training").open_point)
		{
			// A hospital sign takes precedence over a training sign.
			if (mGlobalModel.isHospitalSoldier) {
				CityController.AddBuildIdle (GetBuildByName ("Training"), 0, "medical", 19, 101.6f);
			} else if (mGlobalModel.isTrainSoldier) {
				CityController.AddBuildIdle (GetBuildByName ("Training"), 0, "sleep", 19, 101.6f);
			}
		}
    }

	/// <summary>
	/// Returns the prosperity added by a building's current level: value(level) - value(level-1).
	/// Example: level 3 at 150 and level 2 at 100 gives 50. If the level-1 row is missing, the full
	/// current value is returned. If the current row is missing, value(level-1) is returned. An
	/// unknown module returns 0.
	/// </summary>
	public int GetBuildBoom(string module){
		int boom = 0;
		XmlBarracks xmlBarracks;
		XmlCastle xmlCastle;
		XmlWarehouse xmlWarehouse;
		BuildingValue building;
		XmlResidence xmlResidence;
		XmlFarm xmlFarm;
		XmlArena xmlArena;
		XmlMeeting xmlMeeting;
		XmlSmithy xmlSmithy;
		XmlMarket xmlMarket;
		XmlWall xmlWall;
		XmlWarhall xmlWarhall;

		switch (module) {
		case "Camp":
			xmlBarracks=XmlModel.Get<XmlBarracks>(mCityModel.campLevel-1);
			if(xmlBarracks!=null)boom=xmlBarracks.prosperity_value;
			xmlBarracks=XmlModel.Get<XmlBarracks>(mCityModel.campLevel);
			if(xmlBarracks!=null)boom=xmlBarracks.prosperity_value-boom;
			break;
		case "Town":
			xmlCastle=XmlModel.Get<XmlCastle>(mCityModel.townLevel-1);
			if(xmlCastle!=null)boom=xmlCastle.prosperity_value;
			xmlCastle=XmlModel.Get<XmlCastle>(mCityModel.townLevel);
			if(xmlCastle!=null)boom=xmlCastle.prosperity_value-boom;
			break;
		case "Storage":
			xmlWarehouse=XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel-1);
			if(xmlWarehouse!=null)boom=xmlWarehouse.prosperity_value;
			xmlWarehouse=XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel);
			if(xmlWarehouse!=null)boom=xmlWarehouse.prosperity_value-boom;
			break;
		case "House":
		case "House1":
		case "House2":
		case "House3":
			// House variants read their level from the server data for that building. With no data
			// they return 0.
			building=mCityModel.GetBuildDataById(mCityModel.GetXmlByName(module).id);
			if(building!=null){
				xmlResidence=XmlModel.Get<XmlResidence> (building.clv - 1);
				if (xmlResidence != null) {
					boom=xmlResidence.prosperity_value;
				}
				xmlResidence=XmlModel.Get<XmlResidence> (building.clv);
				if (xmlResidence != null) {
					boom=xmlResidence.prosperity_value-boom;
				}
			}
			break;
		case "Farm":
			xmlFarm=XmlModel.Get<XmlFarm>(mCityModel.farmLevel-1);
			if(xmlFarm!=null)boom=xmlFarm.prosperity_value;
			xmlFarm=XmlModel.Get<XmlFarm>(mCityModel.farmLevel);
			if(xmlFarm!=null)boom=xmlFarm.prosperity_value-boom;
			break;
		case "Training":
			xmlArena=XmlModel.Get<XmlArena>(mCityModel.trainingLevel-1);
			if(xmlArena!=null)boom=xmlArena.prosperity_value;
			xmlArena=XmlModel.Get<XmlArena>(mCityModel.trainingLevel);
			if(xmlArena!=null)boom=xmlArena.prosperity_value-boom;
			break;
		case "Meeting":
			xmlMeeting=XmlModel.Get<XmlMeeting>(mCityModel.meetingLevel-1);
			if(xmlMeeting!=null)boom=xmlMeeting.prosperity_value;
			xmlMeeting=XmlModel.Get<XmlMeeting>(mCityModel.meetingLevel);
			if(xmlMeeting!=null)boom=xmlMeeting.prosperity_value-boom;
			break;
		case "Smithy":
			xmlSmithy=XmlModel.Get<XmlSmithy>(mCityModel.smithyLevel-1);
			if(xmlSmithy!=null)boom=xmlSmithy.prosperity_value;
			xmlSmithy=XmlModel.Get<XmlSmithy>(mCityModel.smithyLevel);
			if(xmlSmithy!=null)boom=xmlSmithy.prosperity_value-boom;
			break;
		case "Market":
			xmlMarket=XmlModel.Get<XmlMarket>(mCityModel.marketLevel-1);
			if(xmlMarket!=null)boom=xmlMarket.prosperity_value;
			xmlMarket=XmlModel.Get<XmlMarket>(mCityModel.marketLevel);
			if(xmlMarket!=null)boom=xmlMarket.prosperity_value-boom;
			break;
		case "Wall":
			xmlWall=XmlModel.Get<XmlWall>(mCityModel.wallLevel-1);
			if(xmlWall!=null)boom=xmlWall.prosperity_value;
			xmlWall=XmlModel.Get<XmlWall>(mCityModel.wallLevel);
			if(xmlWall!=null)boom=xmlWall.prosperity_value-boom;
			break;
		case "WarHall":
			xmlWarhall=XmlModel.Get<XmlWarhall>(mCityModel.warHallLevel-1);
			if(xmlWarhall!=null)boom=xmlWarhall.prosperity_value;
			xmlWarhall=XmlModel.Get<XmlWarhall>(mCityModel.warHallLevel);
			if(xmlWarhall!=null)boom=xmlWarhall.prosperity_value-boom;
			break;
		}


		return boom;
	}
}
