/*
 * Keeps the client-side state of the big world map and carries its server traffic. The constructor
 * registers a reply type and a handler for each protocol pair; the public Do methods send
 * requests, and the private callbacks check each reply, update cached state and notify observers
 * by event name. Cell information comes from two places: a static terrain table that GenerateCell
 * builds once from XML, and live cell data fetched one rectangle at a time into mDictMapData,
 * whose objects are recycled from a fixed pool. The main city position in mMainCity is read by the
 * cell, guide and buff code, so GetMainCity or the main-city reply must have set it before any map
 * data arrives. Queue and military counts from replies and pushes drive the navigation flag and
 * the city warning, and the buff and hero-location lists back the query methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigMapModel : Model
{
	public enum OpenType
	{
		Default,
		Supermine,
	}

	/// <summary>
	/// Pair of cell coordinates, sent to observers for map moves and used as the queue element of
	/// the breadth-first search in FindGuideCell.
	/// </summary>
	public struct Point
	{
		public int x;

		public int y;

		public Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Number of cell objects created up front. UpdateMapData takes each new cell object from this
	/// pool and puts it back at the tail, so no further cell objects are created.
	/// </summary>
	private const int POOL_COUNT = 1000;

	private SocketManager mSocket;

	/// <summary>
	/// Static cell types keyed "x-y", built once by GenerateCell; it stays null until then, and
	/// GetCellType needs it to be set.
	/// </summary>
	private Dictionary<string, string> mDictMapStatic;

	/// <summary>
	/// Live cell data keyed "x-y". Each value comes from mMapDataPool, so a value can be
	/// overwritten in place when its pool slot is reused for another cell.
	/// </summary>
	private Dictionary<string, BigMapInfoListValue> mDictMapData;

	/// <summary>
	/// Ring of every cell object, whether in use or free. Dequeue yields the object assigned
	/// longest ago, and each object is enqueued again right after reuse.
	/// </summary>
	private Queue<BigMapInfoListValue> mMapDataPool;

	private BigMapMainCityInfoListValue mMainCity;

	/// <summary>
	/// Cached cell that lies at the main city's coordinates, set by UpdateMapData whenever such a
	/// cell is written. It is a pooled object, so after eviction it can hold another cell's data.
	/// </summary>
	private BigMapInfoListValue mMainCityCell;

	private List<BigMapBuffValue> mBuffData;

	/// <summary>
	/// Hero list built lazily by GetAllHeroes and kept until ClearHeroes sets it back to null.
	/// </summary>
	private ListCollection mHeroes;

	/// <summary>
	/// Hero ids from the go-out reply for marching heroes; mWallHeroes and mCaptiveHeros hold the
	/// wall and captive ids. GetHeroStatus checks the three lists in that order.
	/// </summary>
	private List<int> mGoOutHeroes;

	private List<int> mWallHeroes;

	private List<int> mCaptiveHeros;

	/// <summary>
	/// Army queue count, set from the queue reply and moved by one on each add or delete push;
	/// added to mMilitaryCount for the navigation flag.
	/// </summary>
	private int mQueueCount;

	/// <summary>
	/// Length of the last military list, used both for the navigation flag and for the warning scan
	/// in GetMilitaryCallback.
	/// </summary>
	private int mMilitaryCount;

	private BigMapAtlasMapsBattleMosterValue mMonsterTimes;

	private TrainingModel mTraningModel;

	public XmlBigMapBuyBuff DefaultBuff;

	public OpenType DefaultType = OpenType.Default;

	/// <summary>
	/// Starts at (-1, -1); MoveToCell stores its clamped target here when no view observes
	/// "MoveToCell", just before showing the BigMap module.
	/// </summary>
	public Point DefaultTarget = new Point(-1, -1);

	/// <summary>
	/// Registers, for each protocol pair, the type that the reply's data is read as and the handler
	/// that receives it. Pairs registered with ActionResult carry only a result, so their handlers
	/// just check it and notify. The map-data pool is filled last.
	/// </summary>
	public BigMapModel()
	{
		mTraningModel = ModelManager.GetModel<TrainingModel>();
		mSocket = SocketManager.GetInstance();
		mSocket.RegisterProtocol(2, 28, typeof(BigMapGoOutHeroValue));
		mSocket.RegisterProtocol(8, 17, typeof(BigMapAdditionListValue));
		mSocket.RegisterProtocol(60, 1, typeof(BigMapInfoValue));
		mSocket.RegisterProtocol(60, 2, typeof(BigMapMainCityInfoValue));
		mSocket.RegisterProtocol(60, 3, typeof(BigMapArmyQueueInfoValue));
		mSocket.RegisterProtocol(60, 4, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 5, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 6, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 7, typeof(BigMapLineInfoValue));
		mSocket.RegisterProtocol(60, 8, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 9, typeof(BigMapSpeedUpValue));
		mSocket.RegisterProtocol(60, 10, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 11, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 12, typeof(BigMapArmyMilitaryInfoValue));
		mSocket.RegisterProtocol(60, 13, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 14, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 15, typeof(BigMapWangChengArmyValue));
		mSocket.RegisterProtocol(60, 16, typeof(BigMapWangChengAssembllyArmyInfoValue));
		mSocket.RegisterProtocol(60, 17, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 18, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 20, typeof(BigMapWangChengNoticeInfoValue));
		mSocket.RegisterProtocol(60, 21, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 22, typeof(BigMapWangChengTitleInfoValue));
		mSocket.RegisterProtocol(60, 23, typeof(BigMapWangChengTitleInfoValue));
		mSocket.RegisterProtocol(60, 24, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 25, typeof(BigMapMineInfoAndWangChengInfoValue));
		mSocket.RegisterProtocol(60, 26, typeof(ActionResult));
		mSocket.RegisterProtocol(60, 27, typeof(BigMapAtlasMapsBattleMosterInfoValue));
		mSocket.RegisterProtocol(60, 28, typeof(BigMapMineListInfoByFidValue));
		mSocket.RegisterProtocol(60, 29, typeof(BigMapWangChengOpenTimeValue));
		mSocket.RegisterProtocol(35, 13, typeof(BigMapBuffListValue));
		mSocket.RegisterProtocol(35, 14, typeof(BigMapBuffListValue));
		mSocket.RegisterProtocol(35, 15, typeof(BigMapMarkListValue));
		mSocket.RegisterProtocol(35, 16, typeof(BigMapMarkListValue));
		mSocket.RegisterProtocol(35, 17, typeof(ActionResult));
		mSocket.RegisterProtocol(100, 160, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 161, typeof(BigMapArmyQueueValue));
		mSocket.RegisterProtocol(100, 162, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 163, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 164, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 165, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 166, typeof(BigMapWangChengInfoValue));
		mSocket.RegisterProtocol(100, 167, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 168, typeof(BigMapQueuePushValue));
		mSocket.RegisterProtocol(100, 169, typeof(BigMapQueuePushValue));
		// Handlers for 100/160 to 169 have no request method in this class; they notify "Push"
		// events or update counts directly. The other handlers answer requests sent by the Do
		// methods below.
		mSocket.RegisterCallback(2, 28, GetGoOutHeroCallback);
		mSocket.RegisterCallback(60, 1, GetMapInfoCallback, false);
		mSocket.RegisterCallback(60, 2, GetMainCityInfoCallback);
		mSocket.RegisterCallback(60, 3, GetQueueInfoCallback);
		mSocket.RegisterCallback(60, 4, AddScoutQueueCallback);
		mSocket.RegisterCallback(60, 5, AddResourceQueueCallback);
		mSocket.RegisterCallback(60, 6, AddAttackQueueCallback);
		mSocket.RegisterCallback(60, 7, GetLineInfoCallback, false);
		mSocket.RegisterCallback(60, 8, MoveCityCallback);
		mSocket.RegisterCallback(60, 9, SpeedRouteCallback);
		mSocket.RegisterCallback(60, 10, TurnaroundRouteCallback);
		mSocket.RegisterCallback(60, 11, ReturnHomeCallback);
		mSocket.RegisterCallback(60, 12, GetMilitaryCallback);
		mSocket.RegisterCallback(60, 13, CantonmentReturnCallback);
		mSocket.RegisterCallback(60, 14, AssemblyCallback);
		mSocket.RegisterCallback(60, 15, GetAssemblyListCallback);
		mSocket.RegisterCallback(60, 16, GetAssemblyListArmyCallback);
		mSocket.RegisterCallback(60, 17, RecallAssemblyCallback);
		mSocket.RegisterCallback(60, 18, DissolveAssemblyCallback);
		mSocket.RegisterCallback(60, 20, GetNoticeCallback);
		mSocket.RegisterCallback(60, 21, UpdateNoticeCallback);
		mSocket.RegisterCallback(60, 22, GetTitleCallback);
		mSocket.RegisterCallback(60, 23, SetTitleCallback);
		mSocket.RegisterCallback(60, 24, CheckNameCallback);
		mSocket.RegisterCallback(60, 25, GetMineAndWangchengCallback);
		mSocket.RegisterCallback(60, 26, BuildMineCallback);
		mSocket.RegisterCallback(60, 27, GetMonsterTimesCallback, false);
		mSocket.RegisterCallback(60, 28, GetMineMemberCallback);
		mSocket.RegisterCallback(60, 29, GetBigMapWangChengOpenCallback);
		mSocket.RegisterCallback(8, 17, GetAdditionCallback);
		mSocket.RegisterCallback(35, 13, GetBuffCallback);
		mSocket.RegisterCallback(35, 14, BuyBuffCallback);
		mSocket.RegisterCallback(35, 15, GetMarkCallback);
		mSocket.RegisterCallback(35, 16, OperationMarkCallback);
		mSocket.RegisterCallback(35, 17, BuyMonsterTimesCallback);
		mSocket.RegisterCallback(100, 160, DeleteQueueCallback);
		mSocket.RegisterCallback(100, 161, AddQueueCallback);
		mSocket.RegisterCallback(100, 162, NewMilitaryCallback);
		mSocket.RegisterCallback(100, 163, UpdateMainCallback);
		mSocket.RegisterCallback(100, 164, RemoveWarningCallback);
		mSocket.RegisterCallback(100, 165, AddWarningCallback);
		mSocket.RegisterCallback(100, 166, UpdateWangchengCallback);
		mSocket.RegisterCallback(100, 167, UpdateWangchengQueueCallback);
		mSocket.RegisterCallback(100, 168, UpdateCityIconCallback);
		mSocket.RegisterCallback(100, 169, AttackFinishCallback);
		mBuffData = new List<BigMapBuffValue>();
		mGoOutHeroes = new List<int>();
		mWallHeroes = new List<int>();
		mCaptiveHeros = new List<int>();
		mDictMapData = new Dictionary<string, BigMapInfoListValue>();
		mMapDataPool = new Queue<BigMapInfoListValue>();
		// Pre-allocates POOL_COUNT empty cell objects so that UpdateMapData can recycle them
		// instead of allocating.
		for (int i = 0; i < POOL_COUNT; i++)
		{
			mMapDataPool.Enqueue(new BigMapInfoListValue());
		}
	}

	/// <summary>
	/// Builds mDictMapStatic only on the first call; later calls return at once. Each XML entry's
	/// detail string is split on '_', and column i is stored under the entry key plus "-i", which
	/// GetCellType then reads as "x-y".
	/// </summary>
	public void GenerateCell()
	{
		if (mDictMapStatic == null)
		{
			LoginModel model = ModelManager.GetModel<LoginModel>();
			XmlModel xmlModel = ModelManager.GetModel<XmlModel>();
			// Picks one of five map tables by server id. Example: server_id 12 gives 12 % 5 + 1 =
			// 3, so the table key is "XmlBigMap3".
			int mapIndex = model.Parameter.server_id % 5 + 1;
			string key = "XmlBigMap" + mapIndex;
			Dictionary<string, object> xml = xmlModel.GetXml(key);
			mDictMapStatic = new Dictionary<string, string>();
			using (Dictionary<string, object>.Enumerator enumerator = xml.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, object> current = enumerator.Current;
					XmlBigMap xmlBigMap = current.Value as XmlBigMap;
					string[] columns = xmlBigMap.detail.Split('_');
					for (int i = 0; i < columns.Length; i++)
					{
						string cellKey = current.Key + "-" + i;
						// Dictionary.Add throws if the same entry key and column index appear
						// twice.
						mDictMapStatic.Add(cellKey, columns[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the "BigMapQueue" flag with the combined queue and military count, and removes the
	/// flag when that sum is zero or less.
	/// </summary>
	private void UpdateNavigationNum()
	{
		int num = mQueueCount + mMilitaryCount;
		if (num <= 0)
		{
			CityController.RemoveFlag("BigMapQueue");
		}
		else
		{
			CityController.AddFlag("BigMapQueue", num, 30f, 30f);
		}
	}

	/// <summary>
	/// On success replaces all three location lists. A null array leaves its list empty instead of
	/// keeping old ids, and observers receive only the marching list.
	/// </summary>
	private void GetGoOutHeroCallback(ASObject response, ASObject request)
	{
		BigMapGoOutHeroValue bigMapGoOutHeroValue = response["data"] as BigMapGoOutHeroValue;
		if (ActionResult.Check(bigMapGoOutHeroValue.actionResult))
		{
			mGoOutHeroes.Clear();
			mWallHeroes.Clear();
			mCaptiveHeros.Clear();
			if (bigMapGoOutHeroValue.listvo != null)
			{
				mGoOutHeroes.AddRange(bigMapGoOutHeroValue.listvo);
			}
			if (bigMapGoOutHeroValue.wallvo != null)
			{
				mWallHeroes.AddRange(bigMapGoOutHeroValue.wallvo);
			}
			if (bigMapGoOutHeroValue.captive != null)
			{
				mCaptiveHeros.AddRange(bigMapGoOutHeroValue.captive);
			}
			NotifyAnObserver("GetGoOutHeroSucceed", mGoOutHeroes);
		}
	}

	/// <summary>
	/// The rectangle bounds are read back from the request rather than the reply, so that cached
	/// cells inside the rectangle that the reply leaves out can be flagged as removed.
	/// </summary>
	private void GetMapInfoCallback(ASObject response, ASObject request)
	{
		BigMapInfoValue bigMapInfoValue = response["data"] as BigMapInfoValue;
		if (ActionResult.Check(bigMapInfoValue.actionResult))
		{
			int startX = (int)request["x_start"];
			int endX = (int)request["x_end"];
			int startY = (int)request["y_start"];
			int endY = (int)request["y_end"];
			UpdateMapData(startX, endX, startY, endY, bigMapInfoValue.listvo);
		}
	}

	/// <summary>
	/// Merges one rectangle's reply into the cache and notifies observers with that rectangle's
	/// cells. Cells already cached are updated in place, and new cells take the least recently
	/// assigned pooled object, evicting the cell it backed. Note that the argument order here is
	/// startX, endX, startY, endY.
	/// </summary>
	private void UpdateMapData(int startX, int endX, int startY, int endY, BigMapInfoListValue[] listvo)
	{
		// First pass: each cached cell inside the inclusive rectangle is marked isDelete and
		// collected. Cells still marked after the second pass are ones the reply did not list.
		// Example: bounds 10..12 by 5..6 check six keys, from "10-5" to "12-6".
		Dictionary<string, BigMapInfoListValue> dictionary = new Dictionary<string, BigMapInfoListValue>();
		for (int i = startX; i <= endX; i++)
		{
			for (int j = startY; j <= endY; j++)
			{
				string key = i + "-" + j;
				if (mDictMapData.ContainsKey(key))
				{
					mDictMapData[key].isDelete = true;
					dictionary.Add(key, mDictMapData[key]);
				}
			}
		}
		// A null list is treated as empty, so every collected cell stays flagged isDelete.
		int count = (listvo == null) ? 0 : listvo.Length;
		for (int k = 0; k < count; k++)
		{
			string key = listvo[k].x + "-" + listvo[k].y;
			BigMapInfoListValue value = null;
			// Cell already cached in this rectangle: the same object is refreshed and unflagged,
			// and no pool slot is used.
			if (dictionary.ContainsKey(key))
			{
				value = dictionary[key];
				value.Copy(listvo[k]);
				value.isDelete = false;
			}
			else
			{
				// New cell: take the pooled object assigned longest ago. If it still backs another
				// cell (isEmpty false), skip past any object whose key belongs to this update,
				// since those were just collected or written, then drop its old key from the
				// cache.
				value = mMapDataPool.Dequeue();
				if (!value.isEmpty)
				{
					string pooledKey = value.x + "-" + value.y;
					while (dictionary.ContainsKey(pooledKey))
					{
						mMapDataPool.Enqueue(value);
						value = mMapDataPool.Dequeue();
						pooledKey = value.x + "-" + value.y;
					}
					if (mDictMapData.ContainsKey(pooledKey))
					{
						mDictMapData.Remove(pooledKey);
					}
				}
				// Overwrites the recycled object and registers it both in this update's set and in
				// the live cache under the reply's coordinates.
				value.Copy(listvo[k]);
				dictionary.Add(key, value);
				mDictMapData.Add(key, value);
				// Puts the object back at the tail, making it the last one to be reused.
				mMapDataPool.Enqueue(value);
			}
			// Reads mMainCity without a null check, so the main city must already be set;
			// mMainCityCell is kept pointing at the object that now holds the city's cell.
			if (value.x == mMainCity.x && value.y == mMainCity.y)
			{
				mMainCityCell = value;
			}
		}
		// Observers get only this rectangle's cells, including those still flagged isDelete; the
		// flagged ones remain in mDictMapData when this method returns.
		NotifyAnObserver("GetInfoSucceed", dictionary);
	}

	/// <summary>
	/// targetId 0, the default of DoGetMainCity, means the player's own city: the reply object
	/// replaces mMainCity, so callers holding the placeholder from GetMainCity keep the old object.
	/// Any other id only notifies "GetOthersCityInfoSucceed".
	/// </summary>
	private void GetMainCityInfoCallback(ASObject response, ASObject request)
	{
		BigMapMainCityInfoValue bigMapMainCityInfoValue = response["data"] as BigMapMainCityInfoValue;
		if (ActionResult.Check(bigMapMainCityInfoValue.actionResult) && bigMapMainCityInfoValue.listvo != null)
		{
			int targetId = (int)request["targetId"];
			if (targetId == 0)
			{
				mMainCity = bigMapMainCityInfoValue.listvo;
				NotifyAnObserver("GetMainCityInfoSucceed", bigMapMainCityInfoValue.listvo);
			}
			else
			{
				NotifyAnObserver("GetOthersCityInfoSucceed", bigMapMainCityInfoValue.listvo);
			}
		}
	}

	/// <summary>
	/// Sets the queue count from the list length (0 for null) but leaves the navigation flag alone
	/// until the next add, delete or military update.
	/// </summary>
	private void GetQueueInfoCallback(ASObject response, ASObject request)
	{
		BigMapArmyQueueInfoValue bigMapArmyQueueInfoValue = response["data"] as BigMapArmyQueueInfoValue;
		if (ActionResult.Check(bigMapArmyQueueInfoValue.actionResult))
		{
			mQueueCount = ((bigMapArmyQueueInfoValue.listvo != null) ? bigMapArmyQueueInfoValue.listvo.Length : 0);
			NotifyAnObserver("GetQueueInfoSucceed", bigMapArmyQueueInfoValue.listvo);
		}
	}

	private void AddScoutQueueCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("AddScoutQueueSucceed");
		}
	}

	private void AddResourceQueueCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("AddResourceQueueSucceed");
		}
	}

	private void AddAttackQueueCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("AddAttackQueueSucceed");
		}
	}

	/// <summary>
	/// Notifies the line data first, then merges the reply's mapvo cells over the same rectangle
	/// that DoGetLine put in the request.
	/// </summary>
	private void GetLineInfoCallback(ASObject response, ASObject request)
	{
		BigMapLineInfoValue bigMapLineInfoValue = response["data"] as BigMapLineInfoValue;
		if (ActionResult.Check(bigMapLineInfoValue.actionResult))
		{
			NotifyAnObserver("GetLineInfoSucceed", bigMapLineInfoValue.linevo);
			int startX = (int)request["x_start"];
			int endX = (int)request["x_end"];
			int startY = (int)request["y_start"];
			int endY = (int)request["y_end"];
			UpdateMapData(startX, endX, startY, endY, bigMapLineInfoValue.mapvo);
		}
	}

	/// <summary>
	/// Clears the user's is_free value and passes the request on, so observers can read the target
	/// from its "x2" and "y2" keys.
	/// </summary>
	private void MoveCityCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			GlobalModel.GetUser().is_free = 0;
			NotifyAnObserver("MoveCitySucceed", request);
		}
	}

	private void SpeedRouteCallback(ASObject response, ASObject request)
	{
		BigMapSpeedUpValue bigMapSpeedUpValue = response["data"] as BigMapSpeedUpValue;
		if (ActionResult.Check(bigMapSpeedUpValue.actionResult))
		{
			NotifyAnObserver("SpeedRouteSucceed", bigMapSpeedUpValue.listvo);
		}
	}

	private void TurnaroundRouteCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("TurnaroundRouteSucceed");
		}
	}

	private void ReturnHomeCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("ReturnHomeSucceed");
		}
	}

	/// <summary>
	/// Stores the military count, hands observers a new ListCollection built from the reply, and
	/// refreshes the navigation flag. The city warning is added if any entry has stype 1 or 2 and
	/// removed otherwise, so an empty or null list clears it.
	/// </summary>
	private void GetMilitaryCallback(ASObject response, ASObject request)
	{
		BigMapArmyMilitaryInfoValue bigMapArmyMilitaryInfoValue = response["data"] as BigMapArmyMilitaryInfoValue;
		if (ActionResult.Check(bigMapArmyMilitaryInfoValue.actionResult))
		{
			mMilitaryCount = ((bigMapArmyMilitaryInfoValue.listvo != null) ? bigMapArmyMilitaryInfoValue.listvo.Length : 0);
			ListCollection listCollection = new ListCollection();
			if (bigMapArmyMilitaryInfoValue.listvo != null)
			{
				listCollection.AddRange(bigMapArmyMilitaryInfoValue.listvo);
			}
			NotifyAnObserver("GetMilitarySucceed", listCollection);
			UpdateNavigationNum();
			bool hasWarning = false;
			for (int i = 0; i < mMilitaryCount; i++)
			{
				if (bigMapArmyMilitaryInfoValue.listvo[i].stype == 1 || bigMapArmyMilitaryInfoValue.listvo[i].stype == 2)
				{
					hasWarning = true;
				}
			}
			if (hasWarning)
			{
				CityController.AddWarning();
			}
			else
			{
				CityController.RemoveWarning();
			}
		}
	}

	/// <summary>
	/// Asks for a fresh queue list, whose reply resets mQueueCount, before notifying observers.
	/// </summary>
	private void CantonmentReturnCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			DoGetQueue();
			NotifyAnObserver("CantonmentReturnSucceed");
		}
	}

	private void AssemblyCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("AssemblySucceed");
		}
	}

	private void GetAssemblyListCallback(ASObject response, ASObject request)
	{
		BigMapWangChengArmyValue bigMapWangChengArmyValue = response["data"] as BigMapWangChengArmyValue;
		if (ActionResult.Check(bigMapWangChengArmyValue.actionResult))
		{
			NotifyAnObserver("GetAssemblyListSucceed", bigMapWangChengArmyValue.listvo);
		}
	}

	private void GetAssemblyListArmyCallback(ASObject response, ASObject request)
	{
		BigMapWangChengAssembllyArmyInfoValue bigMapWangChengAssembllyArmyInfoValue = response["data"] as BigMapWangChengAssembllyArmyInfoValue;
		if (ActionResult.Check(bigMapWangChengAssembllyArmyInfoValue.actionResult))
		{
			NotifyAnObserver("GetAssemblyArmyListSucceed", bigMapWangChengAssembllyArmyInfoValue.listvo);
		}
	}

	private void RecallAssemblyCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("RecallAssemblySucceed");
		}
	}

	private void DissolveAssemblyCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			// The event name is spelled "DissovleAssembleSucceed", and observers must use that
			// exact string.
			NotifyAnObserver("DissovleAssembleSucceed");
		}
	}

	private void GetNoticeCallback(ASObject response, ASObject request)
	{
		BigMapWangChengNoticeInfoValue bigMapWangChengNoticeInfoValue = response["data"] as BigMapWangChengNoticeInfoValue;
		if (ActionResult.Check(bigMapWangChengNoticeInfoValue.actionResult))
		{
			NotifyAnObserver("GetNoticeSucceed", bigMapWangChengNoticeInfoValue.notice);
		}
	}

	private void UpdateNoticeCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("UpdateNoticeSucceed");
		}
	}

	private void GetTitleCallback(ASObject response, ASObject request)
	{
		BigMapWangChengTitleInfoValue bigMapWangChengTitleInfoValue = response["data"] as BigMapWangChengTitleInfoValue;
		if (ActionResult.Check(bigMapWangChengTitleInfoValue.actionResult))
		{
			NotifyAnObserver("GetTitleSucceed", bigMapWangChengTitleInfoValue.listvo);
		}
	}

	private void SetTitleCallback(ASObject response, ASObject request)
	{
		BigMapWangChengTitleInfoValue bigMapWangChengTitleInfoValue = response["data"] as BigMapWangChengTitleInfoValue;
		if (ActionResult.Check(bigMapWangChengTitleInfoValue.actionResult))
		{
			NotifyAnObserver("SetTitleSucceed", bigMapWangChengTitleInfoValue.listvo);
		}
	}

	/// <summary>
	/// Sends observers the nickname from the original request together with the id that the server
	/// returns in the result's cold_time field, under the "userid" key.
	/// </summary>
	private void CheckNameCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = response["data"] as ActionResult;
		if (ActionResult.Check(actionResult))
		{
			ASObject aSObject = new ASObject();
			aSObject["nickname"] = request["nickname"];
			aSObject["userid"] = actionResult.cold_time;
			NotifyAnObserver("CheckNameSucceed", aSObject);
		}
	}

	private void GetMineAndWangchengCallback(ASObject response, ASObject request)
	{
		BigMapMineInfoAndWangChengInfoValue bigMapMineInfoAndWangChengInfoValue = response["data"] as BigMapMineInfoAndWangChengInfoValue;
		if (ActionResult.Check(bigMapMineInfoAndWangChengInfoValue.actionResult))
		{
			NotifyAnObserver("GetMineAndWangchengSucceed", bigMapMineInfoAndWangChengInfoValue.listvo);
		}
	}

	/// <summary>
	/// After notifying, shows a localized alert for 1.5 seconds.
	/// </summary>
	private void BuildMineCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("BuildMineSucceed");
			LabelAlert.Show(XmlModel.GetLanguage("bigmap_fangzhibosschegngong"), null, 1.5f, 888);
		}
	}

	/// <summary>
	/// Caches the reply so that GetMonsterTimes can return it later without a new request.
	/// </summary>
	private void GetMonsterTimesCallback(ASObject response, ASObject request)
	{
		BigMapAtlasMapsBattleMosterInfoValue bigMapAtlasMapsBattleMosterInfoValue = response["data"] as BigMapAtlasMapsBattleMosterInfoValue;
		if (ActionResult.Check(bigMapAtlasMapsBattleMosterInfoValue.actionResult))
		{
			mMonsterTimes = bigMapAtlasMapsBattleMosterInfoValue.listvo;
			NotifyAnObserver("GetMonsterTimesSucceed", mMonsterTimes);
		}
	}

	private void GetAdditionCallback(ASObject response, ASObject request)
	{
		BigMapAdditionListValue bigMapAdditionListValue = response["data"] as BigMapAdditionListValue;
		if (ActionResult.Check(bigMapAdditionListValue.actionResult))
		{
			NotifyAnObserver("GetAdditionSucceed", bigMapAdditionListValue.listvo);
		}
	}

	private void GetMineMemberCallback(ASObject response, ASObject request)
	{
		BigMapMineListInfoByFidValue bigMapMineListInfoByFidValue = response["data"] as BigMapMineListInfoByFidValue;
		if (ActionResult.Check(bigMapMineListInfoByFidValue.actionResult))
		{
			NotifyAnObserver("GetMineMemberSucceed", bigMapMineListInfoByFidValue.listvo);
		}
	}

	/// <summary>
	/// Replaces the whole buff list; a null list leaves it empty, which makes every buff query
	/// below return its "none" value.
	/// </summary>
	private void GetBuffCallback(ASObject response, ASObject request)
	{
		BigMapBuffListValue bigMapBuffListValue = response["data"] as BigMapBuffListValue;
		if (ActionResult.Check(bigMapBuffListValue.actionResult))
		{
			mBuffData.Clear();
			if (bigMapBuffListValue.listvo != null)
			{
				mBuffData.AddRange(bigMapBuffListValue.listvo);
			}
			NotifyAnObserver("GetBuffSucceed", bigMapBuffListValue.listvo);
		}
	}

	/// <summary>
	/// Reads the bought buff's config by the "id" sent in DoBuyBuff. A config big_type of 1
	/// re-requests the main city's single cell, a one-by-one rectangle at its own coordinates. The
	/// buff list is then replaced the same way as in GetBuffCallback.
	/// </summary>
	private void BuyBuffCallback(ASObject response, ASObject request)
	{
		BigMapBuffListValue bigMapBuffListValue = response["data"] as BigMapBuffListValue;
		if (ActionResult.Check(bigMapBuffListValue.actionResult))
		{
			int buffId = (int)request["id"];
			XmlBigMapBuyBuff xmlBigMapBuyBuff = XmlModel.Get<XmlBigMapBuyBuff>(buffId);
			if (xmlBigMapBuyBuff.big_type == 1)
			{
				DoGetMap(mMainCity.x, mMainCity.y, mMainCity.x, mMainCity.y);
			}
			mBuffData.Clear();
			if (bigMapBuffListValue.listvo != null)
			{
				mBuffData.AddRange(bigMapBuffListValue.listvo);
			}
			NotifyAnObserver("BuyBuffSucceed", bigMapBuffListValue.listvo);
		}
	}

	private void GetMarkCallback(ASObject response, ASObject request)
	{
		BigMapMarkListValue bigMapMarkListValue = response["data"] as BigMapMarkListValue;
		if (ActionResult.Check(bigMapMarkListValue.actionResult))
		{
			NotifyAnObserver("GetMarkSucceed", bigMapMarkListValue.listvo);
		}
	}

	private void OperationMarkCallback(ASObject response, ASObject request)
	{
		BigMapMarkListValue bigMapMarkListValue = response["data"] as BigMapMarkListValue;
		if (ActionResult.Check(bigMapMarkListValue.actionResult))
		{
			NotifyAnObserver("OperationMarkSucceed", bigMapMarkListValue.listvo);
		}
	}

	private void BuyMonsterTimesCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("BuyMonsterTimesSucceed");
		}
	}

	/// <summary>
	/// Push handler without a result check. It notifies, lowers the queue count by one and
	/// refreshes the flag; a count at or below zero removes the flag. Reopening the city arena view
	/// is deferred through UpdateManager.DelayCall.
	/// </summary>
	private void DeleteQueueCallback(ASObject response, ASObject request)
	{
		BigMapQueuePushValue param = response["data"] as BigMapQueuePushValue;
		NotifyAnObserver("PushDeleteQueue", param);
		mQueueCount--;
		UpdateNavigationNum();
		UpdateManager.GetInstance().DelayCall(delegate
		{
			mTraningModel.OpenArenaView(EArenaType.City);
		});
	}

	/// <summary>
	/// Push handler: notifies the new queue and raises the queue count by one, which shows or
	/// updates the navigation flag.
	/// </summary>
	private void AddQueueCallback(ASObject response, ASObject request)
	{
		BigMapArmyQueueValue param = response["data"] as BigMapArmyQueueValue;
		NotifyAnObserver("PushAddQueue", param);
		mQueueCount++;
		UpdateNavigationNum();
	}

	/// <summary>
	/// Push handler that only re-requests the full military list; its reply recomputes the count,
	/// the flag and the warning.
	/// </summary>
	private void NewMilitaryCallback(ASObject response, ASObject request)
	{
		DoGetMilitary();
	}

	/// <summary>
	/// The first entry's eventid holds "x,y"; for example "120,35" becomes Point(120, 35).
	/// int.Parse throws on a malformed value. When a view observes "PushRandomMove" it receives the
	/// point; otherwise the cached main city coordinates are moved directly.
	/// </summary>
	private void UpdateMainCallback(ASObject response, ASObject request)
	{
		BigMapQueuePushValue bigMapQueuePushValue = response["data"] as BigMapQueuePushValue;
		if (bigMapQueuePushValue.listvo != null && bigMapQueuePushValue.listvo.Length > 0)
		{
			string[] coords = bigMapQueuePushValue.listvo[0].eventid.Split(',');
			Point param = new Point(int.Parse(coords[0]), int.Parse(coords[1]));
			if (HasObserver("PushRandomMove"))
			{
				NotifyAnObserver("PushRandomMove", param);
			}
			else
			{
				mMainCity.x = param.x;
				mMainCity.y = param.y;
			}
		}
	}

	private void AddWarningCallback(ASObject response, ASObject request)
	{
		CityController.AddWarning();
	}

	private void RemoveWarningCallback(ASObject response, ASObject request)
	{
		CityController.RemoveWarning();
	}

	private void UpdateWangchengCallback(ASObject response, ASObject request)
	{
		NotifyAnObserver("PushUpdatePalace", response["data"]);
	}

	private void UpdateWangchengQueueCallback(ASObject response, ASObject request)
	{
		NotifyAnObserver("PushUpdatePalaceQueue");
	}

	/// <summary>
	/// Only the first entry of the push is forwarded; an empty or null list sends nothing.
	/// </summary>
	private void UpdateCityIconCallback(ASObject response, ASObject request)
	{
		BigMapQueuePushValue bigMapQueuePushValue = response["data"] as BigMapQueuePushValue;
		if (bigMapQueuePushValue.listvo != null && bigMapQueuePushValue.listvo.Length > 0)
		{
			NotifyAnObserver("PushUpdateIcon", bigMapQueuePushValue.listvo[0]);
		}
	}

	private void AttackFinishCallback(ASObject response, ASObject request)
	{
		TextAlert.Show(XmlModel.GetLanguage("bigmap_jingongjieshu"), Color.green);
	}

	/// <summary>
	/// No result check: the first entry is forwarded only when the list has at least one element.
	/// </summary>
	private void GetBigMapWangChengOpenCallback(ASObject response, ASObject request)
	{
		BigMapWangChengOpenTimeValue bigMapWangChengOpenTimeValue = response["data"] as BigMapWangChengOpenTimeValue;
		if (bigMapWangChengOpenTimeValue.listvo != null && bigMapWangChengOpenTimeValue.listvo.Length > 0)
		{
			NotifyAnObserver("GetBigMapWangChengOpenSucceed", bigMapWangChengOpenTimeValue.listvo[0]);
		}
	}

	public void GetBigMapWangChengOpen()
	{
		mSocket.PushMessage(60, 29);
	}

	/// <summary>
	/// Returns "0" for a coordinate missing from the static table. Needs GenerateCell to have run
	/// first, because mDictMapStatic is null until then.
	/// </summary>
	public string GetCellType(int x, int y)
	{
		string key = x + "-" + y;
		if (mDictMapStatic.ContainsKey(key))
		{
			return mDictMapStatic[key];
		}
		return "0";
	}

	/// <summary>
	/// Returns null for any cell that is not cached, including one evicted from the pool or
	/// removed.
	/// </summary>
	public BigMapInfoListValue GetCellData(int x, int y)
	{
		string key = x + "-" + y;
		if (mDictMapData.ContainsKey(key))
		{
			return mDictMapData[key];
		}
		return null;
	}

	public void RemoveCellData(int x, int y)
	{
		string key = x + "-" + y;
		RemoveCellData(key);
	}

	/// <summary>
	/// Marks the object isEmpty so that UpdateMapData reuses its pool slot without evicting
	/// anything, clears isDelete, and drops the key from the cache. An unknown key does nothing.
	/// </summary>
	public void RemoveCellData(string key)
	{
		if (mDictMapData.ContainsKey(key))
		{
			mDictMapData[key].isEmpty = true;
			mDictMapData[key].isDelete = false;
			mDictMapData.Remove(key);
		}
	}

	/// <summary>
	/// Breadth-first search outward from the main city over cached cells only. It returns the first
	/// cell with belong_type 2 whose monster config has hero_lv 1, which is one of the nearest in
	/// ring order, or null when none exists inside the search window.
	/// </summary>
	public BigMapInfoListValue FindGuideCell()
	{
		// Offsets for the eight neighbours, paired by index with dy; for example, index 1 is (-1,
		// -1) and index 4 is (1, 0).
		int[] dx = new int[8]
		{
			-1,
			-1,
			0,
			1,
			1,
			1,
			0,
			-1
		};
		int[] dy = new int[8]
		{
			0,
			-1,
			-1,
			-1,
			0,
			1,
			1,
			1
		};
		Queue<Point> queue = new Queue<Point>();
		// Visited set keyed "x-y". Each coordinate is enqueued at most once, starting with the
		// city itself.
		Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
		string key = mMainCity.x + "-" + mMainCity.y;
		dictionary.Add(key, true);
		queue.Enqueue(new Point(mMainCity.x, mMainCity.y));
		while (queue.Count > 0)
		{
			Point point = queue.Dequeue();
			key = point.x + "-" + point.y;
			if (mDictMapData.ContainsKey(key))
			{
				BigMapInfoListValue bigMapInfoListValue = mDictMapData[key];
				if (bigMapInfoListValue.belong_type == 2)
				{
					XmlResourcesMonster xmlResourcesMonster = XmlModel.Get<XmlResourcesMonster>(bigMapInfoListValue.monsterInfo.monsterId);
					if (xmlResourcesMonster.hero_lv == 1)
					{
						return bigMapInfoListValue;
					}
				}
			}
			for (int i = 0; i < 8; i++)
			{
				Point next = default(Point);
				next.x = point.x + dx[i];
				next.y = point.y + dy[i];
				// Keeps the search within 9 columns and 7 rows of the city, a 19 by 15 window of
				// at most 285 coordinates.
				if (Math.Abs(next.x - mMainCity.x) < 10 && Math.Abs(next.y - mMainCity.y) < 8)
				{
					key = next.x + "-" + next.y;
					if (!dictionary.ContainsKey(key))
					{
						dictionary.Add(key, true);
						queue.Enqueue(next);
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Created lazily as a placeholder at (0, 0). The server is asked for the real position only
	/// when the user's level reaches the BigMap building's open_point; otherwise the placeholder
	/// stays at the origin.
	/// </summary>
	public BigMapMainCityInfoListValue GetMainCity()
	{
		if (mMainCity == null)
		{
			mMainCity = new BigMapMainCityInfoListValue();
			mMainCity.x = 0;
			mMainCity.y = 0;
			CityModel model = ModelManager.GetModel<CityModel>();
			XmlBuild xmlByName = model.GetXmlByName("BigMap");
			if (GlobalModel.GetUser().level >= xmlByName.open_point)
			{
				DoGetMainCity();
			}
		}
		return mMainCity;
	}

	public BigMapInfoListValue GetMainCityCell()
	{
		return mMainCityCell;
	}

	/// <summary>
	/// Adds value / 1000 over every unexpired buff whose config mid_type is 1030; for example,
	/// values 150 and 50 give 0.2. Expired buffs are skipped by comparing etime with
	/// TimeHelper.ticks.
	/// </summary>
	public float GetSoliderBuff()
	{
		float buff = 0f;
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].etime > TimeHelper.ticks)
			{
				XmlBigMapBuyBuff xmlBigMapBuyBuff = XmlModel.Get<XmlBigMapBuyBuff>(mBuffData[i].id);
				if (xmlBigMapBuyBuff.mid_type == 1030)
				{
					buff += (float)xmlBigMapBuyBuff.value / 1000f;
				}
			}
		}
		return buff;
	}

	/// <summary>
	/// Time left on the first unexpired buff with config mid_type 1028, in the same units as
	/// TimeHelper.ticks; 0 if there is none.
	/// </summary>
	public int GetProtectBuffTime()
	{
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].etime > TimeHelper.ticks)
			{
				XmlBigMapBuyBuff xmlBigMapBuyBuff = XmlModel.Get<XmlBigMapBuyBuff>(mBuffData[i].id);
				if (xmlBigMapBuyBuff.mid_type == 1028)
				{
					return mBuffData[i].etime - (int)TimeHelper.ticks;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches by id alone, so an expired buff is still returned.
	/// </summary>
	public BigMapBuffValue GetBuffByID(int id)
	{
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].id == id)
			{
				return mBuffData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first buff with a positive ctime and does not look at expiry.
	/// </summary>
	public BigMapBuffValue GetShowUseBuff()
	{
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].ctime > 0)
			{
				return mBuffData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Built only on the first call, from heroes with status 1, each wrapped with its location code
	/// and computed power; later calls return the same list until ClearHeroes. Location codes come
	/// from the lists at build time, so a rebuild is needed after they change.
	/// </summary>
	public ListCollection GetAllHeroes()
	{
		if (mHeroes == null)
		{
			mHeroes = new ListCollection();
			GlobalModel instance = GlobalModel.GetInstance();
			List<HeroValue> heros = instance.Heros;
			for (int i = 0; i < heros.Count; i++)
			{
				if (heros[i].status == 1)
				{
					string[] talents = heros[i].talent_id_arr.Split('_');
					XmlSkill xmlSkill = XmlModel.Get<XmlSkill>(heros[i].skill_id);
					XmlHero xmlHero = XmlModel.Get<XmlHero>(heros[i].hero_id);
					int specialTalentNum = instance.SpecailTalentNum(heros[i]);
					float[] runesAdd = GeneralsRunesController.HeroRunesAttributeAdd(heros[i].hero_id);
					BigMapHeroValue bigMapHeroValue = new BigMapHeroValue();
					bigMapHeroValue.hero = heros[i];
					bigMapHeroValue.hero.gout = GetHeroStatus(heros[i].hero_id);
					// The talent count is 0 for an empty talent string and otherwise the number of
					// '_' parts; for example, "3_7" counts 2.
					bigMapHeroValue.power = MathSLG.Power(instance.GetAllDataTypeNum(heros[i]), xmlHero.att_typeid, xmlSkill.quality_lv, heros[i].skill_lv, (!(heros[i].talent_id_arr == string.Empty)) ? talents.Length : 0, specialTalentNum, runesAdd[9]);
					mHeroes.Add(bigMapHeroValue);
				}
			}
			mHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		}
		return mHeroes;
	}

	/// <summary>
	/// Clamps both coordinates to 0..400, so (-5, 450) becomes (0, 400). An open map view that
	/// observes "MoveToCell" moves directly; otherwise the target is stored in DefaultTarget and
	/// the BigMap module is shown.
	/// </summary>
	public void MoveToCell(int x, int y)
	{
		Point param = default(Point);
		param.x = Math.Min(400, Math.Max(0, x));
		param.y = Math.Min(400, Math.Max(0, y));
		if (HasObserver("MoveToCell"))
		{
			NotifyAnObserver("MoveToCell", param);
		}
		else
		{
			DefaultTarget = param;
			ModuleManager.Show("BigMap");
		}
	}

	public bool IsGoOutHero(int heroid)
	{
		return mGoOutHeroes.IndexOf(heroid) != -1 || mWallHeroes.IndexOf(heroid) != -1 || mCaptiveHeros.IndexOf(heroid) != -1;
	}

	/// <summary>
	/// Returns 1 for marching, 2 for wall and 3 for captive, checked in that order, so an id found
	/// in several lists reports the first match; 0 means none.
	/// </summary>
	public int GetHeroStatus(int heroid)
	{
		if (mGoOutHeroes.IndexOf(heroid) != -1)
		{
			return 1;
		}
		if (mWallHeroes.IndexOf(heroid) != -1)
		{
			return 2;
		}
		if (mCaptiveHeros.IndexOf(heroid) != -1)
		{
			return 3;
		}
		return 0;
	}

	public BigMapAtlasMapsBattleMosterValue GetMonsterTimes()
	{
		return mMonsterTimes;
	}

	public bool isCaptiveHero(int heroid)
	{
		return mCaptiveHeros.IndexOf(heroid) != -1;
	}

	public bool isWallHero(int heroid)
	{
		return mWallHeroes.IndexOf(heroid) != -1;
	}

	public bool isExpeditionHero(int heroid)
	{
		return mGoOutHeroes.IndexOf(heroid) != -1;
	}

	/// <summary>
	/// True if any unexpired buff's config has big_type 2.
	/// </summary>
	public bool IsHasCrossBuff()
	{
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].etime > TimeHelper.ticks)
			{
				XmlBigMapBuyBuff xmlBigMapBuyBuff = XmlModel.Get<XmlBigMapBuyBuff>(mBuffData[i].id);
				if (xmlBigMapBuyBuff.big_type == 2)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any unexpired buff's config has the given mid_type.
	/// </summary>
	public bool IsHasMiddleTypeBuff(int type)
	{
		for (int i = 0; i < mBuffData.Count; i++)
		{
			if (mBuffData[i].etime > TimeHelper.ticks)
			{
				XmlBigMapBuyBuff xmlBigMapBuyBuff = XmlModel.Get<XmlBigMapBuyBuff>(mBuffData[i].id);
				if (xmlBigMapBuyBuff.mid_type == type)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Flags every cached cell object isEmpty before emptying the cache, so later pool reuse does
	/// not try to evict keys that are already gone.
	/// </summary>
	public void Clear()
	{
		using (Dictionary<string, BigMapInfoListValue>.Enumerator enumerator = mDictMapData.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, BigMapInfoListValue> current = enumerator.Current;
				current.Value.isEmpty = true;
			}
		}
		mDictMapData.Clear();
		if (mTraningModel == null)
		{
			mTraningModel = ModelManager.GetModel<TrainingModel>();
			mTraningModel.OpenArenaView(EArenaType.City);
			mTraningModel = null;
		}
	}

	public void ClearHeroes()
	{
		mHeroes = null;
	}

	public void DoGetGoOutHero()
	{
		mSocket.PushMessage(2, 28);
	}

	public void DoGetAddition()
	{
		mSocket.PushMessage(8, 17);
	}

	/// <summary>
	/// Parameters come as start corner then end corner, while UpdateMapData takes both x bounds
	/// first. The request keys are read back by GetMapInfoCallback, and both bounds are inclusive.
	/// </summary>
	public void DoGetMap(int startX, int startY, int endX, int endY)
	{
		ASObject aSObject = new ASObject();
		aSObject["x_start"] = startX;
		aSObject["x_end"] = endX;
		aSObject["y_start"] = startY;
		aSObject["y_end"] = endY;
		mSocket.PushMessage(60, 1, aSObject);
	}

	/// <summary>
	/// The default 0 asks for the player's own city, and the reply replaces mMainCity; any other id
	/// only notifies observers.
	/// </summary>
	public void DoGetMainCity(int targetId = 0)
	{
		ASObject aSObject = new ASObject();
		aSObject["targetId"] = targetId;
		mSocket.PushMessage(60, 2, aSObject);
	}

	public void DoGetQueue()
	{
		mSocket.PushMessage(60, 3);
	}

	/// <summary>
	/// resid defaults to 0 when the scout target is not a resource.
	/// </summary>
	public void DoAddScoutQueue(int userid, int x, int y, int type, int resid = 0)
	{
		ASObject aSObject = new ASObject();
		aSObject["targetUserId"] = userid;
		aSObject["x2"] = x;
		aSObject["y2"] = y;
		aSObject["stype"] = type;
		aSObject["res_id"] = resid;
		mSocket.PushMessage(60, 4, aSObject);
	}

	/// <summary>
	/// Sends the caller's argument object unchanged; the caller must fill every key the server
	/// expects.
	/// </summary>
	public void DoAddResourceQueue(ASObject args)
	{
		mSocket.PushMessage(60, 5, args);
	}

	public void DoAddAttackQueue(int targetX, int targetY, int stype, string soldier, string hero)
	{
		ASObject aSObject = new ASObject();
		aSObject["x2"] = targetX;
		aSObject["y2"] = targetY;
		aSObject["stype"] = stype;
		aSObject["soldier"] = soldier;
		aSObject["hero"] = hero;
		mSocket.PushMessage(60, 6, aSObject);
	}

	/// <summary>
	/// The four rectangle keys must match those of DoGetMap, because GetLineInfoCallback reads them
	/// back to merge cells.
	/// </summary>
	public void DoGetLine(int startX, int startY, int endX, int endY)
	{
		ASObject aSObject = new ASObject();
		aSObject["x_start"] = startX;
		aSObject["y_start"] = startY;
		aSObject["x_end"] = endX;
		aSObject["y_end"] = endY;
		mSocket.PushMessage(60, 7, aSObject);
	}

	public void DoMoveCity(int x, int y)
	{
		ASObject aSObject = new ASObject();
		aSObject["x2"] = x;
		aSObject["y2"] = y;
		mSocket.PushMessage(60, 8, aSObject);
	}

	public void DoSpeedRoute(string eventid, int itemid, int targetid)
	{
		ASObject aSObject = new ASObject();
		aSObject["eventId"] = eventid;
		aSObject["itemId"] = itemid;
		aSObject["targetId"] = targetid;
		mSocket.PushMessage(60, 9, aSObject);
	}

	public void DoTurnaroundRoute(string eventid)
	{
		ASObject aSObject = new ASObject();
		aSObject["eventId"] = eventid;
		mSocket.PushMessage(60, 10, aSObject);
	}

	public void DoReturnHome(string eventid)
	{
		ASObject aSObject = new ASObject();
		aSObject["eventId"] = eventid;
		mSocket.PushMessage(60, 11, aSObject);
	}

	public void DoGetMilitary()
	{
		mSocket.PushMessage(60, 12);
	}

	public void DoCantonmentReturn(string eventid)
	{
		ASObject aSObject = new ASObject();
		aSObject["eventId"] = eventid;
		mSocket.PushMessage(60, 13, aSObject);
	}

	public void DoAssembly(int time, string soldier, string hero, int stype)
	{
		ASObject aSObject = new ASObject();
		aSObject["timeDown"] = time;
		aSObject["soldier"] = soldier;
		aSObject["hero"] = hero;
		aSObject["stype"] = stype;
		mSocket.PushMessage(60, 14, aSObject);
	}

	public void DoGetAssembly()
	{
		mSocket.PushMessage(60, 15);
	}

	public void DoGetAssemblyArmy(int stype)
	{
		ASObject aSObject = new ASObject();
		aSObject["stype"] = stype;
		mSocket.PushMessage(60, 16, aSObject);
	}

	public void DoRecallAssemble(string eventid, int userid)
	{
		ASObject aSObject = new ASObject();
		aSObject["eventId"] = eventid;
		aSObject["toUserId"] = userid;
		mSocket.PushMessage(60, 17, aSObject);
	}

	public void DoDissovleAssemble(int stype)
	{
		ASObject aSObject = new ASObject();
		aSObject["stype"] = stype;
		mSocket.PushMessage(60, 18, aSObject);
	}

	public void DoGetNotice()
	{
		mSocket.PushMessage(60, 20);
	}

	public void DoUpdateNotice(string content)
	{
		ASObject aSObject = new ASObject();
		aSObject["content"] = content;
		mSocket.PushMessage(60, 21, aSObject);
	}

	public void DoGetTitle()
	{
		mSocket.PushMessage(60, 22);
	}

	public void DoSetTitle(int titleID, int userID)
	{
		ASObject aSObject = new ASObject();
		aSObject["titleId"] = titleID;
		aSObject["targetId"] = userID;
		mSocket.PushMessage(60, 23, aSObject);
	}

	/// <summary>
	/// The nickname sent here is echoed to observers by CheckNameCallback.
	/// </summary>
	public void DoCheckName(string nickname)
	{
		ASObject aSObject = new ASObject();
		aSObject["nickname"] = nickname;
		mSocket.PushMessage(60, 24, aSObject);
	}

	public void DoGetMineAndWangcheng()
	{
		mSocket.PushMessage(60, 25);
	}

	public void DoBuildMine(int id, int x, int y)
	{
		ASObject aSObject = new ASObject();
		aSObject["mineId"] = id;
		aSObject["x"] = x;
		aSObject["y"] = y;
		mSocket.PushMessage(60, 26, aSObject);
	}

	public void DoGetMonsterTimes()
	{
		mSocket.PushMessage(60, 27);
	}

	public void DoGetMimeMember(int familyID)
	{
		ASObject aSObject = new ASObject();
		aSObject["fid"] = familyID;
		mSocket.PushMessage(60, 28, aSObject);
	}

	public void DoGetBuff()
	{
		mSocket.PushMessage(35, 13);
	}

	/// <summary>
	/// The "id" key is read back by BuyBuffCallback to look up the buff's config.
	/// </summary>
	public void DoBuyBuff(int id)
	{
		ASObject aSObject = new ASObject();
		aSObject["id"] = id;
		mSocket.PushMessage(35, 14, aSObject);
	}

	public void DoGetMark()
	{
		mSocket.PushMessage(35, 15);
	}

	public void DoOperationMark(ASObject args)
	{
		mSocket.PushMessage(35, 16, args);
	}

	/// <summary>
	/// type defaults to 1; the reply only reports success.
	/// </summary>
	public void DoBuyMonsterTimes(int type = 1)
	{
		ASObject aSObject = new ASObject();
		aSObject["type"] = type;
		mSocket.PushMessage(35, 17, aSObject);
	}

	private void pp()
	{
		mTraningModel.OpenArenaView(EArenaType.City);
	}
}
