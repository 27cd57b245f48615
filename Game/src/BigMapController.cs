/*
 * Keeps a fixed 13 by 9 grid of cell renderers and a pool of march-line renderers laid over a
 * scrollable world map, and keeps both in step with the map model as the player pans. Start wires
 * up the UI, subscribes to model notifications and calls Initialize, which places the view on a
 * default target or the main city and builds the grid. While dragging, OnMapMoving recycles cells
 * off one edge onto the opposite edge; when movement stops, OnMapStopMove moves the 20 by 15 load
 * window and restarts a line poll that reschedules itself. Server replies come back through the
 * observer callbacks, which update only the cells and lines currently shown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class BigMapController : Controller
{
	/// <summary>
	/// The visible grid is 13 by 9, so exactly 117 cell renderers are created once and then reused
	/// by moving them, never by creating new ones.
	/// </summary>
	public const int VISIBLE_HCOUNT = 13;												// 可视横向cell数
	public const int VISIBLE_VCOUNT = 9;												// 可视纵向cell数
	/// <summary>
	/// The load window is larger than the visible grid, and line and cell requests cover these 20
	/// by 15 cells around the view.
	/// </summary>
	public const int LOAD_HCOUNT = 20;													// 加载横向cell数
	public const int LOAD_VCOUNT = 15;													// 加载纵向cell数

	private Transform 												mBuildTransform;
	private Transform 												mMapTransform;		// 地图
	private UIPanel 												mMapPanel;			// 地图Panel
	private GameObject 												mLinePrefab;		// 动态路线预制件

	/// <summary>
	/// Top-left grid coordinate of the cell block currently shown, compared with the new top-left
	/// on each drag step to work out which cells must be moved.
	/// </summary>
	private BigMapModel.Point 										mLastXY;			// 中心位置
	private BigMapModel.Point 										mViewport;			// 视窗Cell数量
	/// <summary>
	/// Top-left of the 20 by 15 load window, which UpdateMapPoint uses to decide whether a
	/// single-cell refresh is worth requesting.
	/// </summary>
	private BigMapModel.Point 										mLoadStartXY;
	/// <summary>
	/// Clamp range for the map's local position, so the screen edge never passes the map bounds.
	/// </summary>
	private Rect 													mScrollRect;
	private UIBigMapHomeButton 										mHomeButton;		// 主城按钮
	private UILabel 												mCenterPosition;	// 当前中心位置文本

	private BigMapCastlePopup 										mCastlePopup;		// 领地弹出框
	private BigMapResourcePopup 									mResourcePopup;		// 野外资源弹出框
	private BigMapMonsterPopup 										mMonsterPopup;		// 野怪弹出框
	private BigMapEmptyPopup 										mEmptyPopup;		// 空地弹出框
	private BigMapPalacePopup 										mPalacePopup;		// 王城弹出框
	private BigMapMarkPopup 										mMarkPopup;			// 标记弹出框
	private BigMapSearchPopup 										mSearchPopup;		// 查找弹出框
	private BigMapLinePopup 										mLinePopup;			// 线路弹出框
	private GameObject 												mMoveTargetAnimation;	// 移动地图target动画
	private GameObject 												mNavigations;		// Navigations
	private UIButton 												mZoomIn;			// 放大
	private UIButton 												mZoomOut;			// 缩小

	/// <summary>
	/// Keyed by the string "x-y" built from grid coordinates, for example "201-201"; each key
	/// matches the coordinates stored on its renderer.
	/// </summary>
	private Dictionary<string, UIBigMapCellRender>					mDictCell;			// 字典视窗
	/// <summary>
	/// Keyed by the line's eventid; mLines holds the same renderers as a list so the sweep in
	/// OnGetLineInfoSucceed can walk and remove them by index.
	/// </summary>
	private Dictionary<string, UIBigMapLineRender>					mDictLine;			// 字典对象行军路线渲染
	private List<UIBigMapLineRender>								mLines;				// 行军路线渲染 
	/// <summary>
	/// Hidden line renderers waiting to be reused, so lines that come and go do not create and
	/// destroy objects.
	/// </summary>
	private Queue<UIBigMapLineRender>								mLinePool;			// 行军路线池
	/// <summary>
	/// Unclamped position of the last requested target cell, where OnMoveFinish places the target
	/// marker even when the view itself was clamped at the map edge.
	/// </summary>
	private Vector3 												mAnimateTarget;		// 动画目标(地图动画target)

	private BigMapModel 											mModel;				// Model引用
	/// <summary>
	/// True from the first clip move until the drag stops; while set, line polling is not
	/// rescheduled and single-point refreshes are skipped.
	/// </summary>
	private bool 													mIsMoving;
	private float 													mDeltaTime;

	protected override void Start ()
	{
		// 切换主场景
		CityController.SwitchHome(3);
		// Cells and lines are parented under the build transform, and the panel's parent transform
		// is the one that scrolls.
		mBuildTransform = UnityHelper.Get<Transform>(transform, "BuildScalePanel/BuildTransform");
		mMapTransform = UnityHelper.Get<Transform>(transform, "BuildScalePanel");
		mMapPanel = mMapTransform.GetComponent<UIPanel>();

		// Sets the panel's clip size to the real screen size so the clip covers the whole screen.
		Vector4 region = mMapPanel.baseClipRegion;
		region.z = Config.RealWidth;
		region.w = Config.RealHeight;
		mMapPanel.baseClipRegion = region;

		// 设置滚动范围
		UIListScrollView spitScrollView = mMapPanel.GetComponent<UIListScrollView>();
		spitScrollView.onStoppedMoving = OnMapStopMove;
		// These bounds are half of the 48120 by 40100 extent used for mScrollRect in Initialize,
		// so drag limits and programmatic moves agree.
		spitScrollView.BoundsMax = new Vector3(24060f, 20050f);
		spitScrollView.BoundsMin = new Vector3(-24060f, -20050f);
		
		mLinePrefab = AssetManager.LoadAtModule("BigMapLineRender", "BigMap");
		mCenterPosition = UnityHelper.GetLabel(transform, "Position/Label");
		mHomeButton = UnityHelper.Get<UIBigMapHomeButton>(transform, "Home");
		mNavigations = UnityHelper.GetObject(transform, "Navigations");
		mZoomIn = UnityHelper.GetButton(mNavigations, "ZoomIn");
		mZoomOut = UnityHelper.GetButton(mNavigations, "ZoomOut");
		UIButton thumbnail = UnityHelper.GetButton(mNavigations, "Thumbnail");
		UIButton search = UnityHelper.GetButton(transform, "Position/Search");
		UIButton collect = UnityHelper.GetButton(transform, "Position/Collect");
		
		EventDelegate.Add(mZoomIn.onClick, OnClickZoomIn);
		EventDelegate.Add(mZoomOut.onClick, OnClickZoomOut);
		EventDelegate.Add(thumbnail.onClick, OnClickThumnail);
		EventDelegate.Add(search.onClick, OnClickSearch);
		EventDelegate.Add(collect.onClick, OnClickCollect);

		// The model must be fetched before Initialize, because InitializeCell reads the default
		// target and main city from it.
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("MoveToCell", OnMoveToCell); // 移动到
		mModel.AddObserver("RemoveCell", OnRemoveCell); // 移除单元
		mModel.AddObserver("GetInfoSucceed", OnGetMapInfoSucceed);
		// Many queue and route events all go to OnUpdateLine, which re-requests the line data for
		// the load window.
		mModel.AddObserver("AddAttackQueueSucceed", OnUpdateLine);
		mModel.AddObserver("AddResourceQueueSucceed", OnUpdateLine);
		mModel.AddObserver("AddScoutQueueSucceed", OnUpdateLine);
		mModel.AddObserver("GetLineInfoSucceed", OnGetLineInfoSucceed);
		mModel.AddObserver("MoveCitySucceed", OnMoveCitySucceed);
		mModel.AddObserver("TurnaroundRouteSucceed", OnUpdateLine);
		mModel.AddObserver("ReturnHomeSucceed", OnUpdateLine);
		mModel.AddObserver("CantonmentReturnSucceed", OnUpdateLine);
		mModel.AddObserver("PushRandomMove", OnUpdateMainCity);
		mModel.AddObserver("SpeedRouteSucceed", OnUpdateLine);
		mModel.AddObserver("PushUpdatePalace", OnUpdatePalace);
		mModel.AddObserver("DissovleAssembleSucceed", OnDissovleSucceed);

		// Runs last because it needs the panel, the transforms, the home button, the label and the
		// model assigned above.
		Initialize();
	}

	protected override void OnDestroy ()
	{
		if (mModel != null)
		{
			// Every observer added in Start is removed here with the same handler, so a destroyed
			// controller gets no further model callbacks.
			mModel.Clear();
			mModel.RemoveObserver("MoveToCell", OnMoveToCell);
			mModel.RemoveObserver("RemoveCell", OnRemoveCell);
			mModel.RemoveObserver("GetInfoSucceed", OnGetMapInfoSucceed);
			mModel.RemoveObserver("AddAttackQueueSucceed", OnUpdateLine);
			mModel.RemoveObserver("AddResourceQueueSucceed", OnUpdateLine);
			mModel.RemoveObserver("AddScoutQueueSucceed", OnUpdateLine);
			mModel.RemoveObserver("GetLineInfoSucceed", OnGetLineInfoSucceed);
			mModel.RemoveObserver("MoveCitySucceed", OnMoveCitySucceed);
			mModel.RemoveObserver("TurnaroundRouteSucceed", OnUpdateLine);
			mModel.RemoveObserver("ReturnHomeSucceed", OnUpdateLine);
			mModel.RemoveObserver("CantonmentReturnSucceed", OnUpdateLine);
			mModel.RemoveObserver("PushRandomMove", OnUpdateMainCity);
			mModel.RemoveObserver("SpeedRouteSucceed", OnUpdateLine);
			mModel.RemoveObserver("PushUpdatePalace", OnUpdatePalace);
			mModel.RemoveObserver("DissovleAssembleSucceed", OnDissovleSucceed);

			// Zoom-in hides the module UI panel, so leaving the map while zoomed in would
			// otherwise leave that panel hidden.
			if (ModuleManager.UIPanel != null && ModuleManager.UIPanel.activeSelf == false)
			{
				ModuleManager.UIPanel.SetActive(true);
			}
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void  Initialize ()
	{
		// Builds the containers, derives the viewport and clamp rectangle from the screen size,
		// builds the grid and then runs the stop-move path once.
		mDictCell		= new Dictionary<string, UIBigMapCellRender>();
		mDictLine		= new Dictionary<string, UIBigMapLineRender>();
		mLinePool		= new Queue<UIBigMapLineRender>();
		mLines			= new List<UIBigMapLineRender>();
		mViewport		= new BigMapModel.Point();
		// Ceiling division of the screen size by 120 and 100; for example a width of 1280 gives 11
		// columns.
		mViewport.x		= Mathf.CeilToInt(Config.RealWidth / 120f);
		mViewport.y		= Mathf.CeilToInt(Config.RealHeight / 100f);
		// Placeholder start; OnMoveFinish below calls OnMapStopMove, which replaces it with the
		// real load window before any refresh can use it.
		mLoadStartXY	= new BigMapModel.Point(-100, -100);
		mScrollRect		= new Rect();
		// With a width of 1280, xMin is (48120 − 1280) / 2 = 23420 and xMax is −23420, so half a
		// screen stays inside the ±24060 bounds; y works the same way with its signs flipped.
		mScrollRect.xMin = (48120f - Config.RealWidth) / 2f;
		mScrollRect.yMin = -(40100f - Config.RealHeight) / 2f;
		mScrollRect.xMax = -mScrollRect.xMin;
		mScrollRect.yMax = -mScrollRect.yMin;

		InitializeCell();

		// Computes the first load window, starts line polling and shows the target marker at the
		// starting cell.
		OnMoveFinish();
		
		AudioManager.GetInstance().PlayMusic("world", true, true);
	}

	/// <summary>
	/// 获取地图滚动位置
	/// </summary>
	/// <returns>The scroll position.</returns>
	private Vector3 GetScrollPosition (int x, int y)
	{
		// The map is moved opposite to the cell's position so that the cell comes to the screen
		// center; the stored target keeps the unclamped cell position.
		Vector3 pos = -BigMapHelper.GetPositionFromXY(x, y);
		mAnimateTarget = -pos;
		
		// x is kept within [xMax, xMin] and y within [yMin, yMax]. Because xMin is positive and
		// yMin negative, the comparisons for x and y point opposite ways.
		if (pos.x > mScrollRect.xMin)
		{
			pos.x = mScrollRect.xMin;
		}
		
		if (pos.x < mScrollRect.xMax)
		{
			pos.x = mScrollRect.xMax;
		}
		
		if (pos.y < mScrollRect.yMin)
		{
			pos.y = mScrollRect.yMin;
		}
		
		if (pos.y > mScrollRect.yMax)
		{
			pos.y = mScrollRect.yMax;
		}
		
		return pos;
	}

	/// <summary>
	/// 初始化Cell
	/// </summary>
	private void InitializeCell ()
	{
		Vector3 pos = new Vector3();

		// An x of −1 means no default target; it is set back to −1 after use, so the target
		// applies only to the first opening.
		if (mModel.DefaultTarget.x != -1)
		{
			pos = GetScrollPosition(mModel.DefaultTarget.x, mModel.DefaultTarget.y);
			mModel.DefaultTarget.x = -1;
		}
		else
		{
			BigMapMainCityInfoListValue main = mModel.GetMainCity();
			pos = GetScrollPosition(main.x, main.y);
		}
		// The clip offset must be the negation of the panel position, or the clip area and the
		// content drift apart.
		mMapTransform.localPosition = pos;
		mMapPanel.clipOffset = new Vector2(-pos.x, -pos.y);
		mMapPanel.onClipMove = OnMapMoving;

		// The coordinate shown comes from the clamped position, so near the edge it can differ
		// from the requested target.
		BigMapModel.Point point = BigMapHelper.GetXYFromPosition(pos.x, pos.y);
		mHomeButton.Data = point;
		mCenterPosition.text = "X:" + point.x + "  Y:" + point.y;

		GameObject cellPrefab = AssetManager.LoadAtModule("BigMapCellRender", "BigMap");
		// Cells are laid out from this top-left over 13 columns and 9 rows; OnMapMoving later
		// compares against this value.
		mLastXY = BigMapHelper.GetVisibleStartXY(mMapTransform, VISIBLE_HCOUNT, VISIBLE_VCOUNT);
		for (int i = mLastXY.x; i < mLastXY.x + VISIBLE_HCOUNT; i++)
		{
			for (int j = mLastXY.y; j < mLastXY.y + VISIBLE_VCOUNT; j++)
			{
				GameObject cell = CreateCell(cellPrefab);
				UIBigMapCellRender cellRender = cell.GetComponent<UIBigMapCellRender>();
				cellRender.transform.localPosition = BigMapHelper.GetPositionFromXY(i, j);
				cellRender.Data = mModel.GetCellType(i, j);
				cellRender.x = i;
				cellRender.y = j;
				// The same "x-y" key format is used by every lookup in this class; Add throws if
				// the key is already present.
				string key = i + "-" + j;
				mDictCell.Add(key, cellRender);
				cellRender.onTrigger = OnClickCell;
			}
		}
	}

	/// <summary>
	/// 延迟刷新地图
	/// </summary>
	private void DelayRefreshMap ()
	{
		// Waits until the next point where (time − 3600) is a multiple of 10800, then reloads the
		// load window. For example, a time of 5000 gives (5000 − 3600) % 10800 = 1400, so it waits
		// 9400.
		DateTime dTime = TimeHelper.GetServerTime();
		long longTime = TimeHelper.ConvertDateTimeInt(dTime);
		int waitTime = 10800 - ((int)longTime - 3600) % 10800;
		
		UIDelayCall.Begin(gameObject, waitTime,() =>
		{
			// 加载地图数据
			mLoadStartXY = BigMapHelper.GetVisibleStartXY(mMapTransform, LOAD_HCOUNT, LOAD_VCOUNT);
			mModel.DoGetMap(mLoadStartXY.x, mLoadStartXY.y, (mLoadStartXY.x + LOAD_HCOUNT - 1),
			                (mLoadStartXY.y + LOAD_VCOUNT - 1));

		});
	}

	/// <summary>
	/// 地图移动完成
	/// </summary>
	private void OnMoveToCell (object data)
	{
		// Pans to the cell with the default spring strength and no extra callback, so OnMoveFinish
		// shows the marker on arrival.
		BigMapModel.Point point = (BigMapModel.Point)data;
		MoveToCell(point.x, point.y, 10f, null);
	}

	/// <summary>
	/// 移除单元格
	/// </summary>
	private void OnRemoveCell (object data)
	{
	    var point = (BigMapModel.Point)data;
		string key = point.x + "-" + point.y;
		// Drops the model data first so GetCellType returns the bare terrain type; only a cell
		// that is currently shown is redrawn.
		mModel.RemoveCellData(point.x, point.y);
		
		if (mDictCell.ContainsKey(key) == true)
		{
			mDictCell[key].Data = mModel.GetCellType(point.x, point.y);
		}
	}

	/// <summary>
	/// 获得视窗数据成功
	/// </summary>
	private void OnGetMapInfoSucceed (object data)
	{
		// The data must be a Dictionary<string, BigMapInfoListValue>, whose keys are in the same
		// "x-y" format as mDictCell.
		Dictionary<string, BigMapInfoListValue> infoDict = data as Dictionary<string, BigMapInfoListValue>;

		foreach (KeyValuePair<string, BigMapInfoListValue> item in infoDict)
		{
			// Deleted entries return the cell to its terrain type; added or updated entries redraw
			// the building only on visible cells, since off-screen cells pick up model data in
			// SwapCell.
			if (item.Value.isDelete == true)
			{
				//删除
				mModel.RemoveCellData(item.Key);
				if (mDictCell.ContainsKey(item.Key) == true)
				{
					mDictCell[item.Key].Data = mModel.GetCellType(item.Value.x, item.Value.y);
				}
			}
			else
			{
				//添加和更新
				if (mDictCell.ContainsKey(item.Key) == true)
				{
					mDictCell[item.Key].SetBuild(item.Value);
				}
			}
		}
		// 第一次进入数据加载成功回调
		if (mIsStart == false)
		{
			// Set before the alert hides, so the guide or the supermine notice runs only on the
			// first map-info reply.
			mIsStart = true;
			// After the cloud alert hides, a user whose ostat is 0 gets guide step 3300;
			// otherwise, if the map was opened as Supermine, the notice is shown once and the open
			// type is reset.
			CloudAlert.Hide(() =>
			{
				if (GlobalModel.GetUser().ostat == 0)
				{
					GuideModel model = ModelManager.GetModel<GuideModel>();
					model.Execute(3300);
				}
				else
				{
					if (mModel.DefaultType == BigMapModel.OpenType.Supermine)
					{
						mModel.DefaultType = BigMapModel.OpenType.Default;
						LabelAlert.Show(XmlModel.GetLanguage("bigmap_dianfangzhikuang"), null, 1.5f, 888);
					}
				}
			}, 0.7f);
		}
	}
	/// <summary>
	/// 更新主城
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnUpdateMainCity (object data)
	{
		// If the pushed position equals the current main city, nothing changes. Otherwise the view
		// pans there first and the city is moved once the pan ends.
		BigMapModel.Point target = (BigMapModel.Point)data;
		BigMapMainCityInfoListValue main = mModel.GetMainCity();
		if (target.x == main.x && target.y == main.y)
		{
			return;
		}

		// Hides the open modules before the automatic pan.
		ModuleManager.Hide();
		SpringPanel spring = MoveToCell(target.x, target.y, 10f, null);
		// Assigning with = replaces the OnMoveFinish handler that MoveToCell installed, so no
		// target marker appears and OnMapStopMove is called here instead.
		spring.onFinished = delegate()
		{
			OnMapStopMove();

			string key = main.x + "-" + main.y;
			mModel.RemoveCellData(main.x, main.y);
			if (mDictCell.ContainsKey(key))
			{
				mDictCell[key].Data = mModel.GetCellType(main.x, main.y);
			}

			// Overwrites the coordinates on the object returned by GetMainCity, then flashes the
			// new cell and refreshes the home button.
			main.x = target.x;
			main.y = target.y;

			key = main.x + "-" + main.y;
			if (mDictCell.ContainsKey(key))
			{
				mDictCell[key].PlayFlash();
			}
			mHomeButton.InvalidNow();
		};
	}

	/// <summary>
	/// 王城更新
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnUpdatePalace (object data)
	{
		BigMapWangChengInfoValue info = data as BigMapWangChengInfoValue;
		// Only the fixed cell 201,201 is updated, and only when the model has data for it and it
		// is currently shown.
		BigMapInfoListValue buildData = mModel.GetCellData(201, 201);
		string key = 201 + "-" + 201;
		
		if (buildData != null && mDictCell.ContainsKey(key) == true)
		{
			UIBigMapCellRender cellRender = mDictCell[key];
			buildData.wangchengInfo = info;
			cellRender.SetBuild(buildData);
		}
	}

	/// <summary>
	/// 解散更新
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnDissovleSucceed (object data)
	{
		BigMapWangChengInfoValue info = data as BigMapWangChengInfoValue;
		BigMapInfoListValue buildData = mModel.GetCellData(201, 201);

		string key = 201 + "-" + 201;
		// Re-requests that single cell only when it shows the user's own family's info.
		if (mDictCell.ContainsKey(key) == true && buildData != null && buildData.wangchengInfo != null &&
		    buildData.wangchengInfo.familyId == GlobalModel.GetUser().family_id)
		{
			mModel.DoGetMap(201, 201, 201, 201);
		}
	}
	
	/// <summary>
	/// 更新线路
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnUpdateLine (object data)
	{
		// Ignores the notification payload and re-requests lines for the whole load window.
		UpdateMapLine();
	}

	/// <summary>
	/// 获得线路数据
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnGetLineInfoSucceed (object data)
	{
		// Mark and sweep: every line in the reply is flagged, then any renderer left unflagged and
		// not finished is returned to the pool. A null array counts as empty, so every unfinished
		// line is swept.
		BigMapLineListValue[] lines = data as BigMapLineListValue[];
		int count = lines != null ? lines.Length : 0;
		for (int i = 0; i < count; i++)
		{
			// A new eventid gets a pooled or new renderer; a known one gets its data reset only
			// when reduceTime changed, so an unchanged line keeps its current state.
			if (mDictLine.ContainsKey(lines[i].eventid) == false)
			{
				UIBigMapLineRender lineRender = null;
				if (mLinePool.Count > 0)
				{
					lineRender = mLinePool.Dequeue();
					lineRender.gameObject.SetActive(true);
					lineRender.flag = true;
				}
				else
				{
					GameObject go = NGUITools.AddChild(mBuildTransform.gameObject, mLinePrefab);
					lineRender = go.GetComponent<UIBigMapLineRender>();
					lineRender.flag = true;
				}
				lineRender.onTrigger = OnLineTrigger;
				lineRender.Data = lines[i];
				mDictLine.Add(lines[i].eventid, lineRender);
				mLines.Add(lineRender);

				// Requests the single start cell of a new line, but only when the view is still.
				if (mIsMoving == false)
				{
					UpdateMapPoint(lines[i].sx, lines[i].sy);
				}
			}
			else
			{
				UIBigMapLineRender lineRender = mDictLine[lines[i].eventid];
				BigMapLineListValue v1 = lineRender.Data as BigMapLineListValue;
				if (v1.reduceTime != lines[i].reduceTime)
				{
					lineRender.Data = lines[i];
				}
				lineRender.flag = true;
			}
		}

		// Walks backwards so RemoveAt does not skip the next element.
		for(int i=mLines.Count-1;i>=0;i--)
		{
			UIBigMapLineRender v = mLines[i];
			// A line that raised Finish survives one sweep through its finish mark; all marks are
			// cleared afterwards for the next reply.
			if(!v.flag && !v.finish)
			{
				BigMapLineListValue v1 = v.Data as BigMapLineListValue;
				mDictLine.Remove(v1.eventid);
				mLines.RemoveAt(i);
				v.gameObject.SetActive(false);
				mLinePool.Enqueue(v);
			}
			
			v.flag = false;
			v.finish = false;
		}
	}
	
	/// <summary>
	/// 移城成功
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnMoveCitySucceed (object data)
	{
		// The reply must carry boxed ints under "x2" and "y2"; the casts throw otherwise.
		ASObject aso = data as ASObject;
		
		BigMapMainCityInfoListValue main = mModel.GetMainCity();

		// 移除旧的主城外观索引
		string key = main.x + "-" + main.y + "";
		// Clears the old city cell first; while the main city still holds its old coordinates,
		// this key is the one to clear.
		mModel.RemoveCellData(main.x, main.y);
		if (mDictCell.ContainsKey(key) == true)
		{
			mDictCell[key].Data = mModel.GetCellType(main.x, main.y);
		}

		// 更新主城位置数据
		main.x = (int)aso["x2"];
		main.y = (int)aso["y2"];
		// Requests only the new city cell, which is redrawn when OnGetMapInfoSucceed handles the
		// reply.
		mModel.DoGetMap(main.x, main.y, main.x, main.y);  // 请求服务器获取加载数据
		key = main.x + "-" + main.y;
		if (mDictCell.ContainsKey(key) == true)
		{
			mDictCell[key].PlayFlash();
		}
		mHomeButton.InvalidNow();
	}

	/// <summary>
	/// 更新线路
	/// </summary>
	private void UpdateMapLine ()
	{
		// Requests lines for the current load window and schedules itself again after
		// Config.MapUpdate, so a poll repeats until a drag begins; OnMapStopMove starts it again.
		if (mIsMoving == false)
		{
			BigMapModel.Point point = BigMapHelper.GetVisibleStartXY(mMapTransform, LOAD_HCOUNT, LOAD_VCOUNT);
			mModel.DoGetLine(point.x, point.y, (point.x + LOAD_HCOUNT - 1), (point.y + LOAD_VCOUNT - 1));
			// The repeat is scheduled on the map transform's object, not on this component's
			// object as DelayRefreshMap does.
			UIDelayCall.Begin(mMapTransform.gameObject, Config.MapUpdate,
			                  UpdateMapLine);
		}
	}
	
	/// <summary>
	/// 更新点数据
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private void UpdateMapPoint (int x, int y)
	{
		// The test is inclusive at the window start and exclusive at start plus count; for
		// example, with a start of (10,20), the cell (29,34) is inside and (30,34) is not.
		if (x >= mLoadStartXY.x && y >= mLoadStartXY.y && x < mLoadStartXY.x + LOAD_HCOUNT && y < mLoadStartXY.y + LOAD_VCOUNT)
		{
			mModel.DoGetMap(x, y, x, y);
		}
	}

	/// <summary>
	/// 显示线路详细信息
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	private void OnLineTrigger (string type, object data)
	{
		// "Finish" retires a line, "Animate" plays an attack at the line's end cell, and "Detail"
		// opens the line popup.
		if (type == "Finish")
		{
			//移除线路
			UIBigMapLineRender line = data as UIBigMapLineRender;
			BigMapLineListValue v1 = line.Data as BigMapLineListValue;
			
			line.gameObject.SetActive(false);
			mDictLine.Remove(v1.eventid);
			mLines.Remove(line);
			mLinePool.Enqueue(line);
			// The renderer's finish mark is cleared here because it is pooled at once and must not
			// survive a later sweep.
			line.finish = false;

			// 更新地图
			if (mIsMoving == false)
			{
				// Refreshes the end cell, whose contents may have changed on arrival, unless the
				// view is moving.
				UpdateMapPoint(v1.ex, v1.ey);
			}

			// 通知动画站立
			string key = v1.ex + "-" + v1.ey;
			if (mDictCell.ContainsKey(key) == true)
			{
				UIBigMapCellRender cellRender = mDictCell[key];
				cellRender.MonsterStand();
			}
			// Re-polls lines at once so other lines changed by this arrival show up.
			UpdateMapLine();
		}
		else if (type == "Animate")
		{	//攻击，侦查
			// For "Animate" the payload is the line data itself, not the renderer as for "Finish".
			BigMapLineListValue line = data as BigMapLineListValue;
			string key = line.ex + "-" + line.ey;
			if (mDictCell.ContainsKey(key) == true)
			{
				UIBigMapCellRender cellRender = mDictCell[key];
				cellRender.MonsterAttack();
			}
		}
		else if (type == "Detail")
		{
			// Created on first use and kept hidden or shown afterwards; every popup in this class
			// follows this pattern.
			if (mLinePopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapLinePopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mLinePopup = go.GetComponent<BigMapLinePopup>();
			}

			mLinePopup.gameObject.SetActive(true);
			mLinePopup.Data = data;
		}
	}

	/// <summary>
	/// 点击收藏
	/// </summary>
	private void OnClickCollect ()
	{
		// Opens the mark popup, created once and reused.
		if (mMarkPopup == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapMarkPopup", "BigMap");
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			mMarkPopup = go.GetComponent<BigMapMarkPopup>();
		}
		
		mMarkPopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// 点击放大
	/// </summary>
	private void OnClickZoomIn ()
	{
		AudioManager.PlayButtonSound();
		// The zoom buttons swap visibility and the module UI is hidden; OnDestroy shows it again
		// if the map closes in this state.
		mZoomIn.gameObject.SetActive(false);
		mZoomOut.gameObject.SetActive(true);
		ModuleManager.UIPanel.SetActive(false);
	}
	
	/// <summary>
	/// 点击缩小
	/// </summary>
	private void OnClickZoomOut ()
	{
		AudioManager.PlayButtonSound();
		// Reverses OnClickZoomIn: the zoom-in button returns and the module UI panel is shown
		// again.
		mZoomIn.gameObject.SetActive(true);
		mZoomOut.gameObject.SetActive(false);
		ModuleManager.UIPanel.SetActive(true);
	}

	/// <summary>
	/// 点击缩略图
	/// </summary>
	private void OnClickThumnail ()
	{
		AudioManager.PlayButtonSound();
		// A new thumbnail popup is added on every click, and no reference to it is kept.
		GameObject pPrefab = AssetManager.LoadAtModule("BigMapThumbnailPopup", "BigMap");
		NGUITools.AddChild(gameObject, pPrefab);
	}

	/// <summary>
	/// 点击查找
	/// </summary>
	private void OnClickSearch ()
	{
		AudioManager.PlayButtonSound();
		// The search popup is created once; its callback is set only then, and it pans the map
		// through OnGotoPosition.
		if (mSearchPopup == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapSearchPopup", "BigMap");
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			mSearchPopup = go.GetComponent<BigMapSearchPopup>();
			// Search results come back as a type string and payload and are routed to
			// OnGotoPosition.
			mSearchPopup.onTrigger = OnGotoPosition;
		}
		
		mSearchPopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// 搜索返回
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	private void OnGotoPosition (string type, object data)
	{
		ASObject aso = data as ASObject;
		// The payload must carry boxed ints under "xpos" and "ypos", and the pan uses the default
		// spring strength.
		MoveToCell((int)aso["xpos"], (int)aso["ypos"]);
	}

	/// <summary>
	/// 生成Cell
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="prefab">Prefab.</param>
	private GameObject CreateCell (GameObject prefab)
	{
		// Parented under the build transform so the cell scrolls with the map.
		return NGUITools.AddChild(mBuildTransform.gameObject, prefab);
	}

	/// <summary>
	/// 当地图移动结束
	/// </summary>
	private void OnMoveFinish ()
	{
		// Recomputes the load window and restarts polling, then shows the marker at the last
		// requested target.
		OnMapStopMove();
		if (mMoveTargetAnimation == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapTargetAnimation", "BigMap");
			mMoveTargetAnimation = NGUITools.AddChild(mMapTransform.gameObject, prefab);
		}
		// mAnimateTarget was set by the most recent GetScrollPosition, so the marker sits on the
		// cell even when the view was clamped.
		mMoveTargetAnimation.transform.localPosition = mAnimateTarget;
		mMoveTargetAnimation.SetActive(true);
	}

	/// <summary>
	/// 交换视窗中Cell数据
	/// </summary>
	/// <param name="oldX">Old x.</param>
	/// <param name="oldY">Old y.</param>
	/// <param name="newX">New x.</param>
	/// <param name="newY">New y.</param>
	private void SwapCell (int oldX, int oldY, int newX, int newY)
	{
		// 交换视窗Cell数据
		string oldKey = oldX + "-" + oldY;
		string newKey = newX + "-" + newY;
		
		// The old key must be present and the new key absent, or the indexer or Add throws.
		// UpdateCell only moves cells into coordinates outside the old window, which keeps this
		// true.
		UIBigMapCellRender cell = mDictCell[oldKey];
		mDictCell.Remove(oldKey);
		
		cell.transform.localPosition = BigMapHelper.GetPositionFromXY(newX, newY);
		cell.x = newX;
		cell.y = newY;
		cell.Data = mModel.GetCellType(newX, newY);
		cell.SetBuild(mModel.GetCellData(newX, newY));

		// Re-added under its new key after its position, coordinates, type and building have been
		// reset.
		mDictCell.Add(newKey, cell);
	}

	/// <summary>
	/// 刷新视窗中Cell数据
	/// </summary>
	/// <param name="current">Current.</param>
	/// <param name="last">Last.</param>
	private void UpdateCell (BigMapModel.Point current, BigMapModel.Point last)
	{
		// Both points are top-left grid coordinates of the 13 by 9 window; the deltas give the
		// scroll direction in cells.
		int hDelta = current.x - last.x;
		int vDelta = current.y - last.y;
		// Called on every clip move, so most calls end here when the view has not crossed a cell
		// boundary.
		if (hDelta == 0 && vDelta == 0)
		{	//　无变化
			return;
		}
		
		// When the jump is at least a full width or height, the old and new windows share no cell,
		// so each cell moves by the same delta with no key clash.
		if ((Mathf.Abs(hDelta) >= VISIBLE_HCOUNT) || Mathf.Abs(vDelta) >= VISIBLE_VCOUNT)
		{	// 全部移出
			for (int i = last.x; i < last.x + VISIBLE_HCOUNT; i++)
			{
				for (int j = last.y; j < last.y + VISIBLE_VCOUNT; j++)
				{
					int newX = i + hDelta;
					int newY = j + vDelta;
					SwapCell(i, j, newX, newY);
				}
			}
			return;
		}
		
		// When a delta is zero, this first branch or the left-up branch handles the single-axis
		// move.
		if (hDelta >= 0 && vDelta >= 0)
		{	// 往右下角移动
			for (int i = last.x; i < last.x + VISIBLE_HCOUNT; i++)
			{
				for (int j = last.y; j < current.y; j++)
				{
					// Example: last (0,0), current (2,1). Row 0 moves to row 9, with columns 0 and
					// 1 also moving to 13 and 14; then the next loop moves columns 0 and 1 of rows
					// 1 to 8 to 13 and 14, leaving x 2 to 14 and y 1 to 9.
					int swapX = (i >= current.x) ? i : i + VISIBLE_HCOUNT;
					int swapY = j + VISIBLE_VCOUNT;
					SwapCell(i, j, swapX, swapY);
				}
			}
			
			// Only the rows that stay are walked here, since the first loop already moved the rows
			// that left.
			for (int k = last.x; k < current.x; k++)
			{
				for (int t = current.y; t < last.y + VISIBLE_VCOUNT; t++)
				{
					int swapX = k + VISIBLE_HCOUNT;
					int swapY = t;
					SwapCell(k, t, swapX, swapY);
				}
			}
		}
		else if (hDelta <= 0 && vDelta <= 0)
		{	// 往左上角移动
			// Mirrors the right-down case: rows leaving at the bottom move to the top, and columns
			// leaving at the right move to the left.
			for (int i = last.x; i < last.x + VISIBLE_HCOUNT; i++)
			{
				for (int j = current.y + VISIBLE_VCOUNT; j < last.y + VISIBLE_VCOUNT; j++)
				{
					// Example: last (5,5), current (3,4). Row 13 moves to row 4, with columns 16
					// and 17 moving to 3 and 4; then columns 16 and 17 of rows 5 to 12 move to 3
					// and 4.
					int swapX = (i < current.x + VISIBLE_HCOUNT) ? i : i - VISIBLE_HCOUNT;
					int swapY = j - VISIBLE_VCOUNT;
					SwapCell(i, j, swapX, swapY);
				}
			}
			
			// Columns are counted from the right edge, current.x + 13 up to last.x + 13.
			for (int k = current.x + VISIBLE_HCOUNT; k < last.x + VISIBLE_HCOUNT; k++)
			{
				for (int t = last.y; t < current.y + VISIBLE_VCOUNT; t++)
				{
					int swapX = k - VISIBLE_HCOUNT;
					int swapY = t;
					SwapCell(k, t, swapX, swapY);
				}
			}
		}
		else if (hDelta >= 0 && vDelta <= 0)
		{	// 往右上角移动
			// Rows leave at the bottom and go to the top, while columns leave at the left and go
			// to the right.
			for (int i = last.x; i < last.x + VISIBLE_HCOUNT; i++)
			{
				for (int j = current.y + VISIBLE_VCOUNT; j < last.y + VISIBLE_VCOUNT; j++)
				{
					int swapX = (i >= current.x) ? i : i + VISIBLE_HCOUNT;
					int swapY = j - VISIBLE_VCOUNT;
					SwapCell(i, j, swapX, swapY);
				}
			}
			
			for (int k = last.x; k < current.x; k++)
			{
				for (int t = last.y; t < current.y + VISIBLE_VCOUNT; t++)
				{
					int swapX = k + VISIBLE_HCOUNT;
					int swapY = t;
					SwapCell(k, t, swapX, swapY);
				}
			}
		}
		else if (hDelta <= 0 && vDelta >= 0)
		{	// 往左下角移动
			// Rows leave at the top and go to the bottom, while columns leave at the right and go
			// to the left.
			for (int i = last.x; i < last.x + VISIBLE_HCOUNT; i++)
			{
				for (int j = last.y; j < current.y; j++)
				{
					int swapX = (i < current.x + VISIBLE_HCOUNT) ? i : i - VISIBLE_HCOUNT;
					int swapY = j + VISIBLE_VCOUNT;
					SwapCell(i, j, swapX, swapY);
				}
			}
			
			for (int k = current.x + VISIBLE_HCOUNT; k < last.x + VISIBLE_HCOUNT; k++)
			{
				for (int t = current.y; t < last.y + VISIBLE_VCOUNT; t++)
				{
					int swapX = k - VISIBLE_HCOUNT;
					int swapY = t;
					
					SwapCell(k, t, swapX, swapY);
				}
			}
		}
	}

	/// <summary>
	/// 地图移动中回调
	/// </summary>
	/// <param name="panel">Panel.</param>
	private void OnMapMoving (UIPanel panel)
	{
		// Marks the view as moving, which stops line polling and single-point refreshes until
		// OnMapStopMove.
		mIsMoving = true;
		Vector3 pos = mMapTransform.localPosition;
		// The coordinate under the screen center is turned into the grid's top-left before cells
		// are recycled.
		BigMapModel.Point point = BigMapHelper.GetXYFromPosition(pos.x, pos.y);
		// mLastXY must be updated right after UpdateCell, since the next move is measured against
		// it.
		BigMapModel.Point topLeft = BigMapHelper.GetTopLeftXY(point, VISIBLE_HCOUNT, VISIBLE_VCOUNT);
		UpdateCell(topLeft, mLastXY);
		mLastXY = topLeft;

		// 隐藏动画target
		if (mMoveTargetAnimation != null && mMoveTargetAnimation.activeSelf == true)
		{
			mMoveTargetAnimation.SetActive(false);
		}

		// 设置当前View信息
		mHomeButton.Data = point;
		mCenterPosition.text = "X:" + point.x + "  Y:" + point.y;
	}

	/// <summary>
	/// 地图移动结束回调
	/// </summary>
	private void OnMapStopMove ()
	{
		// Called when the scroll view stops and from OnMoveFinish, so both drags and automatic
		// pans end here.
		mIsMoving = false;
		// The load window is taken from where the map stopped; UpdateMapPoint and later polls use
		// it.
		mLoadStartXY = BigMapHelper.GetVisibleStartXY(mMapTransform, LOAD_HCOUNT, LOAD_VCOUNT);
		UpdateMapLine();
	}


	/// 点击单元格处理
	private void OnClickCell (string type, object data)
	{
		// The type string chooses which popup opens; each popup is created once and reused, and
		// "ClickBOSS" opens a shared detail popup instead.
		if (type == "ClickCell")
		{
			if (mEmptyPopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapEmptyPopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mEmptyPopup = go.GetComponent<BigMapEmptyPopup>();
			}
			
			mEmptyPopup.Data = data;
			mEmptyPopup.gameObject.SetActive(true);
		}
		else if (type == "ClickCastle")
		{
			if (mCastlePopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapCastlePopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mCastlePopup = go.GetComponent<BigMapCastlePopup>();
			}
			
			mCastlePopup.Data = data;
			mCastlePopup.gameObject.SetActive(true);
		}
		else if (type == "ClickMonster")
		{
			if (mMonsterPopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapMonsterPopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mMonsterPopup = go.GetComponent<BigMapMonsterPopup>();
			}
			
			mMonsterPopup.gameObject.SetActive(true);
			mMonsterPopup.Data = data;
		}
		else if (type == "ClickResource")
		{
			if (mResourcePopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapResourcePopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mResourcePopup = go.GetComponent<BigMapResourcePopup>();
			}
			
			mResourcePopup.gameObject.SetActive(true);
			mResourcePopup.Data = data;
		}
		else if (type == "ClickPalace")
		{
			if (mPalacePopup == null)
			{
				GameObject prefab = AssetManager.LoadAtModule("BigMapPalacePopup", "BigMap");
				GameObject go = NGUITools.AddChild(gameObject, prefab);
				mPalacePopup = go.GetComponent<BigMapPalacePopup>();
			}
			
			mPalacePopup.gameObject.SetActive(true);
			mPalacePopup.Data = data;
		}
		else if (type == "ClickBOSS")
		{
			BigMapInfoListValue info = data as BigMapInfoListValue;
			// The payload must be a BigMapInfoListValue with supermine info; only the user's own
			// family opens the detail, others see a notice.
			if (info.superMineInfo.familyId != GlobalModel.GetUser().family_id)
			{
				LabelAlert.Show(XmlModel.GetLanguage("bigmap_feiwofangboss"), null, 1.5f, 888);
			}
			else
			{
				FamilyBossDetailPopup.Show(data as BigMapInfoListValue, null);
			}
		}
	}

	/// <summary>
	/// 地图移动到目标位置
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public SpringPanel MoveToCell (int x, int y, float strength = 10f, SpringPanel.OnFinished onFinished = null)
	{
		// Springs the panel to the clamped position for the cell; the unclamped position becomes
		// the marker target.
		SpringPanel spring = SpringPanel.Begin(mMapPanel.gameObject, GetScrollPosition(x, y), strength);
		// Replaces any earlier finish handler with OnMoveFinish before adding the caller's, and
		// returns the spring so a caller can replace both.
		spring.onFinished = OnMoveFinish;
		if (onFinished != null)
		{
			spring.onFinished += onFinished;
		}
		return spring;
	}
	
	/// <summary>
	/// 获得指定坐标Cell渲染
	/// </summary>
	/// <returns>The cell render.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public UIBigMapCellRender GetCellRender (int x, int y)
	{
		string key = x + "-" + y;
		// Returns null for coordinates outside the 13 by 9 grid now shown.
		if (mDictCell.ContainsKey(key) == true)
		{
			return mDictCell[key];
		}
		return null;
	}
}
