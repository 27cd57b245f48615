/*
 * Keeps the client's copy of place data (the world city list, one region's places and history, and
 * the offline log) and talks to the server for the Place module. Each Request method pushes one
 * command through the shared SocketManager. The matching callback, registered in the constructor,
 * checks the result, stores what came back and notifies observers by an event name. ownCity and
 * cityData are worked out from the world list, so RequestWorldInfo has to have completed before
 * either can return anything other than null.
 */
using UnityEngine;

public class PlaceModel : Model
{
	/// <summary>
	/// Region last asked for in RequestPlaceInfo; ChangeMessageCallback reuses it to reload the
	/// same region.
	/// </summary>
	public int curRegion;

	private WorldCityValue[] mWorldList;
	public PlaceValue[] placeList;
	public PersonHistory[] historyList;
	public PersonHistory[] offlineLog;

	private WorldCityValue mOwnCity;
	private WorldCityValue mCityData;

	private SocketManager mSocketManager;

	public PlaceModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Each command needs both a response type registered here and a callback registered below,
		// so that the reply is decoded and then sent on to this model.
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.Info, typeof(ResultPlaceValue));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.ChangeMessage, typeof(ActionResult));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.BuyProtect, typeof(ActionResult));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.AttackCity, typeof(ActionResult));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.ChangeCity, typeof(MigtareCityValue));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.WorldInfo, typeof(ResultWorldCityValue));
		mSocketManager.RegisterProtocol((int)ModuleKind.Place, (int)PlaceCmd.OfflineLog, typeof(PlaceOfflineValue));

		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.Info, PlaceInfoCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.ChangeMessage, ChangeMessageCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.BuyProtect, BuyProtectCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.AttackCity, AttackCityCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.ChangeCity, ChangeCityCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.WorldInfo, WorldInfoCallback);
		mSocketManager.RegisterCallback((int)ModuleKind.Place, (int)PlaceCmd.OfflineLog, OfflineLogCallback);
	}

	public WorldCityValue[] worldList
	{
		get
		{
			return mWorldList;
		}
	}

	public WorldCityValue ownCity
	{
		get
		{
			// The cache is reused only while it still matches the user's place_id; after a move
			// the getter looks the city up again in the world list.
			int own_place_id = GlobalModel.GetUser().place_id;
			if (mOwnCity != null &&
			    mOwnCity.place_id == own_place_id)
			{
				return mOwnCity;
			}
			mOwnCity = GetPlaceDataById(own_place_id);
			return mOwnCity;
		}
		set
		{
			mOwnCity = value;
		}
	}

	public WorldCityValue cityData
	{
		get
		{
			// When no city has been chosen for viewing, this falls back to the player's own city.
			if (mCityData == null)
			{
				return ownCity;
			}
			return mCityData;
		}
		set
		{
			mCityData = value;
		}
	}

	/// <summary>
	/// Returns null when no entry matches or mWorldList has not been loaded yet.
	/// </summary>
	public WorldCityValue GetPlaceDataById(int id)
	{
		if (mWorldList == null)
		{
			return null;
		}
		// Linear scan that returns the first entry whose place_id matches.
		foreach (WorldCityValue data in mWorldList)
		{
			if (data.place_id == id)
			{
				return data;
			}
		}
		return null;
	}


	public void RequestPlaceInfo(int place_id, int region_id)
	{
		// Stored before sending, so it already holds the requested region when the reply arrives.
		curRegion = region_id;
		ASObject args = new ASObject();
		args["place_id"] = place_id;
		args["region_id"] = region_id;
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.Info, args);
	}

	void PlaceInfoCallback(ASObject response, ASObject request)
	{
		ResultPlaceValue data = response["data"] as ResultPlaceValue;
		if (ActionResult.Check(data.actionResult))
		{
			placeList = data.listvo;
			historyList = data.history;
			NotifyAnObserver("GetPlaceInfo", null);
		}
	}

	public void RequestChangeMessage(string msg)
	{
		ASObject args = new ASObject();
		args["content"] = msg;
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.ChangeMessage, args);
	}

	void ChangeMessageCallback(ASObject response, ASObject request)
	{
		if (ActionResult
		.Check(response))
		{
			LabelAlert.Show(XmlModel.GetLanguage("place_liuyanchenggong"));
			// Reloads the region being viewed so that the updated message appears.
			RequestPlaceInfo(cityData.place_id, curRegion);
		}
	}

	public void RequestBuyProtect(object type)
	{
		ASObject args = new ASObject();
		args["type"] = type;
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.BuyProtect, args);
	}

	void BuyProtectCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			LabelAlert.Show(XmlModel.GetLanguage("place_buysuccess"));
			NotifyAnObserver("BuyProtect", null);
		}
	}

	public void RequestAttackCity(int id, int fore = 0, int revenge = 0)
	{
		ASObject args = new ASObject();
		args["defence_id"] = id;
		args["force"] = fore;
		args["revenge"] = revenge;
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.AttackCity, args);
	}

	void AttackCityCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
		}
	}

	public void RequestChangeCity(int id)
	{
		ASObject args = new ASObject();
		args["place_id"] = id;
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.ChangeCity, args);
	}

	void ChangeCityCallback(ASObject response, ASObject request)
	{
		MigtareCityValue data = response["data"] as MigtareCityValue;
		if (ActionResult.Check(data.actionResult))
		{
			// Read before user.place_id changes, so this is the buff_id of the city being left; it
			// is passed on with "MoveSuccess".
			string last_city_id = ownCity.buff_id;
			UserValue user = GlobalModel.GetUser();
			user.place_id = data.place_id;
			user.region_id = data.region_id;
			user.migrate = data.cold_time;
			// Order matters: the old city is flagged as not owned first, and only then does the
			// ownCity getter, which now sees the new place_id, look up the new city. The setter
			// then stores it so it can be flagged as owned.
			mOwnCity.is_own = 0;
			ownCity = ownCity;
			mOwnCity.is_own = 1;
			// Clearing this makes cityData fall back to the new own city.
			mCityData = null;
			NotifyAnObserver("MoveSuccess", last_city_id);
		}
	}

	public void RequestWorldInfo()
	{
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.WorldInfo);
	}

	void WorldInfoCallback(ASObject response, ASObject request)
	{
		ResultWorldCityValue data = response["data"] as ResultWorldCityValue;
		if (ActionResult.Check(data.actionResult))
		{
			mWorldList = data.listvo;
			// The new list is stored before observers are told, so handlers that call
			// GetPlaceDataById or ownCity already see it.
			NotifyAnObserver("GetWorldInfo", data.listvo);
		}
	}

	public void RequestOfflineInfo()
	{
		mSocketManager.PushMessage((int)ModuleKind.Place, (int)PlaceCmd.OfflineLog);
	}

	void OfflineLogCallback(ASObject response, ASObject request)
	{
		PlaceOfflineValue data = response["data"] as PlaceOfflineValue;
		if (ActionResult.Check(data.actionResult))
		{
			offlineLog = data.history;
			NotifyAnObserver("GetPlaceOffline", null);
		}
	}
}
